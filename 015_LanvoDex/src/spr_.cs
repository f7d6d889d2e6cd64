using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using LanvoDex.Actions;


internal partial class sprḊ
    {
#if LANVODEX_015_UNNAMED_COPIES // MeasureGlyphWidth: called by no file (a copy of 015 PathDataParser.14.MeasureGlyphWidth); its style with the font name/size fields ᜁ/ᜄ (TextStyle) and sprḊ.FontScale are held nowhere
        private static float MeasureGlyphWidth(char ch, TextStyle style)
        {
            try
            {
                if (ch == ' ')
                {
                    return style.ᜄ;
                }

                float num = style.ᜄ * 2.0f;
                float num2 = num;
                RectangleF rect = new RectangleF(0.0f, 0.0f, num, num2);
                Bitmap bitmap = new Bitmap((int)Math.Truncate(num), (int)Math.Truncate(num2), PixelFormat.Format24bppRgb);
                Graphics graphics = Graphics.FromImage(bitmap);
                graphics.FillRectangle(Brushes.White, rect);
                graphics.DrawString(ch.ToString(), new Font(style.ᜁ, style.ᜄ * sprḊ.FontScale), Brushes.Black, new PointF(0.0f, 0.0f));
                graphics.DrawImageUnscaled(bitmap, 0, 0);
                for (int i = (int)Math.Truncate(num - 1.0f); i >= 0; i--)
                {
                    for (int j = (int)Math.Truncate(num2 - 1.0f); j >= 0; j--)
                    {
                        Color pixel = bitmap.GetPixel(i, j);
                        if ((pixel.R < byte.MaxValue) || (pixel.G < byte.MaxValue) || (pixel.B < byte.MaxValue))
                        {
                            return (float)i;
                        }
                    }
                }
                return num;
            }
            catch (Exception)
            {
                return 0f;
            }
        }
#endif
        internal Color ParseColor(string value)
        {
            if (value.ToLower() == PdfNamedAction.b("ﮏﲄ→", 0))
            {
                return Color.Transparent;
            }
            Color empty = Color.Transparent;
            try
            {
                if (value.ToLower().StartsWith(PdfNamedAction.b("", 0)))
                {
                    value = value.Replace("rgb(", "");
                    if (value.ToLower().EndsWith(PdfNamedAction.b("", 0)))
                    {
                        value = value.Replace(PdfNamedAction.b("", 0), "");
                    }
                    string[] strArray2 = value.Split(new string[] { PdfNamedAction.b("​", 0) }, StringSplitOptions.RemoveEmptyEntries);
                    empty = Color.FromArgb(0xff, Convert.ToInt32(strArray2[0]), Convert.ToInt32(strArray2[1]), Convert.ToInt32(strArray2[2]));
                }
                else if (value.ToLower().StartsWith(PdfNamedAction.b("", 0)) && value.Length == 7)
                {
                    value = value.Replace("#", "");
                    string[] strArray3 = new string[] { value.Substring(0, 2), value.Substring(2, 2), value.Substring(4, 2) };
                    empty = Color.FromArgb(0xff, int.Parse(strArray3[0], NumberStyles.AllowHexSpecifier), int.Parse(strArray3[1], NumberStyles.AllowHexSpecifier), int.Parse(strArray3[2], NumberStyles.AllowHexSpecifier));
                }
                else if (value.ToLower().StartsWith("#") && value.Length == 4)
                {
                    value = value.Replace("#", "");
                    string[] strArray4 = new string[] { value.Substring(0, 1), value.Substring(1, 1), value.Substring(2, 1) };
                    empty = Color.FromArgb(0xff, 0xf * int.Parse(strArray4[0], NumberStyles.AllowHexSpecifier), 0xf * int.Parse(strArray4[1], NumberStyles.AllowHexSpecifier), 0xf * int.Parse(strArray4[2], NumberStyles.AllowHexSpecifier));
                }
                else
                {
                    empty = Color.FromName(value);
                }
            }
            catch
            {
            }
            return Color.FromArgb(empty.R, empty.G, empty.B);
        }
        internal int ClassifyToken(string value)
        {
            if ((value == null) || (value == PdfNamedAction.b("ﮏ         ﲄ→", 16)))
            {
                return 0;
            }
            if (value == PdfNamedAction.b("", 16))
            {
                return 1;
            }
            if (value == PdfNamedAction.b("", 16))
            {
                return 2;
            }
            return 0;
        }
        internal int ClassifyName(string value)
        {
            if ((value == null) || (value == PdfNamedAction.b("ﮏﲄ→　", 1)))
            {
                return 0;
            }
            if (value == PdfNamedAction.b("ريتﮒָ", 1))
            {
                return 1;
            }
            if (value == PdfNamedAction.b("", 1))
            {
                return 2;
            }
            return 0;
        }
        

        internal string NormalizeLineBreaks(string value)
        {
            string s = value;
            s = s.Replace(PdfNamedAction.b("​", 17), Environment.NewLine);
            s = s.Replace(PdfNamedAction.b("", 17), Environment.NewLine);
            s = s.Replace(PdfNamedAction.b("", 17), Environment.NewLine);
            s = s.Replace(PdfNamedAction.b("", 17), Environment.NewLine);
            return s;
        }
        private string StripDecorations(string value)
        {
            string str = value;
            str = str.Replace(PdfNamedAction.b("​", 16), "");
            str = str.Replace(PdfNamedAction.b("", 16), "");
            str = str.Replace(PdfNamedAction.b("", 16), "");
            return str.Replace(PdfNamedAction.b("", 16), "");
        }
    }
