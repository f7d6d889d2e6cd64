/*
 * Pairs a ShapeKind6 kind and a text with a new, empty untyped Parts list for each instance.
 */
using System.Collections;

internal class ItemGroup
{
	internal ShapeKind6 Kind;

	internal ArrayList Parts;

	internal string Text2;

	internal ItemGroup(ShapeKind6 kind, string text)
	{
		this.Kind = kind;
		this.Text2 = text;
		this.Parts = new ArrayList();
	}

	internal void Reset()
	{
	}
}
