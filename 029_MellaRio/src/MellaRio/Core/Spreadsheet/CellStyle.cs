// Written from its callers for XlsRange.RowsAndStyle (Style), XlsRange/XlsRange.ParseRangeString (m_style),
// RangeCellStyle (RangeCellStyle) and SheetImageRenderer.2 / WorksheetImageRenderer (the cell background):
// CellStyle is the public IStyle a range hands out, over the single cell's style (CellBaseStyle) or over the
// styles of all cells of a larger range (StyleArrayWrapper); Wrapped gives the style it stands for.
// CellBaseStyle is the workbook extended-format wrapper of one cell: a change ends in the cell's XF index.
global using CellStyleAdapter = global::RangeCellStyle;
using System;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Interfaces;

namespace MellaRio.Core.Spreadsheet
{
    public class CellStyle : IStyle
    {
        private IStyle m_wrapped;

        public CellStyle(IStyle wrapped)
        {
            m_wrapped = wrapped;
        }

        internal IStyle Wrapped
        {
            get { return m_wrapped; }
        }

        public void BeginUpdate()
        {
            m_wrapped.BeginUpdate();
        }

        public void EndUpdate()
        {
            m_wrapped.EndUpdate();
        }

        public MellaRio.Core.IBorders Borders
        {
            get { return m_wrapped.Borders; }
        }

        public System.Drawing.Color Color
        {
            get { return m_wrapped.Color; }
            set { m_wrapped.Color = value; }
        }

        public MellaRio.ExcelPatternType FillPattern
        {
            get { return m_wrapped.FillPattern; }
            set { m_wrapped.FillPattern = value; }
        }

        public MellaRio.Core.IFont Font
        {
            get { return m_wrapped.Font; }
        }

        public bool FormulaHidden
        {
            get { return m_wrapped.FormulaHidden; }
            set { m_wrapped.FormulaHidden = value; }
        }

        public MellaRio.HorizontalAlignType HorizontalAlignment
        {
            get { return m_wrapped.HorizontalAlignment; }
            set { m_wrapped.HorizontalAlignment = value; }
        }

        public bool IncludeAlignment
        {
            get { return m_wrapped.IncludeAlignment; }
            set { m_wrapped.IncludeAlignment = value; }
        }

        public bool IncludeBorder
        {
            get { return m_wrapped.IncludeBorder; }
            set { m_wrapped.IncludeBorder = value; }
        }

        public bool IncludeFont
        {
            get { return m_wrapped.IncludeFont; }
            set { m_wrapped.IncludeFont = value; }
        }

        public bool IncludeNumberFormat
        {
            get { return m_wrapped.IncludeNumberFormat; }
            set { m_wrapped.IncludeNumberFormat = value; }
        }

        public bool IncludePatterns
        {
            get { return m_wrapped.IncludePatterns; }
            set { m_wrapped.IncludePatterns = value; }
        }

        public bool IncludeProtection
        {
            get { return m_wrapped.IncludeProtection; }
            set { m_wrapped.IncludeProtection = value; }
        }

        public int IndentLevel
        {
            get { return m_wrapped.IndentLevel; }
            set { m_wrapped.IndentLevel = value; }
        }

        public bool IsFirstSymbolApostrophe
        {
            get { return m_wrapped.IsFirstSymbolApostrophe; }
            set { m_wrapped.IsFirstSymbolApostrophe = value; }
        }

        public bool IsModified
        {
            get { return m_wrapped.IsModified; }
        }

        public bool JustifyLast
        {
            get { return m_wrapped.JustifyLast; }
            set { m_wrapped.JustifyLast = value; }
        }

        public MellaRio.ExcelColors KnownColor
        {
            get { return m_wrapped.KnownColor; }
            set { m_wrapped.KnownColor = value; }
        }

        public bool Locked
        {
            get { return m_wrapped.Locked; }
            set { m_wrapped.Locked = value; }
        }

        public string NumberFormat
        {
            get { return m_wrapped.NumberFormat; }
            set { m_wrapped.NumberFormat = value; }
        }

        public int NumberFormatIndex
        {
            get { return m_wrapped.NumberFormatIndex; }
            set { m_wrapped.NumberFormatIndex = value; }
        }

        public string NumberFormatLocal
        {
            get { return m_wrapped.NumberFormatLocal; }
            set { m_wrapped.NumberFormatLocal = value; }
        }

        public INumberFormat NumberFormatSettings
        {
            get { return m_wrapped.NumberFormatSettings; }
        }

        public System.Drawing.Color PatternColor
        {
            get { return m_wrapped.PatternColor; }
            set { m_wrapped.PatternColor = value; }
        }

        public MellaRio.ExcelColors PatternKnownColor
        {
            get { return m_wrapped.PatternKnownColor; }
            set { m_wrapped.PatternKnownColor = value; }
        }

        public MellaRio.ReadingOrderType ReadingOrder
        {
            get { return m_wrapped.ReadingOrder; }
            set { m_wrapped.ReadingOrder = value; }
        }

        public int Rotation
        {
            get { return m_wrapped.Rotation; }
            set { m_wrapped.Rotation = value; }
        }

        public bool ShrinkToFit
        {
            get { return m_wrapped.ShrinkToFit; }
            set { m_wrapped.ShrinkToFit = value; }
        }

        public MellaRio.VerticalAlignType VerticalAlignment
        {
            get { return m_wrapped.VerticalAlignment; }
            set { m_wrapped.VerticalAlignment = value; }
        }

        public bool WrapText
        {
            get { return m_wrapped.WrapText; }
            set { m_wrapped.WrapText = value; }
        }

        public bool BuiltIn
        {
            get { return m_wrapped.BuiltIn; }
        }

        public IInterior Interior
        {
            get { return m_wrapped.Interior; }
        }

        public bool IsInitialized
        {
            get { return m_wrapped.IsInitialized; }
        }

        public string Name
        {
            get { return m_wrapped.Name; }
        }
    }

    public class CellBaseStyle : AddtionalFormatWrapper
    {
        private XlsRange m_range;

        public CellBaseStyle(XlsRange range)
            : this(range, range.ExtendedFormatIndex)
        {
        }

        public CellBaseStyle(XlsRange range, int iXFIndex)
            : base(((XlsWorksheet)range.Worksheet).ParentWorkbook, iXFIndex)
        {
            m_range = range;
        }

        public override void EndUpdate()
        {
            base.EndUpdate();
            if (BeginCallsCount == 0)
            {
                m_range.SetExtendedFormatIndex(Wrapped.GetIndex());
            }
        }
    }

    public class StyleArrayWrapper : IStyle
    {
        private XlsRange m_range;

        public StyleArrayWrapper(XlsRange range)
        {
            m_range = range;
        }

        private IEnumerable<IStyle> CellStyles()
        {
            foreach (IXLSRange cell in m_range)
            {
                yield return cell.Style;
            }
        }

        public void BeginUpdate()
        {
            foreach (IStyle style in CellStyles())
            {
                style.BeginUpdate();
            }
        }

        public void EndUpdate()
        {
            foreach (IStyle style in CellStyles())
            {
                style.EndUpdate();
            }
        }

        private IStyle FirstCellStyle()
        {
            foreach (IStyle style in CellStyles())
            {
                return style;
            }
            return null;
        }

        private T CommonValue<T>(Func<IStyle, T> getValue)
        {
            bool first = true;
            T result = default(T);
            foreach (IStyle style in CellStyles())
            {
                T value = getValue(style);
                if (first)
                {
                    result = value;
                    first = false;
                }
                else if (!EqualityComparer<T>.Default.Equals(result, value))
                {
                    return default(T);
                }
            }
            return result;
        }

        public MellaRio.Core.IBorders Borders
        {
            get { return FirstCellStyle().Borders; }
        }

        public System.Drawing.Color Color
        {
            get { return CommonValue(style => style.Color); }
            set { foreach (IStyle style in CellStyles()) style.Color = value; }
        }

        public MellaRio.ExcelPatternType FillPattern
        {
            get { return CommonValue(style => style.FillPattern); }
            set { foreach (IStyle style in CellStyles()) style.FillPattern = value; }
        }

        public MellaRio.Core.IFont Font
        {
            get { return FirstCellStyle().Font; }
        }

        public bool FormulaHidden
        {
            get { return CommonValue(style => style.FormulaHidden); }
            set { foreach (IStyle style in CellStyles()) style.FormulaHidden = value; }
        }

        public MellaRio.HorizontalAlignType HorizontalAlignment
        {
            get { return CommonValue(style => style.HorizontalAlignment); }
            set { foreach (IStyle style in CellStyles()) style.HorizontalAlignment = value; }
        }

        public bool IncludeAlignment
        {
            get { return CommonValue(style => style.IncludeAlignment); }
            set { foreach (IStyle style in CellStyles()) style.IncludeAlignment = value; }
        }

        public bool IncludeBorder
        {
            get { return CommonValue(style => style.IncludeBorder); }
            set { foreach (IStyle style in CellStyles()) style.IncludeBorder = value; }
        }

        public bool IncludeFont
        {
            get { return CommonValue(style => style.IncludeFont); }
            set { foreach (IStyle style in CellStyles()) style.IncludeFont = value; }
        }

        public bool IncludeNumberFormat
        {
            get { return CommonValue(style => style.IncludeNumberFormat); }
            set { foreach (IStyle style in CellStyles()) style.IncludeNumberFormat = value; }
        }

        public bool IncludePatterns
        {
            get { return CommonValue(style => style.IncludePatterns); }
            set { foreach (IStyle style in CellStyles()) style.IncludePatterns = value; }
        }

        public bool IncludeProtection
        {
            get { return CommonValue(style => style.IncludeProtection); }
            set { foreach (IStyle style in CellStyles()) style.IncludeProtection = value; }
        }

        public int IndentLevel
        {
            get { return CommonValue(style => style.IndentLevel); }
            set { foreach (IStyle style in CellStyles()) style.IndentLevel = value; }
        }

        public bool IsFirstSymbolApostrophe
        {
            get { return CommonValue(style => style.IsFirstSymbolApostrophe); }
            set { foreach (IStyle style in CellStyles()) style.IsFirstSymbolApostrophe = value; }
        }

        public bool IsModified
        {
            get { foreach (IStyle style in CellStyles()) if (style.IsModified) return true; return false; }
        }

        public bool JustifyLast
        {
            get { return CommonValue(style => style.JustifyLast); }
            set { foreach (IStyle style in CellStyles()) style.JustifyLast = value; }
        }

        public MellaRio.ExcelColors KnownColor
        {
            get { return CommonValue(style => style.KnownColor); }
            set { foreach (IStyle style in CellStyles()) style.KnownColor = value; }
        }

        public bool Locked
        {
            get { return CommonValue(style => style.Locked); }
            set { foreach (IStyle style in CellStyles()) style.Locked = value; }
        }

        public string NumberFormat
        {
            get { return CommonValue(style => style.NumberFormat); }
            set { foreach (IStyle style in CellStyles()) style.NumberFormat = value; }
        }

        public int NumberFormatIndex
        {
            get { return CommonValue(style => style.NumberFormatIndex); }
            set { foreach (IStyle style in CellStyles()) style.NumberFormatIndex = value; }
        }

        public string NumberFormatLocal
        {
            get { return CommonValue(style => style.NumberFormatLocal); }
            set { foreach (IStyle style in CellStyles()) style.NumberFormatLocal = value; }
        }

        public INumberFormat NumberFormatSettings
        {
            get { return FirstCellStyle().NumberFormatSettings; }
        }

        public System.Drawing.Color PatternColor
        {
            get { return CommonValue(style => style.PatternColor); }
            set { foreach (IStyle style in CellStyles()) style.PatternColor = value; }
        }

        public MellaRio.ExcelColors PatternKnownColor
        {
            get { return CommonValue(style => style.PatternKnownColor); }
            set { foreach (IStyle style in CellStyles()) style.PatternKnownColor = value; }
        }

        public MellaRio.ReadingOrderType ReadingOrder
        {
            get { return CommonValue(style => style.ReadingOrder); }
            set { foreach (IStyle style in CellStyles()) style.ReadingOrder = value; }
        }

        public int Rotation
        {
            get { return CommonValue(style => style.Rotation); }
            set { foreach (IStyle style in CellStyles()) style.Rotation = value; }
        }

        public bool ShrinkToFit
        {
            get { return CommonValue(style => style.ShrinkToFit); }
            set { foreach (IStyle style in CellStyles()) style.ShrinkToFit = value; }
        }

        public MellaRio.VerticalAlignType VerticalAlignment
        {
            get { return CommonValue(style => style.VerticalAlignment); }
            set { foreach (IStyle style in CellStyles()) style.VerticalAlignment = value; }
        }

        public bool WrapText
        {
            get { return CommonValue(style => style.WrapText); }
            set { foreach (IStyle style in CellStyles()) style.WrapText = value; }
        }

        public bool BuiltIn
        {
            get { return CommonValue(style => style.BuiltIn); }
        }

        public IInterior Interior
        {
            get { return FirstCellStyle().Interior; }
        }

        public bool IsInitialized
        {
            get { return CommonValue(style => style.IsInitialized); }
        }

        public string Name
        {
            get { return CommonValue(style => style.Name); }
        }
    }
}
