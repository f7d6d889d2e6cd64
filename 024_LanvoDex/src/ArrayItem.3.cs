/*
 * Holds one array entry: its value, position, and item kind.
 */
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class ArrayItem
{
	public object Value { get; set; }

	public int Index { get; set; }

	public ArrayItemTypeEnum ItemType { get; set; }
}
