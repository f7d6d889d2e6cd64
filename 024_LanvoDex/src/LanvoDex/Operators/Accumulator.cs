/*
 * Defines an operator that adds TextRenderOffset.X to the X taken from the current state, then
 * returns a new state that carries the sum.
 */
namespace LanvoDex.Operators
{
    internal class Accumulator : TextOperatorBase 
    {
        public override GraphicsState Apply(GraphicsState currState)
        {
            ColorComponents textRenderOffset = new ColorComponents(currState);
            textRenderOffset.Total = textRenderOffset.X + TextRenderOffset.X;
            
            // CP is carried over unchanged from the incoming state.
            return new GraphicsState(currState.CP, textRenderOffset.Total);
        }

        protected override TextOperatorBase Create()
        {
            return new Accumulator();
        }
    }
}
