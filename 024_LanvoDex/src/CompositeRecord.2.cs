/*
 * Serializes a record made of a fixed 16-bit marker followed by six SectionRecord parts, always in
 * the same order. The constructor fills every part with a new SectionRecord, so ReadFields and
 * WriteFields can call into each part without null checks unless a setter has stored null.
 */
using System.IO;
using LanvoDex.Actions;


internal class CompositeRecord : RecordBase
{
	private SectionRecord firstSection;

	private SectionRecord secondSection;

	private SectionRecord thirdSection;

	private SectionRecord fourthSection;

	private SectionRecord fifthSection;

	private SectionRecord sixthSection;

	internal SectionRecord FirstSection
	{
		get
		{
			return firstSection;
		}
		set
		{
			firstSection = value;
		}
	}

	internal SectionRecord SecondSection
	{
		get
		{
			return secondSection;
		}
		set
		{
			secondSection = value;
		}
	}

	internal SectionRecord ThirdSection
	{
		get
		{
			return thirdSection;
		}
		set
		{
			thirdSection = value;
		}
	}

	internal SectionRecord FourthSection
	{
		get
		{
			return fourthSection;
		}
		set
		{
			fourthSection = value;
		}
	}

	internal SectionRecord FifthSection
	{
		get
		{
			return fifthSection;
		}
		set
		{
			fifthSection = value;
		}
	}

	internal SectionRecord SixthSection
	{
		get
		{
			return sixthSection;
		}
		set
		{
			sixthSection = value;
		}
	}

	protected override void ReadFields(BinaryReader reader)
	{
		int num = 19;
		// The marker must be 24, the value WriteFields emits; any other value throws before any
		// section is touched.
		if (BinaryHelper.ReadInt16(reader) != 24)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		// Sections are read in the order first to sixth, matching WriteFields; changing either
		// sequence alone would misalign every later section.
		FirstSection.Read(reader);
		SecondSection.Read(reader);
		ThirdSection.Read(reader);
		FourthSection.Read(reader);
		FifthSection.Read(reader);
		SixthSection.Read(reader);
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		BinaryHelper.Write(writer, (short)24);
		FirstSection.Write(writer);
		SecondSection.Write(writer);
		ThirdSection.Write(writer);
		FourthSection.Write(writer);
		FifthSection.Write(writer);
		SixthSection.Write(writer);
	}

	public CompositeRecord()
	{
		firstSection = new SectionRecord();
		secondSection = new SectionRecord();
		thirdSection = new SectionRecord();
		fourthSection = new SectionRecord();
		fifthSection = new SectionRecord();
		sixthSection = new SectionRecord();
	}
}
