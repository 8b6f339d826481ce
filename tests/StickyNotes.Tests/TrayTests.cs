/*
 * Checks the tray menu and note behavior of the tray program TrayFixture starts once, working
 * through menu items by clicking them as a user would. Each test opens its own note with
 * CreateNote and closes it at the end, since every test shares the one StickyManager and its menu;
 * counts and indexes are read against what is open at that moment.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static StickyNotes.Tests.TrayFixture;

namespace StickyNotes.Tests
{
    [Collection("Tray")]
    public class TrayTests
    {
        private readonly TrayFixture tray;

        public TrayTests(TrayFixture tray)
        {
            this.tray = tray;
        }

        [Fact]
        public void TrayMenuEndsWithTheFixedItems()
        {
            // Takes the last four items, so the check holds however many note entries and
            // separators come before them.
            ToolStripItem[] _fixed = TrayMenu.Items.Cast<ToolStripItem>().Reverse().Take(4).Reverse().ToArray();

            Assert.Equal(new[] { "Create Sticky Note", "About", "", "Exit" }, _fixed.Select(i => i.Text));
            Assert.IsType<ToolStripSeparator>(_fixed[2]);
        }

        [Fact]
        public void SavedNotesReopenWithTheirTrayEntries()
        {
            Assert.Equal("Saved note", tray.Restored.Message);
            Assert.Equal(Color.LightBlue.ToArgb(), tray.Restored.BackColor.ToArgb());
            Assert.True(tray.Restored.Pinned);
            Assert.Equal(new Point(40, 50), tray.Restored.Location);
            // Captured in the fixture right after Init, before any test adds or closes notes: one
            // entry for the restored note, then a separator, then the fixed items.
            Assert.Equal(new[] { "Saved note", "", "Create Sticky Note", "About", "", "Exit" }, tray.TrayTextsAfterInit);
        }

        [Fact]
        public void CreateStickyNoteOpensANewYellowNoteWithItsTrayEntry()
        {
            StickyNoteForm _note = CreateNote();

            Assert.Equal("New Sticky", _note.Message);
            Assert.Equal(Color.FromArgb(255, 255, 128), _note.BackColor);
            Assert.Equal("New Sticky", TrayMenu.Items[0].Text);
            int _notes = OpenNotes().Count;
            // Note entries fill the top of the menu, one per open note, so the index equal to the
            // open count is the separator; with two notes open it is item 2 and Create Sticky Note
            // is item 3.
            Assert.IsType<ToolStripSeparator>(TrayMenu.Items[_notes]);
            Assert.Equal("Create Sticky Note", TrayMenu.Items[_notes + 1].Text);
            _note.Close();
        }

        [Fact]
        public void TrayEntryFollowsTheFirstLineOfTheNote()
        {
            StickyNoteForm _note = CreateNote();
            ToolStripItem _entry = TrayMenu.Items[0];

            _note.Message = "Buy milk";
            Assert.Equal("Buy milk", _entry.Text);
            _note.Message = "Buy milk\nEggs";
            Assert.Equal("Buy milk...", _entry.Text);
            _note.Message = "A first line of more than twenty characters";
            // The entry is the first line cut to 20 characters, with "..." added when anything was
            // cut or more lines follow; here "A first line of more" is the first 20.
            Assert.Equal("A first line of more...", _entry.Text);
            _note.Close();
        }

        [Fact]
        public void PinAlwaysOnTopAndTranslucentSwitchOnAndOff()
        {
            StickyNoteForm _note = CreateNote();
            ToolStrip _menu = NoteMenu(_note);

            Click(_menu, "Pin To Desktop");
            Assert.True(_note.Pinned);
            Assert.Equal(FormBorderStyle.Fixed3D, _note.FormBorderStyle);
            Click(_menu, "Pin To Desktop");
            Assert.False(_note.Pinned);
            Assert.Equal(FormBorderStyle.Sizable, _note.FormBorderStyle);

            Click(_menu, "Always On Top");
            Assert.True(_note.TopMost);
            Click(_menu, "Always On Top");
            Assert.False(_note.TopMost);

            Click(_menu, "Translucent");
            Assert.Equal(0.5, _note.Opacity);
            Click(_menu, "Translucent");
            Assert.Equal(1.0, _note.Opacity);
            _note.Close();
        }

        [Fact]
        public void CloseTakesTheTrayEntryAndTheLastOneTheSeparator()
        {
            StickyNoteForm _note = CreateNote();
            ToolStripItem _entry = TrayMenu.Items[0];

            Click(NoteMenu(_note), "Close");
            Assert.False(TrayMenu.Items.Contains(_entry));
            Assert.DoesNotContain(_note, OpenNotes());

            foreach (StickyNoteForm _other in OpenNotes())
            {
                // Closing every other note, the fixture's restored one included, also removes the
                // separator and leaves only the fixed items.
                Click(NoteMenu(_other), "Close");
            }
            Assert.Equal(new[] { "Create Sticky Note", "About", "", "Exit" }, TrayMenu.Items.Cast<ToolStripItem>().Select(i => i.Text));
        }

        [Fact]
        public void AboutOpensTheAboutWindow()
        {
            Click(TrayMenu, "About");

            AboutStickyNotes _about = Application.OpenForms.OfType<AboutStickyNotes>().Single();
            Assert.Equal("About Sticky Notes", _about.Text);
            _about.Close();
        }
    }
}
