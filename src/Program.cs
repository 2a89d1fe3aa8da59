using System;
using System.Windows.Forms;

namespace Diagdata
{
    /// <summary>
    /// Start of the program: runs the main window, which reads its own command line in OnLoad.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Diagdata());
        }

        /// <summary>
        /// Called when the main window closes: the error level becomes the exit code of the process.
        /// </summary>
        public static void ExitDiagData(int errorLevel)
        {
            Environment.ExitCode = errorLevel;
        }
    }
}
