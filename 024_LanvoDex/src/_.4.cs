/// <summary>
/// Both steps convert a color to HSL and change only its luminance by the parameter's value, adding
/// it here and replacing it in AssigningStep, then rebuild RGB with the input's alpha.
/// </summary>
internal class AddingStep : ColorStep
{
    public override Color Transform(Color A_0)
    {
        HslColor _local3;
        _local3 = new HslColor(A_0);
        // A positive parameter lightens the color and a negative one darkens it.
        _local3.SetLuminance(_local3.GetLuminance() + this.GetParameter().GetValue());

        return (new Color(A_0.GetAlpha(), _local3.ToRgb()));
    }

    protected override ColorStep Clone()
    {
        return (new AddingStep());
    }
}

internal class AssigningStep : ColorStep
{
    public override Color Transform(Color A_0)
    {
        HslColor _local4;
        _local4 = new HslColor(A_0);
        _local4.SetLuminance(this.GetParameter().GetValue());
        return (new Color(A_0.GetAlpha(), _local4.ToRgb()));
    }

    protected override ColorStep Clone()
    {
        return (new AssigningStep());
    }
}
