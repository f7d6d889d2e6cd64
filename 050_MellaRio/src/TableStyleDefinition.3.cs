/*
 * Holds one parsed table style: the built-in style it stands for and, keyed by element type, that
 * element's map from property names to values.
 */
using System.Collections.Generic;
using MellaRio;

internal class TableStyleDefinition
{
	private TableBuiltInStyles style;

	private Dictionary<string, Dictionary<string, string>> elements;

	public TableBuiltInStyles GetStyle()
	{
		return style;
	}

	public void SetStyle(TableBuiltInStyles value)
	{
		style = value;
	}

	public Dictionary<string, Dictionary<string, string>> GetElements()
	{
		return elements;
	}

	public void SetElements(Dictionary<string, Dictionary<string, string>> value)
	{
		elements = value;
	}
}
