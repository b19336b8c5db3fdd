using System;
using System.Collections.Generic;
using System.IO;

namespace VMDS.Business.Processes
{
    /// <summary>
    /// INI file of [section] and key=value lines. Every call reads the file again, so values are
    /// never cached in memory.
    /// </summary>
    public class IniFile
    {
        private string path;

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        /// <summary>
        /// A missing file, section or key gives an empty string.
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            List<string> lines = ReadLines();
            int sectionEnd;
            int i = Find(lines, Section, Key, out sectionEnd);
            return i < 0 ? "" : lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Creates the file, the section and the key when they are missing, and replaces an existing
        /// value in place.
        /// </summary>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            List<string> lines = ReadLines();
            int sectionEnd;
            int i = Find(lines, Section, Key, out sectionEnd);
            if (i >= 0)
                lines[i] = Key + "=" + Value;
            else
            {
                if (sectionEnd < 0)
                {
                    lines.Add("[" + Section + "]");
                    sectionEnd = lines.Count - 1;
                }
                lines.Insert(sectionEnd + 1, Key + "=" + Value);
            }
            File.WriteAllLines(path, lines.ToArray());
        }

        private List<string> ReadLines()
        {
            return File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
        }

        /// <summary>
        /// The index of the key's line in the section, or -1. sectionEnd is the section's last
        /// non-blank line (its header when it is empty), or -1 when there is no such section.
        /// </summary>
        private static int Find(List<string> lines, string Section, string Key, out int sectionEnd)
        {
            string current = null;
            sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                bool header = line.StartsWith("[") && line.EndsWith("]");
                if (header)
                    current = line.Substring(1, line.Length - 2).Trim();
                if (!String.Equals(current, Section, StringComparison.OrdinalIgnoreCase))
                    continue;
                if (line.Length > 0)
                    sectionEnd = i;
                int eq = line.IndexOf('=');
                if (!header && eq > 0 && String.Equals(line.Substring(0, eq).Trim(), Key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
