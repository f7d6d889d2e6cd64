/*
 * Writes charstring objects read through a CharStringReader. Integers and reals go to
 * PsNumberWriter as doubles, and names are passed on. For matching names, a run of following bytes
 * is then written as numbers. The mode given at construction reaches each reader built in
 * CreateObject.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.PostScript.Objects;

internal class PsObjectWriter : PsObjectHandler
{
	private int mode;

	public PsObjectWriter(int mode)
	{
		this.mode = mode;
	}

	public PsObjectWriter(SectionTable table, int mode)
		: base(table)
	{
		this.mode = mode;
	}

	protected override void WriteObject(ByteCursor cursor)
	{
		int key = 10;
		// The cast assumes the cursor came from CreateObject; any other ByteCursor type throws
		// InvalidCastException.
		CharStringReader reader = (CharStringReader)cursor;
		switch (reader.ReadObjectType())
		{
		case PSObjectTypeEnum.Int:
			PsNumberWriter.aiio((double)reader.ReadInteger());
			return;
		case PSObjectTypeEnum.Real:
			PsNumberWriter.aiio(reader.ReadFixedReal());
			return;
		case PSObjectTypeEnum.Name:
			break;
		default:
			// Any other object type produces no output.
			return;
		}
		string name = reader.ReadName();
		if (name == null)
		{
			__n2c624232cdd221771294dfbb(name);
			return;
		}
		zyv().__n3fdba35f04dc8c462986c992(name);
		// Any name other than the looked-up strings stops here, after being passed on.
		if (name != PdfNamedAction.b("", key) && name != PdfNamedAction.b("", key))
		{
			return;
		}
		if (PsNumberWriter.aiim() <= 0)
		{
			return;
		}
		// Each step advances the reader, then writes the byte it lands on as a number.
		long count = (long)__n4a44dc15364204a80fe80e90().aiiq();
		for (int i = 0; i < count; i++)
		{
			reader.MoveNext();
			PsNumberWriter.aiio((double)reader.PeekByte());
		}
		zyv().__n3fdba35f04dc8c462986c992(PdfNamedAction.b("", key));
	}

	protected override ByteCursor CreateObject(SegmentedBuffer buffer)
	{
		return new CharStringReader(buffer, mode);
	}
}
