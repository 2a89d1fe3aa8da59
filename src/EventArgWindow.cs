using System;
using System.Windows.Forms;

namespace Diagdata
{
    /// <summary>
    /// window eventargumenthandler
    /// </summary>
    public class EventArgWindow : EventArgs
    {
        private Form _form;

        /// <summary>
        /// Stores the window as given, including null.
        /// </summary>
        public EventArgWindow(Form form)
        {
            _form = form;
        }

        public Form Form
        {
            get
            {
                return _form;
            }
        }
    }
}
