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
            if (!File.Exists(path))
                return "";
            string current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq > 0 && String.Equals(current, Section, StringComparison.OrdinalIgnoreCase)
                    && String.Equals(line.Substring(0, eq).Trim(), Key, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(eq + 1).Trim();
            }
            return "";
        }

        /// <summary>
        /// Creates the file, the section and the key when they are missing, and replaces an existing
        /// value in place.
        /// </summary>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
            string current = null;
            int sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                if (!String.Equals(current, Section, StringComparison.OrdinalIgnoreCase))
                    continue;
                if (line.Length > 0)
                    sectionEnd = i;
                int eq = line.IndexOf('=');
                if (eq > 0 && String.Equals(line.Substring(0, eq).Trim(), Key, StringComparison.OrdinalIgnoreCase))
                {
                    lines[i] = Key + "=" + Value;
                    File.WriteAllLines(path, lines.ToArray());
                    return;
                }
            }
            if (sectionEnd < 0)
            {
                int header = lines.FindIndex(l => String.Equals(l.Trim(), "[" + Section + "]", StringComparison.OrdinalIgnoreCase));
                if (header < 0)
                {
                    lines.Add("[" + Section + "]");
                    header = lines.Count - 1;
                }
                sectionEnd = header;
            }
            lines.Insert(sectionEnd + 1, Key + "=" + Value);
            File.WriteAllLines(path, lines.ToArray());
        }
    }
}
