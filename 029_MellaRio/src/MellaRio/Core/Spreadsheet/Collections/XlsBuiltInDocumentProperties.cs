// Class held by no folder: the workbook's built-in document properties (summary information and document
// summary information), written from its users: new workbooks set the Author through the indexer, the xlsx
// readers and writers use the named properties (unset numbers read int.MinValue, an unset edit time
// TimeSpan.MinValue), the .xls writer fills the two property sets (Serialize) under their format ids, and the
// custom property collections write and read their property set through SetProperties.
using System;
using System.Collections.Generic;
using MellaRio.Core.Interface;
using Spire.CompoundFile.XLS;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class XlsBuiltInDocumentProperties : CollectionExtended<DocumentProperty>, IBuiltInDocumentProperties
    {
        // Format ids of the two property sets (OLE summary information and document summary information).
        internal static readonly Guid SummaryInfoFormatId = new Guid("F29F85E0-4FF9-1068-AB91-08002B27B3D9");
        internal static readonly Guid DocumentSummaryInfoFormatId = new Guid("D5CDD502-2E9C-101B-9397-08002B2CF9AE");

        // Document-summary ids are the property numbers less this (Category 1000 -> 2 ... LinksDirty 1014 -> 16).
        private const int DocumentSummaryShift = 998;
        private const int FirstDocumentSummaryProperty = (int)BuiltInPropertyType.Category;
        // Ids 0 and 1 of a property set are its dictionary and code page; custom properties start after them.
        private const int FirstCustomId = 2;

        private Dictionary<BuiltInPropertyType, DocumentProperty> properties = new Dictionary<BuiltInPropertyType, DocumentProperty>();

        internal XlsBuiltInDocumentProperties(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        // The property of that type, added when the workbook has none yet.
        public DocumentProperty this[BuiltInPropertyType type]
        {
            get
            {
                DocumentProperty property;
                if (!properties.TryGetValue(type, out property))
                {
                    property = new DocumentProperty(type);
                    properties.Add(type, property);
                    Add(property);
                }
                return property;
            }
        }

        public bool Contains(BuiltInPropertyType type)
        {
            return properties.ContainsKey(type);
        }

        public string Title { get { return GetText(BuiltInPropertyType.Title); } set { this[BuiltInPropertyType.Title].Text = value; } }
        public string Subject { get { return GetText(BuiltInPropertyType.Subject); } set { this[BuiltInPropertyType.Subject].Text = value; } }
        public string Author { get { return GetText(BuiltInPropertyType.Author); } set { this[BuiltInPropertyType.Author].Text = value; } }
        public string Keywords { get { return GetText(BuiltInPropertyType.Keywords); } set { this[BuiltInPropertyType.Keywords].Text = value; } }
        public string Comments { get { return GetText(BuiltInPropertyType.Comments); } set { this[BuiltInPropertyType.Comments].Text = value; } }
        public string Template { get { return GetText(BuiltInPropertyType.Template); } set { this[BuiltInPropertyType.Template].Text = value; } }
        public string LastAuthor { get { return GetText(BuiltInPropertyType.LastAuthor); } set { this[BuiltInPropertyType.LastAuthor].Text = value; } }
        public string RevisionNumber { get { return GetText(BuiltInPropertyType.RevisionNumber); } set { this[BuiltInPropertyType.RevisionNumber].Text = value; } }
        public string ApplicationName { get { return GetText(BuiltInPropertyType.ApplicationName); } set { this[BuiltInPropertyType.ApplicationName].Text = value; } }
        public string Category { get { return GetText(BuiltInPropertyType.Category); } set { this[BuiltInPropertyType.Category].Text = value; } }
        public string PresentationTarget { get { return GetText(BuiltInPropertyType.PresentationTarget); } set { this[BuiltInPropertyType.PresentationTarget].Text = value; } }
        public string Manager { get { return GetText(BuiltInPropertyType.Manager); } set { this[BuiltInPropertyType.Manager].Text = value; } }
        public string Company { get { return GetText(BuiltInPropertyType.Company); } set { this[BuiltInPropertyType.Company].Text = value; } }

        public int PageCount { get { return GetInt(BuiltInPropertyType.PageCount); } set { this[BuiltInPropertyType.PageCount].Int32 = value; } }
        public int WordCount { get { return GetInt(BuiltInPropertyType.WordCount); } set { this[BuiltInPropertyType.WordCount].Int32 = value; } }
        public int Characters { get { return GetInt(BuiltInPropertyType.CharCount); } set { this[BuiltInPropertyType.CharCount].Int32 = value; } }
        public int LineCount { get { return GetInt(BuiltInPropertyType.LineCount); } set { this[BuiltInPropertyType.LineCount].Int32 = value; } }
        public int ParagraphCount { get { return GetInt(BuiltInPropertyType.ParagraphCount); } set { this[BuiltInPropertyType.ParagraphCount].Int32 = value; } }
        public int SlideCount { get { return GetInt(BuiltInPropertyType.SlideCount); } set { this[BuiltInPropertyType.SlideCount].Int32 = value; } }
        public int MultimediaClipCount { get { return GetInt(BuiltInPropertyType.MultimediaClipCount); } set { this[BuiltInPropertyType.MultimediaClipCount].Int32 = value; } }

        public DateTime CreatedTime { get { return GetDate(BuiltInPropertyType.CreationDate); } set { this[BuiltInPropertyType.CreationDate].DateTime = value; } }
        public DateTime LastSaveTime { get { return GetDate(BuiltInPropertyType.LastSaveDate); } set { this[BuiltInPropertyType.LastSaveDate].DateTime = value; } }
        public DateTime LastPrinted { get { return GetDate(BuiltInPropertyType.LastPrinted); } set { this[BuiltInPropertyType.LastPrinted].DateTime = value; } }

        public TimeSpan EditTime
        {
            get { return Contains(BuiltInPropertyType.EditTime) ? properties[BuiltInPropertyType.EditTime].TimeSpan : TimeSpan.MinValue; }
            set { this[BuiltInPropertyType.EditTime].TimeSpan = value; }
        }

        private string GetText(BuiltInPropertyType type)
        {
            return Contains(type) ? properties[type].Text : null;
        }

        private int GetInt(BuiltInPropertyType type)
        {
            return Contains(type) ? properties[type].Int32 : int.MinValue;
        }

        private DateTime GetDate(BuiltInPropertyType type)
        {
            return Contains(type) ? properties[type].DateTime : DateTime.MinValue;
        }

        // Writes each set property into its property set: summary information ids as they are,
        // document summary ones shifted to their own numbering.
        internal void Serialize(PropertySet summary, PropertySet documentSummary)
        {
            foreach (DocumentProperty property in properties.Values)
            {
                int id = (int)property.PropertyId;
                if (property.PropertyType == PropertyType.Empty)
                {
                    continue;
                }
                if (id < FirstDocumentSummaryProperty)
                {
                    summary.Entries.Add(property.ToEntry(id));
                }
                else
                {
                    documentSummary.Entries.Add(property.ToEntry(id - DocumentSummaryShift));
                }
            }
        }

        // The built-in properties of a summary information or document summary information stream (other
        // sections, such as the custom properties after the document summary, are left to their readers).
        internal void Parse(PropertySetStream stream)
        {
            foreach (PropertySet set in stream.Records)
            {
                bool summary = set.Identifier == SummaryInfoFormatId;
                if (!summary && set.Identifier != DocumentSummaryInfoFormatId)
                {
                    continue;
                }
                foreach (PropertyEntry entry in set.Entries)
                {
                    int id = ((IPropertyData)entry).Id;
                    if (id < FirstCustomId)
                    {
                        continue;
                    }
                    DocumentProperty property = this[(BuiltInPropertyType)(summary ? id : id + DocumentSummaryShift)];
                    property.Value = entry.rawValue;
                    property.PropertyType = entry.valueType;
                }
            }
        }

        protected override void OnClearComplete()
        {
            properties.Clear();
        }

        // A copy for a cloned workbook, with copies of the properties.
        public override object Clone(object parent)
        {
            XlsBuiltInDocumentProperties clone = (XlsBuiltInDocumentProperties)base.Clone(parent);
            clone.properties = new Dictionary<BuiltInPropertyType, DocumentProperty>();
            clone.Clear();
            foreach (DocumentProperty property in properties.Values)
            {
                clone[property.PropertyId].Value = property.Value;
                clone[property.PropertyId].PropertyType = property.PropertyType;
            }
            return clone;
        }

        // Custom properties into a property set, numbered from the first id after the dictionary and
        // code page, each under its name.
        internal static void SetProperties(PropertySet propertySet, IEnumerable<DocumentProperty> values)
        {
            int id = FirstCustomId;
            foreach (DocumentProperty property in values)
            {
                propertySet.Entries.Add(property.ToEntry(id++));
            }
        }

        // Custom properties read from a property set: each named entry becomes a property, found by name.
        internal static void SetProperties(PropertySet propertySet, Dictionary<string, DocumentProperty> byName, IList<DocumentProperty> list)
        {
            foreach (PropertyEntry entry in propertySet.Entries)
            {
                string name = ((IPropertyData)entry).Name;
                if (name == null || byName.ContainsKey(name))
                {
                    continue;
                }
                DocumentProperty property = new DocumentProperty(name, null);
                property.Value = entry.rawValue;
                property.PropertyType = entry.valueType;
                byName.Add(name, property);
                list.Add(property);
            }
        }
    }
}
