/*
 * Converts one image file into a single-page PDF: the image is scaled to fit the page, drawn at
 * the top-left corner, and the document is saved in the configured export directory under the
 * source file name plus ".pdf". ImageConverter also keeps a watermark tiling brush and a
 * background image in fields. InitializeWaterMark and InitializeBackground fill these from
 * configuration and subscribe to a section's PageAdded event, whose handlers apply them to each
 * page added afterwards, so they must run before pages are added.
 */
using System;
using System.Linq;
using System.IO;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using LanvoDex;
using LanvoDex.Security;
using LanvoDex.Graphics;
using LanvoDex.Widget;

namespace ZalviTraer
{
    /// <summary>
    /// 图像转 PDF
    /// </summary>
    public class ImageConverter : BaseConverter, IConvertable
    {
        /// <summary>
        /// Built once by InitializeWaterMark and reused for every page that section_PageAdded
        /// handles.
        /// </summary>
        private PdfBrush m_brush;
        /// <summary>
        /// Loaded by InitializeBackground; the same Image instance is assigned to each added page.
        /// </summary>
        private Image m_background;

        #region IConvertable Members

        /// <summary>
        /// 将 图像 转换为 pdf 文档
        /// </summary>
        /// <param name="fileFullName"></param>
        public void Convert(string fileFullName)
        {
            // Only existence is checked; a missing file throws before any document is created.
            if (!File.Exists(fileFullName))
            {
                throw new Exception("文件路径不允许为空！相关文件:" + fileFullName);
            }            
            PdfDocument pdfDocument = new PdfDocument();
            //向PDF文档添加一节
            pdfDocument.Sections.Add();
            PdfPageBase Page = pdfDocument.Pages.Add();
            PdfImage image = PdfImage.FromFile(fileFullName);

            //调整图片大小，以适应pdf文档页面大小
            float widthFitRate = image.PhysicalDimension.Width / Page.Canvas.ClientSize.Width;
            float heightFitRate = image.PhysicalDimension.Height / Page.Canvas.ClientSize.Height;

            float fitRate = Math.Max(widthFitRate, heightFitRate);
            float fitWidth = image.PhysicalDimension.Width / fitRate;
            float fitHeight = image.PhysicalDimension.Height / fitRate;

            Page.Canvas.DrawImage(image, 0, 0,
                fitWidth,
                fitHeight);

            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Path.GetFileName keeps the extension, so photo.png becomes photo.png.pdf inside
            // ExportDir.
            string outFile = Path.Combine(config.AppSettings.Settings["/PDFToolkit/ToPdf/ExportDir"].Value, Path.GetFileName(fileFullName) + ".pdf");

            pdfDocument.SaveToFile(outFile);
            pdfDocument.Close();
        }
        #endregion

        /// <summary>
        /// 设置 背景
        /// </summary>
        /// <param name="section"></param>
        private void InitializeBackground(PdfSection section)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (!File.Exists(config.AppSettings.Settings["/PDFToolkit/ImageConverter/ToPdf/BackgroundFile"].Value))
            {
                throw new Exception("未找到的文件:" + config.AppSettings.Settings["/PDFToolkit/ImageConverter/ToPdf/BackgroundFile"].Value);
            }
            m_background = Image.FromFile(config.AppSettings.Settings["/PDFToolkit/ImageConverter/ToPdf/BackgroundFile"].Value);
            // Only pages added to this section after the subscription receive the background.
            section.PageAdded += new PageAddedEventHandler(section_PageAdded1);
        }

        void section_PageAdded1(object sender, PageAddedEventArgs e)
        {
            PdfPageBase page = e.Page;
            

            page.BackgroundImage = this.m_background;
        }

        /// <summary>
        /// 设置 水印
        /// </summary>
        /// <param name="section"></param>
        private void InitializeWaterMark(PdfSection section)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            
            // The tile is sized from the section's page settings rather than from a page's client
            // area: half the width by a third of the height.
            PdfTilingBrush brush = new PdfTilingBrush(new SizeF(section.PageSettings.Size.Width / 2, section.PageSettings.Size.Height / 3));
            brush.Graphics.SetTransparency(0.3f);
            brush.Graphics.Save();
            brush.Graphics.TranslateTransform(brush.Size.Width / 2, brush.Size.Height / 2);
            brush.Graphics.RotateTransform(-45);  

            // Parsing the enum name and calling Activator.CreateInstance builds the same PdfFont
            // as new PdfFont(PdfFontFamily.Courier, 24f); an unknown name would make Enum.Parse
            // throw an ArgumentException.
            object fontFamilyType = System.Enum.Parse(typeof(PdfFontFamily),
                    "Courier");

            Type fontType = typeof(PdfFont);
            PdfFont font = (PdfFont)Activator.CreateInstance(fontType, fontFamilyType, 24f);

            object alignmentType = System.Enum.Parse(typeof(PdfTextAlignment),
                    "Center");

            Type stringFormatType = typeof(PdfStringFormat);
            PdfStringFormat stringFormat = (PdfStringFormat)Activator.CreateInstance(
                stringFormatType, alignmentType);

            // The watermark text is drawn once, centred on the translated and rotated tile origin.
            brush.Graphics.DrawString(config.AppSettings.Settings["/PDFToolkit/ToPdf/WaterMark"].Value,
                font,
                PdfBrushes.Violet, 0, 0,
                stringFormat);

            m_brush = brush;

            section.PageAdded += new PageAddedEventHandler(section_PageAdded);

        }

        void section_PageAdded(object sender, PageAddedEventArgs e)
        {
            PdfPageBase page = e.Page;
            
            // Fills the page's whole client area with the stored tiling brush, so m_brush must be
            // set before this handler fires.
            page.Canvas.DrawRectangle(this.m_brush, new RectangleF(new PointF(0, 0), page.Canvas.ClientSize));
        }

    }

    

}
