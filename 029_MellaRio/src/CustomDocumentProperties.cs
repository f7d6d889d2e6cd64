/*
 * Holds user-defined document properties in two parallel stores: the base collection list, used
 * for index access, and a name-keyed dictionary, used for lookup, removal and serialization. Every
 * create and remove touches both, and OnClearComplete empties the dictionary when the base list is
 * cleared. Parse loads properties from storage sections whose format id equals
 * CustomPropertySetGuid. The Serialize and WriteListTo overloads pass the same stores back to
 * XlsBuiltInDocumentProperties.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interface;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.OfficeCrypto;
using System;

[DefaultMember("Item")]
internal class CustomDocumentProperties : CollectionExtended<DocumentProperty>, ICustomDocumentProperties
{
    internal const string CustomPropertySetFormatId = "D5CDD505-2E9C-101B-9397-08002B2CF9AE";
    /// <summary>
    /// Parsed in the static constructor from the same text as CustomPropertySetFormatId; Parse
    /// compares each section's format id against it.
    /// </summary>
    internal static readonly Guid CustomPropertySetGuid;
    private Dictionary<string, DocumentProperty> m_dicProperties = new Dictionary<string, DocumentProperty>();

    internal CustomDocumentProperties(AppHost application, object parent) : base(application, parent)
    {
    }

    /// <summary>
    /// Reading a missing name does not return null: it creates and adds an empty property under
    /// that name, so a lookup can change Count.
    /// </summary>
    IDocumentProperty ICustomDocumentProperties.this[string name]
    {
        get
        {
            IDocumentProperty property = this.FindProperty(name);
            if (property == null)
            {
                return this.CreateProperty(name);
            }
            return property;
        }
    }

    IDocumentProperty ICustomDocumentProperties.this[int index]
    {
        get
        {
            // With an empty collection every index fails this check, since Count - 1 is -1.
            if (index < 0 || index > this.Count - 1)
            {
                throw new ArgumentOutOfRangeException("index", "index");
            }
            return this.InnerList[index];
        }
    }

    /// <summary>
    /// Returns null when the name is absent; names match with the dictionary's default string
    /// comparison, so case matters.
    /// </summary>
    internal IDocumentProperty FindProperty(string name)
    {
        DocumentProperty property;
        this.m_dicProperties.TryGetValue(name, out property);
        return property;
    }

    public void Remove(string name)
    {
        DocumentProperty property;
        if (this.m_dicProperties.TryGetValue(name, out property))
        {
            this.m_dicProperties.Remove(name);
            this.Remove(property);
        }
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException for a duplicate name before base.Add runs, so the
    /// list is left unchanged; every Add overload inherits this.
    /// </summary>
    public IDocumentProperty CreateProperty(string name)
    {
        DocumentProperty item = new DocumentProperty(name, null);
        this.m_dicProperties.Add(name, item);
        base.Add(item);
        return item;
    }

    public void Add(string name, string value)
    {
        IDocumentProperty property = this.CreateProperty(name);
        property.Text = value;
    }

    void ICustomDocumentProperties.Add(string name, bool value)
    {
        IDocumentProperty property = this.CreateProperty(name);
        property.Boolean = value;
    }

    void ICustomDocumentProperties.Add(string name, DateTime value)
    {
        IDocumentProperty property = this.CreateProperty(name);
        property.DateTime = value;
    }

    void ICustomDocumentProperties.Add(string name, int value)
    {
        IDocumentProperty property = this.CreateProperty(name);
        property.Int32 = value;
    }

    void ICustomDocumentProperties.Add(string name, double value)
    {
        IDocumentProperty property = this.CreateProperty(name);
        property.Double = value;
    }

    public bool Contains(string name)
    {
        return this.m_dicProperties.ContainsKey(name);
    }

    [CLSCompliant(false)]
    internal void Serialize(spr4645 stream)
    {
        XlsBuiltInDocumentProperties.SetProperties(stream, this.m_dicProperties.Values);
    }

    [CLSCompliant(false)]
    internal void Serialize(spr4824 writer)
    {
        XlsBuiltInDocumentProperties.SetProperties(writer, CustomDocumentProperties.CustomPropertySetGuid, this.m_dicProperties.Values);
    }

    internal void WriteListTo(spr4824 writer)
    {
        XlsBuiltInDocumentProperties.SetProperties(writer, CustomDocumentProperties.CustomPropertySetGuid, this.m_dicProperties, this.List, true, false);
    }

    [CLSCompliant(false)]
    internal void Parse(spr2970 storage)
    {
        // Every section is visited, not just the first; each matching section is handed to
        // SetProperties with both stores, so several matching sections all contribute.
        List<spr4645> arrRecords = storage.Sections;
        int i = 0;
        int count = arrRecords.Count;
        while (i < count)
        {
            spr4645 section = arrRecords[i];
            if (section.FormatId == CustomDocumentProperties.CustomPropertySetGuid)
            {
                XlsBuiltInDocumentProperties.SetProperties(section, this.m_dicProperties, this.InnerList, true, false);
            }
            i++;
        }
    }

    /// <summary>
    /// Keeps the dictionary in step with the base list after a clear; without it, old names would
    /// still resolve and CreateProperty would reject them as duplicates.
    /// </summary>
    protected override void OnClearComplete()
    {
        this.m_dicProperties.Clear();
    }

    static CustomDocumentProperties()
    {
        CustomDocumentProperties.CustomPropertySetGuid = new Guid("D5CDD505-2E9C-101B-9397-08002B2CF9AE");
    }
}
