/*
 * Produces a new measurement whose value is multiplied by this transform's factor, then rounded.
 */
using System.Windows.Forms;

internal class Scaler : MeasureTransform
{

    public override Measurement Scale(Measurement A_0)
    {
        
        // Only the value changes; the unit, offset and flags of the input are passed through as
        // they are.
        return new Measurement(A_0.GetUnit(), MathUtil.Round(A_0.GetValue()*GetFactor().GetValue()), A_0.GetOffset(), A_0.GetFlags());
    }

    protected override MeasureTransform Create()
    {
        
        return new Scaler();
    }
}
