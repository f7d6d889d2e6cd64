/*
 * Holds a GraphicsStateData snapshot in an internal field; only code in this assembly can
 * construct instances.
 */
using System.Windows;

namespace Spire.PdfViewer.SL.Graphics
{
    public sealed class WPFGraphicsState
    {
        private string stateText;
        internal GraphicsStateData StateData;

        internal WPFGraphicsState()
        {
        }
    }
}
