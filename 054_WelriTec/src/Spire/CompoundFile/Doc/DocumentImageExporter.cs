using System;
using System.IO;

using System.Drawing;
using WelriTec.Documents;

namespace Spire.CompoundFile.Doc
{
    /// <summary>
    /// voor het renderen van de inhoud als emf
    /// </summary>
    internal class DocumentImageExporter
    {
        private IPageLayout layout;

        private readonly RenderContext content;

        private BorderSegment placeholder;

        /// <summary>
        /// Initialiseert een DocumentImageExporter instantie.
        /// </summary>
        public DocumentImageExporter(ShapeObject2 body)
        {
            if (body == null)
                throw new ArgumentNullException(this.GetType().ToString());


            PictureShape2 bm = new PictureShape2(body);
            this.content = CanvasShapeBuilder.mmi(bm, null);
            SetLayout(bm);
        }

        /// <summary>
        /// The size of the rendered content
        /// </summary>
        public SizeF PageSize
        {
            get { return layout.__n5feceb66ffc86f38d952786c().Size; }
        }

        /// <summary>
        /// Computes output size given resolution (pixels per inch)
        /// </summary>
        /// <param name="resX">horizontal resolution in pixels per inch</param>
        /// <param name="resY">vertical resolution in pixels per inch</param>
        /// <returns>output size in pixels</returns>
        public Size ComputeSize(float resX, float resY)
        {
            return SizeCalculator.frc(PageSize, resX, resY);
        }

        /// <summary>
        /// Sanitizes rich text content so when rendered it will be contained in the rectange specified by 
        /// width and height aspect ratio of width/height will be respected
        /// </summary>
        /// <param name="graphics">Graphics context</param>
        /// <param name="x">left position of specified rectangle</param>
        /// <param name="y">top position of specified rectangle</param>
        /// <param name="width">width of specified rectangle</param>
        /// <returns>Actual rectangle in which rendered content will fit</returns>
        public SizeF DrawPageSize(Graphics graphics, float x, float y, float width)
        {
            ContentWriter sz = new ContentWriter();
            return sz.ihg(this.content, PageSize, graphics, x, y, width);
        }

        /// <summary>
        /// Optimizes output's size so squared rectangle and margins can be obtained
        /// </summary>
        /// <param name="graphics">Graphics context</param>
        /// <param name="squareSide">Length of squared rectangle side</param>
        /// <param name="topMargin">Margin size for top</param>
        /// <param name="bottomMargin">Margin size for bottom</param>
        /// <param name="leftRightMargin">Margin size both for left and right</param>
        /// <returns>Final output's size in pixels</returns>
        public float DrawPageScaled(Graphics graphics, float squareSide, float topMargin, float bottomMargin, float leftRightMargin)
        {
            ContentWriter sz = new ContentWriter();
            return sz.ihg(this.content, PageSize, graphics, squareSide, topMargin, bottomMargin, leftRightMargin);
        }

        /// <summary>
        /// Renders content to an EMF image file 
        /// </summary>
        /// <param name="fileName">Fully qualified file name</param>
        public void SaveToFile(string fileName)
        {
            TextHelper.__n6b86b273ff34fce19d6b804e(fileName, "fileName");

            using (Stream st = File.Create(fileName))
            {
                WriteEmf(st);
            }
        }

        /// <summary>
        /// Renders content as an EMF to a stream
        /// </summary>
        /// <param name="stream">Stream to write to</param>
        public void WriteEmf(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException();

            ExportOptions ims = new ExportOptions();
            SizeF cs = PageSize;
            if (cs == SizeF.Empty && (placeholder != null || ((IContentGroup)content).__n3346f2bbf6c34bd2dbe28bd1() == 0))
            {
                if (placeholder == null)
                {
                    placeholder = new BorderSegment(new PointF(0f, 0f), new SizeF(32f, 32f), TextHelper.__nd4735e3a265e16eee03f5971());
                    ((IContentGroup)content).__nd6d824abba4afde81129c71d(placeholder);
                }
                cs = placeholder.__n0fd42b3f73c448b34940b339();
            }
            ImageWriter.RenderImage(content, cs, stream, ImageType.Emf, ims);
        }

        private void SetLayout(IPageLayout builder)
        {
            this.layout = builder;
            content.__nd6d824abba4afde81129c71d(new TransformMatrix(1, 0, 0, 1, -layout.__n5feceb66ffc86f38d952786c().Left, -layout.__n5feceb66ffc86f38d952786c().Top));
        }
    }
}
