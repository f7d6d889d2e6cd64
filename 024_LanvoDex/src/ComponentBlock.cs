/*
 * Groups six Section3 parts behind a 16-bit marker of value 24 and reads or writes them in a fixed
 * order, first to sixth. The constructor creates all six sections, so Read fills the existing
 * objects in place rather than creating new ones. Replacing a section with null through its setter
 * makes the next Read or Write fail at that section.
 */
using System.IO;
internal partial class ComponentBlock : RecordBase {
[System.Runtime.CompilerServices.SpecialName]
internal Section3 FirstSection() {
return firstSection; }
[System.Runtime.CompilerServices.SpecialName]
internal void FirstSection(Section3 value) {
firstSection = value; }
[System.Runtime.CompilerServices.SpecialName]
internal Section3 SecondSection() {
return secondSection; }
[System.Runtime.CompilerServices.SpecialName]
internal void SecondSection(Section3 value) {
secondSection = value; }
[System.Runtime.CompilerServices.SpecialName]
internal Section3 ThirdSection() {
return thirdSection; }
[System.Runtime.CompilerServices.SpecialName]
internal void ThirdSection(Section3 value) {
thirdSection = value; }
[System.Runtime.CompilerServices.SpecialName]
internal Section3 FourthSection() {
return fourthSection; }
[System.Runtime.CompilerServices.SpecialName]
internal void FourthSection(Section3 value) {
fourthSection = value; }
[System.Runtime.CompilerServices.SpecialName]
internal Section3 FifthSection() {
return fifthSection; }
[System.Runtime.CompilerServices.SpecialName]
internal void FifthSection(Section3 value) {
fifthSection = value; }
[System.Runtime.CompilerServices.SpecialName]
internal Section3 SixthSection() {
return sixthSection; }
[System.Runtime.CompilerServices.SpecialName]
internal void SixthSection(Section3 value) {
sixthSection = value; }
protected override void Read(BinaryReader reader) {
int messageIndex = 7;
// Any marker value other than 24 stops the read before any section is touched. The exception's
// message is fetched by index.
if (BinaryHelper.ReadInt16(reader) != 24) {
throw new System.Exception(LanvoDex.Actions.PdfNamedAction.GetString("", messageIndex)); }
FirstSection().ReadFrom(reader);
SecondSection().ReadFrom(reader);
ThirdSection().ReadFrom(reader);
FourthSection().ReadFrom(reader);
FifthSection().ReadFrom(reader);
SixthSection().ReadFrom(reader); }
protected override void Write(BinaryWriter writer) {
// Write mirrors Read: the same marker, then the sections in the same order, so the output passes
// the check in Read.
BinaryHelper.Write(writer, (short)24);
FirstSection().WriteTo(writer);
SecondSection().WriteTo(writer);
ThirdSection().WriteTo(writer);
FourthSection().WriteTo(writer);
FifthSection().WriteTo(writer);
SixthSection().WriteTo(writer); }
public ComponentBlock() {
firstSection = new Section3();
secondSection = new Section3();
thirdSection = new Section3();
fourthSection = new Section3();
fifthSection = new Section3();
sixthSection = new Section3(); } }
