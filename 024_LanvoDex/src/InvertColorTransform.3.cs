/*
 * Produces the negative of a color by subtracting each of red, green and blue from 255, leaving
 * alpha untouched.
 */
using LanvoDex.Exporting.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class InvertColorTransform : ColorTransform
{
    public override ArgbColor Apply(ArgbColor A_0)
    {
        
        // For example, red 200 becomes 55 and 0 becomes 255.
        return new ArgbColor(A_0.Alpha(), 255 - A_0.Red(), 255 - A_0.Green(), 255 - A_0.Blue());
    }

    public override TransformBase GetTransformType()
    {
        
        return new InvertColorTransform();
    }

    public InvertColorTransform()
    {
    }
}
