using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// Data tables read from text: a header line of field names, then one tab-separated row per
/// record. Each row becomes a T, filled by field name and keyed by its first column.
/// </summary>
public class AttributeManager : Singleton<AttributeManager>
{
    public class Template<T>
    {
        public Dictionary<string, T> map = new Dictionary<string, T>();
    }

    private Dictionary<Type, object> m_templates = new Dictionary<Type, object>();

    /// <summary>
    /// Blank lines are skipped, unknown columns and empty cells leave the field's default.
    /// </summary>
    public void AddTemplate<T>(string text) where T : class, new()
    {
        Template<T> template = new Template<T>();
        string[] lines = text.Replace("\r", "").Split('\n');
        string[] header = lines[0].Split('\t');
        FieldInfo[] fields = new FieldInfo[header.Length];
        for (int i = 0; i < header.Length; i++)
        {
            fields[i] = typeof(T).GetField(header[i].Trim());
        }
        for (int l = 1; l < lines.Length; l++)
        {
            if (lines[l].Trim().Length == 0)
                continue;
            string[] cells = lines[l].Split('\t');
            T row = new T();
            for (int i = 0; i < fields.Length && i < cells.Length; i++)
            {
                string cell = cells[i].Trim();
                if (fields[i] != null && cell.Length > 0)
                    fields[i].SetValue(row, Parse(fields[i].FieldType, cell));
            }
            template.map[cells[0].Trim()] = row;
        }
        m_templates[typeof(T)] = template;
    }

    public Template<T> GetTemplate<T>()
    {
        object template;
        return m_templates.TryGetValue(typeof(T), out template) ? (Template<T>)template : null;
    }

    /// <summary>
    /// The row keyed by key, or null when the table or the row is missing.
    /// </summary>
    public T GetValue<T>(string key) where T : class
    {
        Template<T> template = GetTemplate<T>();
        T row;
        return template != null && template.map.TryGetValue(key, out row) ? row : null;
    }

    private static object Parse(Type type, string cell)
    {
        if (type.IsEnum)
            return Enum.Parse(type, cell);
        return Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);
    }
}
