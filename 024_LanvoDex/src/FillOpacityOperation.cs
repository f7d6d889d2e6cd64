/// <summary>
/// Sets the fill opacity of a color.
/// </summary>
internal class FillOpacityOperation : ColorOperation
{
    ///<summary>
    ///Replaces the fill opacity of the color with the operation's value.
    ///</summary>
    ///<param name="color"> Source color.</param>
    ///<returns> Color with the new fill opacity.</returns>
    public override ColorValue Apply(ColorValue color)
    {
        return new ColorValue(color.Kind, color.Color, MathUtil.ClampToByte(255d * Parameter.Value), color.StrokeAlpha);
    }

    ///<summary>
    ///Creates a new operation of this kind.
    ///</summary>
    ///<returns>New operation.</returns>
    protected override ColorOperation CreateNew()
    {
        return new FillOpacityOperation();
    }
}
