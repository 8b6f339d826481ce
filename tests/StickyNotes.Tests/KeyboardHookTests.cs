/*
 * Drives the global Ctrl+Shift+N shortcut by typing real keystrokes through keybd_event and checks
 * that the running tray opens a note only when all three keys are held. The tests join the Tray
 * collection, so they share the started StickyManager and count open notes before and after
 * typing.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;
using static StickyNotes.Tests.TrayFixture;

namespace StickyNotes.Tests
{
    [Collection("Tray")]
    public class KeyboardHookTests
    {
        private const byte VK_LSHIFT = 0xA0;
        private const byte VK_LCONTROL = 0xA2;
        private const byte VK_N = 0x4E;
        private const int KEYEVENTF_KEYUP = 2;

        // Windows' call for typing a key; its keys reach low-level hooks.
        [DllImport("User32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, int dwFlags, UIntPtr dwExtraInfo);

        /// <summary>
        /// Presses the keys in order and releases them in reverse, so the modifiers are still down
        /// when the last key goes down, as the hook's Ctrl and Shift flags need.
        /// </summary>
        private static void Type(params byte[] keys)
        {
            foreach (byte _key in keys)
            {
                keybd_event(_key, 0, 0, UIntPtr.Zero);
            }
            foreach (byte _key in keys.Reverse())
            {
                keybd_event(_key, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
            }
        }

        [Fact]
        public void CtrlShiftNOpensANoteAtTheMousePointer()
        {
            Cursor.Position = new Point(300, 200);
            int _notes = OpenNotes().Count;

            Type(VK_LCONTROL, VK_LSHIFT, VK_N);

            StickyNoteForm _note = OpenNotes().Last();
            Assert.Equal(_notes + 1, OpenNotes().Count);
            Assert.Equal(Cursor.Position, _note.Location);
            Assert.Equal("New Sticky", TrayMenu.Items[0].Text);
            _note.Close();
        }

        [Fact]
        public void CtrlNWithoutShiftOpensNoNote()
        {
            int _notes = OpenNotes().Count;

            Type(VK_LCONTROL, VK_N);

            Assert.Equal(_notes, OpenNotes().Count);
        }
    }
}
