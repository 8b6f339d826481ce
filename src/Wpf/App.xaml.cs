/*
 * Restores saved notes at startup and keeps every open note window in a static dictionary keyed by
 * note Id. Each note is stored as two files in the data folder: an XML file with its WindowArgs,
 * named by the Id, and a XamlPackage content file named by the Id plus "xyz". Startup opens one
 * window for each settings file it can read, or a single blank note if none opens. When the
 * application is deactivated, every registered window saves itself, and New adds a note at a given
 * point.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Windows;

namespace StickyNotes
{
    public partial class App : Application
    {
        /// <summary>
        /// Ends with a backslash because callers append the Id, and "xyz", directly to it.
        /// </summary>
        public static string path { get; set; }

        /// <summary>
        /// Add throws on a duplicate Id, and DeleteNote_Click removes a note's entry so that later
        /// deactivations stop saving it.
        /// </summary>
        public static Dictionary<Guid, MainWindow> windows { get; set; }

        void AppStart(object sender, StartupEventArgs e)
        {
            windows = new Dictionary<Guid, MainWindow>();

            // Built from the current working directory, which can differ from the executable's
            // folder.
            path = Directory.GetCurrentDirectory() + @"\data\text\";

            bool hasSetup = false;
            String[] filePaths;

            try
            {
                // If the folder is missing, GetFiles throws; the catch shows the error box and a
                // blank note opens below.
                filePaths = Directory.GetFiles(path);

                // Files ending in "xyz" hold XamlPackage content, so they are skipped here, and so
                // is a settings file that DeSerializeObject could not read (null). Any exception
                // ends the loop. Notes already opened stay open, and hasSetup decides whether a
                // blank note is added.
                foreach (WindowArgs x in filePaths.Where((x) => { return !x.EndsWith("xyz"); })
                    .Select(DeSerializeObject<WindowArgs>))
                {
                    if (x == null) continue;
                    MainWindow mw = new MainWindow(x);
                    windows.Add(x.Id, mw);
                    windows[x.Id].Show();
                    hasSetup = true;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("ERROR PARSING OLD FILES");
            }
            if (!hasSetup)
            {
                MainWindow mw = new MainWindow();
                // The parameterless constructor has already given _args a fresh Id, which becomes
                // the key.
                windows.Add(mw._args.Id, mw);
                windows[mw._args.Id].Show();
            }
        }

        /// <summary>
        /// Serializes an object.
        /// </summary>
        public static void SerializeObject<T>(T serializableObject, string fileName)
        {
            // Nothing is written for a null object.
            if (serializableObject == null) { return; }

            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // Uses the runtime type, so members of a derived instance are written too.
                XmlSerializer serializer = new XmlSerializer(serializableObject.GetType());
                using (MemoryStream stream = new MemoryStream())
                {
                    serializer.Serialize(stream, serializableObject);
                    // Rewinds the stream so that XmlDocument reads from the start; Save then
                    // overwrites any existing file.
                    stream.Position = 0;
                    xmlDocument.Load(stream);
                    xmlDocument.Save(fileName);
                    stream.Close();
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Error1");
            }
        }

        public static T DeSerializeObject<T>(string fileName)
        {
            // For a reference type such as WindowArgs, this returns null, which AppStart skips.
            if (string.IsNullOrEmpty(fileName)) { return default(T); }

            T objectOut = default(T);

            try
            {                
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(fileName);
                using (StringReader read = new StringReader(xmlDocument.OuterXml))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    // With DTD processing prohibited, input that contains a DTD throws here, and
                    // the catch below returns default.
                    using (XmlReader reader = new XmlTextReader(read) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })
                    {
                        objectOut = (T)serializer.Deserialize(reader);
                        reader.Close();
                    }

                    read.Close();
                }
            }
            catch (Exception)
            {
                // Failures are not rethrown: each unreadable file shows one message box and yields
                // default(T).
                MessageBox.Show("Error");
            }

            return objectOut;
        }

        private void Application_Deactivated(object sender, EventArgs e)
        {
            // Each Save rewrites both of that note's files.
            foreach (MainWindow x in windows.Values)
                x.Save();
        }

        public void New(Point p, string color)
        {
            Guid newId = Guid.NewGuid();
            // Text carries the colour string, not note text. HasText stays false, so the
            // constructor does not look for a content file.
            WindowArgs window = new WindowArgs
            {
                Height = 180,
                Id = newId,
                Left = p.X,
                Top = p.Y,
                Width = 180,
                Maximised = false,
                Text = color
            };

            MainWindow mw = new MainWindow(window);
            mw.Show();
            windows.Add(newId, mw);
        }
    }
}
