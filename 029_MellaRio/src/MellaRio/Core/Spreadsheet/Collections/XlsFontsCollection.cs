// Class held by no folder: the workbook's font list (XlsWorkbook.InnerFonts). Written from its callers: the
// readers add fonts (Add returns the font already in the list when one looks the same, as the rich-text
// readers expect), the workbook fills the default fonts and rebuilds the list (ForceAdd), the style and
// format collections copy the fonts of another workbook (AddRange, giving the map old index -> new index).
using System;
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class XlsFontsCollection : CollectionExtended<IFont>
    {
        // Fonts a new workbook starts with (the file formats keep four default fonts in front).
        private const int DefaultFontCount = 4;

        internal XlsFontsCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        // Adds the font unless one that looks the same is in the list; returns the font in the list.
        public new IFont Add(IFont font)
        {
            if (font == null)
                throw new ArgumentNullException("font");
            XlsFont xlsFont = font as XlsFont ?? new XlsFont(font);
            for (int i = 0; i < Count; i++)
            {
                XlsFont existing = this[i] as XlsFont;
                if (existing != null && (existing == xlsFont || existing.IsSameFont(xlsFont)))
                    return existing;
            }
            return ForceAdd(xlsFont);
        }

        // Adds the font at the end even when the list holds one that looks the same.
        public IFont ForceAdd(IFont font)
        {
            if (font == null)
                throw new ArgumentNullException("font");
            XlsFont xlsFont = font as XlsFont;
            if (xlsFont != null)
            {
                if (xlsFont.Parent != this)
                {
                    xlsFont = xlsFont.Clone(this);
                }
                xlsFont.Index = Count;
            }
            base.Add(xlsFont ?? font);
            return xlsFont ?? font;
        }

        // Adds the fonts of source; returns old index -> index in this list.
        public Dictionary<int, int> AddRange(XlsFontsCollection source)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            Dictionary<int, int> result = new Dictionary<int, int>();
            for (int i = 0; i < source.Count; i++)
            {
                result[i] = ((XlsFont)Add(source[i])).Index;
            }
            return result;
        }

        // Adds the fonts of source at the given indexes; returns old index -> index in this list.
        public Dictionary<int, int> AddRange(ICollection<int> indexes, XlsFontsCollection source)
        {
            if (indexes == null)
                throw new ArgumentNullException("indexes");
            if (source == null)
                throw new ArgumentNullException("source");
            Dictionary<int, int> result = new Dictionary<int, int>();
            foreach (int index in indexes)
            {
                if (index < 0 || index >= source.Count)
                    continue;
                result[index] = ((XlsFont)Add(source[index])).Index;
            }
            return result;
        }

        // The default fonts of a new workbook.
        internal void InsertDefaultFonts()
        {
            Clear();
            for (int i = 0; i < DefaultFontCount; i++)
            {
                ForceAdd(new XlsFont(AppImplementation, this));
            }
        }

        // A copy of the list and of each font under the new parent (the workbook copy).
        public new XlsFontsCollection Clone(object parent)
        {
            XlsFontsCollection result = new XlsFontsCollection(AppImplementation, parent);
            for (int i = 0; i < Count; i++)
            {
                XlsFont font = this[i] as XlsFont;
                result.ForceAdd(font != null ? font.Clone(result) : this[i]);
            }
            return result;
        }
    }
}
