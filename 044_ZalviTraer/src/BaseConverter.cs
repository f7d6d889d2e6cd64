/*
 * Applies configured security and watermark settings to PDF documents or page collections, reading
 * every option from the executable's appSettings, which each method reopens on every call.
 * Encryption copies a user password, an owner password and permission flags onto the document's
 * security object. Both WaterMark overloads can put an image file behind pages and tile a rotated
 * violet text across each page through a tiling brush. The page-collection overload delegates each
 * page to AddWaterMarkContent and AddBackgroundImage, while the document overload does the same
 * work inline. Each setting key must exist in the config file; only its value may be empty, which
 * skips that step.
 */
using System;
using System.IO;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using LanvoDex;
using LanvoDex.Security;
using LanvoDex.Graphics;
using System.Text.RegularExpressions;
using LanvoDex.Widget;

namespace ZalviTraer
{
    public abstract partial class BaseConverter
    {
        /// <summary>
        /// 指定加密
        /// </summary>
        /// <param name="pdfDocument"></param>
        public void Encryption(PdfDocument pdfDocument)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            // An empty value leaves the document's current user password as it is rather than
            // clearing it; the owner password follows the same rule.
            if (!string.IsNullOrEmpty(config.AppSettings.Settings["/PDFToolkit/Global/Security/File/Password"].Value))
            {
                pdfDocument.Security.UserPassword = config.AppSettings.Settings["/PDFToolkit/Global/Security/File/Password"].Value;
            }

            if (!string.IsNullOrEmpty(config.AppSettings.Settings["/PDFToolkit/Global/Security/File/OwnerPassword"].Value))
            {
                pdfDocument.Security.OwnerPassword = config.AppSettings.Settings["/PDFToolkit/Global/Security/File/OwnerPassword"].Value;
            }

            if (!string.IsNullOrEmpty(config.AppSettings.Settings["/PDFToolkit/Global/Security/File/Permissions"].Value))
            {
                int temp;
                // The setting holds the integer form of combined PdfPermissionsFlags bits; if it
                // does not parse, TryParse leaves temp at 0, so the flags are set to the value 0
                // instead of an exception being raised.
                Int32.TryParse(config.AppSettings.Settings["/PDFToolkit/Global/Security/File/Permissions"].Value, out temp);
                pdfDocument.Security.Permissions = (PdfPermissionsFlags)temp;
            }
        }

        /// <summary>
        /// Applies the image background first and the text watermark second to every page of the
        /// document; an empty content value returns after the image step, so an image can be
        /// applied without any text.
        /// </summary>
        public void WaterMark(PdfDocument pdfDocument)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            #region 图片背景

            // The existence check runs before the page loop, so a missing file throws before any
            // page is changed.
            if (!string.IsNullOrEmpty(config.AppSettings.Settings["/PDFToolkit/Global/WaterMark/File"].Value))
            {
                //如果未找到水印文件，则抛出异常
                if (!File.Exists(config.AppSettings.Settings["/PDFToolkit/Global/WaterMark/File"].Value))
                {
                    throw new Exception("指定的水印文件:" + ConfigurationManager.AppSettings["/PDFToolkit/Global/WaterMark/File"] + "不存在");
                }

                foreach (PdfPageBase item in pdfDocument.Pages)
                {


                    // Image.FromFile runs once per page, loading a separate Image from the same
                    // path for each page.
                    item.BackgroundImage =
                        Image.FromFile(config.AppSettings.Settings["/PDFToolkit/Global/WaterMark/File"].Value);
                }
            }
            #endregion

            //如果水印内容为空，则不添加
            if (string.IsNullOrEmpty(config.AppSettings.Settings["/PDFToolkit/Global/WaterMark/Content"].Value))
            {
                return;
            }

            #region 文本背景

            foreach (PdfPageBase pdfPage in pdfDocument.Pages)
            {

                PdfPageBase page = pdfPage as PdfPageBase;

                SizeF size = page.Canvas.ClientSize;
                // Each tile is half the client width by a third of the client height, so the brush
                // repeats 2 by 3 times over the page; for example, a 500×750 client area gives
                // 250×250 tiles.
                PdfTilingBrush brush = new PdfTilingBrush(new SizeF(size.Width / 2, size.Height / 3));
                brush.Graphics.SetTransparency(0.3f);
                brush.Graphics.Save();
                // Moving the origin to the tile centre and rotating by -45 degrees makes text
                // drawn at (0, 0) run diagonally through the middle of each tile; the Save before
                // and the Restore after the loop bracket these transforms.
                brush.Graphics.TranslateTransform(brush.Size.Width / 2, brush.Size.Height / 2);
                brush.Graphics.RotateTransform(-45);

                PdfCjkStandardFont cnFont = new PdfCjkStandardFont(PdfCjkFontFamily.SinoTypeSongLight, 24);
                PdfCjkStandardFont jpFont = new PdfCjkStandardFont(PdfCjkFontFamily.HeiseiKakuGothicW5, 24);
                PdfCjkStandardFont hkFont = new PdfCjkStandardFont(PdfCjkFontFamily.HeiseiMinchoW3, 24);

                PdfFont font = new PdfFont(PdfFontFamily.Helvetica, 24);

                Regex cnRegex = new Regex(@"[\u4E00-\u9FA5]");
                Regex jpRegex = new Regex(@"[\u0800-\u4E00]");
                Regex hkRegex = new Regex(@"[\u2E80-\u2FD5]");

                PdfStringFormat stringFormat = new PdfStringFormat(PdfTextAlignment.Center);
                float x = 0;
                string temp;
                temp = config.AppSettings.Settings["/PDFToolkit/Global/WaterMark/Content"].Value;
                string value = temp;
                for (int i = 0; i < value.Length; i++)
                {
                    char c = value[i];
                    temp = c.ToString();
                    x = 0;
                    if (cnRegex.IsMatch(temp))
                    {
                        brush.Graphics.DrawString(
                            config.AppSettings.Settings["/PDFToolkit/Global/WaterMark/Content"].Value,
                            cnFont,
                            PdfBrushes.Violet, x, 0, stringFormat);
                    }
                    else if (jpRegex.IsMatch(temp))
                    {
                        brush.Graphics.DrawString(
                            config.AppSettings.Settings["/PDFToolkit/Global/WaterMark/Content"].Value,
                            jpFont,
                            PdfBrushes.Violet, x, 0, stringFormat);
                    }
                    else if (hkRegex.IsMatch(temp))
                    {
                        brush.Graphics.DrawString(
                            config.AppSettings.Settings["/PDFToolkit/Global/WaterMark/Content"].Value,
                            hkFont,
                            PdfBrushes.Violet, x, 0, stringFormat);
                    }
                    else
                    {
                        brush.Graphics.DrawString(
                            config.AppSettings.Settings["/PDFToolkit/Global/WaterMark/Content"].Value,
                            font,
                            PdfBrushes.Violet, x, 0, stringFormat);
                    }
                    x += 24;
                }

                brush.Graphics.Restore();
                // Opacity returns to 1 once drawing ends; the tile already holds its text at 0.3
                // opacity.
                brush.Graphics.SetTransparency(1f);

                // Filling a rectangle that covers the whole client area with the tiling brush
                // repeats the tile over the page.
                page.Canvas.DrawRectangle(brush, new RectangleF(new PointF(0, 0), size));
            }
            #endregion
        }

        /// <summary>
        /// 设置 水印
        /// </summary>
        /// <param name="pages"></param>
        public void WaterMark(PdfPageCollection pages)
        {
            // Text goes onto every page before any image; each step runs only when its setting is
            // non-empty, and because AddBackgroundImage checks the file per page, a missing file
            // throws at the first page after all text has been drawn.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            //添加文本背景
            if (!string.IsNullOrEmpty(config.AppSettings.Settings["/PDFToolkit/Global/WaterMark/Content"].Value))
            {
                foreach (PdfPageBase item in pages)
                {
                    AddWaterMarkContent(item);
                }
            }

            //添加图片背景
            if (!string.IsNullOrEmpty(config.AppSettings.Settings["/PDFToolkit/Global/WaterMark/File"].Value))
            {
                foreach (PdfPageBase item in pages)
                {
                    AddBackgroundImage(item);
                }
            }

        }

        /// <summary>
        /// Adds the water mark content.
        /// </summary>
        /// <param name="pdfPage">The pdf page.</param>
        private void AddWaterMarkContent(PdfPageBase pdfPage)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            SizeF size = pdfPage.Canvas.ClientSize;
            // Uses the same tile geometry as the document overload: half the client width by a
            // third of the height, with the origin moved to the tile centre and rotated -45
            // degrees.
            PdfTilingBrush brush = new PdfTilingBrush(new SizeF(size.Width / 2, size.Height / 3));
            brush.Graphics.Save();
            brush.Graphics.TranslateTransform(brush.Size.Width / 2, brush.Size.Height / 2);
            brush.Graphics.RotateTransform(-45);

            PdfCjkStandardFont cnFont = new PdfCjkStandardFont(PdfCjkFontFamily.SinoTypeSongLight, 24);
            PdfCjkStandardFont jpFont = new PdfCjkStandardFont(PdfCjkFontFamily.HeiseiKakuGothicW5, 24);
            PdfCjkStandardFont hkFont = new PdfCjkStandardFont(PdfCjkFontFamily.HeiseiMinchoW3, 24);

            PdfFont font = new PdfFont(PdfFontFamily.Helvetica, 24);

            Regex cnRegex = new Regex(@"[\u4E00-\u9FA5]");
            Regex jpRegex = new Regex(@"[\u0800-\u4E00]");
            Regex hkRegex = new Regex(@"[\u2E80-\u2FD5]");

            PdfStringFormat format = new PdfStringFormat(PdfTextAlignment.Center);
            // x advances by 24, the font size, after each character, so characters sit one font
            // size apart along the rotated baseline; with centred alignment each is centred on its
            // x, so the third character is centred at x = 48 from the tile centre.
            float x = 0;
            

            string temp = string.Empty;
            temp = config.AppSettings.Settings["/PDFToolkit/Global/WaterMark/Content"].Value;
            string value = temp;
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                temp = c.ToString();
                // Uses the same font choice as WaterMark(PdfDocument), but only the single
                // character in temp is drawn at its own x.
                if (cnRegex.IsMatch(temp))
                {
                    brush.Graphics.DrawString(
                        temp,
                        cnFont,
                        PdfBrushes.Violet, x, 0, format);
                }
                else if (jpRegex.IsMatch(temp))
                {
                    brush.Graphics.DrawString(
                        temp,
                        jpFont,
                        PdfBrushes.Violet, x, 0, format);
                }
                else if (hkRegex.IsMatch(temp))
                {
                    brush.Graphics.DrawString(
                        temp,
                        hkFont,
                        PdfBrushes.Violet, x, 0, format);
                }
                else
                {
                    brush.Graphics.DrawString(
                        temp,
                        font,
                        PdfBrushes.Violet, x, 0, format);
                }
                x += 24;
            }

            // Restore drops the translate and rotate once the text is in the tile.
            brush.Graphics.Restore();

            //以 亮度混合 形式添加 补光
            pdfPage.Canvas.SetTransparency(0.25f, 0.25f, PdfBlendMode.Luminosity);
            // Here opacity is set on the page canvas rather than on the tile, both values 0.25
            // with luminosity blending, before the brush fills the whole client area.
            pdfPage.Canvas.DrawRectangle(brush, new RectangleF(new PointF(0, 0), size));
        }

        /// <summary>
        /// Adds the background image.
        /// </summary>
        /// <param name="pdfPage">The pdf page.</param>
        private void AddBackgroundImage(PdfPageBase pdfPage)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            // The path is checked on every call, before each page's image load; a missing file
            // throws an Exception naming the path.
            if (!File.Exists(config.AppSettings.Settings["/PDFToolkit/Global/WaterMark/File"].Value))
            {
                throw new Exception("指定的文件未找到！相关文件:" + config.AppSettings.Settings["/PDFToolkit/Global/WaterMark/File"].Value);
            }

            pdfPage.BackgroundImage =
                Image.FromFile(config.AppSettings.Settings["/PDFToolkit/Global/WaterMark/File"].Value);
        }
    }
}
