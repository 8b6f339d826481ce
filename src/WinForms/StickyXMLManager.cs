/*
 * Writes notes to an XML file in the working folder and reads them back as new note forms.
 * SaveNotesToXML rebuilds the whole file on each call under a StickyNotes root, storing every
 * value as an attribute in XmlConvert or HTML color form. LoadNotesFromXML parses the same
 * attributes back in the same forms. The class keeps no state beyond the fixed file name.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

namespace StickyNotes
{
    /// <summary>
    /// Keeps the notes in StickyNotes.xml in the working folder: one Note element a note, holding
    /// what a user can change on it.
    /// </summary>
    class StickyXMLManager
    {
        private const string fileName = "StickyNotes.xml";

        public List<StickyNoteForm> LoadNotesFromXML()
        {
            List<StickyNoteForm> _notes = new List<StickyNoteForm>();
            // With no file an empty list comes back, so a first run starts with no notes.
            if (!File.Exists(fileName))
            {
                return _notes;
            }

            XmlDocument _document = new XmlDocument();
            _document.Load(fileName);
            // Only Note elements directly under the root are read; a missing attribute makes the
            // matching XmlConvert parse throw a FormatException.
            foreach (XmlElement _element in _document.DocumentElement.SelectNodes("Note"))
            {
                StickyNoteForm _note = new StickyNoteForm();
                _note.Message = _element.GetAttribute("Message");
                // ToHtml writes a known color by name and any other as #RRGGBB, and FromHtml reads
                // both forms back; alpha is not kept.
                _note.BackColor = ColorTranslator.FromHtml(_element.GetAttribute("BackColor"));
                _note.Pinned = XmlConvert.ToBoolean(_element.GetAttribute("Pinned"));
                _note.TopMost = XmlConvert.ToBoolean(_element.GetAttribute("TopMost"));
                _note.Translucent = XmlConvert.ToBoolean(_element.GetAttribute("Translucent"));
                // The bounds come last, since Pinned changes the border style.
                _note.Location = new Point(XmlConvert.ToInt32(_element.GetAttribute("X")), XmlConvert.ToInt32(_element.GetAttribute("Y")));
                _note.Size = new Size(XmlConvert.ToInt32(_element.GetAttribute("Width")), XmlConvert.ToInt32(_element.GetAttribute("Height")));
                _notes.Add(_note);
            }
            return _notes;
        }

        /// <summary>
        /// The file is overwritten as a whole, so a note left out of the list is dropped from it.
        /// </summary>
        public void SaveNotesToXML(List<StickyNoteForm> notes)
        {
            XmlDocument _document = new XmlDocument();
            XmlElement _root = _document.CreateElement("StickyNotes");
            _document.AppendChild(_root);

            foreach (StickyNoteForm _note in notes)
            {
                XmlElement _element = _document.CreateElement("Note");
                _element.SetAttribute("Message", _note.Message);
                _element.SetAttribute("BackColor", ColorTranslator.ToHtml(_note.BackColor));
                _element.SetAttribute("Pinned", XmlConvert.ToString(_note.Pinned));
                _element.SetAttribute("TopMost", XmlConvert.ToString(_note.TopMost));
                _element.SetAttribute("Translucent", XmlConvert.ToString(_note.Translucent));
                _element.SetAttribute("X", XmlConvert.ToString(_note.Location.X));
                _element.SetAttribute("Y", XmlConvert.ToString(_note.Location.Y));
                _element.SetAttribute("Width", XmlConvert.ToString(_note.Size.Width));
                _element.SetAttribute("Height", XmlConvert.ToString(_note.Size.Height));
                _root.AppendChild(_element);
            }
            _document.Save(fileName);
        }
    }
}
