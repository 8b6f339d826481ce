using System;
using System.Windows.Forms;

namespace StickyNotes
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            StickyManager.Instance.Init();
            // A tray program: no main form, so Run returns only when the tray's Exit item calls
            // Application.Exit().
            Application.Run();
            StickyManager.Instance.Exit();
        }
    }
}
