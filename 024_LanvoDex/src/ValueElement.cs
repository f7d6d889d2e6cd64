/// <summary>
/// A chart data point holding one float at an index, with base value type None. Its label is always
/// empty and it is never hidden. The shorter constructor marks the value present, while the longer
/// one lets callers flag it absent.
/// </summary>
internal class ValueElement : DataPoint
{
	private float elementValue;
	private bool hasValue;

	public ValueElement(int index, float value) : this(index, value, true)
	{
	}
	public ValueElement(int index, float value, bool hasValue) : base(index, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.None)
	{
		this.elementValue = value;
		this.hasValue = hasValue;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override string GetLabel()
	{
		return "";
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override float GetValue()
	{
		return this.elementValue;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsHidden()
	{
		return false;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override bool HasValue()
	{
		return this.hasValue;
	}
}
