/*
 * Picks one XML translation table among the assembly's embedded resources and loads its ungrouped
 * and grouped texts into dictionaries that tr searches. Callers bracket a section with beginGroup
 * and endGroup. Groups nest as a stack, and only the innermost one is searched before the
 * ungrouped table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace SsOutlook
{
    /// <summary>
    /// Texts of one locale, from the embedded resource "&lt;prefix&gt;.Languages.&lt;locale&gt;.xml":
    /// &lt;Translations locale="ja"&gt;&lt;Text key="Error"&gt;…&lt;/Text&gt;&lt;Group name="Ribbons"&gt;&lt;Text key="About"&gt;…&lt;/Text&gt;&lt;/Group&gt;&lt;/Translations&gt;
    /// tr looks in the group opened last, then among the ungrouped texts, and otherwise gives the
    /// text back unchanged.
    /// </summary>
    public class LanguageTranslator
    {
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();
        private readonly Dictionary<string, Dictionary<string, string>> _groups = new Dictionary<string, Dictionary<string, string>>();
        private readonly Stack<string> _groupStack = new Stack<string>();
        /// <summary>
        /// Starts with "en", which is listed even without a resource; each table found is added
        /// once.
        /// </summary>
        private readonly List<string> _locales = new List<string> { "en" };

        public string Locale { get; }
        public IEnumerable<string> AvailableLocales => _locales;

        public LanguageTranslator(Assembly asm, string resourcePrefix, string locale)
        {
            Locale = locale;
            string head = resourcePrefix + ".Languages.";
            string resource = null;
            string neutral = null;  // "ja" for "ja-JP", used when there is no table of the full name
            // A null locale becomes "", and a locale without '-' is its own language.
            string language = (locale ?? "").Split('-')[0];
            foreach (string name in asm.GetManifestResourceNames())
            {
                if (!name.StartsWith(head, StringComparison.Ordinal) || !name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                // Strips the head and the four characters of ".xml": "App.Languages.ja-JP.xml"
                // with prefix "App" gives "ja-JP".
                string table = name.Substring(head.Length, name.Length - head.Length - 4);
                if (!_locales.Contains(table))
                {
                    _locales.Add(table);
                }
                // An exact match wins over a language-only match whatever the resource order; if
                // several names match, the last one seen is kept.
                if (string.Equals(table, locale, StringComparison.OrdinalIgnoreCase))
                {
                    resource = name;
                }
                else if (string.Equals(table, language, StringComparison.OrdinalIgnoreCase))
                {
                    neutral = name;
                }
            }
            // With neither found, nothing is loaded and tr returns every text unchanged.
            resource = resource ?? neutral;
            if (resource != null)
            {
                using (Stream stream = asm.GetManifestResourceStream(resource))
                {
                    load(stream);
                }
            }
        }

        private void load(Stream stream)
        {
            var doc = new XmlDocument();
            doc.Load(stream);
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.Name == "Text")
                {
                    add_text(_texts, node);
                }
                else if (node.Name == "Group")
                {
                    string name = node.Attributes?["name"]?.Value ?? "";
                    // Groups sharing a name merge into one table, and a Group with no name is
                    // stored under "".
                    if (!_groups.TryGetValue(name, out var group))
                    {
                        group = new Dictionary<string, string>();
                        _groups[name] = group;
                    }
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        if (child.Name == "Text")
                        {
                            add_text(group, child);
                        }
                    }
                }
            }
        }

        private static void add_text(Dictionary<string, string> table, XmlNode node)
        {
            string key = node.Attributes?["key"]?.Value;
            if (key != null)
            {
                // A later Text with the same key replaces the earlier one; a Text without a key is
                // skipped.
                table[key] = node.InnerText;
            }
        }

        public void beginGroup(string name)
        {
            _groupStack.Push(name);
        }

        public void endGroup()
        {
            // An unmatched endGroup is ignored rather than throwing.
            if (_groupStack.Count > 0)
            {
                _groupStack.Pop();
            }
        }

        public string tr(string text)
        {
            if (text == null)
            {
                return null;
            }
            string result;
            // Only the top of the stack is consulted: a text missing from the inner group is not
            // looked for in outer groups, only among the ungrouped texts.
            if (_groupStack.Count > 0 && _groups.TryGetValue(_groupStack.Peek(), out var group) && group.TryGetValue(text, out result))
            {
                return result;
            }
            if (_texts.TryGetValue(text, out result))
            {
                return result;
            }
            return text;
        }
    }
}
