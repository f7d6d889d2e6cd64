using System;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// The base of the brushes a PdfCanvas fills with (PdfSolidBrush, the gradient brushes, PdfTilingBrush).
    /// Written from its callers: the canvas hands each brush the brush last used, the content stream writer
    /// and the resources, and the brush writes only what differs.
    /// </summary>
    public abstract class PdfBrush : ICloneable
    {
        internal abstract bool MonitorChanges(PdfBrush brush, PdfStreamWriter streamWriter, PdfCanvas.ResourceLookup getResources, bool saveChanges, PdfColorSpace currentColorSpace);

        internal virtual bool MonitorChanges(PdfBrush brush, PdfStreamWriter streamWriter, PdfCanvas.ResourceLookup getResources, bool saveChanges, PdfColorSpace currentColorSpace, bool check)
        {
            return MonitorChanges(brush, streamWriter, getResources, saveChanges, currentColorSpace);
        }

        internal virtual bool MonitorChanges(PdfBrush brush, PdfStreamWriter streamWriter, PdfCanvas.ResourceLookup getResources, bool saveChanges, PdfColorSpace currentColorSpace, bool check, bool iccbased)
        {
            return MonitorChanges(brush, streamWriter, getResources, saveChanges, currentColorSpace, check);
        }

        internal virtual bool MonitorChanges(PdfBrush brush, PdfStreamWriter streamWriter, PdfCanvas.ResourceLookup getResources, bool saveChanges, PdfColorSpace currentColorSpace, bool check, bool iccbased, bool indexed)
        {
            return MonitorChanges(brush, streamWriter, getResources, saveChanges, currentColorSpace, check, iccbased);
        }

        internal abstract void ResetChanges(PdfStreamWriter streamWriter);

        public abstract PdfBrush Clone();

        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
