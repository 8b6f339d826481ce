/*
 * Settings for one note, serialized as XML to a file named by Id; Text holds the colour string.
 */
using System;

namespace StickyNotes
{
    public class WindowArgs
    {
        public Guid Id { get; set; }
        public string Text { get; set; }
        public double Top { get; set; }
        public double Left { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public bool Maximised { get; set; }
        public bool HasText { get; set; }
    }
}
