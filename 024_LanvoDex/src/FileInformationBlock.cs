/*
 * Reads and writes a fixed-layout binary record, and moves some of its stored offsets when bytes
 * are inserted or removed before them. The two ᜀ overrides do the reading and writing. Each calls
 * the section methods in one fixed order: base fields, a count and a short block, a count and a
 * long block, a count and the 97 pair table. After that come the later tables, each included only
 * when Length is at least 217, 257, 268 or 274. Every value read is kept, private fields and raw
 * byte blocks included, so writing can emit the same sequence again. ShiftOffsets runs between a
 * read and a write to move chosen offset fields.
 */
using System;
using System.IO;
 
/// <summary>
/// Public fields are the values callers read or change. The private fields and byte arrays hold the
/// rest of the record only so the writer can reproduce it. Any new field must therefore go into
/// both the matching Read and Write method, at the same position in each.
/// </summary>
class FileInformationBlock : sprḫ
{
 /// <summary>
 /// Exposes bit 0x200 of flags as a boolean. Neither the getter nor the setter changes any other
 /// bit in the low 16 bits, so flags set elsewhere survive a toggle.
 /// </summary>
 public bool isdefined{
  get{
   // For flags 0x0301, the mask leaves 0x200, which equals the test value, so the getter returns
   // true. For flags 0x0101, the mask leaves 0, so it returns false.
   return(flags&0x200)==0x200;
  }
  set{
   // Setting ORs the bit in. Clearing ANDs flags with 0xfdff, which has only that bit off, so
   // flags 0x0301 becomes 0x0101 and the other set bits stay.
   if(value)
   flags|=0x200;
   else flags&=0xfdff;
  }
 }

 /// <summary>
 /// Version and Length are the first two values in the stream. Both ᜀ overrides use Length to
 /// decide which later pair tables exist. When writing, it must therefore describe the tables the
 /// object actually holds.
 /// </summary>
 public int Version,Length;
 /// <summary>
 /// Kept only so WriteBase can put it back at its slot between Length and LanguageId.
 /// </summary>
 private int product;
 public int LanguageId,NextPage;
 private int flags;
 public int BackVersion,DataOffset;
 /// <summary>
 /// Two single bytes, read with ReadByte and written back with the byte overload of Write, so each
 /// stays exactly one byte in the output.
 /// </summary>
 private byte environment,flags2;
 /// <summary>
 /// Holds the twelve raw bytes that close the base section, unparsed, for write-back.
 /// </summary>
 private byte[]reserved;
 /// <summary>
 /// ShortCount, LongCount and FcLcbCount are read and written back as stored values. None of them
 /// sizes its section, because every section length here is fixed in code.
 /// </summary>
 public int ShortCount;
 /// <summary>
 /// Holds the 26 raw bytes of the short block, kept verbatim so the helper-read value after them
 /// lands at the same place on write.
 /// </summary>
 private byte[]shortValues;
 private int farEastLanguageId;
 public int LongCount;
 /// <summary>
 /// StreamEnd is read through BinaryHelper.ᜂ, like the pair table entries. The text length fields
 /// after it use ReadInt32 directly.
 /// </summary>
 public long StreamEnd;
 /// <summary>
 /// The 8 reserved bytes that sit between StreamEnd and MainTextLength.
 /// </summary>
 private byte[]longReserved;
 public int MainTextLength;
 public int FootnoteTextLength,HeaderTextLength,UnusedLength,CommentTextLength,EndnoteTextLength,TextBoxTextLength,HeaderTextBoxTextLength;
 /// <summary>
 /// The 44 reserved bytes that end the long block.
 /// </summary>
 private byte[]longReservedTail;
 public int FcLcbCount;
 /// <summary>
 /// Each Fc field is paired with the Lcb field of the same number, and pairs are read in index
 /// order. The lowercase private pairs still take their slots in the stream. ShiftOffsets also
 /// adjusts four of them: entries 20, 25, 26 and 69.
 /// </summary>
 private long fc97Entry00,lcb97Entry00;
 public long Fc97Entry01,Lcb97Entry01,Fc97Entry02,Lcb97Entry02,Fc97Entry03,Lcb97Entry03,Fc97Entry04,Lcb97Entry04,Fc97Entry05,Lcb97Entry05,Fc97Entry06,Lcb97Entry06;
 private long fc97Entry07,lcb97Entry07;
 public long Fc97Entry08,Lcb97Entry08,Fc97Entry09,Lcb97Entry09,Fc97Entry10,Lcb97Entry10,Fc97Entry11,Lcb97Entry11,Fc97Entry12,Lcb97Entry12,Fc97Entry13,Lcb97Entry13;
 private long fc97Entry14,lcb97Entry14;
 public long Fc97Entry15,Lcb97Entry15,Fc97Entry16,Lcb97Entry16,Fc97Entry17,Lcb97Entry17,Fc97Entry18,Lcb97Entry18,Fc97Entry19,Lcb97Entry19;
 private long fc97Entry20,lcb97Entry20;
 public long Fc97Entry21,Lcb97Entry21,Fc97Entry22,Lcb97Entry22,Fc97Entry23,Lcb97Entry23,Fc97Entry24,Lcb97Entry24;
 private long fc97Entry25,lcb97Entry25,fc97Entry26,lcb97Entry26;
 public long Fc97Entry27,Lcb97Entry27,Fc97Entry28,Lcb97Entry28,Fc97Entry29,Lcb97Entry29,Fc97Entry30,Lcb97Entry30,Fc97Entry31,Lcb97Entry31,Fc97Entry32,Lcb97Entry32,Fc97Entry33,Lcb97Entry33;
 private long fc97Entry34,lcb97Entry34,fc97Entry35,lcb97Entry35;
 public long Fc97Entry36,Lcb97Entry36,Fc97Entry37,Lcb97Entry37;
 private long fc97Entry38,lcb97Entry38,fc97Entry39,lcb97Entry39;
 public long Fc97Entry40,Lcb97Entry40,Fc97Entry41,Lcb97Entry41,Fc97Entry42,Lcb97Entry42,Fc97Entry43,Lcb97Entry43,Fc97Entry44,Lcb97Entry44;
 private long fc97Entry45,lcb97Entry45;
 public long Fc97Entry46,Lcb97Entry46,Fc97Entry47,Lcb97Entry47,Fc97Entry48,Lcb97Entry48;
 private long fc97Entry49,lcb97Entry49;
 public long Fc97Entry50,Lcb97Entry50,Fc97Entry51,Lcb97Entry51,Fc97Entry52,Lcb97Entry52,Fc97Entry53,Lcb97Entry53,Fc97Entry54,Lcb97Entry54,Fc97Entry55,Lcb97Entry55,Fc97Entry56,Lcb97Entry56,Fc97Entry57,Lcb97Entry57,Fc97Entry58,Lcb97Entry58,Fc97Entry59,Lcb97Entry59,Fc97Entry60,Lcb97Entry60,Fc97Entry61,Lcb97Entry61,Fc97Entry62,Lcb97Entry62,Fc97Entry63,Lcb97Entry63,Fc97Entry64,Lcb97Entry64,Fc97Entry65,Lcb97Entry65,Fc97Entry66,Lcb97Entry66,Fc97Entry67,Lcb97Entry67,Fc97Entry68,Lcb97Entry68;
 private long fc97Entry69,lcb97Entry69;
 public long Fc97Entry70,Lcb97Entry70,Fc97Entry71,Lcb97Entry71,Fc97Entry72,Lcb97Entry72,Fc97Entry73,Lcb97Entry73,Fc97Entry74,Lcb97Entry74,Fc97Entry75,Lcb97Entry75,Fc97Entry76,Lcb97Entry76,Fc97Entry77,Lcb97Entry77,Fc97Entry78,Lcb97Entry78,Fc97Entry79,Lcb97Entry79,Fc97Entry80,Lcb97Entry80,Fc97Entry81,Lcb97Entry81,Fc97Entry82,Lcb97Entry82,Fc97Entry83,Lcb97Entry83,Fc97Entry84,Lcb97Entry84,Fc97Entry85,Lcb97Entry85,Fc97Entry86,Lcb97Entry86,Fc97Entry87,Lcb97Entry87,Fc97Entry88,Lcb97Entry88,Fc97Entry89,Lcb97Entry89,Fc97Entry90,Lcb97Entry90,Fc97Entry91,Lcb97Entry91,Fc97Entry92,Lcb97Entry92;
 /// <summary>
 /// The 2000, 2002 and 2003 tables get values only when Length reached their threshold during the
 /// read; otherwise they stay zero. ShiftOffsets never changes them.
 /// </summary>
 public long Fc2000Entry00,Lcb2000Entry00,Fc2000Entry01,Lcb2000Entry01,Fc2000Entry02,Lcb2000Entry02,Fc2000Entry03,Lcb2000Entry03,Fc2000Entry04,Lcb2000Entry04,Fc2000Entry05,Lcb2000Entry05,Fc2000Entry06,Lcb2000Entry06,Fc2000Entry07,Lcb2000Entry07,Fc2000Entry08,Lcb2000Entry08,Fc2000Entry09,Lcb2000Entry09,Fc2000Entry10,Lcb2000Entry10,Fc2000Entry11,Lcb2000Entry11,Fc2000Entry12,Lcb2000Entry12,Fc2000Entry13,Lcb2000Entry13,Fc2000Entry14,Lcb2000Entry14;
 private long fc2002Entry00,lcb2002Entry00;
 public long Fc2002Entry01,Lcb2002Entry01,Fc2002Entry02,Lcb2002Entry02,Fc2002Entry03,Lcb2002Entry03,Fc2002Entry04,Lcb2002Entry04,Fc2002Entry05,Lcb2002Entry05,Fc2002Entry06,Lcb2002Entry06,Fc2002Entry07,Lcb2002Entry07,Fc2002Entry08,Lcb2002Entry08,Fc2002Entry09,Lcb2002Entry09,Fc2002Entry10,Lcb2002Entry10,Fc2002Entry11,Lcb2002Entry11,Fc2002Entry12,Lcb2002Entry12,Fc2002Entry13,Lcb2002Entry13,Fc2002Entry14,Lcb2002Entry14,Fc2002Entry15,Lcb2002Entry15,Fc2002Entry16,Lcb2002Entry16,Fc2002Entry17,Lcb2002Entry17,Fc2002Entry18,Lcb2002Entry18,Fc2002Entry19,Lcb2002Entry19,Fc2002Entry20,Lcb2002Entry20,Fc2002Entry21,Lcb2002Entry21,Fc2002Entry22,Lcb2002Entry22;
 private long fc2002Entry23,lcb2002Entry23;
 public long Fc2002Entry24,Lcb2002Entry24,Fc2002Entry25,Lcb2002Entry25,Fc2002Entry26,Lcb2002Entry26,Fc2002Entry27,Lcb2002Entry27;
 public long Fc2003Entry00,Lcb2003Entry00,Fc2003Entry01,Lcb2003Entry01,Fc2003Entry02,Lcb2003Entry02,Fc2003Entry03,Lcb2003Entry03,Fc2003Entry04,Lcb2003Entry04,Fc2003Entry05,Lcb2003Entry05,Fc2003Entry06,Lcb2003Entry06,Fc2003Entry07,Lcb2003Entry07,Fc2003Entry08,Lcb2003Entry08;
 private long fc2003Entry09,lcb2003Entry09;
 public long Fc2003Entry10,Lcb2003Entry10,Fc2003Entry11,Lcb2003Entry11,Fc2003Entry12,Lcb2003Entry12,Fc2003Entry13,Lcb2003Entry13,Fc2003Entry14,Lcb2003Entry14,Fc2003Entry15,Lcb2003Entry15,Fc2003Entry16,Lcb2003Entry16,Fc2003Entry17,Lcb2003Entry17,Fc2003Entry18,Lcb2003Entry18,Fc2003Entry19,Lcb2003Entry19,Fc2003Entry20,Lcb2003Entry20,Fc2003Entry21,Lcb2003Entry21,Fc2003Entry22,Lcb2003Entry22,Fc2003Entry23,Lcb2003Entry23,Fc2003Entry24,Lcb2003Entry24,Fc2003Entry25,Lcb2003Entry25,Fc2003Entry26,Lcb2003Entry26,Fc2003Entry27,Lcb2003Entry27;
 /// <summary>
 /// Stays null unless a read saw a Length of at least 274. A write at that Length needs this array
 /// set, because BinaryWriter.Write throws on a null array.
 /// </summary>
 private byte[]fcLcb2007;
 public int NewShortCount,NewVersion,QuickSaveCount,ThemeLanguageOther,ThemeLanguageFarEast,ThemeLanguageComplex;
 /// <summary>
 /// Reads the base fields in stream order. WriteBase must mirror this order exactly, because the
 /// stream carries no labels and each value is found only by its position.
 /// </summary>
 void ReadBase(BinaryReader ba){
  Version=BinaryHelper.ᜁ(ba);
  Length=BinaryHelper.ᜁ(ba);
  product=BinaryHelper.ᜁ(ba);
  LanguageId=BinaryHelper.ᜁ(ba);
  NextPage=BinaryHelper.ᜁ(ba);
  flags=BinaryHelper.ᜁ(ba);
  BackVersion=BinaryHelper.ᜁ(ba);
  // DataOffset is read with ReadInt32, while its neighbours use BinaryHelper.ᜁ. WriteBase matches
  // this with the int overload of Write, so the two lines must always change together.
  DataOffset=ba.ReadInt32();
  environment=ba.ReadByte();
  flags2=ba.ReadByte();
  // ReadBytes returns a shorter array if the stream ends early. WriteBase then writes back only
  // the bytes that were actually read.
  reserved=ba.ReadBytes(12);
 }
 /// <summary>
 /// Emits the base fields in the order ReadBase consumed them. Wherever ReadBase used
 /// BinaryHelper.ᜁ this uses BinaryHelper.ᜀ, and the plain reads are matched by plain writes.
 /// </summary>
 void WriteBase(BinaryWriter ba){
  BinaryHelper.ᜀ(ba,Version);
  BinaryHelper.ᜀ(ba,Length);
  BinaryHelper.ᜀ(ba,product);
  BinaryHelper.ᜀ(ba,LanguageId);
  BinaryHelper.ᜀ(ba,NextPage);
  BinaryHelper.ᜀ(ba,flags);
  BinaryHelper.ᜀ(ba,BackVersion);
  ba.Write(DataOffset);
  ba.Write(environment);
  ba.Write(flags2);
  // Writes the array at its own length, so replacing reserved with an array of another size
  // changes the size of everything written after it.
  ba.Write(reserved);
 }
 /// <summary>
 /// Reads a 26-byte unparsed run followed by one helper-read value. WriteShortValues writes the
 /// same two parts in the same order.
 /// </summary>
 void ReadShortValues(BinaryReader ba){
  shortValues=ba.ReadBytes(26);
  farEastLanguageId=BinaryHelper.ᜁ(ba);
 }
 void WriteShortValues(BinaryWriter ba){
  ba.Write(shortValues);
  BinaryHelper.ᜀ(ba,farEastLanguageId);
 }
 /// <summary>
 /// Reads StreamEnd, 8 reserved bytes, eight ReadInt32 lengths and then 44 reserved bytes.
 /// WriteLongValues writes this same sequence, using the int overload for the lengths.
 /// </summary>
 void ReadLongValues(BinaryReader ba){
  StreamEnd=BinaryHelper.ᜂ(ba);
  longReserved=ba.ReadBytes(8);
  MainTextLength=ba.ReadInt32();
  FootnoteTextLength=ba.ReadInt32();
  HeaderTextLength=ba.ReadInt32();
  UnusedLength=ba.ReadInt32();
  CommentTextLength=ba.ReadInt32();
  EndnoteTextLength=ba.ReadInt32();
  TextBoxTextLength=ba.ReadInt32();
  HeaderTextBoxTextLength=ba.ReadInt32();
  // This tail must be kept even though nothing reads it, so that FcLcbCount, which comes next, is
  // read at the right position.
  longReservedTail=ba.ReadBytes(44);
 }
 void WriteLongValues(BinaryWriter ba){
  BinaryHelper.ᜀ(ba,StreamEnd);
  ba.Write(longReserved);
  ba.Write(MainTextLength);
  ba.Write(FootnoteTextLength);
  ba.Write(HeaderTextLength);
  ba.Write(UnusedLength);
  ba.Write(CommentTextLength);
  ba.Write(EndnoteTextLength);
  ba.Write(TextBoxTextLength);
  ba.Write(HeaderTextBoxTextLength);
  ba.Write(longReservedTail);
 }
 /// <summary>
 /// Reads entries 00 through 92 as 93 offset/length pairs, with each fc before its lcb.
 /// WriteFcLcb97 repeats the identical order. If a field name is swapped in one method and not the
 /// other, values silently move between slots after one round trip.
 /// </summary>
 void ReadFcLcb97(BinaryReader ba){
  fc97Entry00=BinaryHelper.ᜂ(ba);
  lcb97Entry00=BinaryHelper.ᜂ(ba);
  Fc97Entry01=BinaryHelper.ᜂ(ba);
  Lcb97Entry01=BinaryHelper.ᜂ(ba);
  Fc97Entry02=BinaryHelper.ᜂ(ba);
  Lcb97Entry02=BinaryHelper.ᜂ(ba);
  Fc97Entry03=BinaryHelper.ᜂ(ba);
  Lcb97Entry03=BinaryHelper.ᜂ(ba);
  Fc97Entry04=BinaryHelper.ᜂ(ba);
  Lcb97Entry04=BinaryHelper.ᜂ(ba);
  Fc97Entry05=BinaryHelper.ᜂ(ba);
  Lcb97Entry05=BinaryHelper.ᜂ(ba);
  Fc97Entry06=BinaryHelper.ᜂ(ba);
  Lcb97Entry06=BinaryHelper.ᜂ(ba);
  // A private pair like this one sits at its fixed index between public ones. It must still be
  // read here, or every later entry would be taken from the wrong place.
  fc97Entry07=BinaryHelper.ᜂ(ba);
  lcb97Entry07=BinaryHelper.ᜂ(ba);
  Fc97Entry08=BinaryHelper.ᜂ(ba);
  Lcb97Entry08=BinaryHelper.ᜂ(ba);
  Fc97Entry09=BinaryHelper.ᜂ(ba);
  Lcb97Entry09=BinaryHelper.ᜂ(ba);
  Fc97Entry10=BinaryHelper.ᜂ(ba);
  Lcb97Entry10=BinaryHelper.ᜂ(ba);
  Fc97Entry11=BinaryHelper.ᜂ(ba);
  Lcb97Entry11=BinaryHelper.ᜂ(ba);
  Fc97Entry12=BinaryHelper.ᜂ(ba);
  Lcb97Entry12=BinaryHelper.ᜂ(ba);
  Fc97Entry13=BinaryHelper.ᜂ(ba);
  Lcb97Entry13=BinaryHelper.ᜂ(ba);
  fc97Entry14=BinaryHelper.ᜂ(ba);
  lcb97Entry14=BinaryHelper.ᜂ(ba);
  Fc97Entry15=BinaryHelper.ᜂ(ba);
  Lcb97Entry15=BinaryHelper.ᜂ(ba);
  Fc97Entry16=BinaryHelper.ᜂ(ba);
  Lcb97Entry16=BinaryHelper.ᜂ(ba);
  Fc97Entry17=BinaryHelper.ᜂ(ba);
  Lcb97Entry17=BinaryHelper.ᜂ(ba);
  Fc97Entry18=BinaryHelper.ᜂ(ba);
  Lcb97Entry18=BinaryHelper.ᜂ(ba);
  Fc97Entry19=BinaryHelper.ᜂ(ba);
  Lcb97Entry19=BinaryHelper.ᜂ(ba);
  fc97Entry20=BinaryHelper.ᜂ(ba);
  lcb97Entry20=BinaryHelper.ᜂ(ba);
  Fc97Entry21=BinaryHelper.ᜂ(ba);
  Lcb97Entry21=BinaryHelper.ᜂ(ba);
  Fc97Entry22=BinaryHelper.ᜂ(ba);
  Lcb97Entry22=BinaryHelper.ᜂ(ba);
  Fc97Entry23=BinaryHelper.ᜂ(ba);
  Lcb97Entry23=BinaryHelper.ᜂ(ba);
  Fc97Entry24=BinaryHelper.ᜂ(ba);
  Lcb97Entry24=BinaryHelper.ᜂ(ba);
  fc97Entry25=BinaryHelper.ᜂ(ba);
  lcb97Entry25=BinaryHelper.ᜂ(ba);
  fc97Entry26=BinaryHelper.ᜂ(ba);
  lcb97Entry26=BinaryHelper.ᜂ(ba);
  Fc97Entry27=BinaryHelper.ᜂ(ba);
  Lcb97Entry27=BinaryHelper.ᜂ(ba);
  Fc97Entry28=BinaryHelper.ᜂ(ba);
  Lcb97Entry28=BinaryHelper.ᜂ(ba);
  Fc97Entry29=BinaryHelper.ᜂ(ba);
  Lcb97Entry29=BinaryHelper.ᜂ(ba);
  Fc97Entry30=BinaryHelper.ᜂ(ba);
  Lcb97Entry30=BinaryHelper.ᜂ(ba);
  Fc97Entry31=BinaryHelper.ᜂ(ba);
  Lcb97Entry31=BinaryHelper.ᜂ(ba);
  Fc97Entry32=BinaryHelper.ᜂ(ba);
  Lcb97Entry32=BinaryHelper.ᜂ(ba);
  Fc97Entry33=BinaryHelper.ᜂ(ba);
  Lcb97Entry33=BinaryHelper.ᜂ(ba);
  fc97Entry34=BinaryHelper.ᜂ(ba);
  lcb97Entry34=BinaryHelper.ᜂ(ba);
  fc97Entry35=BinaryHelper.ᜂ(ba);
  lcb97Entry35=BinaryHelper.ᜂ(ba);
  Fc97Entry36=BinaryHelper.ᜂ(ba);
  Lcb97Entry36=BinaryHelper.ᜂ(ba);
  Fc97Entry37=BinaryHelper.ᜂ(ba);
  Lcb97Entry37=BinaryHelper.ᜂ(ba);
  fc97Entry38=BinaryHelper.ᜂ(ba);
  lcb97Entry38=BinaryHelper.ᜂ(ba);
  fc97Entry39=BinaryHelper.ᜂ(ba);
  lcb97Entry39=BinaryHelper.ᜂ(ba);
  Fc97Entry40=BinaryHelper.ᜂ(ba);
  Lcb97Entry40=BinaryHelper.ᜂ(ba);
  Fc97Entry41=BinaryHelper.ᜂ(ba);
  Lcb97Entry41=BinaryHelper.ᜂ(ba);
  Fc97Entry42=BinaryHelper.ᜂ(ba);
  Lcb97Entry42=BinaryHelper.ᜂ(ba);
  Fc97Entry43=BinaryHelper.ᜂ(ba);
  Lcb97Entry43=BinaryHelper.ᜂ(ba);
  Fc97Entry44=BinaryHelper.ᜂ(ba);
  Lcb97Entry44=BinaryHelper.ᜂ(ba);
  fc97Entry45=BinaryHelper.ᜂ(ba);
  lcb97Entry45=BinaryHelper.ᜂ(ba);
  Fc97Entry46=BinaryHelper.ᜂ(ba);
  Lcb97Entry46=BinaryHelper.ᜂ(ba);
  Fc97Entry47=BinaryHelper.ᜂ(ba);
  Lcb97Entry47=BinaryHelper.ᜂ(ba);
  Fc97Entry48=BinaryHelper.ᜂ(ba);
  Lcb97Entry48=BinaryHelper.ᜂ(ba);
  fc97Entry49=BinaryHelper.ᜂ(ba);
  lcb97Entry49=BinaryHelper.ᜂ(ba);
  Fc97Entry50=BinaryHelper.ᜂ(ba);
  Lcb97Entry50=BinaryHelper.ᜂ(ba);
  Fc97Entry51=BinaryHelper.ᜂ(ba);
  Lcb97Entry51=BinaryHelper.ᜂ(ba);
  Fc97Entry52=BinaryHelper.ᜂ(ba);
  Lcb97Entry52=BinaryHelper.ᜂ(ba);
  Fc97Entry53=BinaryHelper.ᜂ(ba);
  Lcb97Entry53=BinaryHelper.ᜂ(ba);
  Fc97Entry54=BinaryHelper.ᜂ(ba);
  Lcb97Entry54=BinaryHelper.ᜂ(ba);
  Fc97Entry55=BinaryHelper.ᜂ(ba);
  Lcb97Entry55=BinaryHelper.ᜂ(ba);
  Fc97Entry56=BinaryHelper.ᜂ(ba);
  Lcb97Entry56=BinaryHelper.ᜂ(ba);
  Fc97Entry57=BinaryHelper.ᜂ(ba);
  Lcb97Entry57=BinaryHelper.ᜂ(ba);
  Fc97Entry58=BinaryHelper.ᜂ(ba);
  Lcb97Entry58=BinaryHelper.ᜂ(ba);
  Fc97Entry59=BinaryHelper.ᜂ(ba);
  Lcb97Entry59=BinaryHelper.ᜂ(ba);
  Fc97Entry60=BinaryHelper.ᜂ(ba);
  Lcb97Entry60=BinaryHelper.ᜂ(ba);
  Fc97Entry61=BinaryHelper.ᜂ(ba);
  Lcb97Entry61=BinaryHelper.ᜂ(ba);
  Fc97Entry62=BinaryHelper.ᜂ(ba);
  Lcb97Entry62=BinaryHelper.ᜂ(ba);
  Fc97Entry63=BinaryHelper.ᜂ(ba);
  Lcb97Entry63=BinaryHelper.ᜂ(ba);
  Fc97Entry64=BinaryHelper.ᜂ(ba);
  Lcb97Entry64=BinaryHelper.ᜂ(ba);
  Fc97Entry65=BinaryHelper.ᜂ(ba);
  Lcb97Entry65=BinaryHelper.ᜂ(ba);
  Fc97Entry66=BinaryHelper.ᜂ(ba);
  Lcb97Entry66=BinaryHelper.ᜂ(ba);
  Fc97Entry67=BinaryHelper.ᜂ(ba);
  Lcb97Entry67=BinaryHelper.ᜂ(ba);
  Fc97Entry68=BinaryHelper.ᜂ(ba);
  Lcb97Entry68=BinaryHelper.ᜂ(ba);
  fc97Entry69=BinaryHelper.ᜂ(ba);
  lcb97Entry69=BinaryHelper.ᜂ(ba);
  Fc97Entry70=BinaryHelper.ᜂ(ba);
  Lcb97Entry70=BinaryHelper.ᜂ(ba);
  Fc97Entry71=BinaryHelper.ᜂ(ba);
  Lcb97Entry71=BinaryHelper.ᜂ(ba);
  Fc97Entry72=BinaryHelper.ᜂ(ba);
  Lcb97Entry72=BinaryHelper.ᜂ(ba);
  Fc97Entry73=BinaryHelper.ᜂ(ba);
  Lcb97Entry73=BinaryHelper.ᜂ(ba);
  Fc97Entry74=BinaryHelper.ᜂ(ba);
  Lcb97Entry74=BinaryHelper.ᜂ(ba);
  Fc97Entry75=BinaryHelper.ᜂ(ba);
  Lcb97Entry75=BinaryHelper.ᜂ(ba);
  Fc97Entry76=BinaryHelper.ᜂ(ba);
  Lcb97Entry76=BinaryHelper.ᜂ(ba);
  Fc97Entry77=BinaryHelper.ᜂ(ba);
  Lcb97Entry77=BinaryHelper.ᜂ(ba);
  Fc97Entry78=BinaryHelper.ᜂ(ba);
  Lcb97Entry78=BinaryHelper.ᜂ(ba);
  Fc97Entry79=BinaryHelper.ᜂ(ba);
  Lcb97Entry79=BinaryHelper.ᜂ(ba);
  Fc97Entry80=BinaryHelper.ᜂ(ba);
  Lcb97Entry80=BinaryHelper.ᜂ(ba);
  Fc97Entry81=BinaryHelper.ᜂ(ba);
  Lcb97Entry81=BinaryHelper.ᜂ(ba);
  Fc97Entry82=BinaryHelper.ᜂ(ba);
  Lcb97Entry82=BinaryHelper.ᜂ(ba);
  Fc97Entry83=BinaryHelper.ᜂ(ba);
  Lcb97Entry83=BinaryHelper.ᜂ(ba);
  Fc97Entry84=BinaryHelper.ᜂ(ba);
  Lcb97Entry84=BinaryHelper.ᜂ(ba);
  Fc97Entry85=BinaryHelper.ᜂ(ba);
  Lcb97Entry85=BinaryHelper.ᜂ(ba);
  Fc97Entry86=BinaryHelper.ᜂ(ba);
  Lcb97Entry86=BinaryHelper.ᜂ(ba);
  Fc97Entry87=BinaryHelper.ᜂ(ba);
  Lcb97Entry87=BinaryHelper.ᜂ(ba);
  Fc97Entry88=BinaryHelper.ᜂ(ba);
  Lcb97Entry88=BinaryHelper.ᜂ(ba);
  Fc97Entry89=BinaryHelper.ᜂ(ba);
  Lcb97Entry89=BinaryHelper.ᜂ(ba);
  Fc97Entry90=BinaryHelper.ᜂ(ba);
  Lcb97Entry90=BinaryHelper.ᜂ(ba);
  Fc97Entry91=BinaryHelper.ᜂ(ba);
  Lcb97Entry91=BinaryHelper.ᜂ(ba);
  Fc97Entry92=BinaryHelper.ᜂ(ba);
  Lcb97Entry92=BinaryHelper.ᜂ(ba);
 }
 /// <summary>
 /// Writes the 93 pairs back in read order, private and public alike, so the table has as many
 /// entries as were read and later sections stay aligned.
 /// </summary>
 void WriteFcLcb97(BinaryWriter ba){
  BinaryHelper.ᜀ(ba,fc97Entry00);
  BinaryHelper.ᜀ(ba,lcb97Entry00);
  BinaryHelper.ᜀ(ba,Fc97Entry01);
  BinaryHelper.ᜀ(ba,Lcb97Entry01);
  BinaryHelper.ᜀ(ba,Fc97Entry02);
  BinaryHelper.ᜀ(ba,Lcb97Entry02);
  BinaryHelper.ᜀ(ba,Fc97Entry03);
  BinaryHelper.ᜀ(ba,Lcb97Entry03);
  BinaryHelper.ᜀ(ba,Fc97Entry04);
  BinaryHelper.ᜀ(ba,Lcb97Entry04);
  BinaryHelper.ᜀ(ba,Fc97Entry05);
  BinaryHelper.ᜀ(ba,Lcb97Entry05);
  BinaryHelper.ᜀ(ba,Fc97Entry06);
  BinaryHelper.ᜀ(ba,Lcb97Entry06);
  BinaryHelper.ᜀ(ba,fc97Entry07);
  BinaryHelper.ᜀ(ba,lcb97Entry07);
  BinaryHelper.ᜀ(ba,Fc97Entry08);
  BinaryHelper.ᜀ(ba,Lcb97Entry08);
  BinaryHelper.ᜀ(ba,Fc97Entry09);
  BinaryHelper.ᜀ(ba,Lcb97Entry09);
  BinaryHelper.ᜀ(ba,Fc97Entry10);
  BinaryHelper.ᜀ(ba,Lcb97Entry10);
  BinaryHelper.ᜀ(ba,Fc97Entry11);
  BinaryHelper.ᜀ(ba,Lcb97Entry11);
  BinaryHelper.ᜀ(ba,Fc97Entry12);
  BinaryHelper.ᜀ(ba,Lcb97Entry12);
  BinaryHelper.ᜀ(ba,Fc97Entry13);
  BinaryHelper.ᜀ(ba,Lcb97Entry13);
  BinaryHelper.ᜀ(ba,fc97Entry14);
  BinaryHelper.ᜀ(ba,lcb97Entry14);
  BinaryHelper.ᜀ(ba,Fc97Entry15);
  BinaryHelper.ᜀ(ba,Lcb97Entry15);
  BinaryHelper.ᜀ(ba,Fc97Entry16);
  BinaryHelper.ᜀ(ba,Lcb97Entry16);
  BinaryHelper.ᜀ(ba,Fc97Entry17);
  BinaryHelper.ᜀ(ba,Lcb97Entry17);
  BinaryHelper.ᜀ(ba,Fc97Entry18);
  BinaryHelper.ᜀ(ba,Lcb97Entry18);
  BinaryHelper.ᜀ(ba,Fc97Entry19);
  BinaryHelper.ᜀ(ba,Lcb97Entry19);
  BinaryHelper.ᜀ(ba,fc97Entry20);
  BinaryHelper.ᜀ(ba,lcb97Entry20);
  BinaryHelper.ᜀ(ba,Fc97Entry21);
  BinaryHelper.ᜀ(ba,Lcb97Entry21);
  BinaryHelper.ᜀ(ba,Fc97Entry22);
  BinaryHelper.ᜀ(ba,Lcb97Entry22);
  BinaryHelper.ᜀ(ba,Fc97Entry23);
  BinaryHelper.ᜀ(ba,Lcb97Entry23);
  BinaryHelper.ᜀ(ba,Fc97Entry24);
  BinaryHelper.ᜀ(ba,Lcb97Entry24);
  BinaryHelper.ᜀ(ba,fc97Entry25);
  BinaryHelper.ᜀ(ba,lcb97Entry25);
  BinaryHelper.ᜀ(ba,fc97Entry26);
  BinaryHelper.ᜀ(ba,lcb97Entry26);
  BinaryHelper.ᜀ(ba,Fc97Entry27);
  BinaryHelper.ᜀ(ba,Lcb97Entry27);
  BinaryHelper.ᜀ(ba,Fc97Entry28);
  BinaryHelper.ᜀ(ba,Lcb97Entry28);
  BinaryHelper.ᜀ(ba,Fc97Entry29);
  BinaryHelper.ᜀ(ba,Lcb97Entry29);
  BinaryHelper.ᜀ(ba,Fc97Entry30);
  BinaryHelper.ᜀ(ba,Lcb97Entry30);
  BinaryHelper.ᜀ(ba,Fc97Entry31);
  BinaryHelper.ᜀ(ba,Lcb97Entry31);
  BinaryHelper.ᜀ(ba,Fc97Entry32);
  BinaryHelper.ᜀ(ba,Lcb97Entry32);
  BinaryHelper.ᜀ(ba,Fc97Entry33);
  BinaryHelper.ᜀ(ba,Lcb97Entry33);
  BinaryHelper.ᜀ(ba,fc97Entry34);
  BinaryHelper.ᜀ(ba,lcb97Entry34);
  BinaryHelper.ᜀ(ba,fc97Entry35);
  BinaryHelper.ᜀ(ba,lcb97Entry35);
  BinaryHelper.ᜀ(ba,Fc97Entry36);
  BinaryHelper.ᜀ(ba,Lcb97Entry36);
  BinaryHelper.ᜀ(ba,Fc97Entry37);
  BinaryHelper.ᜀ(ba,Lcb97Entry37);
  BinaryHelper.ᜀ(ba,fc97Entry38);
  BinaryHelper.ᜀ(ba,lcb97Entry38);
  BinaryHelper.ᜀ(ba,fc97Entry39);
  BinaryHelper.ᜀ(ba,lcb97Entry39);
  BinaryHelper.ᜀ(ba,Fc97Entry40);
  BinaryHelper.ᜀ(ba,Lcb97Entry40);
  BinaryHelper.ᜀ(ba,Fc97Entry41);
  BinaryHelper.ᜀ(ba,Lcb97Entry41);
  BinaryHelper.ᜀ(ba,Fc97Entry42);
  BinaryHelper.ᜀ(ba,Lcb97Entry42);
  BinaryHelper.ᜀ(ba,Fc97Entry43);
  BinaryHelper.ᜀ(ba,Lcb97Entry43);
  BinaryHelper.ᜀ(ba,Fc97Entry44);
  BinaryHelper.ᜀ(ba,Lcb97Entry44);
  BinaryHelper.ᜀ(ba,fc97Entry45);
  BinaryHelper.ᜀ(ba,lcb97Entry45);
  BinaryHelper.ᜀ(ba,Fc97Entry46);
  BinaryHelper.ᜀ(ba,Lcb97Entry46);
  BinaryHelper.ᜀ(ba,Fc97Entry47);
  BinaryHelper.ᜀ(ba,Lcb97Entry47);
  BinaryHelper.ᜀ(ba,Fc97Entry48);
  BinaryHelper.ᜀ(ba,Lcb97Entry48);
  BinaryHelper.ᜀ(ba,fc97Entry49);
  BinaryHelper.ᜀ(ba,lcb97Entry49);
  BinaryHelper.ᜀ(ba,Fc97Entry50);
  BinaryHelper.ᜀ(ba,Lcb97Entry50);
  BinaryHelper.ᜀ(ba,Fc97Entry51);
  BinaryHelper.ᜀ(ba,Lcb97Entry51);
  BinaryHelper.ᜀ(ba,Fc97Entry52);
  BinaryHelper.ᜀ(ba,Lcb97Entry52);
  BinaryHelper.ᜀ(ba,Fc97Entry53);
  BinaryHelper.ᜀ(ba,Lcb97Entry53);
  BinaryHelper.ᜀ(ba,Fc97Entry54);
  BinaryHelper.ᜀ(ba,Lcb97Entry54);
  BinaryHelper.ᜀ(ba,Fc97Entry55);
  BinaryHelper.ᜀ(ba,Lcb97Entry55);
  BinaryHelper.ᜀ(ba,Fc97Entry56);
  BinaryHelper.ᜀ(ba,Lcb97Entry56);
  BinaryHelper.ᜀ(ba,Fc97Entry57);
  BinaryHelper.ᜀ(ba,Lcb97Entry57);
  BinaryHelper.ᜀ(ba,Fc97Entry58);
  BinaryHelper.ᜀ(ba,Lcb97Entry58);
  BinaryHelper.ᜀ(ba,Fc97Entry59);
  BinaryHelper.ᜀ(ba,Lcb97Entry59);
  BinaryHelper.ᜀ(ba,Fc97Entry60);
  BinaryHelper.ᜀ(ba,Lcb97Entry60);
  BinaryHelper.ᜀ(ba,Fc97Entry61);
  BinaryHelper.ᜀ(ba,Lcb97Entry61);
  BinaryHelper.ᜀ(ba,Fc97Entry62);
  BinaryHelper.ᜀ(ba,Lcb97Entry62);
  BinaryHelper.ᜀ(ba,Fc97Entry63);
  BinaryHelper.ᜀ(ba,Lcb97Entry63);
  BinaryHelper.ᜀ(ba,Fc97Entry64);
  BinaryHelper.ᜀ(ba,Lcb97Entry64);
  BinaryHelper.ᜀ(ba,Fc97Entry65);
  BinaryHelper.ᜀ(ba,Lcb97Entry65);
  BinaryHelper.ᜀ(ba,Fc97Entry66);
  BinaryHelper.ᜀ(ba,Lcb97Entry66);
  BinaryHelper.ᜀ(ba,Fc97Entry67);
  BinaryHelper.ᜀ(ba,Lcb97Entry67);
  BinaryHelper.ᜀ(ba,Fc97Entry68);
  BinaryHelper.ᜀ(ba,Lcb97Entry68);
  BinaryHelper.ᜀ(ba,fc97Entry69);
  BinaryHelper.ᜀ(ba,lcb97Entry69);
  BinaryHelper.ᜀ(ba,Fc97Entry70);
  BinaryHelper.ᜀ(ba,Lcb97Entry70);
  BinaryHelper.ᜀ(ba,Fc97Entry71);
  BinaryHelper.ᜀ(ba,Lcb97Entry71);
  BinaryHelper.ᜀ(ba,Fc97Entry72);
  BinaryHelper.ᜀ(ba,Lcb97Entry72);
  BinaryHelper.ᜀ(ba,Fc97Entry73);
  BinaryHelper.ᜀ(ba,Lcb97Entry73);
  BinaryHelper.ᜀ(ba,Fc97Entry74);
  BinaryHelper.ᜀ(ba,Lcb97Entry74);
  BinaryHelper.ᜀ(ba,Fc97Entry75);
  BinaryHelper.ᜀ(ba,Lcb97Entry75);
  BinaryHelper.ᜀ(ba,Fc97Entry76);
  BinaryHelper.ᜀ(ba,Lcb97Entry76);
  BinaryHelper.ᜀ(ba,Fc97Entry77);
  BinaryHelper.ᜀ(ba,Lcb97Entry77);
  BinaryHelper.ᜀ(ba,Fc97Entry78);
  BinaryHelper.ᜀ(ba,Lcb97Entry78);
  BinaryHelper.ᜀ(ba,Fc97Entry79);
  BinaryHelper.ᜀ(ba,Lcb97Entry79);
  BinaryHelper.ᜀ(ba,Fc97Entry80);
  BinaryHelper.ᜀ(ba,Lcb97Entry80);
  BinaryHelper.ᜀ(ba,Fc97Entry81);
  BinaryHelper.ᜀ(ba,Lcb97Entry81);
  BinaryHelper.ᜀ(ba,Fc97Entry82);
  BinaryHelper.ᜀ(ba,Lcb97Entry82);
  BinaryHelper.ᜀ(ba,Fc97Entry83);
  BinaryHelper.ᜀ(ba,Lcb97Entry83);
  BinaryHelper.ᜀ(ba,Fc97Entry84);
  BinaryHelper.ᜀ(ba,Lcb97Entry84);
  BinaryHelper.ᜀ(ba,Fc97Entry85);
  BinaryHelper.ᜀ(ba,Lcb97Entry85);
  BinaryHelper.ᜀ(ba,Fc97Entry86);
  BinaryHelper.ᜀ(ba,Lcb97Entry86);
  BinaryHelper.ᜀ(ba,Fc97Entry87);
  BinaryHelper.ᜀ(ba,Lcb97Entry87);
  BinaryHelper.ᜀ(ba,Fc97Entry88);
  BinaryHelper.ᜀ(ba,Lcb97Entry88);
  BinaryHelper.ᜀ(ba,Fc97Entry89);
  BinaryHelper.ᜀ(ba,Lcb97Entry89);
  BinaryHelper.ᜀ(ba,Fc97Entry90);
  BinaryHelper.ᜀ(ba,Lcb97Entry90);
  BinaryHelper.ᜀ(ba,Fc97Entry91);
  BinaryHelper.ᜀ(ba,Lcb97Entry91);
  BinaryHelper.ᜀ(ba,Fc97Entry92);
  BinaryHelper.ᜀ(ba,Lcb97Entry92);
 }
 /// <summary>
 /// Reads 15 pairs, 00 through 14, all kept in public fields. It is called only when Length is at
 /// least 217.
 /// </summary>
 void ReadFcLcb2000(BinaryReader ba){
  Fc2000Entry00=BinaryHelper.ᜂ(ba);
  Lcb2000Entry00=BinaryHelper.ᜂ(ba);
  Fc2000Entry01=BinaryHelper.ᜂ(ba);
  Lcb2000Entry01=BinaryHelper.ᜂ(ba);
  Fc2000Entry02=BinaryHelper.ᜂ(ba);
  Lcb2000Entry02=BinaryHelper.ᜂ(ba);
  Fc2000Entry03=BinaryHelper.ᜂ(ba);
  Lcb2000Entry03=BinaryHelper.ᜂ(ba);
  Fc2000Entry04=BinaryHelper.ᜂ(ba);
  Lcb2000Entry04=BinaryHelper.ᜂ(ba);
  Fc2000Entry05=BinaryHelper.ᜂ(ba);
  Lcb2000Entry05=BinaryHelper.ᜂ(ba);
  Fc2000Entry06=BinaryHelper.ᜂ(ba);
  Lcb2000Entry06=BinaryHelper.ᜂ(ba);
  Fc2000Entry07=BinaryHelper.ᜂ(ba);
  Lcb2000Entry07=BinaryHelper.ᜂ(ba);
  Fc2000Entry08=BinaryHelper.ᜂ(ba);
  Lcb2000Entry08=BinaryHelper.ᜂ(ba);
  Fc2000Entry09=BinaryHelper.ᜂ(ba);
  Lcb2000Entry09=BinaryHelper.ᜂ(ba);
  Fc2000Entry10=BinaryHelper.ᜂ(ba);
  Lcb2000Entry10=BinaryHelper.ᜂ(ba);
  Fc2000Entry11=BinaryHelper.ᜂ(ba);
  Lcb2000Entry11=BinaryHelper.ᜂ(ba);
  Fc2000Entry12=BinaryHelper.ᜂ(ba);
  Lcb2000Entry12=BinaryHelper.ᜂ(ba);
  Fc2000Entry13=BinaryHelper.ᜂ(ba);
  Lcb2000Entry13=BinaryHelper.ᜂ(ba);
  Fc2000Entry14=BinaryHelper.ᜂ(ba);
  Lcb2000Entry14=BinaryHelper.ᜂ(ba);
 }
 /// <summary>
 /// Mirrors ReadFcLcb2000 pair for pair. When the read did not reach this table but Length now
 /// allows it, this writes zeros.
 /// </summary>
 void WriteFcLcb2000(BinaryWriter ba){
  BinaryHelper.ᜀ(ba,Fc2000Entry00);
  BinaryHelper.ᜀ(ba,Lcb2000Entry00);
  BinaryHelper.ᜀ(ba,Fc2000Entry01);
  BinaryHelper.ᜀ(ba,Lcb2000Entry01);
  BinaryHelper.ᜀ(ba,Fc2000Entry02);
  BinaryHelper.ᜀ(ba,Lcb2000Entry02);
  BinaryHelper.ᜀ(ba,Fc2000Entry03);
  BinaryHelper.ᜀ(ba,Lcb2000Entry03);
  BinaryHelper.ᜀ(ba,Fc2000Entry04);
  BinaryHelper.ᜀ(ba,Lcb2000Entry04);
  BinaryHelper.ᜀ(ba,Fc2000Entry05);
  BinaryHelper.ᜀ(ba,Lcb2000Entry05);
  BinaryHelper.ᜀ(ba,Fc2000Entry06);
  BinaryHelper.ᜀ(ba,Lcb2000Entry06);
  BinaryHelper.ᜀ(ba,Fc2000Entry07);
  BinaryHelper.ᜀ(ba,Lcb2000Entry07);
  BinaryHelper.ᜀ(ba,Fc2000Entry08);
  BinaryHelper.ᜀ(ba,Lcb2000Entry08);
  BinaryHelper.ᜀ(ba,Fc2000Entry09);
  BinaryHelper.ᜀ(ba,Lcb2000Entry09);
  BinaryHelper.ᜀ(ba,Fc2000Entry10);
  BinaryHelper.ᜀ(ba,Lcb2000Entry10);
  BinaryHelper.ᜀ(ba,Fc2000Entry11);
  BinaryHelper.ᜀ(ba,Lcb2000Entry11);
  BinaryHelper.ᜀ(ba,Fc2000Entry12);
  BinaryHelper.ᜀ(ba,Lcb2000Entry12);
  BinaryHelper.ᜀ(ba,Fc2000Entry13);
  BinaryHelper.ᜀ(ba,Lcb2000Entry13);
  BinaryHelper.ᜀ(ba,Fc2000Entry14);
  BinaryHelper.ᜀ(ba,Lcb2000Entry14);
 }
 /// <summary>
 /// Reads 28 pairs, 00 through 27, only when Length is at least 257. Entries 00 and 23 are private
 /// but still take their slots.
 /// </summary>
 void ReadFcLcb2002(BinaryReader ba){
  fc2002Entry00=BinaryHelper.ᜂ(ba);
  lcb2002Entry00=BinaryHelper.ᜂ(ba);
  Fc2002Entry01=BinaryHelper.ᜂ(ba);
  Lcb2002Entry01=BinaryHelper.ᜂ(ba);
  Fc2002Entry02=BinaryHelper.ᜂ(ba);
  Lcb2002Entry02=BinaryHelper.ᜂ(ba);
  Fc2002Entry03=BinaryHelper.ᜂ(ba);
  Lcb2002Entry03=BinaryHelper.ᜂ(ba);
  Fc2002Entry04=BinaryHelper.ᜂ(ba);
  Lcb2002Entry04=BinaryHelper.ᜂ(ba);
  Fc2002Entry05=BinaryHelper.ᜂ(ba);
  Lcb2002Entry05=BinaryHelper.ᜂ(ba);
  Fc2002Entry06=BinaryHelper.ᜂ(ba);
  Lcb2002Entry06=BinaryHelper.ᜂ(ba);
  Fc2002Entry07=BinaryHelper.ᜂ(ba);
  Lcb2002Entry07=BinaryHelper.ᜂ(ba);
  Fc2002Entry08=BinaryHelper.ᜂ(ba);
  Lcb2002Entry08=BinaryHelper.ᜂ(ba);
  Fc2002Entry09=BinaryHelper.ᜂ(ba);
  Lcb2002Entry09=BinaryHelper.ᜂ(ba);
  Fc2002Entry10=BinaryHelper.ᜂ(ba);
  Lcb2002Entry10=BinaryHelper.ᜂ(ba);
  Fc2002Entry11=BinaryHelper.ᜂ(ba);
  Lcb2002Entry11=BinaryHelper.ᜂ(ba);
  Fc2002Entry12=BinaryHelper.ᜂ(ba);
  Lcb2002Entry12=BinaryHelper.ᜂ(ba);
  Fc2002Entry13=BinaryHelper.ᜂ(ba);
  Lcb2002Entry13=BinaryHelper.ᜂ(ba);
  Fc2002Entry14=BinaryHelper.ᜂ(ba);
  Lcb2002Entry14=BinaryHelper.ᜂ(ba);
  Fc2002Entry15=BinaryHelper.ᜂ(ba);
  Lcb2002Entry15=BinaryHelper.ᜂ(ba);
  Fc2002Entry16=BinaryHelper.ᜂ(ba);
  Lcb2002Entry16=BinaryHelper.ᜂ(ba);
  Fc2002Entry17=BinaryHelper.ᜂ(ba);
  Lcb2002Entry17=BinaryHelper.ᜂ(ba);
  Fc2002Entry18=BinaryHelper.ᜂ(ba);
  Lcb2002Entry18=BinaryHelper.ᜂ(ba);
  Fc2002Entry19=BinaryHelper.ᜂ(ba);
  Lcb2002Entry19=BinaryHelper.ᜂ(ba);
  Fc2002Entry20=BinaryHelper.ᜂ(ba);
  Lcb2002Entry20=BinaryHelper.ᜂ(ba);
  Fc2002Entry21=BinaryHelper.ᜂ(ba);
  Lcb2002Entry21=BinaryHelper.ᜂ(ba);
  Fc2002Entry22=BinaryHelper.ᜂ(ba);
  Lcb2002Entry22=BinaryHelper.ᜂ(ba);
  fc2002Entry23=BinaryHelper.ᜂ(ba);
  lcb2002Entry23=BinaryHelper.ᜂ(ba);
  Fc2002Entry24=BinaryHelper.ᜂ(ba);
  Lcb2002Entry24=BinaryHelper.ᜂ(ba);
  Fc2002Entry25=BinaryHelper.ᜂ(ba);
  Lcb2002Entry25=BinaryHelper.ᜂ(ba);
  Fc2002Entry26=BinaryHelper.ᜂ(ba);
  Lcb2002Entry26=BinaryHelper.ᜂ(ba);
  Fc2002Entry27=BinaryHelper.ᜂ(ba);
  Lcb2002Entry27=BinaryHelper.ᜂ(ba);
 }
 /// <summary>
 /// Mirrors ReadFcLcb2002, including the private entries 00 and 23, so all 28 pairs keep their
 /// positions.
 /// </summary>
 void WriteFcLcb2002(BinaryWriter ba){
  BinaryHelper.ᜀ(ba,fc2002Entry00);
  BinaryHelper.ᜀ(ba,lcb2002Entry00);
  BinaryHelper.ᜀ(ba,Fc2002Entry01);
  BinaryHelper.ᜀ(ba,Lcb2002Entry01);
  BinaryHelper.ᜀ(ba,Fc2002Entry02);
  BinaryHelper.ᜀ(ba,Lcb2002Entry02);
  BinaryHelper.ᜀ(ba,Fc2002Entry03);
  BinaryHelper.ᜀ(ba,Lcb2002Entry03);
  BinaryHelper.ᜀ(ba,Fc2002Entry04);
  BinaryHelper.ᜀ(ba,Lcb2002Entry04);
  BinaryHelper.ᜀ(ba,Fc2002Entry05);
  BinaryHelper.ᜀ(ba,Lcb2002Entry05);
  BinaryHelper.ᜀ(ba,Fc2002Entry06);
  BinaryHelper.ᜀ(ba,Lcb2002Entry06);
  BinaryHelper.ᜀ(ba,Fc2002Entry07);
  BinaryHelper.ᜀ(ba,Lcb2002Entry07);
  BinaryHelper.ᜀ(ba,Fc2002Entry08);
  BinaryHelper.ᜀ(ba,Lcb2002Entry08);
  BinaryHelper.ᜀ(ba,Fc2002Entry09);
  BinaryHelper.ᜀ(ba,Lcb2002Entry09);
  BinaryHelper.ᜀ(ba,Fc2002Entry10);
  BinaryHelper.ᜀ(ba,Lcb2002Entry10);
  BinaryHelper.ᜀ(ba,Fc2002Entry11);
  BinaryHelper.ᜀ(ba,Lcb2002Entry11);
  BinaryHelper.ᜀ(ba,Fc2002Entry12);
  BinaryHelper.ᜀ(ba,Lcb2002Entry12);
  BinaryHelper.ᜀ(ba,Fc2002Entry13);
  BinaryHelper.ᜀ(ba,Lcb2002Entry13);
  BinaryHelper.ᜀ(ba,Fc2002Entry14);
  BinaryHelper.ᜀ(ba,Lcb2002Entry14);
  BinaryHelper.ᜀ(ba,Fc2002Entry15);
  BinaryHelper.ᜀ(ba,Lcb2002Entry15);
  BinaryHelper.ᜀ(ba,Fc2002Entry16);
  BinaryHelper.ᜀ(ba,Lcb2002Entry16);
  BinaryHelper.ᜀ(ba,Fc2002Entry17);
  BinaryHelper.ᜀ(ba,Lcb2002Entry17);
  BinaryHelper.ᜀ(ba,Fc2002Entry18);
  BinaryHelper.ᜀ(ba,Lcb2002Entry18);
  BinaryHelper.ᜀ(ba,Fc2002Entry19);
  BinaryHelper.ᜀ(ba,Lcb2002Entry19);
  BinaryHelper.ᜀ(ba,Fc2002Entry20);
  BinaryHelper.ᜀ(ba,Lcb2002Entry20);
  BinaryHelper.ᜀ(ba,Fc2002Entry21);
  BinaryHelper.ᜀ(ba,Lcb2002Entry21);
  BinaryHelper.ᜀ(ba,Fc2002Entry22);
  BinaryHelper.ᜀ(ba,Lcb2002Entry22);
  BinaryHelper.ᜀ(ba,fc2002Entry23);
  BinaryHelper.ᜀ(ba,lcb2002Entry23);
  BinaryHelper.ᜀ(ba,Fc2002Entry24);
  BinaryHelper.ᜀ(ba,Lcb2002Entry24);
  BinaryHelper.ᜀ(ba,Fc2002Entry25);
  BinaryHelper.ᜀ(ba,Lcb2002Entry25);
  BinaryHelper.ᜀ(ba,Fc2002Entry26);
  BinaryHelper.ᜀ(ba,Lcb2002Entry26);
  BinaryHelper.ᜀ(ba,Fc2002Entry27);
  BinaryHelper.ᜀ(ba,Lcb2002Entry27);
 }
 /// <summary>
 /// Reads 28 pairs, 00 through 27, only when Length is at least 268. Entry 09 is private.
 /// </summary>
 void ReadFcLcb2003(BinaryReader ba){
  Fc2003Entry00=BinaryHelper.ᜂ(ba);
  Lcb2003Entry00=BinaryHelper.ᜂ(ba);
  Fc2003Entry01=BinaryHelper.ᜂ(ba);
  Lcb2003Entry01=BinaryHelper.ᜂ(ba);
  Fc2003Entry02=BinaryHelper.ᜂ(ba);
  Lcb2003Entry02=BinaryHelper.ᜂ(ba);
  Fc2003Entry03=BinaryHelper.ᜂ(ba);
  Lcb2003Entry03=BinaryHelper.ᜂ(ba);
  Fc2003Entry04=BinaryHelper.ᜂ(ba);
  Lcb2003Entry04=BinaryHelper.ᜂ(ba);
  Fc2003Entry05=BinaryHelper.ᜂ(ba);
  Lcb2003Entry05=BinaryHelper.ᜂ(ba);
  Fc2003Entry06=BinaryHelper.ᜂ(ba);
  Lcb2003Entry06=BinaryHelper.ᜂ(ba);
  Fc2003Entry07=BinaryHelper.ᜂ(ba);
  Lcb2003Entry07=BinaryHelper.ᜂ(ba);
  Fc2003Entry08=BinaryHelper.ᜂ(ba);
  Lcb2003Entry08=BinaryHelper.ᜂ(ba);
  fc2003Entry09=BinaryHelper.ᜂ(ba);
  lcb2003Entry09=BinaryHelper.ᜂ(ba);
  Fc2003Entry10=BinaryHelper.ᜂ(ba);
  Lcb2003Entry10=BinaryHelper.ᜂ(ba);
  Fc2003Entry11=BinaryHelper.ᜂ(ba);
  Lcb2003Entry11=BinaryHelper.ᜂ(ba);
  Fc2003Entry12=BinaryHelper.ᜂ(ba);
  Lcb2003Entry12=BinaryHelper.ᜂ(ba);
  Fc2003Entry13=BinaryHelper.ᜂ(ba);
  Lcb2003Entry13=BinaryHelper.ᜂ(ba);
  Fc2003Entry14=BinaryHelper.ᜂ(ba);
  Lcb2003Entry14=BinaryHelper.ᜂ(ba);
  Fc2003Entry15=BinaryHelper.ᜂ(ba);
  Lcb2003Entry15=BinaryHelper.ᜂ(ba);
  Fc2003Entry16=BinaryHelper.ᜂ(ba);
  Lcb2003Entry16=BinaryHelper.ᜂ(ba);
  Fc2003Entry17=BinaryHelper.ᜂ(ba);
  Lcb2003Entry17=BinaryHelper.ᜂ(ba);
  Fc2003Entry18=BinaryHelper.ᜂ(ba);
  Lcb2003Entry18=BinaryHelper.ᜂ(ba);
  Fc2003Entry19=BinaryHelper.ᜂ(ba);
  Lcb2003Entry19=BinaryHelper.ᜂ(ba);
  Fc2003Entry20=BinaryHelper.ᜂ(ba);
  Lcb2003Entry20=BinaryHelper.ᜂ(ba);
  Fc2003Entry21=BinaryHelper.ᜂ(ba);
  Lcb2003Entry21=BinaryHelper.ᜂ(ba);
  Fc2003Entry22=BinaryHelper.ᜂ(ba);
  Lcb2003Entry22=BinaryHelper.ᜂ(ba);
  Fc2003Entry23=BinaryHelper.ᜂ(ba);
  Lcb2003Entry23=BinaryHelper.ᜂ(ba);
  Fc2003Entry24=BinaryHelper.ᜂ(ba);
  Lcb2003Entry24=BinaryHelper.ᜂ(ba);
  Fc2003Entry25=BinaryHelper.ᜂ(ba);
  Lcb2003Entry25=BinaryHelper.ᜂ(ba);
  Fc2003Entry26=BinaryHelper.ᜂ(ba);
  Lcb2003Entry26=BinaryHelper.ᜂ(ba);
  Fc2003Entry27=BinaryHelper.ᜂ(ba);
  Lcb2003Entry27=BinaryHelper.ᜂ(ba);
 }
 /// <summary>
 /// Mirrors ReadFcLcb2003 pair for pair, including the private entry 09.
 /// </summary>
 void WriteFcLcb2003(BinaryWriter ba){
  BinaryHelper.ᜀ(ba,Fc2003Entry00);
  BinaryHelper.ᜀ(ba,Lcb2003Entry00);
  BinaryHelper.ᜀ(ba,Fc2003Entry01);
  BinaryHelper.ᜀ(ba,Lcb2003Entry01);
  BinaryHelper.ᜀ(ba,Fc2003Entry02);
  BinaryHelper.ᜀ(ba,Lcb2003Entry02);
  BinaryHelper.ᜀ(ba,Fc2003Entry03);
  BinaryHelper.ᜀ(ba,Lcb2003Entry03);
  BinaryHelper.ᜀ(ba,Fc2003Entry04);
  BinaryHelper.ᜀ(ba,Lcb2003Entry04);
  BinaryHelper.ᜀ(ba,Fc2003Entry05);
  BinaryHelper.ᜀ(ba,Lcb2003Entry05);
  BinaryHelper.ᜀ(ba,Fc2003Entry06);
  BinaryHelper.ᜀ(ba,Lcb2003Entry06);
  BinaryHelper.ᜀ(ba,Fc2003Entry07);
  BinaryHelper.ᜀ(ba,Lcb2003Entry07);
  BinaryHelper.ᜀ(ba,Fc2003Entry08);
  BinaryHelper.ᜀ(ba,Lcb2003Entry08);
  BinaryHelper.ᜀ(ba,fc2003Entry09);
  BinaryHelper.ᜀ(ba,lcb2003Entry09);
  BinaryHelper.ᜀ(ba,Fc2003Entry10);
  BinaryHelper.ᜀ(ba,Lcb2003Entry10);
  BinaryHelper.ᜀ(ba,Fc2003Entry11);
  BinaryHelper.ᜀ(ba,Lcb2003Entry11);
  BinaryHelper.ᜀ(ba,Fc2003Entry12);
  BinaryHelper.ᜀ(ba,Lcb2003Entry12);
  BinaryHelper.ᜀ(ba,Fc2003Entry13);
  BinaryHelper.ᜀ(ba,Lcb2003Entry13);
  BinaryHelper.ᜀ(ba,Fc2003Entry14);
  BinaryHelper.ᜀ(ba,Lcb2003Entry14);
  BinaryHelper.ᜀ(ba,Fc2003Entry15);
  BinaryHelper.ᜀ(ba,Lcb2003Entry15);
  BinaryHelper.ᜀ(ba,Fc2003Entry16);
  BinaryHelper.ᜀ(ba,Lcb2003Entry16);
  BinaryHelper.ᜀ(ba,Fc2003Entry17);
  BinaryHelper.ᜀ(ba,Lcb2003Entry17);
  BinaryHelper.ᜀ(ba,Fc2003Entry18);
  BinaryHelper.ᜀ(ba,Lcb2003Entry18);
  BinaryHelper.ᜀ(ba,Fc2003Entry19);
  BinaryHelper.ᜀ(ba,Lcb2003Entry19);
  BinaryHelper.ᜀ(ba,Fc2003Entry20);
  BinaryHelper.ᜀ(ba,Lcb2003Entry20);
  BinaryHelper.ᜀ(ba,Fc2003Entry21);
  BinaryHelper.ᜀ(ba,Lcb2003Entry21);
  BinaryHelper.ᜀ(ba,Fc2003Entry22);
  BinaryHelper.ᜀ(ba,Lcb2003Entry22);
  BinaryHelper.ᜀ(ba,Fc2003Entry23);
  BinaryHelper.ᜀ(ba,Lcb2003Entry23);
  BinaryHelper.ᜀ(ba,Fc2003Entry24);
  BinaryHelper.ᜀ(ba,Lcb2003Entry24);
  BinaryHelper.ᜀ(ba,Fc2003Entry25);
  BinaryHelper.ᜀ(ba,Lcb2003Entry25);
  BinaryHelper.ᜀ(ba,Fc2003Entry26);
  BinaryHelper.ᜀ(ba,Lcb2003Entry26);
  BinaryHelper.ᜀ(ba,Fc2003Entry27);
  BinaryHelper.ᜀ(ba,Lcb2003Entry27);
 }
 /// <summary>
 /// Keeps the last table as 152 raw bytes, not split into pairs, only when Length is at least 274.
 /// </summary>
 void ReadFcLcb2007(BinaryReader ba){
  fcLcb2007=ba.ReadBytes(152);
 }
 /// <summary>
 /// Writes fcLcb2007 at whatever length it holds, so this table is reproduced only if it was read
 /// first or set by other code.
 /// </summary>
 void WriteFcLcb2007(BinaryWriter ba){
  ba.Write(fcLcb2007);
 }
 /// <summary>
 /// Fills every field from the reader in one forward pass. The table checks below depend on the
 /// Length value that ReadBase has just read. The thresholds add up in order: Length 216 reads none
 /// of the later tables, while Length 260 reads the 2000 and 2002 tables but not the 2003 or 2007
 /// ones.
 /// </summary>
 protected override void ᜀ(BinaryReader ba){
  ReadBase(ba);
  // Each count is read just before its block, but its value only sits alongside the block and
  // never changes how many bytes are read.
  ShortCount=BinaryHelper.ᜁ(ba);
  ReadShortValues(ba);
  LongCount=BinaryHelper.ᜁ(ba);
  ReadLongValues(ba);
  FcLcbCount=BinaryHelper.ᜁ(ba);
  ReadFcLcb97(ba);
  // The checks use >=, so a Length of exactly 217 already includes the 2000 table. Because each
  // threshold is higher than the one before, a later table never appears without the earlier ones.
  if(Length>=217)
  ReadFcLcb2000(ba);
  if(Length>=257)
  ReadFcLcb2002(ba);
  if(Length>=268)
  ReadFcLcb2003(ba);
  // At 274 or more, all four optional tables are read, ending with the raw 152-byte block.
  if(Length>=274)
  ReadFcLcb2007(ba);
 }
 /// <summary>
 /// Writes the fields in exactly the order the reader used, with the current Length choosing the
 /// optional tables. Lowering Length after a read drops tables from the output. Raising it writes
 /// zero pairs for the 2000, 2002 and 2003 tables, and at 274 or more it needs fcLcb2007 set.
 /// </summary>
 protected override void ᜀ(BinaryWriter ba){
  WriteBase(ba);
  BinaryHelper.ᜀ(ba,ShortCount);
  WriteShortValues(ba);
  BinaryHelper.ᜀ(ba,LongCount);
  WriteLongValues(ba);
  // FcLcbCount is written as stored. It is not recomputed from the number of pairs that follow.
  BinaryHelper.ᜀ(ba,FcLcbCount);
  WriteFcLcb97(ba);
  if(Length>=217)
  WriteFcLcb2000(ba);
  if(Length>=257)
  WriteFcLcb2002(ba);
  if(Length>=268)
  WriteFcLcb2003(ba);
  if(Length>=274)
  WriteFcLcb2007(ba);
 }
 /// <summary>
 /// Adds delta to each listed offset field whose value is strictly greater than position, and
 /// leaves the paired length fields unchanged. Example with position 1000 and delta 50: an offset
 /// of 1200 becomes 1250, while offsets of 1000 and 800 stay put. A negative delta moves offsets
 /// back the same way. Each field is tested once against its own old value, so the order of these
 /// checks does not matter. Only the fields named here move.
 /// </summary>
 public void ShiftOffsets(long position,long delta){
  // The test is strictly greater than, so an offset equal to position is left where it is.
  if(Fc97Entry13>position)
  Fc97Entry13+=delta;
  if(Fc97Entry50>position)
  Fc97Entry50+=delta;
  if(Fc97Entry19>position)
  Fc97Entry19+=delta;
  if(Fc97Entry48>position)
  Fc97Entry48+=delta;
  if(Fc97Entry18>position)
  Fc97Entry18+=delta;
  if(Fc97Entry17>position)
  Fc97Entry17+=delta;
  if(Fc97Entry59>position)
  Fc97Entry59+=delta;
  // Private entries are shifted too, so the offsets they write back stay consistent with the
  // public ones shifted here.
  if(fc97Entry20>position)
  fc97Entry20+=delta;
  if(Fc97Entry16>position)
  Fc97Entry16+=delta;
  if(Fc97Entry57>position)
  Fc97Entry57+=delta;
  if(Fc97Entry85>position)
  Fc97Entry85+=delta;
  if(Fc97Entry42>position)
  Fc97Entry42+=delta;
  if(Fc97Entry43>position)
  Fc97Entry43+=delta;
  if(Fc97Entry22>position)
  Fc97Entry22+=delta;
  if(Fc97Entry23>position)
  Fc97Entry23+=delta;
  if(Fc97Entry55>position)
  Fc97Entry55+=delta;
  if(Fc97Entry41>position)
  Fc97Entry41+=delta;
  if(Fc97Entry40>position)
  Fc97Entry40+=delta;
  if(Fc97Entry37>position)
  Fc97Entry37+=delta;
  if(Fc97Entry21>position)
  Fc97Entry21+=delta;
  // fc97Entry69 is private, but it is moved by the same rule as the public entries around it.
  if(fc97Entry69>position)
  fc97Entry69+=delta;
  if(Fc97Entry62>position)
  Fc97Entry62+=delta;
  if(Fc97Entry54>position)
  Fc97Entry54+=delta;
  if(Fc97Entry74>position)
  Fc97Entry74+=delta;
  if(Fc97Entry84>position)
  Fc97Entry84+=delta;
  if(Fc97Entry53>position)
  Fc97Entry53+=delta;
  if(Fc97Entry52>position)
  Fc97Entry52+=delta;
  if(Fc97Entry72>position)
  Fc97Entry72+=delta;
  if(Fc97Entry91>position)
  Fc97Entry91+=delta;
  if(Fc97Entry24>position)
  Fc97Entry24+=delta;
  if(Fc97Entry70>position)
  Fc97Entry70+=delta;
  if(Fc97Entry60>position)
  Fc97Entry60+=delta;
  if(Fc97Entry27>position)
  Fc97Entry27+=delta;
  if(Fc97Entry29>position)
  Fc97Entry29+=delta;
  if(Fc97Entry28>position)
  Fc97Entry28+=delta;
  if(fc97Entry26>position)
  fc97Entry26+=delta;
  if(Fc97Entry30>position)
  Fc97Entry30+=delta;
  if(Fc97Entry33>position)
  Fc97Entry33+=delta;
  if(Fc97Entry44>position)
  Fc97Entry44+=delta;
  if(Fc97Entry51>position)
  Fc97Entry51+=delta;
  if(Fc97Entry15>position)
  Fc97Entry15+=delta;
  if(Fc97Entry31>position)
  Fc97Entry31+=delta;
  if(Fc97Entry32>position)
  Fc97Entry32+=delta;
  // This is the last adjustment. The 2000, 2002, 2003 and 2007 tables are never changed here, so
  // their offsets keep the values they were read with.
  if(fc97Entry25>position)
  fc97Entry25+=delta;
 }
}
