/*
 * Wraps a GraphicsStateHandle in the internal State field; the internal constructor leaves every
 * field at its default, so only this assembly can create instances.
 */
namespace LanvoDex.General.Render.Graphics
{
    public sealed class WPFGraphicsState
    {
        // Fields
        private float stateGraphresampleQuality;

        private byte stateGraphTextrenderingHint;
        private int stateGraphCompositingmode;
        private string[] stateUpdateSet;
        private bool stateGraphClip;

        private string[] stateHitTest;

        internal GraphicsStateHandle State;

        // Methods
        internal WPFGraphicsState()
        {
        }
    }
}
