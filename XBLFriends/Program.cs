/*
 * Starts the single main form, opening it minimized when the first command-line argument is
 * MINIMIZE in any letter case.
 */
using System;
using System.Windows.Forms;

namespace XBLFriends
{
    /// <summary>
    /// The main program class
    /// </summary>
    class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // Display the main and only form
            Application.EnableVisualStyles();
            // Must run before any window is created.
            Application.SetCompatibleTextRenderingDefault(false);

            bool toMinimize = false;
            if (args.Length > 0)
            {
                if (string.Compare(args[0], "MINIMIZE", true) == 0)
                    toMinimize = true;
            }

            Application.DoEvents();
            // Runs the message loop until FrmMain closes.
            Application.Run(new FrmMain(toMinimize));
        }
    }
}
