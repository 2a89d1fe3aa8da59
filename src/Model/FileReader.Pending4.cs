// TEMPORARY build stubs for issue 4: replace each member by its real implementation in FileReader.16.cs, then delete this file.
using System.Windows.Forms;
namespace Diagdata.Model
{
    public partial class FileReader
    {
        private void AnalyseLogHistory(string tagPattern, string bfClassName, int channel) { throw new System.NotImplementedException(); }
        private void AnalyseBahnHistory() { throw new System.NotImplementedException(); }
        private void AnalyseLiftProtocol() { throw new System.NotImplementedException(); }
        private void ShowBahnTrace(TreeNodeCollection nodes, int channel) { throw new System.NotImplementedException(); }
        private void AnalyseMCMEntries() { throw new System.NotImplementedException(); }
        private void ShowMCMEntries(TreeNodeCollection nodes, int channel) { throw new System.NotImplementedException(); }
        private void ShowCNCMessages(TreeNodeCollection nodes) { throw new System.NotImplementedException(); }
        private void ShowVIEntries(TreeNodeCollection nodes) { throw new System.NotImplementedException(); }
        private void AnalyseDistanceControl() { throw new System.NotImplementedException(); }
        private void RemoveAllEmptyTreeNodes(TreeNodeCollection nodes) { throw new System.NotImplementedException(); }
        private void ExpandNodesToLevel(TreeNodeCollection nodes, int level) { throw new System.NotImplementedException(); }
    }
}
