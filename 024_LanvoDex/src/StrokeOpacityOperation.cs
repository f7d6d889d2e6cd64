/// <summary>
/// Sets the stroke opacity of a color.
/// </summary>
internal class StrokeOpacityOperation : ColorOperation
{
    ///<summary>
    ///Replaces the stroke opacity of the color with the operation's value.
    ///</summary>
    ///<param name="color"> Source color.</param>
    ///<returns> Color with the new stroke opacity.</returns>
    public override ColorValue Apply(ColorValue color)
    {
        return new ColorValue(color.Kind, color.Color, color.FillAlpha, MathUtil.ClampToByte(255d * Parameter.Value));
    }

    ///<summary>
    ///Creates a new operation of this kind.
    ///</summary>
    ///<returns>New operation.</returns>
    protected override ColorOperation CreateNew()
    {
        return new StrokeOpacityOperation();
    }
}
