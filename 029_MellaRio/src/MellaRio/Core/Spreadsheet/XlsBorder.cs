// One border of a cell format (left, right, top, bottom or a diagonal): line style, colour and diagonal
// visibility read from and written to the format's own border fields (IInternalAddtionalFormat).
using System;
using System.Drawing;
using MellaRio.Core.Interfaces;

namespace MellaRio.Core.Spreadsheet
{
    public class XlsBorder : XlsObject, IBorder
    {
        private readonly IInternalAddtionalFormat m_format;
        private readonly BordersLineType m_index;

        internal XlsBorder(IApplicationContext application, object parent, IInternalAddtionalFormat format, BordersLineType index)
            : base(application, parent)
        {
            if (format == null)
                throw new ArgumentNullException("format");
            m_format = format;
            m_index = index;
        }

        public BordersLineType BorderIndex
        {
            get { return m_index; }
        }

        public LineStyleType LineStyle
        {
            get
            {
                switch (m_index)
                {
                    case BordersLineType.EdgeLeft: return m_format.LeftBorderLineStyle;
                    case BordersLineType.EdgeRight: return m_format.RightBorderLineStyle;
                    case BordersLineType.EdgeTop: return m_format.TopBorderLineStyle;
                    case BordersLineType.EdgeBottom: return m_format.BottomBorderLineStyle;
                    case BordersLineType.DiagonalUp: return m_format.DiagonalUpBorderLineStyle;
                    case BordersLineType.DiagonalDown: return m_format.DiagonalDownBorderLineStyle;
                    default: throw new ArgumentOutOfRangeException("BorderIndex");
                }
            }
            set
            {
                switch (m_index)
                {
                    case BordersLineType.EdgeLeft: m_format.LeftBorderLineStyle = value; break;
                    case BordersLineType.EdgeRight: m_format.RightBorderLineStyle = value; break;
                    case BordersLineType.EdgeTop: m_format.TopBorderLineStyle = value; break;
                    case BordersLineType.EdgeBottom: m_format.BottomBorderLineStyle = value; break;
                    case BordersLineType.DiagonalUp: m_format.DiagonalUpBorderLineStyle = value; break;
                    case BordersLineType.DiagonalDown: m_format.DiagonalDownBorderLineStyle = value; break;
                    default: throw new ArgumentOutOfRangeException("BorderIndex");
                }
            }
        }

        // Both diagonals share the format's one diagonal colour.
        public OColor OColor
        {
            get
            {
                switch (m_index)
                {
                    case BordersLineType.EdgeLeft: return m_format.LeftBorderColor;
                    case BordersLineType.EdgeRight: return m_format.RightBorderColor;
                    case BordersLineType.EdgeTop: return m_format.TopBorderColor;
                    case BordersLineType.EdgeBottom: return m_format.BottomBorderColor;
                    case BordersLineType.DiagonalUp:
                    case BordersLineType.DiagonalDown: return m_format.DiagonalBorderColor;
                    default: throw new ArgumentOutOfRangeException("BorderIndex");
                }
            }
        }

        public Color Color
        {
            get { return OColor.ToDrawingColor(Workbook); }
            set { OColor.SetRGB(value, Workbook, 0); }
        }

        public ExcelColors KnownColor
        {
            get { return OColor.ResolveKnownColor(Workbook); }
            set { OColor.SetKnownColor(value); }
        }

        // Only the diagonals are shown or hidden; an edge border is shown by its line style.
        public bool ShowDiagonalLine
        {
            get
            {
                if (m_index == BordersLineType.DiagonalUp)
                    return m_format.DiagonalUpVisible;
                if (m_index == BordersLineType.DiagonalDown)
                    return m_format.DiagonalDownVisible;
                return false;
            }
            set
            {
                if (m_index == BordersLineType.DiagonalUp)
                    m_format.DiagonalUpVisible = value;
                else if (m_index == BordersLineType.DiagonalDown)
                    m_format.DiagonalDownVisible = value;
                else
                    throw new NotSupportedException("ShowDiagonalLine");
            }
        }

        // Borders are equal by what they draw (the styles writer keeps each distinct border set once).
        public override bool Equals(object obj)
        {
            XlsBorder border = obj as XlsBorder;
            if (border == null)
                return false;
            return m_index == border.m_index && LineStyle == border.LineStyle && OColor == border.OColor
                && ShowDiagonalLine == border.ShowDiagonalLine;
        }

        public override int GetHashCode()
        {
            return m_index.GetHashCode() ^ (LineStyle.GetHashCode() << 8) ^ OColor.GetHashCode();
        }

        internal void setLineStyleAndColor(LineStyleType lineStyle, ExcelColors color)
        {
            LineStyle = lineStyle;
            KnownColor = color;
        }

        private XlsWorkbook Workbook
        {
            get { return (XlsWorkbook)FindParent(typeof(XlsWorkbook), true); }
        }
    }
}
