/// <summary>
/// Sets the worker's ᜁ value to ᜂ().ᜀ() alone, then builds a new color from the input's ᜁ part and
/// the worker's result.
/// </summary>
internal class TintTransform :sprṴ
{
	#region overrides

	public override sprṹ Transform(sprṹ color) 
	{
		ColorWorker worker = new ColorWorker(color);
		
		worker.ᜁ(ᜂ().ᜀ());
		
		return new sprṹ(color.ᜁ(),worker.ᜁ());
	}
	#endregion

	#region Static & Private
	protected override sprṴ CreateCopy()
	{
		return new TintTransform();
	}
	#endregion

	#region Constructors
	public TintTransform():base()
	{
	}
	#endregion
}
