/*
 * Decodes section grid sprm entries into a grid type, a line pitch and a character spacing value,
 * and returns them as attribute nodes. ApplySprm takes one PrlEntry at a time, overwrites the
 * matching field and returns false for any sprm it does not handle. GetAttributes reads those
 * fields, so call it after all entries are applied; fields never set stay NullValue or null.
 */
using System;
using System.Collections;
using System.ComponentModel;

internal class GridSprmReader : PropertyBase
{
	internal enum WdocGridValue
	{
		[Description("default")]
		Default = 0,
		[Description("lines")]
		Lines = 1,
		[Description("lines-and-chars")]
		Lines_and_chars = 2,
		[Description("snap-to-char")]
		Snap_to_chars = 3,
		[Description("null value")]
		NullValue = 4
	}

	private WdocGridValue gridType = WdocGridValue.NullValue;

	private IntegerItem linePitch;

	private IntegerItem charSpace;

	internal bool ApplySprm(PrlEntry entry)
	{
		bool result = true;
		LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprmEnum = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)entry.Sprm.Encode();
		switch (sprmEnum)
		{
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSClm:
				{
					// Reads the first two bytes as a signed short, so RawData needs at least two
					// bytes. Raw 1 maps to Lines_and_chars and raw 2 to Lines, which differs from
					// the enum's own numbering. Values outside 0 to 3 leave gridType unchanged.
					short num = BitConverter.ToInt16(entry.RawData, 0);
					switch (num)
					{
						case 0:
							gridType = WdocGridValue.Default;
							break;
						case 1:
							gridType = WdocGridValue.Lines_and_chars;
							break;
						case 2:
							gridType = WdocGridValue.Lines;
							break;
						case 3:
							gridType = WdocGridValue.Snap_to_chars;
							break;
					}
					break;
				}
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSDyaLinePitch:
				linePitch = new IntegerItem(BitConverter.ToInt16(entry.RawData, 0));
				break;
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSDxtCharSpace:
				charSpace = new IntegerItem(BitConverter.ToInt16(entry.RawData, 0));
				break;
			default:
				result = false;
				break;
		}
		return result;
	}

	public ChildNode[] GetAttributes()
	{
		ArrayList arrayList = new ArrayList();
		// The order is fixed as grid type, line pitch, then char space, each with an empty name;
		// items never set are passed as null.
		arrayList.Add(new ChildNode("", (Enum)gridType));
		arrayList.Add(new ChildNode("", (AttributeValue)linePitch));
		arrayList.Add(new ChildNode("", (AttributeValue)charSpace));
		return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
	}

	public NamedActionItem[] GetEmptyEntries()
	{
		return new NamedActionItem[0];
	}
}
