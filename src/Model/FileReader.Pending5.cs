// TEMPORARY build stubs for issue 5: replace each member by its real implementation (FileReader.6.cs / FileReader_WriteAllFunctions.cs), then delete this file.
using System.Windows.Forms;
namespace Diagdata.Model
{
    public partial class FileReader
    {
        private void AnalyseNewPLCopenPart1Info() { throw new System.NotImplementedException(); }
        private void o_AnalysePLCopenPart1Info() { throw new System.NotImplementedException(); }
        private void ShowPLCopenPart1Info(TreeNodeCollection nodes) { throw new System.NotImplementedException(); }
        private void AnalyseNewPLCopenPart4Info() { throw new System.NotImplementedException(); }
        private void ShowPLCopenPart4Info(int channel, TreeNodeCollection nodes) { throw new System.NotImplementedException(); }
        public string[] prepareCycleTable(ref RowDictionary rows, ref int rowCount, int startPosition, int endPosition) { throw new System.NotImplementedException(); }
    }
}
