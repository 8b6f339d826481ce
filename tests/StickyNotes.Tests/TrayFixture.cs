using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StickyNotes.Tests
{
    /// <summary>
    /// Starts the tray program once, as Program.Main does, with one note saved in the working
    /// folder beforehand, and ends it after the last test. StickyManager is a single instance, so
    /// every test shares it.
    /// </summary>
    public class TrayFixture : IDisposable
    {
        public readonly StickyNoteForm Restored;
        public readonly string[] TrayTextsAfterInit;

        public TrayFixture()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            StickyNoteForm _saved = new StickyNoteForm { Message = "Saved note", BackColor = Color.LightBlue, Pinned = true, Location = new Point(40, 50) };
            new StickyXMLManager().SaveNotesToXML(new List<StickyNoteForm> { _saved });
            _saved.Dispose();

            StickyManager.Instance.Init();
            Restored = OpenNotes().Single();
            TrayTextsAfterInit = TrayMenu.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
        }

        public void Dispose()
        {
            StickyManager.Instance.Exit();
        }

        public static ToolStrip TrayMenu
        {
            get { return StickyManager.Instance.StickyMenu; }
        }

        public static List<StickyNoteForm> OpenNotes()
        {
            return Application.OpenForms.OfType<StickyNoteForm>().ToList();
        }

        /// <summary>Clicks the item of a menu whose text, without its access-key mark, is given.</summary>
        public static void Click(ToolStrip menu, string text)
        {
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text.Replace("&", "") == text).PerformClick();
        }

        /// <summary>A note's context menu, which sits on its text box.</summary>
        public static ToolStrip NoteMenu(StickyNoteForm note)
        {
            return note.Controls[0].ContextMenuStrip;
        }

        /// <summary>Clicks Create Sticky Note on the tray menu and returns the note it opens.</summary>
        public static StickyNoteForm CreateNote()
        {
            List<StickyNoteForm> _before = OpenNotes();
            Click(TrayMenu, "Create Sticky Note");
            return OpenNotes().Except(_before).Single();
        }
    }

    [CollectionDefinition("Tray")]
    public class TrayCollection : ICollectionFixture<TrayFixture>
    {
    }
}
