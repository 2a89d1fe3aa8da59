using System;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Diagdata.Dialoge
{
    /// <summary>
    /// Die Klasse enthält für einen Baumknoten eine die Klasse 'TabPage',
    /// in welcher die Daten einer DiagnoseDatei angezeigt werden.
    /// </summary>
    [Serializable]
    public class TabTreeNode : TreeNode, IDisposable
    {
        // Hier die anzuzeigende TabPage
        private readonly TabPage tabPage;

        /// <summary>
        /// Konstruktor der Klasse <see cref="TabTreeNode"/>.
        /// </summary>
        /// <param name="tp">Die in diesem Knoten anzuzeigende Tab-Page.</param>
        public TabTreeNode(TabPage tp)
        {
            // The node caption is taken from the tab page, so the tree shows the same title as the
            // tab.
            Text = tp.Text;
            if (tabPage != null)
                tabPage.Dispose();
            tabPage = tp;
        }

        /// <summary>
        /// Sichtbar gemachte <see cref="TabPage"/>.
        /// </summary>
        public TabPage TabPage => tabPage;

        /// <summary>
        /// Gives the node an empty tab page so that TabPage never returns null.
        /// </summary>
        public TabTreeNode()
        {
            tabPage = new TabPage();
        }

        /// <summary>
        /// Constructor of <see cref="TabTreeNode"/> for loading data from a serialization file.
        /// </summary>
        protected TabTreeNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Serialization restores only the base tree node state. The tab page is not stored, so
            // a fresh empty one is created here.
            tabPage = new TabPage();
        }

        /// <summary>
        /// <see cref="Serialize"/> provides a way of archiving tree nodes within one single string.
        /// </summary>
        protected override void Serialize(SerializationInfo info, StreamingContext context)
        {
            // Only the base TreeNode data is archived. The tab page and its displayed data are not
            // part of the string.
            base.Serialize(info, context);
        }

        /// <summary>
        /// The tab page is released only on an explicit Dispose call, not from a finalizer path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && tabPage != null)
                tabPage.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
