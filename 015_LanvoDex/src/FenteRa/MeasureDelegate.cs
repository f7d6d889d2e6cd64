/*
 * Measures a figure by passing the inherited image and image data to a metafile renderer, which
 * renders it at the requested size within the bounds taken from the arguments.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.Exporting.XPS.Schema;

namespace FenteRa
{
    internal class MeasureDelegate : LayoutBase
    {
        public MeasureDelegate(GifInfoReader reader, LayoutOptions options)
            : base(reader, options)
        {
        }
        protected override FigureData Measure(System.Drawing.SizeF size, MeasureArgs args)
        {
            // A new renderer is built on every call, so no renderer state carries over between
            // measurements.
            MetafileRendererBase renderer = new MetafileRenderer(GetImage(), imageData);
            return renderer.Render(size, args.GetBounds());
        }
    }
}
