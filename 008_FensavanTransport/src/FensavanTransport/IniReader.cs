/*
 * Reads an INI-style text file once and answers lookups by section and key, both compared
 * case-insensitively under the invariant culture. Lines before any section header go into the
 * section named by the empty string. The shorter GetValue overloads reach that section, but
 * GetSections leaves it out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FensavanTransport
{
    internal class IniReader
    {
        private Dictionary<string, Dictionary<string, string>> ini = new Dictionary<string, Dictionary<string, string>>(StringComparer.InvariantCultureIgnoreCase);

        public IniReader(string file)
        {
            if (!File.Exists(file))
                throw new Exception($"ini file {file} not found!");

            string content = File.ReadAllText(file);
            var settings = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            ini[""] = settings;
            // Each line is trimmed after splitting on \n, which also strips the \r of Windows line
            // endings; blank lines are skipped.
            foreach (string line in content.Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Where(t => !string.IsNullOrWhiteSpace(t))
                .Select(t => t.Trim()))
            {
                // The check runs after trimming, so indented semicolon comment lines are skipped
                // too.
                if (line.StartsWith(";"))
                    continue;

                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    settings = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                    // The name is the text between the brackets; a repeated header replaces the
                    // earlier dictionary, so that section's earlier keys are lost.
                    ini[line.Substring(1, line.LastIndexOf("]") - 1)] = settings;
                    continue;
                }

                // Splits at the first = only, so later = signs stay in the value; nothing around
                // it is trimmed, so "a = b" stores key "a " and value " b". A repeated key keeps
                // its last value.
                int separatorIndex = line.IndexOf("=");
                if (separatorIndex == -1)
                    settings[line] = "";
                else
                    settings[line.Substring(0, separatorIndex)] = line.Substring(separatorIndex + 1);

            }
        }

        public string GetValue(string key)
        {
            return GetValue(key, "", "");
        }

        public string GetValue(string key, string section)
        {
            return GetValue(key, section, "");
        }

        public string GetValue(string key, string section, string @default)
        {
            // A missing section or key returns the default, which is empty text in the shorter
            // overloads.
            if (!ini.ContainsKey(section))
                return @default;
            if (!ini[section].ContainsKey(key))
                return @default;

            return ini[section][key];
        }

        public string[] GetKeys(string section)
        {
            if (!ini.ContainsKey(section))
                return new string[0];

            return ini[section].Keys.ToArray();
        }

        public string[] GetSections()
        {
            return ini.Keys.Where(t => t != "").ToArray();
        }
    } /* IniReader */
} /* FensavanTransport */
