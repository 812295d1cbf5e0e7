using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace SsSettings
{
    /// <summary>
    /// Reads the plain XML settings of the predecessor products. A value is an element named
    /// after the setting: with Fixed and Value children (ParseSsType) or holding the value as its
    /// text (ParseType). A list holds one child element per item, named itemTag; an enum is
    /// stored by member name. Missing or unreadable values give null.
    /// </summary>
    public static class XmlSettings
    {
        /// <summary>
        /// Only makes the reference-type ParseType a different signature from the value-type one.
        /// </summary>
        public sealed class ClassOnly<T> where T : class
        {
            private ClassOnly() { }
        }

        public static string ReadAllText(string file)
        {
            try
            {
                return File.Exists(file) ? File.ReadAllText(file, Encoding.UTF8) : null;
            }
            catch
            {
                return null;
            }
        }

        public static SsType<T> ParseSsType<T>(XmlNode node, string name, string itemTag = null)
        {
            XmlNode element = node?.SelectSingleNode(name);
            if (element == null)
            {
                return null;
            }
            object value;
            if (!parse_value(element.SelectSingleNode("Value"), typeof(T), itemTag, out value))
            {
                return null;
            }
            bool locked = false;
            XmlNode fixed_node = element.SelectSingleNode("Fixed");
            if (fixed_node != null)
            {
                bool.TryParse(fixed_node.InnerText.Trim(), out locked);
            }
            return new SsType<T>(locked, (T)value);
        }

        /// <summary>
        /// A value type: no value when the element is missing or unreadable.
        /// </summary>
        public static T? ParseType<T>(XmlNode node, string name, string itemTag = null) where T : struct
        {
            object value;
            if (parse_value(node?.SelectSingleNode(name), typeof(T), itemTag, out value))
            {
                return (T)value;
            }
            return null;
        }

        /// <summary>
        /// A reference type (string, list): null when the element is missing or unreadable.
        /// </summary>
        public static T ParseType<T>(XmlNode node, string name, string itemTag = null, ClassOnly<T> unused = null) where T : class
        {
            object value;
            if (parse_value(node?.SelectSingleNode(name), typeof(T), itemTag, out value))
            {
                return (T)value;
            }
            return null;
        }

        private static bool parse_value(XmlNode element, Type type, string itemTag, out object value)
        {
            value = null;
            if (element == null)
            {
                return false;
            }
            try
            {
                if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    Type item_type = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item_type));
                    foreach (XmlNode child in element.ChildNodes)
                    {
                        if (child.NodeType != XmlNodeType.Element || (itemTag != null && child.Name != itemTag))
                        {
                            continue;
                        }
                        object item;
                        if (!parse_value(child, item_type, null, out item))
                        {
                            return false;
                        }
                        items.Add(item);
                    }
                    if (type.IsArray)
                    {
                        Array array = Array.CreateInstance(item_type, items.Count);
                        items.CopyTo(array, 0);
                        value = array;
                    }
                    else
                    {
                        value = items;
                    }
                    return true;
                }
                string text = element.InnerText;
                if (type == typeof(string))
                {
                    value = text;
                }
                else if (type.IsEnum)
                {
                    value = Enum.Parse(type, text.Trim());
                }
                else
                {
                    value = Convert.ChangeType(text.Trim(), type, System.Globalization.CultureInfo.InvariantCulture);
                }
                return true;
            }
            catch
            {
                value = null;
                return false;
            }
        }
    }
}
