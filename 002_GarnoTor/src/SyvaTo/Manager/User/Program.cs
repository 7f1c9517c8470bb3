/*
 * Runs the Windows Forms message loop with an MDIParent1 as the main window.
 */
using System;
using System.Windows.Forms;

namespace SyvaTo.Manager.User
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MDIParent1());
        }
    }
}
