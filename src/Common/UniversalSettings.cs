/*
 * Reads a settings text file once, in the constructor, into one dictionary keyed by section and
 * key. Later lookups and overrides go only to that dictionary, because Setbykey never writes the
 * file.
 */
using System.Collections.Generic;
using System.IO;
using Termostat.Common.Interfaces;

namespace Termostat6.Common
{
    /// <summary>
    /// Настройки программы из текстового файла: строки "[раздел]" и "ключ=значение", ';' — комментарий.
    /// </summary>
    public class UniversalSettings : IUniversalSettings
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public UniversalSettings(string path)
        {
            string section = "";
            // Lines before any section header are stored under the empty section name, and a
            // repeated key overwrites the earlier value.
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                // A line such as "a=b=c" splits at its first '=', giving key "a" and value "b=c";
                // a line starting with '=' is skipped.
                int eq = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2).Trim();
                else if (!line.StartsWith(";") && eq > 0)
                    Setbykey(section, line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim());
            }
        }

        // null, если ключа нет
        public string Getbykey(string section, string key)
        {
            string value;
            return values.TryGetValue(section + "\n" + key, out value) ? value : null;
        }

        public void Setbykey(string section, string key, string value)
        {
            values[section + "\n" + key] = value;
        }
    }
}
