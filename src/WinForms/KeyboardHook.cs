using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace StickyNotes
{
    /// <summary>
    /// A global low-level keyboard hook that raises HookCalled when Ctrl+Shift+N is pressed in
    /// any program.
    /// </summary>
    static class KeyboardHook
    {
        public delegate void HookedCalledEventHandler(object sender, EventArgs e);
        public static event HookedCalledEventHandler HookCalled;

        private delegate IntPtr LowLevelKeyboardProc(int nCode, IntPtr wParam, IntPtr lParam);

        private const int WH_KEYBOARD_LL = 13;
        private const int HC_ACTION = 0;
        private const int WM_KEYDOWN = 0x100;
        private const int WM_SYSKEYDOWN = 0x104;

        // Kept in a field so that the delegate handed to Windows is not collected.
        private static LowLevelKeyboardProc hookProc = new LowLevelKeyboardProc(HookProc);
        private static IntPtr hookId = IntPtr.Zero;
        private static bool ctrlDown;
        private static bool shiftDown;

        [DllImport("User32.dll")]
        private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelKeyboardProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("User32.dll")]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("User32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        public static void Start()
        {
            hookId = SetWindowsHookEx(WH_KEYBOARD_LL, hookProc, IntPtr.Zero, 0);
        }

        public static void Stop()
        {
            UnhookWindowsHookEx(hookId);
            hookId = IntPtr.Zero;
        }

        private static IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode == HC_ACTION)
            {
                int _message = wParam.ToInt32();
                // The first field of KBDLLHOOKSTRUCT is the virtual-key code.
                Keys _key = (Keys)Marshal.ReadInt32(lParam);
                // The hook gets key-down and key-up messages only, so a key not down is up.
                bool _down = _message == WM_KEYDOWN || _message == WM_SYSKEYDOWN;

                if (_key == Keys.LControlKey || _key == Keys.RControlKey)
                {
                    ctrlDown = _down;
                }
                else if (_key == Keys.LShiftKey || _key == Keys.RShiftKey)
                {
                    shiftDown = _down;
                }
                else if (_key == Keys.N && _down && ctrlDown && shiftDown && HookCalled != null)
                {
                    HookCalled(null, EventArgs.Empty);
                }
            }
            return CallNextHookEx(hookId, nCode, wParam, lParam);
        }
    }
}
