/*
 * Loads one table of rows from an XML text resource on first use and answers lookups over it.
 * Static fields belong to each constructed generic type, so every TValue keeps its own row list.
 * Rows is the only way to the data: the first GetData, First or Range call triggers Load. Load
 * builds each row by reflection from the row element's attributes and child elements, turning
 * their text into field values through Convert.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using UnityEngine;

namespace Jalbevo
{
    /// <summary>
    /// A data table: the rows of Resources/Data/&lt;table&gt;.xml, loaded once. Each attribute or
    /// child element of a row sets the field of its name; an array field takes every child
    /// element of its name.
    /// </summary>
    public class XmlData<TKey, TValue> where TValue : XmlData<TKey, TValue>, new()
    {
        public TKey id;

        private static List<TValue> g_Rows;

        protected static List<TValue> Rows
        {
            get
            {
                if (g_Rows == null)
                    g_Rows = Load();
                return g_Rows;
            }
        }

        /// <summary>
        /// Linear scan in file order. With duplicate ids the first row wins, and null comes back
        /// when none matches.
        /// </summary>
        public static TValue GetData(TKey id)
        {
            foreach (TValue row in Rows)
                if (row.id.Equals(id))
                    return row;
            return null;
        }

        /// <summary>
        /// The first row that matches, in file order; null when none does.
        /// </summary>
        public static TValue First(Func<TValue, bool> match)
        {
            foreach (TValue row in Rows)
                if (match(row))
                    return row;
            return null;
        }

        /// <summary>
        /// Every row of the id, in file order: an id may stand for a group of rows.
        /// </summary>
        public static IEnumerable<TValue> Range(TKey id)
        {
            foreach (TValue row in Rows)
                if (row.id.Equals(id))
                    yield return row;
        }

        /// <summary>
        /// Enum fields take the member name. Other fields go through ChangeType with invariant
        /// culture, so a value such as "1.5" reads the same under every device locale.
        /// </summary>
        private static object Convert(string value, Type type)
        {
            if (type.IsEnum)
                return Enum.Parse(type, value);
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static List<TValue> Load()
        {
            List<TValue> rows = new List<TValue>();
            XmlDocument doc = new XmlDocument();
            // The resource name is the row class name, so a class Item reads
            // Resources/Data/Item.xml. Only element children of the root become rows; comments and
            // whitespace are skipped.
            doc.LoadXml(Resources.Load<TextAsset>("Data/" + typeof(TValue).Name).text);
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element)
                    continue;
                TValue row = new TValue();
                // Every attribute must name a public field of TValue; otherwise GetField yields
                // null and the load throws.
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    FieldInfo field = typeof(TValue).GetField(attribute.Name);
                    field.SetValue(row, Convert(attribute.Value, field.FieldType));
                }
                Dictionary<string, List<string>> children = new Dictionary<string, List<string>>();
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child.NodeType != XmlNodeType.Element)
                        continue;
                    if (!children.ContainsKey(child.Name))
                        children[child.Name] = new List<string>();
                    children[child.Name].Add(child.InnerText);
                }
                // Children are assigned after attributes, so a child element overrides an
                // attribute of the same name.
                foreach (KeyValuePair<string, List<string>> child in children)
                {
                    FieldInfo field = typeof(TValue).GetField(child.Key);
                    // A non-array field takes only the first child of its name. For
                    // <tag>a</tag><tag>b</tag>, a string field gets "a" while a string[] field
                    // gets ["a","b"].
                    if (!field.FieldType.IsArray)
                    {
                        field.SetValue(row, Convert(child.Value[0], field.FieldType));
                        continue;
                    }
                    Array values = Array.CreateInstance(field.FieldType.GetElementType(), child.Value.Count);
                    for (int i = 0; i < values.Length; ++i)
                        values.SetValue(Convert(child.Value[i], field.FieldType.GetElementType()), i);
                    field.SetValue(row, values);
                }
                rows.Add(row);
            }
            return rows;
        }
    }
}
