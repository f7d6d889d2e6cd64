/*
 * Reads and writes a record that starts with the short value 24, followed by six SubRecord
 * sections in a fixed order. Read throws on any other leading value before touching the sections,
 * then reads each section into the instance it already holds. Write emits 24 and then the six
 * sections in the same order, so a change to one method needs the matching change in the other.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class SixSectionRecord : RecordBase
{
	private SubRecord firstSection;
	private SubRecord secondSection;
	private SubRecord thirdSection;
	private SubRecord fourthSection;
	private SubRecord fifthSection;
	private SubRecord sixthSection;

	/// <summary>
	/// All six sections are created up front because Read and Write call into them without null
	/// checks. Passing null to a setter makes the next Read or Write throw NullReferenceException.
	/// </summary>
	public SixSectionRecord()
	{
		this.firstSection = new SubRecord();
		this.secondSection = new SubRecord();
		this.thirdSection = new SubRecord();
		this.fourthSection = new SubRecord();
		this.fifthSection = new SubRecord();
		this.sixthSection = new SubRecord();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SubRecord GetFirstSection()
	{
		SubRecord result = this.firstSection;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFirstSection(SubRecord value)
	{
		this.firstSection = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SubRecord GetSecondSection()
	{
		SubRecord result = this.secondSection;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSecondSection(SubRecord value)
	{
		this.secondSection = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SubRecord GetThirdSection()
	{
		SubRecord result = this.thirdSection;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetThirdSection(SubRecord value)
	{
		this.thirdSection = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SubRecord GetFourthSection()
	{
		SubRecord result = this.fourthSection;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFourthSection(SubRecord value)
	{
		this.fourthSection = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SubRecord GetFifthSection()
	{
		SubRecord result = this.fifthSection;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFifthSection(SubRecord value)
	{
		this.fifthSection = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SubRecord GetSixthSection()
	{
		SubRecord result = this.sixthSection;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSixthSection(SubRecord value)
	{
		this.sixthSection = value;
	}

	protected override void Read(BinaryReader rdr)
	{
		int messageId = 3;
		// The check runs before any section is read, so a record that fails it leaves all six
		// sections unchanged.
		if (BinaryFieldIO.hsi(rdr) != 24)
		{
			throw new Exception(PdfNamedAction.b("", messageId));
		}
		// Sections are read one after another from the same reader, so where each one starts
		// depends on how many bytes the one before it consumed.
		this.GetFirstSection().__n5feceb66ffc86f38d952786c(rdr);
		this.GetSecondSection().__n5feceb66ffc86f38d952786c(rdr);
		this.GetThirdSection().__n5feceb66ffc86f38d952786c(rdr);
		this.GetFourthSection().__n5feceb66ffc86f38d952786c(rdr);
		this.GetFifthSection().__n5feceb66ffc86f38d952786c(rdr);
		this.GetSixthSection().__n5feceb66ffc86f38d952786c(rdr);
	}

	protected override void Write(BinaryWriter wtr)
	{
		// The cast selects the short overload so the written field matches the value Read compares
		// with 24.
		BinaryFieldIO.hsi(wtr, (short)24);
		this.GetFirstSection().__n353767b239099863e13ca954(wtr);
		this.GetSecondSection().__n353767b239099863e13ca954(wtr);
		this.GetThirdSection().__n353767b239099863e13ca954(wtr);
		this.GetFourthSection().__n353767b239099863e13ca954(wtr);
		this.GetFifthSection().__n353767b239099863e13ca954(wtr);
		this.GetSixthSection().__n353767b239099863e13ca954(wtr);
	}
}
