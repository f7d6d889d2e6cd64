/*
 * Helpers of a converter class for text and color. MeasureCharWidth finds a glyph's ink extent by
 * drawing it with GDI+ into a bitmap and scanning the pixels. ParseColor turns color text in
 * several notations into a Color. Two index mappers turn strings into 0, 1 or 2, and two text
 * passes replace or remove fixed markers. The methods share no state and need no call order;
 * MeasureCharWidth also reads the class's DefaultScale.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

#pragma warning disable

    internal partial class SvgShapeConverter
    {
        /// <summary>
        /// Returns the rendered glyph's rightmost inked column index, not its advance width. A
        /// space returns FontSize without rendering, a glyph with no ink returns the box width, and
        /// any exception returns 0.
        /// </summary>
        private static float MeasureCharWidth(char character, TextStyle2 style)
        {
            float width;
            try
            {
                if (character == ' ')
                {
                    return style.FontSize;
                }

                // The square box is twice FontSize on each side, e.g. FontSize 10 gives a 20×20
                // bitmap scanned from column 19 down to 0.
                float boxWidth = style.FontSize * 2f;
                float boxHeight = boxWidth;
                RectangleF bounds = new RectangleF(0f, 0f, boxWidth, boxHeight);
                Bitmap bitmap = new Bitmap((int)Math.Truncate((double)boxWidth), (int)Math.Truncate((double)boxHeight), PixelFormat.Format24bppRgb);
                Graphics graphics = Graphics.FromImage(bitmap);
                graphics.FillRectangle(Brushes.White, bounds);
                // The font is scaled by DefaultScale while the box is not, so a large enough scale
                // can push ink past the box edge, where it is lost.
                graphics.DrawString(character.ToString(), new Font(style.FontName, style.FontSize * DefaultScale), Brushes.Black, new PointF(0f, 0f));
                graphics.DrawImageUnscaled(bitmap, 0, 0);

                // Columns are scanned right to left, and in each column rows bottom to top. The
                // first column holding any pixel that is not pure white is returned, e.g. ink
                // reaching column 7 returns 7.
                for (int x = (int)Math.Truncate((double)(boxWidth - 1f)); x >= 0; x--)
                {
                    for (int y = (int)Math.Truncate((double)(boxHeight - 1f)); y >= 0; y--)
                    {
                        Color pixel = bitmap.GetPixel(x, y);
                        if (pixel.R < 255 || pixel.G < 255 || pixel.B < 255)
                        {
                            return x;
                        }
                    }
                }

                width = boxWidth;
            }
            catch (Exception)
            {
                width = 0f;
            }
            return width;
        }

        /// <summary>
        /// A null colorText throws at the first ToLower, which lies outside the try.
        /// </summary>
        internal Color ParseColor(string colorText)
        {
            Color color = Color.Transparent;

            if (colorText.ToLower() == "infinity")
            {
                return Color.Transparent;
            }

            try
            {
                if (colorText.ToLower().StartsWith("system"))
                {
                    colorText = colorText.Replace("", "");
                    if (colorText.ToLower().EndsWith(""))
                    {
                        colorText = colorText.Replace("", "");
                    }
                    // Splits on commas, drops empty entries and reads the first three parts as
                    // decimal red, green and blue.
                    var vecColor = colorText.Split(new[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
                    color = Color.FromArgb(255, System.Convert.ToInt32(vecColor[0]), System.Convert.ToInt32(vecColor[1]),
                                            System.Convert.ToInt32(vecColor[2]));
                }
                else if (colorText.ToLower().StartsWith("#") && colorText.Length == 7)
                {
                    colorText = colorText.Replace("#", "");
                    var vec = new[]
                    {
                        colorText.Substring(0, 2),
                        colorText.Substring(2, 2),
                        colorText.Substring(4, 2)
                    };

                    color = Color.FromArgb(255,
                        int.Parse(vec[0], System.Globalization.NumberStyles.AllowHexSpecifier),
                        int.Parse(vec[1], System.Globalization.NumberStyles.AllowHexSpecifier),
                        int.Parse(vec[2], System.Globalization.NumberStyles.AllowHexSpecifier));
                }
                else if (colorText.ToLower().StartsWith("#") && colorText.Length == 4)
                {
                    colorText = colorText.Replace("#", "");
                    var colVec = new[]
                    {
                        colorText.Substring(0, 1),
                        colorText.Substring(1, 1),
                        colorText.Substring(2, 1)
                    };

                    color = Color.FromArgb(255,
                        17 * int.Parse(colVec[0], System.Globalization.NumberStyles.AllowHexSpecifier),
                        17 * int.Parse(colVec[1], System.Globalization.NumberStyles.AllowHexSpecifier),
                        17 * int.Parse(colVec[2], System.Globalization.NumberStyles.AllowHexSpecifier));
                }
                else
                {
                    // An unknown name gives a color whose components are all zero.
                    color = Color.FromName(colorText);
                }
            }
            catch
            {
            }
            // Alpha is dropped and forced to 255. A parse failure leaves Transparent here, so it
            // yields opaque white, while an unknown name yields opaque black.
            return Color.FromArgb((int)color.R, (int)color.G, (int)color.B);
        }

        /// <summary>
        /// Tests run in order and the first exact, case-sensitive match wins. Null and any
        /// unmatched value give 0.
        /// </summary>
        internal int GetModeIndex(string value)
        {
            if (value == null)
            {
                return 0;
            }
            if (value == "")
            {
                return 0;
            }
            if (value == "")
            {
                return 1;
            }
            if (value == "")
            {
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// Tests run in the same order as GetModeIndex. Null and any unmatched value give 0.
        /// </summary>
        internal int GetKindIndex(string value)
        {
            if (value == null)
            {
                return 0;
            }
            if (value == "")
            {
                return 0;
            }
            if (value == "")
            {
                return 1;
            }
            if (value == "")
            {
                return 2;
            }
            return 0;
        }

        internal string ConvertLineBreaks(string text)
        {
            string str = text;
            // Each replacement runs on the previous step's output. Environment.NewLine is "\r\n"
            // on Windows and "\n" elsewhere.
            str = str.Replace("", Environment.NewLine);
            str = str.Replace("", Environment.NewLine);
            str = str.Replace("", Environment.NewLine);
            str = str.Replace("", Environment.NewLine);

            return str;
        }

        private string StripMarkers(string text)
        {
            string str = text;
            // Each removal runs on the previous step's output, so removing one marker can bring
            // the pieces of another together.
            str = str.Replace("", "");
            str = str.Replace("", "");
            str = str.Replace("", "");
            str = str.Replace("", "");

            return str;
        }

    }
