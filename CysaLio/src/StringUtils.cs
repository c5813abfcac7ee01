using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace CysaLio
{
    /// <summary>
    /// String and path helpers the doors share.
    /// </summary>
    public static class StringUtils
    {
        public static string PathCombine(string first, string second) => Path.Combine(first, second);

        /// <summary>
        /// Breaks text into lines of at most width characters at the spaces; a longer word is split.
        /// </summary>
        public static string[] WordWrap(this string text, int width) => AnsiWordWrapper.Wrap(text, width);

        /// <summary>
        /// Turns a date and time such as "2024-06-01T17:42" into "17:42"; text that is no date comes
        /// back as it is.
        /// </summary>
        public static string TimeTo24(string time)
            => DateTime.TryParse(time, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsed)
                ? parsed.ToString("HH:mm", CultureInfo.InvariantCulture)
                : time;

        /// <summary>
        /// Removes every occurrence of remove and the spaces left at the ends.
        /// </summary>
        public static string RemoveSubstring(string text, string remove) => text.Replace(remove, string.Empty).Trim();

        public static string PadRight(string text, char pad, int width) => text.PadRight(width, pad);
    }

    public static class AnsiStripper
    {
        // A CSI sequence (ESC [ parameters final) or a two-character escape.
        internal static readonly Regex Escape = new(@"\x1B(?:\[[0-?]*[ -/]*[@-~]|[@-Z\\-_])", RegexOptions.Compiled);

        public static string StripAnsi(string text) => Escape.Replace(text, string.Empty);
    }

    public static class AnsiWordWrapper
    {
        /// <summary>
        /// Word wrap to width visible columns: escape codes take no room and stay with their word.
        /// </summary>
        public static string[] Wrap(string text, int width)
        {
            var lines = new List<string>();
            var line = new StringBuilder();
            int lineLength = 0;
            bool empty = true;

            foreach (string word in text.Split(' '))
            {
                int length = AnsiStripper.StripAnsi(word).Length;
                if (!empty && lineLength + 1 + length > width)
                {
                    lines.Add(line.ToString());
                    line.Clear();
                    lineLength = 0;
                    empty = true;
                }
                if (!empty)
                {
                    line.Append(' ');
                    lineLength++;
                }
                string rest = word;
                while (width > 0 && lineLength + AnsiStripper.StripAnsi(rest).Length > width)
                {
                    int cut = VisibleIndex(rest, width - lineLength);
                    lines.Add(line.Append(rest[..cut]).ToString());
                    line.Clear();
                    lineLength = 0;
                    rest = rest[cut..];
                }
                line.Append(rest);
                lineLength += AnsiStripper.StripAnsi(rest).Length;
                empty = false;
            }
            lines.Add(line.ToString());
            return lines.ToArray();
        }

        /// <summary>
        /// The index in text just past its first count visible characters.
        /// </summary>
        private static int VisibleIndex(string text, int count)
        {
            int index = 0;
            while (index < text.Length && count > 0)
            {
                Match escape = AnsiStripper.Escape.Match(text, index);
                if (escape.Success && escape.Index == index)
                {
                    index += escape.Length;
                    continue;
                }
                index++;
                count--;
            }
            return index;
        }
    }

    /// <summary>
    /// Maps characters to ones that the CP437 character set holds, so they reach a CP437 terminal:
    /// those CP437 lacks become their nearest match (typographic quotes and dashes become plain
    /// ones) or '?'.
    /// </summary>
    public static class Cp437Converter
    {
        private static readonly Encoding Cp437 = GetCp437();

        private static Encoding GetCp437()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return Encoding.GetEncoding(437);
        }

        public static char ConvertToCP437(this char character) => ConvertToCP437(character.ToString())[0];

        public static string ConvertToCP437(this string text) => Cp437.GetString(Cp437.GetBytes(text));
    }

    public static class ReplaceTokens
    {
        /// <summary>
        /// Turns the caret notation of the escape character, "^[" as in "^[1;33m", into the escape
        /// code itself.
        /// </summary>
        public static string ReplaceColorSymbolsTokens(this string text) => text.Replace("^[", "\u001b[");
    }
}
