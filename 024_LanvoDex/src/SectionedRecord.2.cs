/// <summary>
/// Reads and writes a record body made of a 16-bit marker with the value 24, followed by six
/// Section2 values in fixed order, first through sixth. ReadBody rejects any body whose marker
/// differs, and WriteBody emits the marker and the sections in the same order so that a written
/// body reads back. All six sections are created in the constructor because both methods call them
/// without null checks; setting one to null would make read or write fail on that call.
/// </summary>
internal class SectionedRecord : EntryBase
{
private Section2 firstSection;
private Section2 secondSection;
private Section2 thirdSection;
private Section2 fourthSection;
private Section2 fifthSection;
private Section2 sixthSection;
internal Section2 GetFirstSection() { return firstSection; }
internal void SetFirstSection(Section2 value) { firstSection = value; }
internal Section2 GetSecondSection() { return secondSection; }
internal void SetSecondSection(Section2 value) { secondSection = value; }
internal Section2 GetThirdSection() { return thirdSection; }
internal void SetThirdSection(Section2 value) { thirdSection = value; }
internal Section2 GetFourthSection() { return fourthSection; }
internal void SetFourthSection(Section2 value) { fourthSection = value; }
internal Section2 GetFifthSection() { return fifthSection; }
internal void SetFifthSection(Section2 value) { fifthSection = value; }
internal Section2 GetSixthSection() { return sixthSection; }
internal void SetSixthSection(Section2 value) { sixthSection = value; }
protected override void ReadBody(System.IO.BinaryReader reader)
{ if (BinaryFieldIO.hqa(reader) != 24) { throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 0)); } GetFirstSection().__n5feceb66ffc86f38d952786c(reader); GetSecondSection().__n5feceb66ffc86f38d952786c(reader); GetThirdSection().__n5feceb66ffc86f38d952786c(reader); GetFourthSection().__n5feceb66ffc86f38d952786c(reader); GetFifthSection().__n5feceb66ffc86f38d952786c(reader); GetSixthSection().__n5feceb66ffc86f38d952786c(reader); }
protected override void WriteBody(System.IO.BinaryWriter writer)
{ BinaryFieldIO.hqa(writer, (System.Int16)24); GetFirstSection().__n353767b239099863e13ca954(writer); GetSecondSection().__n353767b239099863e13ca954(writer); GetThirdSection().__n353767b239099863e13ca954(writer); GetFourthSection().__n353767b239099863e13ca954(writer); GetFifthSection().__n353767b239099863e13ca954(writer); GetSixthSection().__n353767b239099863e13ca954(writer); }
public SectionedRecord()
{ firstSection = new Section2(); secondSection = new Section2(); thirdSection = new Section2(); fourthSection = new Section2(); fifthSection = new Section2(); sixthSection = new Section2(); }
}
