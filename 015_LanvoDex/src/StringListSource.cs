/*
 * A multi-level string chart value that collects strings in the order they are added. Its text is
 * the first string, its ordinal is its position plus one, and it never reports itself empty.
 */
using System.Collections;

internal class StringListSource : ChartValueBase
{
	private readonly ArrayList values = new ArrayList();

	public StringListSource(int index)
		: base(index, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.MultiLvlString)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string GetText()
	{
		// At least one Add must come before this, since reading index 0 of an empty ArrayList
		// throws ArgumentOutOfRangeException.
		return (string)values[0];
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float GetOrdinal()
	{
		// Position 0 gives ordinal 1.
		return Position + 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsEmpty()
	{
		return false;
	}

	protected override string[] GetValues()
	{
		string[] array = new string[values.Count];
		values.CopyTo(array, 0);
		return array;
	}

	internal void Add(string value)
	{
		values.Add(value);
	}
}
