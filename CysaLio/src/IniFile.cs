using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace CysaLio
{
    /// <summary>
    /// Reads an INI file: [Section] headers, key=value lines, and comment lines that start with ';'
    /// or '#'. Sections and keys ignore case; a missing file, key or unreadable value gives the
    /// default.
    /// </summary>
    public class IniFile
    {
        private readonly Dictionary<string, string> _values = new(StringComparer.OrdinalIgnoreCase);

        /// <param name="path">The INI file.</param>
        /// <param name="defaultSection">The section of the key=value lines that come before any header.</param>
        public IniFile(string path, string defaultSection)
        {
            if (!File.Exists(path))
            {
                return;
            }
            string section = defaultSection;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith('[') && line.EndsWith(']'))
                {
                    section = line[1..^1].Trim();
                }
                else if (line.Length > 0 && line[0] != ';' && line[0] != '#' && line.Contains('='))
                {
                    int equals = line.IndexOf('=');
                    _values[$"{section}\n{line[..equals].Trim()}"] = line[(equals + 1)..].Trim();
                }
            }
        }

        public string ReadString(string section, string key, string defaultValue)
            => _values.TryGetValue($"{section}\n{key}", out string? value) ? value : defaultValue;

        public bool ReadBoolean(string section, string key, bool defaultValue)
            => ReadString(section, key, string.Empty).ToLowerInvariant() switch
            {
                "true" or "yes" or "on" or "1" => true,
                "false" or "no" or "off" or "0" => false,
                _ => defaultValue,
            };

        public int ReadInt32(string section, string key, int defaultValue)
            => int.TryParse(ReadString(section, key, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;

        public double ReadDouble(string section, string key, double defaultValue)
            => double.TryParse(ReadString(section, key, string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : defaultValue;
    }
}
