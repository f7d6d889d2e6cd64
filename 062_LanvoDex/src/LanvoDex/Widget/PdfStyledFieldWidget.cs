// A loaded form field that has a widget appearance of its own (text box, choice, button, signature): the widget's
// look read from the file (appearance characteristics /MK: back colour /BG, border colour /BC, rotation /R;
// border style /BS: width /W, style /S; default appearance /DA: font, size and text colour; quadding /Q), and the
// drawing properties its appearance is drawn with (GraphicsProperties: bounds, back and fore brush, pen, style,
// border width, shadow brush, rotation, handed to FieldAppearance in that order; font and string format for the
// list items). Held by no folder; written from
// its callers (PdfStateFieldWidget.DrawState, PdfComboBoxWidgetFieldWidget / PdfListBoxWidgetFieldWidget Draw and
// DrawBackground: Font, ForeBrush, StringFormat, BorderWidth, GetFontHeight, WidgetAnnotation; the widget items).
using System;
using System.Drawing;
using System.Globalization;
using LanvoDex.Fields;
using LanvoDex.Graphics;

namespace LanvoDex.Widget
{
    public abstract class PdfStyledFieldWidget : PdfFieldWidget
    {
        internal struct GraphicsProperties
        {
            public RectangleF Rect;
            public PdfBrush BackBrush;
            public PdfBrush ForeBrush;
            public PdfPen Pen;
            public PdfBorderStyle Style;
            public float BorderWidth;
            public PdfBrush ShadowBrush;
            public int RotationAngle;
            public PdfFontBase Font;
            public PdfStringFormat StringFormat;
        }

        internal PdfStyledFieldWidget(PdfDictionary dictionary, PdfCrossTable crossTable)
            : base(dictionary, crossTable)
        {
        }

        /// <summary>The font of the default appearance (/DA "/name size Tf"); size 0 means fitted to the field.</summary>
        public PdfFontBase Font
        {
            get { return this.GetFont(GetWidgetDictionary(this.Dictionary, this.CrossTable)); }
        }

        internal PdfBrush ForeBrush
        {
            get { return this.GetForeBrush(GetWidgetDictionary(this.Dictionary, this.CrossTable)); }
        }

        internal PdfBrush BackBrush
        {
            get { return this.GetBackBrush(GetWidgetDictionary(this.Dictionary, this.CrossTable)); }
        }

        internal PdfStringFormat StringFormat
        {
            get
            {
                PdfNumber quadding = GetValue(this.Dictionary, this.CrossTable, "Q", true) as PdfNumber;
                int q = quadding == null ? 0 : quadding.IntValue;
                PdfTextAlignment alignment = q == 1 ? PdfTextAlignment.Center : (q == 2 ? PdfTextAlignment.Right : PdfTextAlignment.Left);
                return new PdfStringFormat(alignment, PdfVerticalAlignment.Middle);
            }
        }

        public float BorderWidth
        {
            get { return this.GetBorderWidth(GetWidgetDictionary(this.Dictionary, this.CrossTable)); }
        }

        internal PdfBorderStyle BorderStyle
        {
            get { return this.GetBorderStyle(GetWidgetDictionary(this.Dictionary, this.CrossTable)); }
        }

        /// <summary>The font size that fits the field's text into its bounds (auto size, /DA size 0).</summary>
        internal virtual float GetFontHeight(PdfFontFamily family)
        {
            float height = this.Bounds.Height - 4 * this.BorderWidth;
            return height > 0 ? Math.Min(12f, height) : 12f;
        }

        internal static PdfDictionary WidgetAnnotation(PdfDictionary dictionary, PdfCrossTable crossTable)
        {
            return GetWidgetDictionary(dictionary, crossTable);
        }

        /// <summary>The drawing properties of the field's widget, or of one of its widget items.</summary>
        internal void GetGraphicsProperties(out GraphicsProperties properties, PdfFieldWidgetItem item)
        {
            PdfDictionary widget = item != null ? item.Dictionary : GetWidgetDictionary(this.Dictionary, this.CrossTable);
            properties = new GraphicsProperties();
            properties.Rect = item != null ? item.Bounds : this.Bounds;
            properties.BackBrush = this.GetBackBrush(widget);
            properties.ForeBrush = this.GetForeBrush(widget);
            properties.BorderWidth = this.GetBorderWidth(widget);
            properties.Style = this.GetBorderStyle(widget);
            PdfRGBColor borderColor;
            if (this.TryGetColor(this.GetCharacteristics(widget), "BC", out borderColor) && properties.BorderWidth > 0)
            {
                properties.Pen = new PdfPen(borderColor, properties.BorderWidth);
            }
            // Beveled and inset borders are shaded with a darker copy of the background (ISO 32000-1 12.7.3.3).
            PdfRGBColor backColor;
            if (!this.TryGetColor(this.GetCharacteristics(widget), "BG", out backColor))
            {
                backColor = new PdfRGBColor(Color.White);
            }
            properties.ShadowBrush = new PdfSolidBrush(new PdfRGBColor((byte)(backColor.RedByte / 2), (byte)(backColor.GreenByte / 2), (byte)(backColor.BlueByte / 2)));
            PdfNumber rotation = this.CrossTable.ResolveObject(this.GetCharacteristics(widget) != null ? this.GetCharacteristics(widget)["R"] : null) as PdfNumber;
            properties.RotationAngle = rotation == null ? 0 : rotation.IntValue;
            properties.Font = this.GetFont(widget);
            properties.StringFormat = this.StringFormat;
        }

        internal PdfFontBase GetFont(PdfDictionary widget)
        {
            string name;
            float size;
            PdfRGBColor color;
            this.ReadDefaultAppearance(widget, out name, out size, out color);
            PdfFontFamily family = PdfFontFamily.Helvetica;
            if (name != null)
            {
                if (name.StartsWith("Cour", StringComparison.OrdinalIgnoreCase))
                {
                    family = PdfFontFamily.Courier;
                }
                else if (name.StartsWith("Ti", StringComparison.OrdinalIgnoreCase))
                {
                    family = PdfFontFamily.TimesRoman;
                }
                else if (name.StartsWith("ZaDb", StringComparison.OrdinalIgnoreCase))
                {
                    family = PdfFontFamily.ZapfDingbats;
                }
            }
            if (size <= 0)
            {
                size = this.GetFontHeight(family);
            }
            return new PdfFont(family, size);
        }

        internal PdfBrush GetForeBrush(PdfDictionary widget)
        {
            string name;
            float size;
            PdfRGBColor color;
            this.ReadDefaultAppearance(widget, out name, out size, out color);
            return new PdfSolidBrush(color);
        }

        internal PdfBrush GetBackBrush(PdfDictionary widget)
        {
            PdfRGBColor color;
            return this.TryGetColor(this.GetCharacteristics(widget), "BG", out color) ? new PdfSolidBrush(color) : null;
        }

        internal float GetBorderWidth(PdfDictionary widget)
        {
            PdfDictionary borderStyle = this.CrossTable.ResolveObject(widget["BS"]) as PdfDictionary;
            PdfNumber width = borderStyle != null ? this.CrossTable.ResolveObject(borderStyle["W"]) as PdfNumber : null;
            return width == null ? 1f : width.FloatValue();
        }

        internal PdfBorderStyle GetBorderStyle(PdfDictionary widget)
        {
            PdfDictionary borderStyle = this.CrossTable.ResolveObject(widget["BS"]) as PdfDictionary;
            PdfName style = borderStyle != null ? this.CrossTable.ResolveObject(borderStyle["S"]) as PdfName : null;
            switch (style == null ? "S" : style.Value)
            {
                case "D":
                    return PdfBorderStyle.Dashed;
                case "B":
                    return PdfBorderStyle.Beveled;
                case "I":
                    return PdfBorderStyle.Inset;
                case "U":
                    return PdfBorderStyle.Underline;
                default:
                    return PdfBorderStyle.Solid;
            }
        }

        private PdfDictionary GetCharacteristics(PdfDictionary widget)
        {
            return this.CrossTable.ResolveObject(widget["MK"]) as PdfDictionary;
        }

        // A colour array of the appearance characteristics: 1 (gray), 3 (RGB) or 4 (CMYK) components, 0 = transparent.
        private bool TryGetColor(PdfDictionary characteristics, string key, out PdfRGBColor color)
        {
            color = new PdfRGBColor(Color.Black);
            PdfArray array = characteristics != null ? this.CrossTable.ResolveObject(characteristics[key]) as PdfArray : null;
            if (array == null || array.Count == 0)
            {
                return false;
            }
            float[] values = new float[array.Count];
            for (int i = 0; i < values.Length; i++)
            {
                PdfNumber number = this.CrossTable.ResolveObject(array.GetElement(i)) as PdfNumber;
                values[i] = number == null ? 0f : number.FloatValue();
            }
            color = ToColor(values);
            return true;
        }

        private static PdfRGBColor ToColor(float[] values)
        {
            if (values.Length == 1)
            {
                return new PdfRGBColor(values[0]);
            }
            if (values.Length == 4)
            {
                return new PdfRGBColor(values[0], values[1], values[2], values[3]);
            }
            return new PdfRGBColor(ToByte(values[0]), ToByte(values[1]), ToByte(values[2]));
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Max(0, Math.Min(255, (int)Math.Round(value * 255)));
        }

        // /DA: "/FontName size Tf" and the text colour operator (g, rg or k) with its operands.
        private void ReadDefaultAppearance(PdfDictionary widget, out string fontName, out float size, out PdfRGBColor color)
        {
            fontName = null;
            size = 0f;
            color = new PdfRGBColor(Color.Black);
            PdfString appearance = this.CrossTable.ResolveObject(widget.ContainsKey("DA") ? widget["DA"] : null) as PdfString
                ?? GetValue(this.Dictionary, this.CrossTable, "DA", true) as PdfString;
            if (appearance == null)
            {
                return;
            }
            string[] tokens = appearance.Value.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < tokens.Length; i++)
            {
                switch (tokens[i])
                {
                    case "Tf":
                        if (i >= 2)
                        {
                            fontName = tokens[i - 2].TrimStart('/');
                            float.TryParse(tokens[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out size);
                        }
                        break;
                    case "g":
                        if (i >= 1)
                        {
                            color = ToColor(Operands(tokens, i, 1));
                        }
                        break;
                    case "rg":
                        if (i >= 3)
                        {
                            color = ToColor(Operands(tokens, i, 3));
                        }
                        break;
                    case "k":
                        if (i >= 4)
                        {
                            color = ToColor(Operands(tokens, i, 4));
                        }
                        break;
                }
            }
        }

        private static float[] Operands(string[] tokens, int index, int count)
        {
            float[] values = new float[count];
            for (int i = 0; i < count; i++)
            {
                float.TryParse(tokens[index - count + i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]);
            }
            return values;
        }
    }
}
