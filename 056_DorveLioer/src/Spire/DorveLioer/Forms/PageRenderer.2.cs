/*
 * Holds one page image with its pixel size and draws it onto a Graphics at a given zoom. SetPage
 * stores the image and converts the page size from points to whole pixels for PageBounds, Width,
 * Height, PageWidth and PageHeight. CreateBitmapGraphics instead makes a blank bitmap of that size
 * to draw into. RenderPage scales the target Graphics, draws the image centred within the
 * ZoomLevel width, and then restores the caller's Graphics state and thread culture.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace Spire.DorveLioer.Forms
{
    [ToolboxItem(false)]
    class PageRenderer
    {
        //页面的类
        private double tmpHeight;
        private double tmpWidth;
        private string exptinfo;
        private double pdfScale;
        private Image listImage;
        private static Pen pen;
        private RectangleF listBounds;
        internal Graphics pageGraphics;
        private List<Dictionary<string, LinkRegion>> textListList;
        private List<Dictionary<string, RectangleF>> searchLineListList;
        private List<StringPosition> stringPos;
        private float _rotation;

        public List<Dictionary<string, LinkRegion>> Matches
        {
            get { return textListList; }
            set { textListList = value; }
        }

        public List<Dictionary<string, RectangleF>> PageRects
        {
            get { return searchLineListList; }
            set { searchLineListList = value; }
        }

        public List<StringPosition> StringPositions
        {
            get { return stringPos; }
            set { stringPos = value; }
        }

        internal float ScaleFactor
        {
            get
            {
                return _rotation;
            }
            set
            {
                _rotation = value;
            }
        }

        public double PageHeight
        {
            get
            {
                return tmpHeight;
            }
        }

        public double PageWidth
        {
            get
            {
                return tmpWidth;
            }
        }

        public RectangleF PageBounds
        {
            get { return listBounds; }
            set { listBounds = value; }
        }

        internal double ZoomLevel
        {
            get
            {
                return pdfScale;
            }
            set
            {
                pdfScale = value;
            }
        }

        public float Width
        {
            get { return listBounds.Width; }
            set { listBounds.Width = value; }
        }

        public float Height
        {
            get { return listBounds.Height; }
            set { listBounds.Height = value; }
        }

        internal Image PageImage
        {
            get { return listImage; }
        }

        public Graphics CreateBitmapGraphics
        {
            get
            {
                // Every read disposes the previous Graphics and image, including one given to the
                // constructor or SetPage. Earlier results of this property or of PageImage become
                // unusable, so read it once and keep the result.
                if (pageGraphics != null)
                    pageGraphics.Dispose();
                if (listImage != null)
                    listImage.Dispose();
                // Width and Height are truncated, so each must be at least 1 after truncation, or
                // the Bitmap constructor throws ArgumentException.
                listImage = new Bitmap((int)Width,(int)Height);
                pageGraphics = Graphics.FromImage(listImage);
                return pageGraphics;
            }
        }

        public PageRenderer()
        {
        }

        public PageRenderer(Image listImg)
        {
            listImage = listImg;
        }

        static PageRenderer()
        {
            pen = new Pen(Color.Black);
        }

        public void SetPage(Image img, SizeF size, bool visible)
        {
            listImage = img;

            int itmpWidth;   //临时宽度
            int itmpHeight;  //临时高度

            // Converted sizes are truncated to whole pixels, so 793.7 becomes 793.
            PageUnit tmp = PageUnit.FromPoints((double)size.Width);
            itmpWidth = (int)tmp.ToPixels();
            itmpHeight = (int)PageUnit.FromPoints((double)size.Height).ToPixels();
           
            listBounds.Width = itmpWidth;
            listBounds.Height = itmpHeight;

            Width = (float)itmpWidth;
            Height = (float)itmpHeight;

            // PageWidth and PageHeight read these copies, which keep the SetPage result even if
            // Width or Height is assigned later.
            tmpWidth = itmpWidth;
            tmpHeight = itmpHeight;
        }

        internal void DrawNotice(Graphics g)
        {
            // Draws only while the viewer's static evaluation flag is set. It draws at (1, 6) in
            // the current transform, so under RenderPage the text is scaled by the zoom.
            if (DocDocumentViewer.SpireEvaluation)
            {
                string spcErrStr;
                spcErrStr = "Error：";
                Font spcDrawFont = new Font("Error：", 11);
                g.DrawString(spcErrStr, spcDrawFont, Brushes.Red, new PointF(1, 6));
            }
        }

        public void RenderPage(Graphics g, float zoom, bool zoomSpecified, float rotation, bool rotationSpecified)
        {
            //在绘制前保存当前的文化信息:
            CultureInfo currentCul = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // Culture and Graphics state are both put back in finally, so the caller's transform
            // and culture are unchanged on return even if drawing throws.
            GraphicsState transState = g.Save();
            try
            {
                g.TranslateTransform(0.0F, 0.0F);  //translate the graphics to left-top point
                g.ScaleTransform(zoom, zoom);    //Zoom it
                if (listImage != null)
                {
                    // The x offset centres the image in a span of ZoomLevel units before scaling.
                    // For example, ZoomLevel 800 and an image 600 wide give 100, which lands at
                    // 100 × zoom device pixels. A wider image gives a negative offset. The offset
                    // is also kept in ScaleFactor.
                    ScaleFactor = (float)((ZoomLevel - listImage.Width) / 2);
                    g.DrawImage(listImage, (float)((ZoomLevel - listImage.Width) / 2), PageBounds.Y);
                }
                if (rotationSpecified)
                {
                    DrawNotice(g);
                }
            }
            catch (Exception exp)
            {
                // Any exception only leaves its stack trace in exptinfo; nothing is rethrown, and
                // the page may be partly drawn.
                exptinfo = exp.StackTrace;
            }
            finally
            {
                g.Restore(transState);
                Thread.CurrentThread.CurrentCulture = currentCul;
            }
        }
    }
}
