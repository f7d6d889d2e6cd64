/// <summary>
/// Shifts red, green and blue by the source value and keeps alpha: positive amounts blend channels
/// toward full intensity, negative ones scale them toward zero.
/// </summary>
internal class BrightnessFilter : ColorFilter{
 public BrightnessFilter() {
 
 }
 public BrightnessFilter( ChannelSource source ) : this() {
	 SetSource(source); }
 public override ArgbColor Process(ArgbColor color) {
	 // At amount 0.5, unit 0.2 becomes 0.2*0.5+0.5 = 0.6; at -0.5 it becomes 0.1.
	 int red = AdjustChannel(color.GetRed()); int green = AdjustChannel(color.GetGreen()); int blue = AdjustChannel(color.GetBlue());return new ArgbColor(color.GetAlpha(),red,green,blue);
 }private int AdjustChannel(int channel){ double value = ChannelConverter.ToUnit(channel); double amount = GetSource().GetValue(); if( amount > 0d ) { value = value * amount + (1d - amount); } else { value *= 1d + amount; } return ChannelConverter.ToByte(value); }  protected override ColorFilter Clone() {
 return new BrightnessFilter();
 }}
