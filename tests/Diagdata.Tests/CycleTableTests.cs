/*
 * Opens cycle.txt and checks the DataTable built for a protocol node. The table comes from three
 * reader calls: find the section, prepare its rows and header, then fill the table.
 */
using System.Data;
using System.Linq;
using Diagdata.Model;
using Xunit;

namespace Diagdata.Tests
{
    public class CycleTableTests
    {
        /// <summary>the table of a cycle node, joined as Diagdata.OpenCycleTable does</summary>
        static DataTable OpenCycleTable(TestUtil.Opened o, IndexTreeNode node)
        {
            int start = 0, end = 0;
            // Fills start and end for the section at node.Position; asserting the result makes a
            // node outside any section fail here, not in the later steps.
            Assert.True(o.Reader.findStartAndEndIndexAtPos(node.Position, ref start, ref end));
            var rows = new RowDictionary();
            int rowCount = 0;
            // rows and rowCount come back through ref and go on into fillAutoTestFktTable, so this
            // call must come first.
            string[] header = o.Reader.prepareCycleTable(ref rows, ref rowCount, start, end);
            var table = new DataTable();
            o.Reader.fillAutoTestFktTable(ref table, rows, ref header, rowCount);
            return table;
        }

        [Fact]
        public void CycleProtocolGivesTheHeaderColumnsAndOneRowPerCycleLine()
        {
            var o = TestUtil.Open(TestUtil.Dump("cycle.txt"));
            DataTable table = OpenCycleTable(o, (IndexTreeNode)o.Find("Kanal1", "BAHN", "CYCLE Protokoll"));

            Assert.Equal(new[] { "number", "time_stamp", "state", "path_vel" },
                table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
            // the empty line between the cycles is no row
            Assert.Equal(3, table.Rows.Count);
            // Cell values stay the strings of the dump; "0x10" is not turned into a number.
            Assert.Equal(new object[] { "1", "1000", "3", "0x10" }, table.Rows[0].ItemArray);
            Assert.Equal("1002", table.Rows[2]["time_stamp"]);
        }

        [Fact]
        public void SectionWithoutHeaderLineGivesAnEmptyTable()
        {
            var o = TestUtil.Open(TestUtil.Dump("cycle.txt"));
            DataTable table = OpenCycleTable(o, (IndexTreeNode)o.Find("Kanal1", "BAHN", "Conveyor Protokoll"));

            // A section without a header line still yields one column and no rows.
            Assert.Single(table.Columns.Cast<DataColumn>());
            Assert.Empty(table.Rows.Cast<DataRow>());
        }
    }
}
