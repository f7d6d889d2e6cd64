using LanvoDex.Implementation.Exporting.PdfToHtml;
using LanvoDex.Exceptions;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.License;
using LanvoDex.Actions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;



namespace LanvoDex
{
    public abstract partial class PdfDocumentBase : IDisposable
    {
        #region Methods
        internal Image RenderPageImage(int index)
        {
            Image bmp = null;

            if (index < 0 || index >= this.Pages.Count)
            {
                throw new IndexOutOfRangeException("PDF doesn't contain a page #");
            }

            using (DocumentContext context = new DocumentContext(Pages[index]))
            {
                context.LoadLayers(Pages[index], false);
                int width = context.PageRect.Width;
                int height = Math.Abs(context.PageRect.Height);
                int scale = 0;

                if (width > 10000 || height > 10000)
                {
                    scale = Math.Max(width / 5000, height / 5000);
                }
                if (scale > 0)
                {
                    width /= scale;
                    height /= scale;
                }

                Bitmap bitmap = new Bitmap(width, height);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.TranslateTransform(0f, 0f);
                    g.FillRectangle(Brushes.White, new Rectangle(0, 0, width, height));
                    if (scale > 0)
                    {
                        g.ScaleTransform(1f / scale, 1f / scale);
                    }

                    if (context.Layers == null || context.Layers.Count() == 0)
                    {
                        context.LoadLayers(Pages[index], true);
                    }

                    using (GraphicsRenderer renderer = new GraphicsRenderer(context.Layers, context.ImageCache, g, context, true))
                    {
                        renderer.RenderContent();
                    }

                    g.Transform = new Matrix();
                    DrawEvaluationWarning(g, context.PageRect);
                }
                bmp = bitmap;
            }
            return bmp;
        }

        internal Image RenderPageImageScaled(int index, float scale, bool drawWarning)
        {
            Image image = null;

            if (index < 0 || index >= this.Pages.Count)
            {
                throw new IndexOutOfRangeException("PDF doesn't contain a page #");
            }

            using (DocumentContext context = new DocumentContext(Pages[index]))
            {
                context.LoadLayers(Pages[index], false);
                RectangleF bounds = new RectangleF(0f, 0f,
                    context.PageRect.Width * scale - (int)new Pen(Color.Black).Width * scale,
                    context.PageRect.Height * scale);
                Bitmap bitmap = new Bitmap((int)bounds.Width, (int)bounds.Height);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.TranslateTransform(0f, 0f);
                    g.FillRectangle(Brushes.White, bounds);
                    g.ScaleTransform(scale, scale);

                    if (context.Layers == null || context.Layers.Count() == 0)
                    {
                        context.LoadLayers(Pages[index], true);
                    }

                    using (GraphicsRenderer renderer = new GraphicsRenderer(context.Layers, context.ImageCache, g, context, true))
                    {
                        renderer.RenderContent();
                    }

                    g.Transform = new Matrix();
                    if (drawWarning)
                    {
                        DrawEvaluationWarning(g, 14f * scale);
                    }
                }
                image = bitmap;
            }
            return image;
        }

#if LANVODEX_024_UNNAMED_DECLS // CloneRenderedPage: named by nothing built; calls a first-page hook (OnFirstPageRender) held by no folder
        internal Image CloneRenderedPage(int index)
        {
            if (index == 0)
            {
                OnFirstPageRender();
            }

            if (index < 0 || index >= Pages.Count)
            {
                throw new IndexOutOfRangeException("PDF doesn't contain a page #");
            }

            DocumentContext renderPage = Pages[index].RenderPage;
            if (renderPage.renderedImage == null)
            {
                renderPage.RenderToImage();
            }
            return (Image)renderPage.renderedImage.Clone();
        }
#endif

        internal Image RenderPageImageAtDpi(int index, int dpiX, int dpiY)
        {
            Image bmp = null;

            if (index < 0 || index >= this.Pages.Count)
            {
                throw new IndexOutOfRangeException("PDF doesn't contain a page #");
            }

            using (DocumentContext context = new DocumentContext(Pages[index]))
            {
                context.LoadLayers(Pages[index], false);
                int width = (int)(context.PageRect.Width * dpiX / 96d);
                Bitmap bitmap = new Bitmap(width, (int)(context.PageRect.Height * dpiY / 96d));
                bitmap.SetResolution((float)dpiX, (float)dpiY);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.TranslateTransform(0f, 0f);
                    g.FillRectangle(Brushes.White, new Rectangle(0, 0,
                        (int)(context.PageRect.Width * dpiX / 96d),
                        (int)(context.PageRect.Height * dpiY / 96d)));

                    if (context.Layers == null || context.Layers.Count() == 0)
                    {
                        context.LoadLayers(Pages[index], true);
                    }

                    using (GraphicsRenderer renderer = new GraphicsRenderer(context.Layers, context.ImageCache, g, context, true))
                    {
                        renderer.RenderContent();
                    }

                    g.Transform = new Matrix();
                    DrawEvaluationWarning(g, context.PageRect);
                }
                bmp = bitmap;
            }
            return bmp;
        }

        internal Image RenderPageImageFlagged(bool WriteWarning, int Page)
        {
            Image image = null;

            if (Page < 0 || Page >= Pages.Count)
            {
                throw new IndexOutOfRangeException("Pdf doesn't contain a page #");
            }

            DocumentContext result = Pages[Page].RenderPage;

            if (result.renderedImage == null)
            {
                result.RenderScaled(WriteWarning, 1f, false);
            }

            image = result.renderedImage.Clone() as Image;
            

            return image;
        }

        internal Image RenderPageImageSized(bool WriteWarning, int Page, int dpiX, int dpiY)
        {
            Image image = null;

            if (Page < 0 || Page >= Pages.Count)
            {
                throw new IndexOutOfRangeException("Pdf doesn't contain a page #");
            }

            DocumentContext result = Pages[Page].RenderPage;

            if (result.renderedImage == null)
            {
                result.RenderBitmap(WriteWarning, 1f, dpiX, dpiY);
            }

            image = result.renderedImage.Clone() as Image;


            return image;
        }

        internal Image RenderImageOfType(int pageIndex, PdfImageType imageType)
        {

            Image image = null;

            if (imageType == PdfImageType.Bitmap)
            {

                image = RenderPageImage(pageIndex);
            }
            else if (imageType == PdfImageType.Metafile)
            {
                image = RenderPageImageFlagged(true, pageIndex);
            }

            else
            {
                return null;
            }
            return image;

        }

        internal Image RenderImageOfTypeSized(int pageIndex, PdfImageType imageType, int dpiX, int dpiY)
        {
            
            Image image = null;

            if (imageType == PdfImageType.Bitmap)
            {
                image = RenderPageImageAtDpi(pageIndex, dpiX, dpiY);
            }
            else if (imageType == PdfImageType.Metafile)
            {
                image = RenderPageImageSized(true, pageIndex, dpiX, dpiY);
            }
            else
            {
                return null;
            }
            return image;
        }
        #endregion

    }
}
