/// <summary>
/// Returns a new color that keeps alpha, red and blue and adds Amount's value times 255, rounded,
/// to the green channel.
/// </summary>
internal class AlphaAdjuster: ColorEffect{
public override ColorValue Apply(ColorValue color){
return new ColorValue (color.GetAlpha(),color.GetRed(),color.GetGreen()+MathHelper.Round(255.0*Amount().GetValue()),color.GetBlue());
}
protected override ColorEffect CreateCopy(){
return new AlphaAdjuster ();
}
public AlphaAdjuster(){
}
}
