/*
 * Turns semicolon-separated localization text into a dictionary from upper-cased text IDs to
 * strings. An entry line starts with TID or "TID, and any other non-empty line is appended to the
 * value of the entry above it. An optional merge dictionary seeds the result, so entries in the
 * parsed data override seeded values with the same key.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Garvotor.Localization
{
    public class CsvLocalizationParser : ILocalizationParser
    {
        private const string TextIdKey = "TID";
        private const string TextIdQuotedKey = "\"TID";
        private const char Spliter = ';';
        private const char KeyEncapsulator = '"';

        public Dictionary<string, string> Parse(string data)
        {
            return Parse(data, null);
        }

        public Dictionary<string, string> Parse(string data, Dictionary<string, string> merge)
        {
            // The merge dictionary is copied, never modified, so one fallback dictionary can seed
            // many languages.
            Dictionary<string, string> dic = merge != null ? new Dictionary<string, string>(merge) : new Dictionary<string, string>();

            using (StringReader reader = new StringReader(data))
            {
                string line;
                string currentKey = null;
                while ((line = reader.ReadLine()) != null)
                {
                    // For example, "TID_HELLO;Hi;there" becomes key TID_HELLO with value "Hi",
                    // because only the second field is kept. A TID line with no ';' is skipped and
                    // leaves currentKey unchanged.
                    if (line.StartsWith(TextIdKey))
                    {
                        string[] split = line.Split(Spliter);
                        if (split.Length > 1)
                        {
                            currentKey = split[0].ToUpper();
                            dic[currentKey] = split[1];
                        }
                    }
                    else if (line.StartsWith(TextIdQuotedKey))
                    {
                        string[] split = line.Split(Spliter);
                        // This path removes the quotes around the key field, and the value field's
                        // opening quote and its closing one when the field ends with it. It assumes
                        // both fields exist, so a quoted line without ';' makes split[1] throw.
                        currentKey = split[0].Substring(1, split[0].Length - 2).ToUpper();
                        string value = split[1].Substring(1);
                        dic[currentKey] = value.EndsWith("\"") ? value.Substring(0, value.Length - 1) : value;
                    }
                    else if (!string.IsNullOrEmpty(line))
                    {
                        // Non-empty lines that come before the first entry have no key to join and
                        // are dropped.
                        if (currentKey != null)
                        {
                            dic[currentKey] = dic[currentKey] + System.Environment.NewLine + line;
                        }
                    }
                }
            }

            return dic;
        }
    }
}
