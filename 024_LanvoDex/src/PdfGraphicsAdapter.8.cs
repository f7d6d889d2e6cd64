/*
 * Provides drawing helpers that sketch placeholder shapes on a PdfCanvas, and font lookup helpers
 * that map a System.Drawing.Font to a font file path through the local machine registry. The
 * drawing helpers take a canvas, pen and size and draw between (0,0) and the size. The lookup
 * helpers combine the font's name with a suffix from GetStyleSuffix and match that text against
 * registry value names. They then join a directory read from an environment variable with the
 * matched file name, and BuildFontKey caches its successful results in fontNameCache. The static
 * constructor creates a shared 1×1 bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Win32;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class PdfGraphicsAdapter : IDisposable
{
        /// <summary>
        /// 从图形中心到右下角画一条线。
        /// </summary>
        /// <param name="canvas">要在其上画线的<see cref="T:LanvoDex.Graphics.PdfCanvas" />。</param>
        /// <param name="pen">用来画该线的<see cref="T:LanvoDex.Graphics.PdfPen" />对象。</param>
        /// <param name="size">一个结构，它包含一个高度和一个宽度。</param>
        
        private static void DrawCenterLine(PdfCanvas canvas, PdfPen pen, SizeF size)
        {
            // Example: a 100 by 60 size draws from (50, 30) to (100, 60).
            float halfWidth = size.Width / 2f;
            float halfHeight = size.Height / 2f;
            canvas.DrawLine(pen, halfWidth, halfHeight, size.Width, size.Height);
        }
        
        /// <summary>
        /// 创建方框交叉图。
        /// </summary>
        /// <param name="canvas">要在其上创建方框交叉图的<see cref="T:LanvoDex.Graphics.PdfCanvas" />。</param>
        /// <param name="pen">用来画该方框交叉图的<see cref="T:LanvoDex.Graphics.PdfPen" />。</param>
        /// <param name="size">一个结构，它包含一个高度和一个宽度。</param>
        
        private static void DrawFrame(PdfCanvas canvas, PdfPen pen, SizeF size)
        {
            // With a 100 by 60 size the lines are the top and bottom edges, a middle line at y 30,
            // a vertical from (50, 0) to (50, 30), and the left and right edges from y 30 to y 60.
            // The outer sides of the upper half are not drawn.
            float halfWidth = size.Width / 2f;
            float halfHeight = size.Height / 2f;
            canvas.DrawLine(pen, 0f, 0f, size.Width, 0f);
            canvas.DrawLine(pen, 0f, size.Height, size.Width, size.Height);
            canvas.DrawLine(pen, 0f, halfHeight, size.Width, halfHeight);
            canvas.DrawLine(pen, halfWidth, 0f, halfWidth, halfHeight);
            canvas.DrawLine(pen, 0f, halfHeight, 0f, size.Height);
            canvas.DrawLine(pen, size.Width, halfHeight, size.Width, size.Height);
        }
        
        /// <summary>
        /// 在<see cref="T:LanvoDex.Graphics.PdfCanvas" />上用方格填充区域。
        /// </summary>
        /// <param name="canvas"><see cref="T:LanvoDex.Graphics.PdfCanvas" /> 上要绘制方格的地方。</param>
        /// <param name="pen">其颜色用来填充方格的<see cref="T:LanvoDex.Graphics.PdfPen" />。</param>
        /// <param name="size">一个结构，它包含一个高度和一个宽度。</param>
        /// <param name="cellSize">方格的边长。</param>
        
        private static void DrawGrid(PdfCanvas canvas, PdfPen pen, SizeF size, int cellSize)
        {
            // The counts truncate, so partial cells at the far edges stay empty. For example, 105
            // by 40 with cellSize 10 gives 10 columns and 4 rows, 40 squares.
            int columns = (int)(size.Width / cellSize);
            int rows = (int)(size.Height / cellSize);
            // The squares are filled with a solid brush in the pen's colour rather than stroked.
            PdfSolidBrush brush = new PdfSolidBrush(pen.Color);
            for (int row = 0; row < rows; row++)
            {
                float y = row * cellSize;
                for (int column = 0; column < columns; column++)
                {
                    float x = column * cellSize;
                    canvas.DrawRectangle(brush, x, y, cellSize, cellSize);
                }
            }
        }
        
        /// <summary>
        /// 返回该字体的真实路径。
        /// </summary>
        /// <param name="font"><see cref="T:System.Drawing.Font" /> 字体。</param>
        /// <param name="fileName">字体文件名。</param>
        /// <returns>字体的真实路径。</returns>
        
        private string FindInstalledFontName(Font font, ref string fileName)
        {
            string text = PdfNamedAction.DecodeString("HKLlL", 1);
            // The key is opened read-only, and each value name under it is compared with the
            // font's name plus its style suffix.
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(text, false);
            string[] valueNames = registryKey.GetValueNames();
            string environmentVariable = Environment.GetEnvironmentVariable(PdfNamedAction.DecodeString("HKRU", 1));
            string value = "";
            string text2 = string.Format(PdfNamedAction.DecodeString("immB", 1), (object)font.Name, (object)this.GetStyleSuffix(font.Style));
            for (int i = 0; i < valueNames.Length; i++)
            {
                // The first value name that contains the search text wins. Its data is the file
                // name, which is returned through fileName and joined with the environment
                // directory. When nothing matches, fileName is left unchanged and an empty string
                // is returned.
                if (valueNames[i].Contains(text2))
                {
                    value = registryKey.GetValue(valueNames[i]).ToString();
                    fileName = value;
                    return string.Format(PdfNamedAction.DecodeString("imqW", 1), (object)environmentVariable, (object)value);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取字体路径。
        /// </summary>
        /// <param name="font">此字体。</param>
        /// <returns>返回字体的真实路径。</returns>
        
        private string BuildFontKey(Font font)
        {
            string name = font.Name.ToLower().Trim();
            // Both the cache key and the plain name are lower-cased and trimmed, so fonts that
            // differ only in case share one cache entry.
            string key = string.Format(PdfNamedAction.DecodeString("immB", 12), (object)font.Name, (object)this.GetStyleSuffix(font.Style)).ToLower().Trim();
            if (this.fontNameCache.ContainsKey(key))
            {
                return (string)this.fontNameCache[key];
            }

            string path = string.Empty;
            List<string> list = new List<string>();
            string fontDirectory = Environment.GetEnvironmentVariable(PdfNamedAction.DecodeString("HKRU", 12));
            int count = this.GetFontValueNames().Length;
            for (int i = 0; i < count; i++)
            {
                string valueName = this.GetFontValueNames()[i];
                // A match on name plus style ends the scan. Value names that only contain the
                // plain name are kept as fallback candidates.
                if (valueName.Contains(key))
                {
                    string fileName = this.GetFontsKey().GetValue(valueName).ToString();
                    path = string.Format(PdfNamedAction.DecodeString("imqW", 12), (object)fontDirectory, (object)fileName);
                    break;
                }
                if (valueName.Contains(name))
                {
                    list.Add(valueName);
                }
            }

            if (string.IsNullOrEmpty(path) && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    bool flag = false;
                    string candidate = list[i];
                    // The family part is the text before the first '(' split on '&'. For example,
                    // "alpha & beta (x)" gives "alpha " and " beta", and a font named alpha
                    // matches the first part. The first candidate with a matching part supplies
                    // the path.
                    string[] families = candidate.Substring(0, candidate.IndexOf('(')).Trim().Split(new char[] { '&' });
                    for (int j = 0; j < families.Length; j++)
                    {
                        if (families[j].StartsWith(name))
                        {
                            flag = true;
                            break;
                        }
                    }
                    if (flag)
                    {
                        string fileName = this.GetFontsKey().GetValue(list[i]).ToString();
                        path = string.Format(PdfNamedAction.DecodeString("imqW", 12), (object)fontDirectory, (object)fileName);
                        break;
                    }
                }
            }

            // Only non-empty paths are cached, so a font that is not found is searched again on
            // every call.
            if (!this.fontNameCache.ContainsKey(key) && !string.IsNullOrEmpty(path))
            {
                this.fontNameCache.Add(key, path);
            }
            list.Clear();
            list = null;
            return path;
        }

        /// <summary>
        /// 获取字体样式。
        /// </summary>
        /// <param name="style"><see cref="T:System.Drawing.FontStyle" /> 该字体样式。</param>
        /// <returns>返回配置文件定义的样式。</returns>
        
        private string GetStyleSuffix(FontStyle style)
        {
            string result = string.Empty;
            // Styles are compared for equality. Bold, Bold|Italic and Italic each get a suffix,
            // while Regular, or any style that includes Underline or Strikeout, gets an empty
            // string.
            if (style == FontStyle.Bold)
            {
                result = PdfNamedAction.DecodeString("immG", 11);

            }
            else if (style == (FontStyle.Bold | FontStyle.Italic))
            {
                result = PdfNamedAction.DecodeString("immS", 11);
            }
            else if (style == FontStyle.Italic)
            {
                result = PdfNamedAction.DecodeString("immv", 11);
            }
            return result;
        }

        static PdfGraphicsAdapter()
        {
            // Runs once for the type, before the class is first used.
            cachedBitmap = new Bitmap(1, 1);
        }
    }
