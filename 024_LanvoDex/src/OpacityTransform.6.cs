/*
 * Builds a new color from the input's red, green and blue plus a byte computed from the operand's
 * value.
 */
using System.Windows.Forms;
using System.Data;

internal class OpacityTransform : ColorTransform
{
    public override TransformColor Apply(TransformColor color)
    {
        // An operand value of 0.5 gives 127.5, which NumberUtil.ToByte then converts to a byte.
        return new TransformColor(color.GetRed(), NumberUtil.ToByte(255d * GetOperand().GetValue()), color.GetGreen(), color.GetBlue());
    }

    protected override ColorTransform Clone()
    {
        return new OpacityTransform();
    }
}
