/*
 * Shows a single sticky note: a rich text box fills the form and carries a context menu for
 * pinning, always-on-top, translucency, background color and closing. On load the form inserts an
 * entry into StickyManager's tray menu, labelled with the note's first line and refreshed on every
 * text change; clicking that entry brings the note forward. Closing removes that entry and drops
 * the form from the manager's note list. While the note is unpinned, a left-button drag on the
 * text moves the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace StickyNotes
{
    public class StickyNoteForm : Form
    {
        private bool pinned;
        /// <summary>
        /// Sending these as a non-client click on the caption makes Windows start an ordinary
        /// window move, which is how a drag on the text box moves the form.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HTCAPTION = 0x2;
        private System.ComponentModel.IContainer components;
        private ContextMenuStrip stickyContextMenu;
        private ToolStripMenuItem pinToolStripMenuItem;
        private ToolStripMenuItem closeToolStripMenuItem;
        private RichTextBox rtfMessage;
        private ToolStripMenuItem aotMenuItem;
        private ToolStripMenuItem colorToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ColorDialog stickyColorPicker;
        private ToolStripMenuItem translucentToolStripMenuItem;

        private ToolStripMenuItem _menuItem;

        [DllImport("User32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("User32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam); 

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The text box's 76 by 79 size here is replaced on Load by the form's size. The Manual
        /// start position lets a location set before Show take effect.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            stickyContextMenu = new ContextMenuStrip(components);
            pinToolStripMenuItem = new ToolStripMenuItem();
            aotMenuItem = new ToolStripMenuItem();
            translucentToolStripMenuItem = new ToolStripMenuItem();
            colorToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            closeToolStripMenuItem = new ToolStripMenuItem();
            rtfMessage = new RichTextBox();
            stickyColorPicker = new ColorDialog();
            stickyContextMenu.SuspendLayout();
            SuspendLayout();
            // 
            // stickyContextMenu
            // 
            stickyContextMenu.Items.AddRange(new ToolStripItem[] { pinToolStripMenuItem, aotMenuItem, translucentToolStripMenuItem, colorToolStripMenuItem, toolStripSeparator1, closeToolStripMenuItem });
            stickyContextMenu.Name = "contextMenuStrip1";
            stickyContextMenu.Size = new System.Drawing.Size(224, 142);
            // 
            // pinToolStripMenuItem
            // 
            pinToolStripMenuItem.Name = "pinToolStripMenuItem";
            pinToolStripMenuItem.Size = new System.Drawing.Size(223, 22);
            pinToolStripMenuItem.Text = "&Pin To Desktop";
            pinToolStripMenuItem.Click += new EventHandler(pinToolStripMenuItem_Click);
            // 
            // aotMenuItem
            // 
            aotMenuItem.Name = "aotMenuItem";
            aotMenuItem.Size = new System.Drawing.Size(223, 22);
            aotMenuItem.Text = "Always On &Top";
            aotMenuItem.Click += new EventHandler(aotMenuItem_Click);
            // 
            // translucentToolStripMenuItem
            // 
            translucentToolStripMenuItem.Name = "translucentToolStripMenuItem";
            translucentToolStripMenuItem.Size = new System.Drawing.Size(223, 22);
            translucentToolStripMenuItem.Text = "Transl&ucent";
            translucentToolStripMenuItem.Click += new EventHandler(translucentToolStripMenuItem_Click);
            // 
            // colorToolStripMenuItem
            // 
            colorToolStripMenuItem.Name = "colorToolStripMenuItem";
            colorToolStripMenuItem.Size = new System.Drawing.Size(223, 22);
            colorToolStripMenuItem.Text = "Change &Background Color";
            colorToolStripMenuItem.Click += new EventHandler(colorToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(220, 6);
            // 
            // closeToolStripMenuItem
            // 
            closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            closeToolStripMenuItem.Size = new System.Drawing.Size(223, 22);
            closeToolStripMenuItem.Text = "&Close";
            closeToolStripMenuItem.Click += new EventHandler(closeToolStripMenuItem_Click);
            // 
            // rtfMessage
            // 
            rtfMessage.BackColor = System.Drawing.Color.FromArgb(255, 255, 128);
            rtfMessage.BorderStyle = BorderStyle.FixedSingle;
            rtfMessage.ContextMenuStrip = stickyContextMenu;
            rtfMessage.Location = new System.Drawing.Point(0, 0);
            rtfMessage.Margin = new Padding(2);
            rtfMessage.Name = "rtfMessage";
            rtfMessage.Size = new System.Drawing.Size(76, 79);
            rtfMessage.TabIndex = 1;
            rtfMessage.Text = "";
            // 
            // StickyNoteForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(255, 255, 128);
            ClientSize = new System.Drawing.Size(195, 210);
            ControlBox = false;
            Controls.Add(this.rtfMessage);
            Margin = new Padding(2);
            Name = "StickyNoteForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Load += new EventHandler(StickyNoteForm_Load);
            stickyContextMenu.ResumeLayout(false);
            ResumeLayout(false);

        }

        /// <summary>
        /// A pinned note gets a fixed border so it cannot be resized, and rtfMessage_MouseDown
        /// stops it from being dragged.
        /// </summary>
        public bool Pinned
        {
            get { return pinned; }
            set 
            {
                pinned = value;
                pinToolStripMenuItem.Checked = value;
                if (value)
                {
                    FormBorderStyle = FormBorderStyle.Fixed3D;
                } else {
                    FormBorderStyle = FormBorderStyle.Sizable;
                    }
                }
            }

        public bool Translucent
        {
            // Derived from Opacity, so any value other than 1 reads as translucent; the setter
            // only switches between 0.5 and 1.0.
            get { return Opacity != 1; }
            set 
            {
                if (value)
                {
                    Opacity = 0.5;
                    translucentToolStripMenuItem.Checked = true;
                }
                else
                {
                    Opacity = 1.0;
                    translucentToolStripMenuItem.Checked = false;
                }
            }
        }

        public string Message
        {
            get { return rtfMessage.Text; }
            set { rtfMessage.Text = value; }
        }

        public StickyNoteForm()
        {
            InitializeComponent();
        }

        private void StickyNoteForm_Load(object sender, EventArgs e)
        {
            // Takes the check mark from whatever TopMost holds when the form loads, instead of
            // assuming it is off.
            aotMenuItem.Checked = TopMost;

            if(Message == string.Empty)
            {
                // This runs before _menuItem exists and before TextChanged is hooked; hooking
                // first would call SetMenuText with a null _menuItem.
                Message = "New Sticky";
            }
            
            _menuItem = new ToolStripMenuItem();
            SetMenuText(Message);
            _menuItem.Click += new EventHandler(_menuItem_Click);
            // Index 0 puts the newest note at the top of the tray menu, and the insert fires the
            // manager's separator handler.
            StickyManager.Instance.StickyMenu.Items.Insert(0, _menuItem);
            rtfMessage.TextChanged += new EventHandler(rtfMessage_TextChanged);

            rtfMessage.Height = this.Height;
            rtfMessage.Width = this.Width;

            this.Resize += new EventHandler(StickyNoteForm_Resize);
            rtfMessage.MouseDown += new MouseEventHandler(rtfMessage_MouseDown);

            rtfMessage.BackColor = this.BackColor;
            FormClosed += new FormClosedEventHandler(StickyNoteForm_FormClosed);
        }

        private void rtfMessage_MouseDown(object sender, MouseEventArgs e) 
        {
            if (!pinned)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Releasing the capture the text box took on button-down lets the synthesized
                    // caption click start the system move.
                    ReleaseCapture();
                    SendMessage(this.Handle, WM_NCLBUTTONDOWN, HTCAPTION, 0);
                }
            }
        }

        private void StickyNoteForm_Resize(object sender, EventArgs e) 
        {
            rtfMessage.Width = this.Width;
            rtfMessage.Height = this.Height;
        }

        private void rtfMessage_TextChanged(object sender, EventArgs e)
        {
            SetMenuText(Message);
        }

        private void _menuItem_Click(object sender, EventArgs e)
        {
            this.BringToFront();
        }

        private void StickyNoteForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            closeSticky();
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Close raises FormClosed, whose handler also calls closeSticky.
            this.Close();
            closeSticky();
        }

        private void pinToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Pinned)
            {
                Pinned = false;
            } else {
                Pinned = true;
            }
        }

        private void aotMenuItem_Click(object sender, EventArgs e)
        {
            if (TopMost)
            {
                TopMost = false;
            }
            else
            {
                TopMost = true;
            }

            aotMenuItem.Checked = TopMost;
        }

        private void colorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (stickyColorPicker.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // Both are set because the text box covers the form; a cancelled dialog returns early
            // and leaves the color unchanged.
            this.BackColor = stickyColorPicker.Color;
            rtfMessage.BackColor = stickyColorPicker.Color;
        }

        private void translucentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Translucent)
            {
                Translucent = false;
            }
            else
            {
                Translucent = true;
            }
        }

        public void SetMenuText(string text)
        {
            // Each newline character is a separator on its own, so any line break gives more than
            // one piece; for example "Buy milk\nEggs" gives the label "Buy milk...".
            string[] _lines = text.Split(Environment.NewLine.ToCharArray());
            string addDots = string.Empty;
            
            if (_lines.Length > 1)
            {
                addDots = "...";
            }

            // A long first line is cut to 20 characters, so "A very long first line here" becomes
            // "A very long first li...". This needs _menuItem, so it works only after Load; empty
            // text gives an empty label.
            if (_lines[0].Length > 20)
            {
                _menuItem.Text = _lines[0].Substring(0, 20) + "...";
            }
            else
            {
                _menuItem.Text = _lines[0] + addDots;
            }

        }

        private void closeSticky()
        {
            // _menuItem is set only in Load, so a form that never loaded has no tray entry to
            // remove.
            if(_menuItem != null)
            {
                StickyManager.Instance.StickyMenu.Items.Remove(_menuItem);
                StickyManager.Instance.RemoveStickyFromCollection(this);
            }
        }
    }
}
