/// <summary>
/// Returns a new color that keeps the input's ᜁ, ᜃ and ᜆ parts and takes its fourth part from
/// spr᳹.ᜂ of 255 times ᜂ().ᜀ().
/// </summary>
internal class BlueChannelTransform :sprṴ
{
	#region overrides

	public override sprṹ Transform(sprṹ color) 
	{
		return new sprṹ(color.ᜁ(),color.ᜃ(),color.ᜆ(),spr᳹.ᜂ(255d*ᜂ().ᜀ()));
	}
	#endregion

	#region Static & Private
	protected override sprṴ CreateCopy()
	{
		return new BlueChannelTransform();
	}
	#endregion

	#region Constructors
	public BlueChannelTransform():base()
	{
	}
	#endregion
}
