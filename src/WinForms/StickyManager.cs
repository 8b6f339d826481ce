/*
 * Runs the tray side of the program: a notification-area icon whose menu creates notes, shows an
 * about window and exits, plus the list of open note forms. Init builds the menu, reloads saved
 * notes through StickyXMLManager, starts a keyboard hook that opens a note at the cursor, and
 * starts a periodic save timer. Each StickyNoteForm inserts its own entry at the top of StickyMenu
 * when it loads and removes it when it closes. The menu's item events keep a separator between
 * those entries and the fixed items.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace StickyNotes
{
    class StickyManager
    {
        private static readonly StickyManager _instance = new StickyManager();

        /// <summary>
        /// Replaced wholesale by the loaded list in RestoreStickyNotes; the save timer and the Exit
        /// item write whatever it holds.
        /// </summary>
        private List<StickyNoteForm> notes = new List<StickyNoteForm>();
        private NotifyIcon stickyIcon = new NotifyIcon();
        private ContextMenuStrip stickyMenu = new ContextMenuStrip();
        private ToolStripMenuItem menuItemExit = new ToolStripMenuItem("Exit");
        private ToolStripMenuItem menuItemNewSticky = new ToolStripMenuItem("Create Sticky Note");
        private ToolStripMenuItem menuItemAbout = new ToolStripMenuItem("About");
        /// <summary>
        /// Used only by stickyMenu_ItemHandler, and distinct from the unnamed separator that sits
        /// above Exit.
        /// </summary>
        private ToolStripSeparator menuSeparator = new ToolStripSeparator();
        private Timer saveTimer = new Timer();
 

        internal StickyManager()
        {

        }

        public static StickyManager Instance
        {
            get { return _instance; }
        }

        public ContextMenuStrip StickyMenu
        {
            get { return stickyMenu; }
        }

        public void Init()
        {
            // The menu and its item handlers must exist before notes are restored, because each
            // restored form inserts its entry into StickyMenu while loading.
            setupContextMenu();
            RestoreStickyNotes();
            KeyboardHook.Start();
            KeyboardHook.HookCalled+= new KeyboardHook.HookedCalledEventHandler(KeyboardHook_HookCalled);
            // 50000 ms, so notes are saved about every 50 seconds.
            saveTimer.Interval = 50000;
            saveTimer.Tick +=new EventHandler(saveTimer_Tick);
            saveTimer.Start();
        }

        public void Exit()
        {
            stickyIcon.Dispose();
            saveTimer.Stop();
            KeyboardHook.Stop();
        }

        public void RemoveStickyFromCollection(StickyNoteForm sticky)
        {
            notes.Remove(sticky);
        }

        private void setupContextMenu()
        {
            menuItemExit.Click += new EventHandler(menuItemExit_Click);
            menuItemNewSticky.Click += new EventHandler(menuItemNewSticky_Click);
            menuItemAbout.Click += new EventHandler(menuItemAbout_Click);

            // Subscribed before the fixed items are added; those four adds reach counts 1 to 4
            // only, so no separator is inserted yet.
            stickyMenu.ItemAdded +=new ToolStripItemEventHandler(stickyMenu_ItemHandler);
            stickyMenu.ItemRemoved += new ToolStripItemEventHandler(stickyMenu_ItemHandler);

            stickyMenu.Items.Add(menuItemNewSticky);
            stickyMenu.Items.Add(menuItemAbout);
            stickyMenu.Items.Add(new ToolStripSeparator());
            stickyMenu.Items.Add(menuItemExit);

            stickyIcon.Icon = new Icon("icon.ico");
            stickyIcon.Text = "Sticky Notes";
            stickyIcon.ContextMenuStrip = stickyMenu;
            stickyIcon.Visible = true;
        }

        private void RestoreStickyNotes()
        {
            // Show raises each form's Load, which adds that note's tray menu entry.
            notes = new StickyXMLManager().LoadNotesFromXML();

            if (notes.Count > 0)
            {
                foreach (StickyNoteForm _note in notes)
                {
                    _note.Show();
                }
            }
        }

        private void newSticky(bool setLocation)
        {
            StickyNoteForm _sticky = new StickyNoteForm();
            if(setLocation)
            {
                // Used on the keyboard hook path so the note appears at the mouse pointer; the
                // form's Manual start position keeps this location.
                _sticky.SetDesktopLocation(Cursor.Position.X, Cursor.Position.Y);
            }

            _sticky.ShowInTaskbar = false;
            _sticky.Show();
            notes.Add(_sticky);
        }

        private void saveTimer_Tick(object sender, EventArgs e)
        {
            new StickyXMLManager().SaveNotesToXML(notes);
        }

        private void menuItemAbout_Click(object sender, EventArgs e)
        {
            new AboutStickyNotes().Show();
        }

        /// <summary>
        /// The fixed menu has four items: Create, About, a separator and Exit. Note entries sit
        /// above them, and menuSeparator divides the notes from the fixed items.
        /// </summary>
        private void stickyMenu_ItemHandler(object sender, ToolStripItemEventArgs e)
        {

            if (stickyMenu.Items.Contains(menuSeparator))
            {
                // Five items including menuSeparator means no note entries remain, so the divider
                // is dropped.
                if (stickyMenu.Items.Count == 5)
                {
                    stickyMenu.Items.Remove(menuSeparator);
                }
            }
            else
            {
                if (stickyMenu.Items.Count > 4)
                {
                    // Example: with one note entry the menu holds five items (note, Create, About,
                    // separator, Exit), so the divider goes at index 1, just under the note. That
                    // insert raises ItemAdded again, but the count is then six, so nothing more
                    // happens. Removing the divider leaves four items, which is not above four, so
                    // it is not put back.
                    stickyMenu.Items.Insert(stickyMenu.Items.Count - 4, menuSeparator);
                }
            }

        }

        private void menuItemNewSticky_Click(object sender, EventArgs e)
        {
            newSticky(false);
        }

        private void KeyboardHook_HookCalled(object sender, EventArgs e)
        {
            newSticky(true);
        }

        private void menuItemExit_Click(object sender, EventArgs e)
        {
            // Saving before Application.Exit keeps edits made since the last timer tick.
            new StickyXMLManager().SaveNotesToXML(notes);
            Application.Exit();
        }
    }
}
