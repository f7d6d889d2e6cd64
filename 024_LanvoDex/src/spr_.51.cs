/*
 * Three filters each return a new ColorValue with one channel changed by the parameter value: two
 * add an offset of 255 times the value, and one scales channel three by it.
 */
using System.Data;
using System.Web;
using System.Windows.Forms;
using mshtml;
/// <summary>
/// Only the offset passes through ClampToByte, and the sum with channel two is not.
/// </summary>
internal class ChannelOffsetFilter:ColorFilterBase2 {public override ColorValue Apply(ColorValue A_0){return new ColorValue(A_0.GetChannel1(),A_0.GetChannel2()+ColorMath.ClampToByte(255d * GetParameter().GetValue()),A_0.GetChannel3(),A_0.GetChannel4());}
protected override ColorFilterBase2 Clone(){return new ChannelOffsetFilter();}
public ChannelOffsetFilter(){}
}
internal class ChannelScaleFilter:ColorFilterBase2 {public override ColorValue Apply(ColorValue A_0){return new ColorValue(A_0.GetChannel1(),A_0.GetChannel2(),ColorMath.ClampToByte(A_0.GetChannel3() * GetParameter().GetValue()),A_0.GetChannel4());}
protected override ColorFilterBase2 Clone(){return new ChannelScaleFilter();}
public ChannelScaleFilter(){}
}
/// <summary>
/// The new first channel and the input itself both go to the two-argument constructor.
/// </summary>
internal class FirstChannelOffsetFilter:ColorFilterBase2 {public override ColorValue Apply(ColorValue A_0){return new ColorValue(A_0.GetChannel1()+ColorMath.ClampToByte(255d * GetParameter().GetValue()),A_0);}
protected override ColorFilterBase2 Clone(){return new FirstChannelOffsetFilter();}
public FirstChannelOffsetFilter(){}
}
