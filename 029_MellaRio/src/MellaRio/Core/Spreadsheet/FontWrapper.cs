// Classes held by no folder: the IFont a style, cell format or chart hands out over a font of the workbook's font
// list (XlsWorkbook.CreateFont/AddFont, AddtionalFormatWrapper, XlsChart.Font, the standard style's font).
// Written from those callers: Wrapped is the workbook font; a change is made on a copy that is then added to the
// font list (fonts are shared by many formats), Wrapped moves to the font in the list and AfterChangeEvent tells
// the owner, which takes the new FontIndex; a read-only wrapper refuses changes. ExcelFontWrapper is the one the
// workbook and the cell formats make.
using System;
using System.Drawing;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet
{
    public class FontWrapper : IFont, IInternalFont
    {
        private XlsFont m_font;
        private bool m_readOnly;
        // Changes go to the wrapped font itself, not to a copy in the font list.
        private bool m_changeInPlace;
        // Between BeginUpdate and EndUpdate the changes go to one copy, added to the font list at EndUpdate.
        private int m_updateCount;
        private XlsFont m_pending;

        public event EventHandler AfterChangeEvent;

        public FontWrapper()
        {
        }

        public FontWrapper(XlsFont font)
            : this(font, false, false)
        {
        }

        public FontWrapper(XlsFont font, bool isReadOnly, bool changeInPlace)
        {
            m_font = font;
            m_readOnly = isReadOnly;
            m_changeInPlace = changeInPlace;
        }

        public XlsFont Wrapped
        {
            get { return m_font; }
            set { m_font = value; }
        }

        public bool IsReadOnly
        {
            get { return m_readOnly; }
            set { m_readOnly = value; }
        }

        // Place of the wrapped font in the workbook font list.
        public int Index
        {
            get { return m_font.Index; }
        }

        public int FontIndex
        {
            get { return m_font.Index; }
        }

        XlsFont IInternalFont.Font
        {
            get { return m_font; }
        }

        // A wrapper over a copy of the font under the new parent (a chart axis takes the chart's font this way).
        public object Clone(object parent)
        {
            return new FontWrapper(m_font.Clone(parent), m_readOnly, m_changeInPlace);
        }

        public System.Drawing.Font GenerateNativeFont()
        {
            return m_font.GenerateNativeFont();
        }

        // Tells the owner the font changed (the workbook after changing the standard font in place).
        internal void RaiseAfterChange()
        {
            EventHandler handler = AfterChangeEvent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private XlsFont BeginChange()
        {
            if (m_readOnly)
            {
                throw new NotSupportedException("The font is read-only.");
            }
            if (m_pending != null)
            {
                return m_pending;
            }
            XlsFont font = m_changeInPlace ? m_font : m_font.Clone(m_font.Parent);
            if (m_updateCount > 0)
            {
                m_pending = font;
            }
            return font;
        }

        private void EndChange(XlsFont changed)
        {
            if (m_updateCount > 0)
            {
                return;
            }
            if (!m_changeInPlace)
            {
                XlsFontsCollection fonts = changed.Parent as XlsFontsCollection;
                m_font = fonts != null ? (XlsFont)fonts.Add(changed) : changed;
            }
            RaiseAfterChange();
        }

        public void BeginUpdate()
        {
            m_updateCount++;
        }

        public void EndUpdate()
        {
            if (m_updateCount == 0)
            {
                return;
            }
            m_updateCount--;
            if (m_updateCount == 0 && m_pending != null)
            {
                XlsFont changed = m_pending;
                m_pending = null;
                EndChange(changed);
            }
        }

        #region IFont

        public Color Color
        {
            get { return m_font.Color; }
            set { XlsFont font = BeginChange(); font.Color = value; EndChange(font); }
        }

        public string FontName
        {
            get { return m_font.FontName; }
            set { XlsFont font = BeginChange(); font.FontName = value; EndChange(font); }
        }

        public bool IsAutoColor
        {
            get { return m_font.IsAutoColor; }
        }

        public bool IsBold
        {
            get { return m_font.IsBold; }
            set { XlsFont font = BeginChange(); font.IsBold = value; EndChange(font); }
        }

        public bool IsItalic
        {
            get { return m_font.IsItalic; }
            set { XlsFont font = BeginChange(); font.IsItalic = value; EndChange(font); }
        }

        public bool IsStrikethrough
        {
            get { return m_font.IsStrikethrough; }
            set { XlsFont font = BeginChange(); font.IsStrikethrough = value; EndChange(font); }
        }

        public bool IsSubscript
        {
            get { return m_font.IsSubscript; }
            set { XlsFont font = BeginChange(); font.IsSubscript = value; EndChange(font); }
        }

        public bool IsSuperscript
        {
            get { return m_font.IsSuperscript; }
            set { XlsFont font = BeginChange(); font.IsSuperscript = value; EndChange(font); }
        }

        public ExcelColors KnownColor
        {
            get { return m_font.KnownColor; }
            set { XlsFont font = BeginChange(); font.KnownColor = value; EndChange(font); }
        }

        public double Size
        {
            get { return m_font.Size; }
            set { XlsFont font = BeginChange(); font.Size = value; EndChange(font); }
        }

        public string StrikethroughType
        {
            get { return m_font.StrikethroughType; }
            set { XlsFont font = BeginChange(); font.StrikethroughType = value; EndChange(font); }
        }

        public FontUnderlineType Underline
        {
            get { return m_font.Underline; }
            set { XlsFont font = BeginChange(); font.Underline = value; EndChange(font); }
        }

        public FontVertialAlignmentType VerticalAlignment
        {
            get { return m_font.VerticalAlignment; }
            set { XlsFont font = BeginChange(); font.VerticalAlignment = value; EndChange(font); }
        }

        #endregion
    }

    internal class ExcelFontWrapper : FontWrapper
    {
        public ExcelFontWrapper()
        {
        }

        public ExcelFontWrapper(XlsFont font, bool isReadOnly, bool changeInPlace)
            : base(font, isReadOnly, changeInPlace)
        {
        }
    }
}
