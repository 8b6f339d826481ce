/*
 * Round-trips two notes through the XML file and checks that loading with no file gives an empty
 * list. Being in the Tray collection, these tests write the same StickyNotes.xml in the working
 * folder that the fixture seeded before Init.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace StickyNotes.Tests
{
    [Collection("Tray")]
    public class StickyXMLManagerTests
    {
        [Fact]
        public void SavedNotesLoadBackWithEveryKeptValue()
        {
            StickyNoteForm _first = new StickyNoteForm { Message = "First\nline two", BackColor = Color.LightGreen, Pinned = true, TopMost = false, Translucent = true, Location = new Point(10, 20), Size = new Size(200, 150) };
            // The message holds XML special characters and the X is negative, to check attribute
            // escaping and signed parsing.
            StickyNoteForm _second = new StickyNoteForm { Message = "Second <&\">", BackColor = Color.FromArgb(255, 255, 128), Pinned = false, TopMost = true, Translucent = false, Location = new Point(-5, 300), Size = new Size(120, 90) };
            StickyXMLManager _manager = new StickyXMLManager();

            _manager.SaveNotesToXML(new List<StickyNoteForm> { _first, _second });
            List<StickyNoteForm> _loaded = _manager.LoadNotesFromXML();

            Assert.Equal(2, _loaded.Count);
            foreach (int i in new[] { 0, 1 })
            {
                StickyNoteForm _saved = i == 0 ? _first : _second;
                Assert.Equal(_saved.Message, _loaded[i].Message);
                // Colors are compared by ARGB value alone, so how the color was made or named does
                // not count.
                Assert.Equal(_saved.BackColor.ToArgb(), _loaded[i].BackColor.ToArgb());
                Assert.Equal(_saved.Pinned, _loaded[i].Pinned);
                Assert.Equal(_saved.TopMost, _loaded[i].TopMost);
                Assert.Equal(_saved.Translucent, _loaded[i].Translucent);
                Assert.Equal(_saved.Location, _loaded[i].Location);
                Assert.Equal(_saved.Size, _loaded[i].Size);
            }
            foreach (StickyNoteForm _note in _loaded.Concat(new[] { _first, _second }))
            {
                _note.Dispose();
            }
        }

        [Fact]
        public void NoFileGivesNoNotes()
        {
            // Deleting first makes the test hold whatever the fixture or an earlier test wrote
            // there.
            File.Delete("StickyNotes.xml");

            Assert.Empty(new StickyXMLManager().LoadNotesFromXML());
        }
    }
}
