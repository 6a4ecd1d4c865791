/*
 * Reads the whole file as UTF-8 lines on each call. The getter returns the first matching key of
 * the named section. The setter replaces or inserts one line and then rewrites the entire file.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CAN_Center
{
    /// <summary>
    /// Reads and writes keys of a plain INI file ([section] and key=value lines).
    /// </summary>
    public class ini
    {
        public string GetValString(string section, string key, string def, string path)
        {
            // A missing file is not an error; it gives the default, as does a key or section that
            // is not found.
            if (!File.Exists(path)) return def;
            string current = null;
            foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                string line = raw.Trim();
                // Both section names and keys are compared exactly, so "Port" and "port" are
                // different keys.
                if (line.StartsWith("[") && line.EndsWith("]")) current = line.Substring(1, line.Length - 2).Trim();
                else if (current == section && line.Contains("=") && line.Substring(0, line.IndexOf('=')).Trim() == key)
                    return line.Substring(line.IndexOf('=') + 1).Trim();
            }
            return def;
        }

        public void setProfile(string section, string key, string value, string path)
        {
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.UTF8)) : new List<string>();
            // The line must equal "[section]" once its outer spaces are trimmed; spaces inside the
            // brackets keep it from matching.
            int sectionAt = lines.FindIndex(l => l.Trim() == "[" + section + "]");
            if (sectionAt < 0)
            {
                lines.Add("[" + section + "]");
                // A new section is appended at the end of the file, with its key as its only line.
                lines.Add(key + "=" + value);
            }
            else
            {
                int i = sectionAt + 1;
                // The scan ends at the next header or at the end of the file; on a match, break
                // leaves i on the replaced line.
                for (; i < lines.Count && !lines[i].Trim().StartsWith("["); i++)
                {
                    if (lines[i].Contains("=") && lines[i].Substring(0, lines[i].IndexOf('=')).Trim() == key)
                    {
                        lines[i] = key + "=" + value;
                        break;
                    }
                }
                // After a replacement, lines[i] is a key line, so nothing is inserted. Otherwise i
                // is the next header or the file's end, and the key is added as the last line of
                // its section. For example, "[A]", "x=1", "[B]" with key y gives "[A]", "x=1",
                // "y=…", "[B]".
                if (i == lines.Count || lines[i].Trim().StartsWith("[")) lines.Insert(i, key + "=" + value);
            }
            File.WriteAllLines(path, lines.ToArray(), Encoding.UTF8);
        }
    }
}
