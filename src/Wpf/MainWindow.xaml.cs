/*
 * Runs a single sticky-note window. It restores position, size, maximised state, colour and rich
 * text from a WindowArgs, and lets the user drag it, resize it through two edge rectangles, zoom
 * text with Ctrl+wheel, change colour and topmost from a context menu, open a neighbouring note,
 * or delete it. Save copies geometry and colour into _args, writes the text as a XamlPackage to
 * path+Id+"xyz", then serializes _args to path+Id. The constructor reads the same two files back.
 * StickyColor holds the colour string currently applied and is the value saved as WindowArgs.Text.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Documents;
using System.Windows.Data;

namespace StickyNotes
{
    public partial class MainWindow : Window
    {
        #region Color_Consts
        /// <summary>
        /// Colour strings passed to BrushConverter and ColorConverter in ChangeColor and saved as
        /// WindowArgs.Text.
        /// </summary>
        private const string pink = "#F1C3F1";
        private const string blue = "#C9ECF8";
        private const string white = "#F5F5F5";
        private const string purple = "#D4CDF3";
        private const string green = "#C5F7C1";
        private const string yellow = "#F8F7B6";
        #endregion

        #region Methods_and_Events
        #region MainWindow
        /// <summary>
        /// Never null once the constructor finishes. Its Id is both the App.windows key and the
        /// stem of both file names.
        /// </summary>
        public WindowArgs _args { get; set; }
        private string StickyColor { get; set; }

        public MainWindow(WindowArgs args = null)
        {
            this.InitializeComponent();

            RTFBox.ContextMenu = GetContextMenu();

            // Default for a note without saved args; on that path ChangeColor is not called, so
            // only the stored value changes.
            StickyColor = yellow; 

            AddImageBrush.ImageSource = new BitmapImage(new Uri("data\\add.png", UriKind.Relative));
            DeleteImageBrush.ImageSource = new BitmapImage(new Uri("data\\delete.png", UriKind.Relative));

            _args = args;
            if (_args != null)
            {
                Top = _args.Top;
                Left = _args.Left;
                Width = _args.Width;
                Height = _args.Height;

                // The bounds are set before maximising, so they become the size the window
                // restores to.
                if (_args.Maximised) this.WindowState = WindowState.Maximized;

                StickyColor = _args.Text;
                ChangeColor(StickyColor);

                // Notes created by App.New have HasText false and stop here, so no content file is
                // opened.
                if (!_args.HasText) return;

                TextRange t = new TextRange(RTFBox.Document.ContentStart, RTFBox.Document.ContentEnd);
                // FileMode.Open throws if the content file does not exist.
                using (FileStream fileStream = new FileStream(App.path + _args.Id + "xyz", FileMode.Open))
                    t.Load(fileStream, DataFormats.XamlPackage);
            }
            else
            {
                // The other fields keep their defaults (0, null, false) until Save fills them.
                _args = new WindowArgs()
                {
                    Id = Guid.NewGuid()
                };
            }
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // A maximised window is first restored under the cursor: centred horizontally,
                // with the cursor 15 px below the top. With the cursor at x 500 and Width 180,
                // Left becomes 410.
                if (this.WindowState == WindowState.Maximized)
                {
                    Point p = e.GetPosition(this);
                    Top = p.Y - 15;
                    Left = p.X - Width / 2;
                    this.WindowState = WindowState.Normal;
                }
                DragMove();
            }
        }

        private void RichTextBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Checks only the Control bit, so Ctrl combined with other modifiers also zooms.
            bool ctrl = (Keyboard.Modifiers & ModifierKeys.Control) > 0;

            if (!ctrl) return;

            zoom(e);
        }

        private void zoom(MouseWheelEventArgs e)
        {
            // Each wheel event changes the size by 1, whatever the delta. Shrinking stops at 5: 6
            // becomes 5, and 5 stays 5. A zero delta grows.
            if (e.Delta < 0)
            {
                if (RTFBox.FontSize > 5)
                    RTFBox.FontSize -= 1;
            }
            else
                RTFBox.FontSize += 1;
        }

        public void Save()
        {
            // RestoreBounds gives the normal-state rectangle, so the next start restores that size
            // and then maximises again from Maximised.
            if (this.WindowState == WindowState.Maximized)
            {
                _args.Top = this.RestoreBounds.Top;
                _args.Left = this.RestoreBounds.Left;
                _args.Height = this.RestoreBounds.Height;
                _args.Width = this.RestoreBounds.Width;
                _args.Maximised = true;
            }
            else
            {
                _args.Top = this.Top;
                _args.Left = this.Left;
                _args.Height = this.Height;
                _args.Width = this.Width;
                _args.Maximised = false;
            }

            _args.Text = StickyColor;
            // Set on every save, so the next start loads the content file written below.
            _args.HasText = true;

            string allText = new TextRange(RTFBox.Document.ContentStart, RTFBox.Document.ContentEnd).Text;
            if (allText.Length > 1)
            {
                // A preview kept only in Tag, not saved. Under 11 characters it drops the last
                // one: "Hello\r\n" (7) gives "Hello\r...". Longer text keeps its first 10
                // characters.
                RTFBox.Tag = allText.Substring(0, allText.Length < 11 ? allText.Length - 1 : 10) + "...";
            }

            TextRange t = new TextRange(RTFBox.Document.ContentStart, RTFBox.Document.ContentEnd);
            // FileMode.Create overwrites the previous content. It is written before the settings
            // file that AppStart enumerates.
            FileStream fileStream = new FileStream(App.path + _args.Id + "xyz", FileMode.Create);
            t.Save(fileStream, DataFormats.XamlPackage);
            fileStream.Close();

            App.SerializeObject(_args, App.path + _args.Id);
        }

        private void NewNote_Click(object sender, RoutedEventArgs e)
        {
            // The new note goes 10 pixels to the right if that spot lies within the virtual screen
            // width. For example, with Left 1700 and Width 180, X is 1890, which is under 1920.
            // Otherwise it goes 10 pixels to the left: New makes it 180 wide, so X is Left minus
            // 190. Either way Y is this note's Top.
            if (SystemParameters.VirtualScreenWidth - (this.Left + this.Width + 10) > 0)
            {
                // The new note takes this note's current colour.
                Point p = new Point() { X = this.Left + this.Width + 10, Y = this.Top };
                ((App)App.Current).New(p, StickyColor);
            }
            else
            {
                // 180 matches the width that App.New gives every new note.
                Point p = new Point() { X = this.Left - 10 - 180, Y = this.Top };
                ((App)App.Current).New(p, StickyColor);
            }
        }
        #endregion

        #region Resizing_related
        /// <summary>
        /// Set while a resize rectangle holds the mouse; Resizeing_Form ignores moves at other
        /// times.
        /// </summary>
        private bool ResizeInProcess;

        private void Resize_Init(object sender, MouseButtonEventArgs e)
        {
            Rectangle senderRect = sender as Rectangle;
            if (senderRect == null) return;
            ResizeInProcess = true;
            // Capture keeps move events coming after the pointer leaves the thin rectangle.
            senderRect.CaptureMouse();
        }

        private void Resize_End(object sender, MouseButtonEventArgs e)
        {
            Rectangle senderRect = sender as Rectangle;
            if (senderRect == null) return;
            ResizeInProcess = false;
            senderRect.ReleaseMouseCapture();
        }

        private void Resizeing_Form(object sender, MouseEventArgs e)
        {
            if (!ResizeInProcess) return;

            Rectangle senderRect = sender as Rectangle;
            if (senderRect == null) return;

            // Window-relative coordinates equal the new size: a pointer at x 300 gives Width 305.
            // Values of 0 or less are ignored.
            double diff_x = e.GetPosition(this).X;
            double diff_y = e.GetPosition(this).Y;

            senderRect.CaptureMouse();
            switch (senderRect.Name)
            {
                case "ResizeWidth":
                    diff_x += 5;
                    if (diff_x > 0) Width = diff_x;
                    break;
                case "ResizeHeight":
                    diff_y += 5;
                    if (diff_y > 0) Height = diff_y;
                    break;
            }
        }
        #endregion

        private void DeleteNote_Click(object sender, RoutedEventArgs e)
        {
            // Removing the dictionary entry stops Application_Deactivated from saving this note
            // and re-creating the files just deleted.
            File.Delete(App.path + _args.Id);
            File.Delete(App.path + _args.Id + "xyz");
            App.windows.Remove(_args.Id);
            this.Close();
        }

        #region ContextMenu
        private ContextMenu GetContextMenu()
        {
            ContextMenu contextMenu = new ContextMenu();
            MenuItem cutItem = new MenuItem { Header = "Cut" };
            MenuItem copyItem = new MenuItem { Header = "Copy" };
            MenuItem pasteItem = new MenuItem { Header = "Paste" };
            MenuItem selectAllItem = new MenuItem { Header = "Select All" };
            MenuItem onTopItem = new MenuItem { Header = "On Top", IsCheckable = true };

            // The check mark follows this window's Topmost. WindowArgs has no field for it, so it
            // is not kept across restarts.
            Binding binding = new Binding("Topmost") { Source = this };
            onTopItem.SetBinding(MenuItem.IsCheckedProperty, binding);

            MenuItem blueItem = new MenuItem { Header = "Blue" };
            MenuItem yellowItem = new MenuItem { Header = "Yellow" };
            MenuItem greenItem = new MenuItem { Header = "Green" };
            MenuItem pinkItem = new MenuItem { Header = "Pink" };
            MenuItem purpleItem = new MenuItem { Header = "Purple" };
            MenuItem whiteItem = new MenuItem { Header = "White" };

            #region EventHandlers
            cutItem.Click += (s, e) => this.RTFBox.Cut();
            // Cut and Copy are enabled only while RTFBox reports an active selection; each item
            // gets its own Binding.
            Binding selectedText = new Binding("IsSelectionActive") { Source = RTFBox };
            cutItem.SetBinding(MenuItem.IsEnabledProperty, selectedText);

            copyItem.Click += (s, e) => this.RTFBox.Copy();
            Binding selectedText2 = new Binding("IsSelectionActive") { Source = RTFBox };
            copyItem.SetBinding(MenuItem.IsEnabledProperty, selectedText2);

            pasteItem.Click += (s, e) => this.RTFBox.Paste();

            selectAllItem.Click += (s, e) => this.RTFBox.SelectAll();

            // ChangeColor also updates StickyColor, so the next Save keeps the choice.
            blueItem.Click += (s, e) => ChangeColor(blue);

            yellowItem.Click += (s, e) => ChangeColor(yellow);

            greenItem.Click += (s, e) => ChangeColor(green);

            pinkItem.Click += (s, e) => ChangeColor(pink);

            purpleItem.Click += (s, e) => ChangeColor(purple);

            whiteItem.Click += (s, e) => ChangeColor(white);
            #endregion
            
            contextMenu.Items.Add(cutItem);
            contextMenu.Items.Add(copyItem);
            contextMenu.Items.Add(pasteItem);
            contextMenu.Items.Add(new Separator());
            contextMenu.Items.Add(selectAllItem);
            contextMenu.Items.Add(new Separator());
            contextMenu.Items.Add(onTopItem);
            contextMenu.Items.Add(new Separator());
            contextMenu.Items.Add(blueItem);
            contextMenu.Items.Add(greenItem);
            contextMenu.Items.Add(pinkItem);
            contextMenu.Items.Add(purpleItem);
            contextMenu.Items.Add(whiteItem);
            contextMenu.Items.Add(yellowItem);
            return contextMenu;
        }

        private void ChangeColor(string  color)
        {
            // The button strip gets a solid brush, and both gradient stops get the same colour.
            StickyColor = color;
            BrushConverter brushConverter = new BrushConverter();
            ColorConverter colorConverter = new ColorConverter();
            ButtonGrid.Background = (Brush)brushConverter.ConvertFrom(color);
            GStop1.Color = (Color)colorConverter.ConvertFrom(color);
            GStop2.Color = GStop1.Color;
        }
        #endregion
        #endregion
    }
}
