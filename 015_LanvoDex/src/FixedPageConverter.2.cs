/*
 * Renders the items of one FixedPage by handing each Canvas, Glyphs or Path item to the matching
 * method of a GlyphsRenderer, in the order the page lists them. Execute builds a private delegate
 * around WriteItems the first time it runs and invokes it on every call. Dispose drops every
 * reference, so Execute must not run afterwards because WriteItems would then read a null page.
 */
#region Usings
using System;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;
#endregion

internal class FixedPageConverter : IDisposable
    {
        private FixedPage fixedPage;
        private GlyphsRenderer writer;

        private RenderAction renderAction;
        /// <summary>
        /// Used only by ToPoints to turn pixel values into points.
        /// </summary>
        private PdfUnitConvertor unitConvertor;

        internal GlyphsRenderer Writer
        {
            get { return writer; }
        }

        /// <summary>
        /// Only stores the page and renderer; nothing is rendered until Execute is called.
        /// </summary>
        public FixedPageConverter(FixedPage page, GlyphsRenderer itemManager)
        {
            fixedPage = page;
            writer = itemManager;
            unitConvertor = new PdfUnitConvertor();
        }

        public void Execute()
        {
            // The delegate is created once and reused on later calls.
            if (renderAction == null)
            {
                renderAction = new RenderAction(WriteItems);
            }
            renderAction();
        }

        /// <summary>
        /// Export canvas
        /// </summary>
        /// <param name="canvas"></param>
        private void WriteCanvas(Canvas canvas)
        {
            // The whole canvas goes to the renderer in one call; this class does not walk its
            // children itself.
            Writer.wna(canvas);
        }

        /// <summary>
        /// Export text
        /// </summary>
        /// <param name="glyphs"></param>
        private void WriteGlyphs(Glyphs glyphs)
        {
            Writer.RenderGlyphs(glyphs);
        }

        /// <summary>
        /// Export path
        /// </summary>
        /// <param name="path"></param>
        private void WritePath(Path path)
        {
            Writer.RenderPath(path);
        }

        internal void WriteItems()
        {
            // A page with no item array writes nothing.
            if (fixedPage.Items != null)
            {
                // Items of any type other than Canvas, Glyphs or Path are skipped without error.
                foreach (object obj in fixedPage.Items)
                {
                    if (obj is Canvas)
                    {
                        WriteCanvas((Canvas)obj);
                    }
                    else if (obj is Glyphs)
                    {
                        WriteGlyphs((Glyphs)obj);
                    }
                    else if (obj is Path)
                    {
                        WritePath((Path)obj);
                    }
                }
            }
        }

        private float ToPoints(double value)
        {
            // The double is narrowed to float before conversion, so precision beyond float is
            // lost.
            return unitConvertor.ConvertFromPixels((float)value, PdfGraphicsUnit.Point); ;
        }

        /// <summary>
        /// Only clears references; the renderer itself is not disposed here.
        /// </summary>
        public void Dispose()
        {
            fixedPage = null;
            writer = null;
            unitConvertor = null;
            renderAction = null;
        }

        private delegate void RenderAction();
    }
