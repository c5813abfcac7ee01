using System;
using System.Collections.Generic;
using System.Text;

namespace CysaLio
{
    /// <summary>
    /// A multi-line text field drawn in the rectangle at (x, y), width by height: the text wraps at
    /// the width and scrolls to keep the cursor in view. The caller reads keys and hands them to
    /// HandleKey, which returns false to end editing (Ctrl-Z), and draws with Redraw.
    /// </summary>
    public class TextEditor
    {
        private readonly StringBuilder _text;
        private readonly int _x;
        private readonly int _y;
        private readonly int _width;
        private readonly int _height;
        private readonly int _maxLength;
        private int _cursor;

        public TextEditor(string text, int x, int y, int width, int height, int maxLength)
        {
            _text = new StringBuilder(text.Length > maxLength ? text[..maxLength] : text);
            _x = x;
            _y = y;
            _width = Math.Max(1, width);
            _height = Math.Max(1, height);
            _maxLength = maxLength;
            _cursor = _text.Length;
        }

        public string Text => _text.ToString();

        /// <summary>
        /// Whether Enter puts a line break into the text.
        /// </summary>
        protected virtual bool AcceptsNewLines => false;

        /// <summary>
        /// Backspace deletes before the cursor, ← and → move it, printable keys (and Enter where
        /// AcceptsNewLines) are inserted while the text is shorter than maxLength.
        /// </summary>
        public bool HandleKey(char key)
        {
            switch (key)
            {
                case '\u001a':
                    return false;
                case '\b':
                case '\u007f':
                    if (_cursor > 0)
                    {
                        _text.Remove(--_cursor, 1);
                    }
                    break;
                case '←':
                    _cursor = Math.Max(0, _cursor - 1);
                    break;
                case '→':
                    _cursor = Math.Min(_text.Length, _cursor + 1);
                    break;
                default:
                    bool insert = key == '\n' ? AcceptsNewLines : !char.IsControl(key) && key is not ('↑' or '↓' or '⇞' or '⇟');
                    if (insert && _text.Length < _maxLength)
                    {
                        _text.Insert(_cursor++, key);
                    }
                    break;
            }
            return true;
        }

        public void Redraw()
        {
            // Each row's start index in the text; the cursor's row is the last that starts at or before it.
            var rows = new List<int> { 0 };
            int column = 0;
            for (int i = 0; i < _text.Length; i++)
            {
                if (_text[i] == '\n' || column == _width)
                {
                    rows.Add(_text[i] == '\n' ? i + 1 : i);
                    column = _text[i] == '\n' ? 0 : 1;
                }
                else
                {
                    column++;
                }
            }
            int cursorRow = rows.FindLastIndex(start => start <= _cursor);
            int first = Math.Max(0, cursorRow - _height + 1);

            var screen = new StringBuilder();
            for (int row = 0; row < _height; row++)
            {
                string line = string.Empty;
                if (first + row < rows.Count)
                {
                    int start = rows[first + row];
                    int end = first + row + 1 < rows.Count ? rows[first + row + 1] : _text.Length;
                    line = _text.ToString(start, end - start).TrimEnd('\n');
                }
                screen.Append($"\u001b[{_y + row};{_x}H{line.PadRight(_width)}");
            }
            int cursorColumn = Math.Min(_cursor - rows[cursorRow], _width - 1);
            screen.Append($"\u001b[{_y + cursorRow - first};{_x + cursorColumn}H");
            Door.Write(screen.ToString());
        }
    }

    /// <summary>
    /// The TextEditor for whole messages: Enter starts a new line.
    /// </summary>
    public class FullScreenTextEditor : TextEditor
    {
        public FullScreenTextEditor(string text, int x, int y, int width, int height, int maxLength)
            : base(text, x, y, width, height, maxLength)
        {
        }

        protected override bool AcceptsNewLines => true;
    }
}
