// Class held by no folder: a named cell style of the workbook (the BIFF STYLE record with the style XF it names),
// written from its callers: the factory's CreateStyle overloads (ExtendedStyle derives from it), the workbook's
// default styles and RegisterStyle, the styles collection, XlsRange's Style/BuiltInStyle and the xlsx style writer.
// Its format members come from the XF wrapper it stands on (AddtionalFormatWrapper, as cell formats).
using System;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet
{
    public class XlsStyle : AddtionalFormatWrapper
    {
        // Names of the built-in styles by their file number (STYLE istyBuiltIn, xlsx builtinId); XlsRange.BuiltInStyle
        // maps BuiltInStyles through it. Numbers 1 and 2 are the outline styles, named with their level.
        public static readonly string[] DEF_DEFAULT_STYLES = new string[]
        {
            "Normal", "RowLevel_", "ColLevel_", "Comma", "Currency", "Percent", "Comma [0]", "Currency [0]",
            "Hyperlink", "Followed Hyperlink", "Note", "Warning Text", "Emphasis 1", "Emphasis 2", "Emphasis 3",
            "Title", "Heading 1", "Heading 2", "Heading 3", "Heading 4", "Input", "Output", "Calculation",
            "Check Cell", "Linked Cell", "Total", "Good", "Bad", "Neutral",
            "Accent1", "20% - Accent1", "40% - Accent1", "60% - Accent1",
            "Accent2", "20% - Accent2", "40% - Accent2", "60% - Accent2",
            "Accent3", "20% - Accent3", "40% - Accent3", "60% - Accent3",
            "Accent4", "20% - Accent4", "40% - Accent4", "60% - Accent4",
            "Accent5", "20% - Accent5", "40% - Accent5", "60% - Accent5",
            "Accent6", "20% - Accent6", "40% - Accent6", "60% - Accent6",
            "Explanatory Text"
        };

        private readonly StyleRecord2 m_record;

        // A style read from the file or made by the workbook: the record names it and its XF.
        internal XlsStyle(XlsWorkbook book, StyleRecord2 record)
            : base(book)
        {
            if (record == null)
                throw new ArgumentNullException("record");
            m_record = record;
            base.SetFormatIndex(record.GetXfIndex());
        }

        // A new user style over a new style XF copied from the Normal style.
        internal XlsStyle(XlsWorkbook book, string name)
            : this(book, name, null, false)
        {
        }

        // A new user style whose XF is copied from baseStyle (the Normal style when null).
        internal XlsStyle(XlsWorkbook book, string name, XlsStyle baseStyle)
            : this(book, name, baseStyle, false)
        {
        }

        // As above; a built-in style is recorded by its built-in number (its name must be one of DEF_DEFAULT_STYLES).
        internal XlsStyle(XlsWorkbook book, string name, XlsStyle baseStyle, bool isBuiltIn)
            : base(book)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            m_record = (StyleRecord2)RecordFactory.CreateRecord(TBIFFRecord.Style);
            if (isBuiltIn)
            {
                int id = Array.IndexOf(DEF_DEFAULT_STYLES, name);
                if (id < 0)
                    throw new ArgumentException("No built-in style has this name.", "name");
                m_record.SetIsBuiltIn(true);
                m_record.SetNameLength((byte)id);
            }
            else
            {
                m_record.SetStyleName(name);
            }
            IExtendedFormat source = baseStyle != null ? baseStyle.Wrapped : book.InnerExtFormats.GetAt(0);
            ExtendedFormat2 format = (ExtendedFormat2)book.CreateExtFormat(source, true);
            SetFormatIndex(format.GetExtendedIndex());
        }

        internal StyleRecord2 Record
        {
            get { return m_record; }
        }

        // The style's XF index.
        public int Index
        {
            get { return ExtendedFormatIndex; }
        }

        public new bool BuiltIn
        {
            get { return m_record.GetIsBuiltIn(); }
        }

        public new string Name
        {
            get
            {
                if (!m_record.GetIsBuiltIn())
                    return m_record.GetStyleName();
                int id = m_record.GetNameLength();
                if (id == 1 || id == 2)
                    return DEF_DEFAULT_STYLES[id] + (m_record.GetLevel() + 1);
                return id < DEF_DEFAULT_STYLES.Length ? DEF_DEFAULT_STYLES[id] : null;
            }
        }

        // Points the style at another XF; the record follows.
        public new void SetFormatIndex(int index)
        {
            base.SetFormatIndex(index);
            m_record.SetXfIndex((ushort)index);
        }
    }
}
