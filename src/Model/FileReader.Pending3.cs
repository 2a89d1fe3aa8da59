// TEMPORARY build stubs for issue 3: replace each member by its real implementation in FileReader.13.cs, then delete this file.
using System.Windows.Forms;
namespace Diagdata.Model
{
    public partial class FileReader
    {
        private string AxisOrSpindleName(int logNr) { throw new System.NotImplementedException(); }
        private void AnalyseNewErrorInfo() { throw new System.NotImplementedException(); }
        private void AnalyseNewSpindelInfo() { throw new System.NotImplementedException(); }
        private void AnalyseNewAxisStructure() { throw new System.NotImplementedException(); }
        private void scanAxisAttributes(int logAchsNr, int axisIndex, int startIndex, int endIndex) { throw new System.NotImplementedException(); }
        private void AnalyseNewRetainData() { throw new System.NotImplementedException(); }
        private void o_scanSpindleEntries(int logNr, string searchText, int startIndex, int endIndex, bool input) { throw new System.NotImplementedException(); }
    }
}
