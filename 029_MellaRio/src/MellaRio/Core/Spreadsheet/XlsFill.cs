// Class held by no folder: one cell fill as the xlsx styles part keeps it (a fills entry), written from its
// callers: the styles reader makes one per patternFill / gradientFill and applies it to a cell format
// (WorksheetXmlReader.ApplyFill: OColor -> the format's foreground, PatternColorObject -> its background, for a
// gradient the gradient's fore and back colours), the styles writer takes one from each cell format, keeps each
// distinct fill once (a dictionary key: fills equal by their values) and writes it back; cell styles copy it.
using System;
using MellaRio.Core;

namespace MellaRio.Core.Spreadsheet
{
    public class XlsFill
    {
        private ExcelPatternType m_pattern = ExcelPatternType.None;
        private ShapeFillType m_fillType = ShapeFillType.Pattern;
        private GradientStyleType m_gradientStyle;
        private GradientVariantsType m_gradientVariant = GradientVariantsType.ShadingVariants1;
        private OColor m_color = new OColor(ExcelColors.None);
        private OColor m_patternColor = new OColor(ExcelColors.BlackCustom);

        public XlsFill()
        {
        }

        // The fill of a cell format: its pattern and colours, or its gradient.
        internal XlsFill(ExtendedFormat2 format)
        {
            if (format == null)
                throw new ArgumentNullException("format");
            IGradient gradient = format.GetFillGradient();
            if (gradient != null)
            {
                m_fillType = ShapeFillType.Gradient;
                m_pattern = ExcelPatternType.Gradient;
                m_gradientStyle = gradient.GradientStyle;
                m_gradientVariant = gradient.GradientVariant;
                m_color.CopyFrom(gradient.ForeColorObject, false);
                m_patternColor.CopyFrom(gradient.BackColorObject, false);
            }
            else
            {
                m_pattern = format.FillPattern;
                m_color.CopyFrom(format.GetForegroundOColor(), false);
                m_patternColor.CopyFrom(format.GetBackgroundOColor(), false);
            }
        }

        public ExcelPatternType Pattern
        {
            get { return m_pattern; }
            set { m_pattern = value; }
        }

        // Gradient for a gradientFill, else Pattern.
        public ShapeFillType FillType
        {
            get { return m_fillType; }
            set { m_fillType = value; }
        }

        public GradientStyleType GradientStyle
        {
            get { return m_gradientStyle; }
            set { m_gradientStyle = value; }
        }

        public GradientVariantsType GradientVariant
        {
            get { return m_gradientVariant; }
            set { m_gradientVariant = value; }
        }

        // The pattern's foreground colour (the format's foreground; a gradient's fore colour).
        public OColor OColor
        {
            get { return m_color; }
        }

        // The pattern's background colour (the format's background; a gradient's back colour).
        public OColor PatternColorObject
        {
            get { return m_patternColor; }
        }

        public XlsFill Clone()
        {
            XlsFill result = (XlsFill)MemberwiseClone();
            result.m_color = m_color.Clone();
            result.m_patternColor = m_patternColor.Clone();
            return result;
        }

        public override bool Equals(object obj)
        {
            XlsFill fill = obj as XlsFill;
            if (fill == null)
                return false;
            return m_pattern == fill.m_pattern && m_fillType == fill.m_fillType
                && m_gradientStyle == fill.m_gradientStyle && m_gradientVariant == fill.m_gradientVariant
                && m_color == fill.m_color && m_patternColor == fill.m_patternColor;
        }

        public override int GetHashCode()
        {
            return m_pattern.GetHashCode() ^ (m_fillType.GetHashCode() << 4) ^ (m_gradientStyle.GetHashCode() << 8)
                ^ (m_gradientVariant.GetHashCode() << 12) ^ m_color.GetHashCode() ^ (m_patternColor.GetHashCode() << 1);
        }
    }
}
