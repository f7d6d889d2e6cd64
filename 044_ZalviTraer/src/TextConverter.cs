/*
 * Renders a plain text file into a new PDF one character at a time, choosing a font by the
 * character's class, and writes it as the input name plus ".pdf" into the folder named by the
 * ConvertTextFileSavePath app setting. Convert checks the file, builds a document with one
 * section, lets AddPageForText fill pages in it, then saves and closes. AddWaterMark and
 * AddBackgroundImage each attach a PageAdded handler and keep a brush or image in a field that the
 * handler reads, so they take effect only on pages added after they run.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using LanvoDex;
using LanvoDex.Graphics;


namespace ZalviTraer
{
    public class TextConverter : BaseConverter, IConvertable
    {
        /// <summary>
        /// Tiled watermark brush built by AddWaterMark and painted onto each later page by
        /// page_waterMark.
        /// </summary>
        private PdfBrush m_pdfBrush;

        public void Convert(string fileFullName)
        {
            // The ConvertTextFileSavePath key must also exist in the executable's configuration;
            // for input report.txt the result is report.txt.pdf in that folder.
            if (!File.Exists(fileFullName))
                throw new Exception(string.Format("{0}文件不存在", fileFullName));

            //创建PdfDocument对象
            PdfDocument doc = new PdfDocument();

            // All text goes into this one section; AddPageForText adds the first page and every
            // overflow page itself.
            AddPageForText(doc.Sections.Add(), fileFullName);

            string fileSavePath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["ConvertTextFileSavePath"].Value;
            string fileNameToSave = Path.Combine(fileSavePath, Path.GetFileName(fileFullName) + ".pdf");
            doc.SaveToFile(fileNameToSave);
            doc.Close();
        }

        private void AddPageForText(PdfSection section, string fileFullName)
        {
            PdfPageBase page = section.Pages.Add();

            // Read with Encoding.Default, so CJK text survives only if the file uses the encoding
            // that property gives on the running platform.
            string[] lines = System.IO.File.ReadAllLines(fileFullName, System.Text.Encoding.Default);

            //创建PdfSolidBrush对象，设置画刷颜色为蓝色
            PdfSolidBrush brush = new PdfSolidBrush(Color.Blue);

            //创建Font对象和PdfTrueTypeFont对象，将font作为参数传递给PdfTrueTypeFont对象生成一个新的字体
            Font font = new Font("Arial", 10f, FontStyle.Regular);
            PdfTrueTypeFont awesomeFont = new PdfTrueTypeFont(font);

            //创建PdfFont对象，通过以下不同的构造函数生成不同的字体
            PdfFontBase arial = new PdfCjkStandardFont(PdfCjkFontFamily.HeiseiKakuGothicW5, 10f);
            PdfFontBase simsun = new PdfCjkStandardFont(PdfCjkFontFamily.SinoTypeSongLight, 10f);
            PdfFontBase simheib = new PdfCjkStandardFont(PdfCjkFontFamily.HeiseiMinchoW3, 10f);

            //创建正则表达式类的对象，用来检验字符串是否匹配该表达式支持的框
            Regex isChineseRegex = new Regex("[\u4e00-\u9fa5]");
            Regex isAlphabet = new Regex("[a-zA-Z]");
            Regex isNumber = new Regex("[0-9]");

            //设置每一行向下偏移量为20
            double nLine = 20;

            //循环读取text文件的内容

            foreach (string tmp in lines)
            {
                // X position; every character advances it by a fixed 10 units whatever its glyph
                // width, so all glyphs share equal cells.
                float nAlpha = 0;
                string stringTmp = tmp;
                var stringArry = stringTmp.ToCharArray();

                for (int i = 0; i < stringArry.Length; i++)
                {
                    // 判断字符串是否匹配支持的字符框，若匹配则为该字符选择相应的字体并调用DrawString方法在指定位置打印该字符并更新偏移坐标，若不匹配则直接打印，不做修改
                    string charText = stringArry[i].ToString();
                    // The classes are disjoint, so at most one branch matches: ideographs use
                    // SinoTypeSongLight, letters HeiseiKakuGothicW5, digits HeiseiMinchoW3.
                    if (isChineseRegex.IsMatch(charText))
                    {
                        page.Canvas.DrawString(charText, simsun, brush, nAlpha, (float)nLine);
                    }
                    else if (isAlphabet.IsMatch(charText))
                    {
                        page.Canvas.DrawString(charText, arial, brush, nAlpha, (float)nLine);
                    }
                    else if (isNumber.IsMatch(charText))
                    {
                        page.Canvas.DrawString(charText, simheib, brush, nAlpha, (float)nLine);
                    }
                    else
                    {
                        page.Canvas.DrawString(charText, awesomeFont, brush, nAlpha, (float)nLine);
                    }

                    //偏移量递增
                    nAlpha = nAlpha + 10;

                    // With a client width of 500, the 51st character is drawn at x=500, nAlpha
                    // becomes 510 and resets, and the 52nd starts the next row at x=0.
                    if (nAlpha > page.Canvas.ClientSize.Width)
                    {
                        nLine += 20;
                        nAlpha = 0;
                    }

                    // A wrap past the bottom starts a new page with nLine at 0, so the next
                    // character is drawn at the top edge.
                    if (nLine > page.Canvas.ClientSize.Height)
                    {
                        page = section.Pages.Add();
                        nLine = 0;
                    }
                }
                // Every source line, empty ones included, moves down one 20-unit row after its
                // last character.
                nLine += 20;

                if (nLine > page.Canvas.ClientSize.Height)
                {
                    page = section.Pages.Add();
                    // A page break between source lines restarts at 20, not 0 as in the mid-line
                    // break.
                    nLine = 20;
                }
            }
        }

        private void AddWaterMark(PdfSection pdfsection)
        {
            Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            // The handler is attached first, but it reads m_pdfBrush only when a page is added,
            // after this method has stored the finished brush.
            pdfsection.PageAdded += new PageAddedEventHandler(page_waterMark);
            float width = pdfsection.PageSettings.Size.Width;
            float height = pdfsection.PageSettings.Size.Height;
            // Each tile is half the page width by a third of its height, so the text repeats in
            // about a 2 by 3 grid per page.
            PdfTilingBrush brush = new PdfTilingBrush(new SizeF(width / 2, height / 3));
            brush.Graphics.SetTransparency(0.3f);
            brush.Graphics.Save();
            // Moving the origin to the tile centre and then rotating by -45 degrees places the
            // text diagonally, centred on the point 0,0.
            brush.Graphics.TranslateTransform(brush.Size.Width / 2, brush.Size.Height / 2);
            brush.Graphics.RotateTransform(-45);
            // Font family, font and alignment are resolved from type names at runtime; Enum.Parse
            // throws if a name such as Centre is not a member of its enum.
            Type type = Type.GetType("LanvoDex.Graphics.PdfFontFamily");
            object fontFamily = Enum.Parse(type, "Helvetica");
            Type type1 = Type.GetType("LanvoDex.Graphics.PdfFont");
            PdfFont font = (PdfFont)Activator.CreateInstance(type1, fontFamily, 24f);
            Type alignmentType = Type.GetType("LanvoDex.Graphics.PdfTextAlignment");
            object TextAlignment = Enum.Parse(alignmentType, "Centre");
            Type type2 = Type.GetType("LanvoDex.Graphics.PdfStringFormat");
            PdfStringFormat stringFormat = (PdfStringFormat)Activator.CreateInstance(type2, TextAlignment);
            // Draws the WaterMarkText app setting in violet with transparency 0.3, which the tile
            // then repeats.
            brush.Graphics.DrawString(configuration.AppSettings.Settings["WaterMarkText"].Value, font, PdfBrushes.Violet, 0, 0, stringFormat);
            m_pdfBrush = brush;
        }

        private void page_waterMark(object sender, PageAddedEventArgs e)
        {
            PdfPageBase page = e.Page;
            // Fills the page's whole client area with the tiled watermark brush.
            page.Canvas.DrawRectangle(m_pdfBrush, new RectangleF(new PointF(0, 0), page.Canvas.ClientSize));
        }

        void page_picture(object sender, PageAddedEventArgs e)
        {
            PdfPageBase page = e.Page;
            // Every page added after AddBackgroundImage gets the same shared Image instance.
            page.BackgroundImage = m_pdfBackgroundImage;
        }

        private Image m_pdfBackgroundImage;
        private void AddBackgroundImage(PdfSection pdfSection)
        {
            Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // The existence check throws before Image.FromFile is tried on the
            // WaterMarkPicturePath setting.
            if (!File.Exists(configuration.AppSettings.Settings["WaterMarkPicturePath"].Value))
                throw new Exception(string.Format("{0}文件不存在", configuration.AppSettings.Settings["WaterMarkPicturePath"].Value));

            m_pdfBackgroundImage = Image.FromFile(configuration.AppSettings.Settings["WaterMarkPicturePath"].Value);
            pdfSection.PageAdded += new PageAddedEventHandler(page_picture);
        }
    }
}
