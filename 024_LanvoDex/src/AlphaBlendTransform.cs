/// <summary>
/// Stores the worker's ᜀ value plus ᜂ().ᜀ() through ᜁ, then builds a new color from the input's ᜁ
/// part and the worker's result.
/// </summary>
internal class AlphaBlendTransform :sprṴ
{
	#region overrides

	public override sprṹ Transform(sprṹ color) 
	{
		ColorWorker worker = new ColorWorker(color);
		
		worker.ᜁ(worker.ᜀ()+ᜂ().ᜀ());
		
		return new sprṹ(color.ᜁ(),worker.ᜁ());
	}
	#endregion

	#region Static & Private
	protected override sprṴ CreateCopy()
	{
		return new AlphaBlendTransform();
	}
	#endregion

	#region Constructors
	public AlphaBlendTransform():base()
	{
	}
	#endregion
}
