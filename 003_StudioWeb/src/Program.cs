using System;
using System.Windows.Forms;

namespace StudioWeb
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // These must be called before the first form is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The arguments are passed unchanged, and the process exits when the form closes.
            Application.Run(new MainForm(args));
        }
    }
}
