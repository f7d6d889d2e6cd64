/*
 * Serializes a FormulaCell into the byte array iwr, and the constructor tags the writer with iws
 * 0x1cf. WriteRecord first works out the total size, then fills a 42-byte header and finally
 * appends a variable section. The switch on cell.Category() sets the codes at bytes 0 and 4 and,
 * for some kinds, byte 16 or bytes 16 to 19. The index goes at 8, the offset at 12, the flags at
 * 28 and the two token lengths at 30 and 34, with the text, the tokens and the shared tokens after
 * the header in that order.
 */
using System;
using System.Data;
using System.Text;
class RecordWriter4 : RecordBase2
{
internal RecordWriter4()
{
this.iws = 0x1cf;
}
internal void WriteRecord(FormulaCell cell)
{
 // Example: 10 token bytes, no shared tokens and text "abc" give 42 + 10 + 4 + 6 = 62 bytes.
 int size = 42;
 ValueKind3 kind = cell.Category();
 byte[] tokens = cell.TokenBytes();
 byte[] sharedTokens = cell.SharedTokenBytes();
 string text = cell.UnwrappedText();
 if (tokens != null)
 {
  size += tokens.Length;
 }
 if (sharedTokens != null)
 {
  size += sharedTokens.Length;
 }
 // Null text reserves the 4-byte marker written below, and other text reserves 4 bytes plus two
 // per character.
 if (text == null)
 {
  size += 4;
 }
 else
 {
  size += 4 + text.Length * 2;
 }
 this.iwr = new byte[size];
 // The switch has no default, so a kind that is not listed leaves bytes 0 and 4 at zero.
 switch (kind)
 {
  case ValueKind3.CellIs:
   this.iwr[0] = 1;
   this.iwr[4] = 0;
   this.iwr[16] = (byte)ValueConverter2.ToCode(cell.Kind());
   break;
  case ValueKind3.Expression:
   this.iwr[0] = 2;
   this.iwr[4] = 0;
   break;
  case ValueKind3.ColorScale:
   this.iwr[0] = 3;
   this.iwr[4] = 2;
   break;
  case ValueKind3.DataBar:
   this.iwr[0] = 4;
   this.iwr[4] = 3;
   break;
  case ValueKind3.IconSet:
   this.iwr[0] = 6;
   this.iwr[4] = 4;
   break;
  case ValueKind3.Top10:
   this.iwr[0] = 5;
   this.iwr[4] = 5;
   // This requires cell.Styles() to be non-null, unlike the guarded flag checks further down.
   this.iwr[16] = (byte)cell.Styles().tqu();
   break;
  case ValueKind3.UniqueValues:
   this.iwr[0] = 2;
   this.iwr[4] = 7;
   break;
  case ValueKind3.DuplicateValues:
   this.iwr[0] = 2;
   this.iwr[4] = 27;
   break;
  // The four text-match kinds share code 8 and differ only in byte 16, from 0 to 3.
  case ValueKind3.ContainsText:
   this.iwr[0] = 2;
   this.iwr[4] = 8;
   this.iwr[16] = 0;
   break;
  case ValueKind3.NotContainsText:
   this.iwr[0] = 2;
   this.iwr[4] = 8;
   this.iwr[16] = 1;
   break;
  case ValueKind3.BeginsWith:
   this.iwr[0] = 2;
   this.iwr[4] = 8;
   this.iwr[16] = 2;
   break;
  case ValueKind3.EndsWith:
   this.iwr[0] = 2;
   this.iwr[4] = 8;
   this.iwr[16] = 3;
   break;
  case ValueKind3.ContainsBlanks:
   this.iwr[0] = 2;
   this.iwr[4] = 9;
   break;
  case ValueKind3.NotContainsBlanks:
   this.iwr[0] = 2;
   this.iwr[4] = 10;
   break;
  case ValueKind3.ContainsErrors:
   this.iwr[0] = 2;
   this.iwr[4] = 11;
   break;
  case ValueKind3.NotContainsErrors:
   this.iwr[0] = 2;
   this.iwr[4] = 12;
   break;
  case ValueKind3.TimePeriod:
   this.iwr[0] = 2;
   // A Link value that is not listed falls back to 15, the same code as Today.
   switch (cell.Link())
   {
    case LinkInfo.Today:
     this.iwr[4] = 15;
     break;
    case LinkInfo.Yesterday:
     this.iwr[4] = 17;
     break;
    case LinkInfo.Tomorrow:
     this.iwr[4] = 16;
     break;
    case LinkInfo.Last7Days:
     this.iwr[4] = 18;
     break;
    case LinkInfo.ThisMonth:
     this.iwr[4] = 24;
     break;
    case LinkInfo.LastMonth:
     this.iwr[4] = 19;
     break;
    case LinkInfo.NextMonth:
     this.iwr[4] = 20;
     break;
    case LinkInfo.ThisWeek:
     this.iwr[4] = 21;
     break;
    case LinkInfo.LastWeek:
     this.iwr[4] = 23;
     break;
    case LinkInfo.NextWeek:
     this.iwr[4] = 22;
     break;
    default:
     this.iwr[4] = 15;
     break;
   }
   break;
  case ValueKind3.AboveAverage:
  {
   ProtectionFlags options = cell.Extension();
   // The indent fills bytes 16 to 19 in the machine's byte order.
   System.Array.Copy(System.BitConverter.GetBytes(options.GetIndent()), 0,
    this.iwr, 16, 4);
   this.iwr[0] = 2;
   // Locked and hidden gives 29, locked only gives 25, hidden only gives 30, and neither gives 26.
   if (options.GetIsLocked())
   {
    this.iwr[4] = (byte)(options.GetIsHidden() ? 29 : 25);
   }
   else
   {
    this.iwr[4] = (byte)(options.GetIsHidden() ? 30 : 26);
   }
   break;
  }
 }
 System.Array.Copy(System.BitConverter.GetBytes(cell.Index()), 0,
  this.iwr, 8, 4);
 System.Array.Copy(System.BitConverter.GetBytes(cell.Offset()), 0,
  this.iwr, 12, 4);
 // Bit 2 marks a shared cell, and bits 8 and 16 come from the styles, which stay clear when
 // Styles() is null.
 byte flags = 0;
 if (cell.IsShared())
 {
  flags |= 2;
 }
 if (cell.Styles() != null && cell.Styles().tqs())
 {
  flags |= 8;
 }
 if (cell.Styles() != null && cell.Styles().tqt())
 {
  flags |= 16;
 }
 this.iwr[28] = flags;
 // A null token array leaves its length field at zero.
 if (tokens != null)
 {
  System.Array.Copy(System.BitConverter.GetBytes(tokens.Length), 0,
   this.iwr, 30, 4);
 }
 if (sharedTokens != null)
 {
  System.Array.Copy(System.BitConverter.GetBytes(sharedTokens.Length), 0,
   this.iwr, 34, 4);
 }
 int offset = 42;
 if (text != null)
 {
  BinaryCodec.WriteString(this.iwr, ref offset, text);
 }
 else
 {
  // An all-ones length marks that no text is present.
  byte[] nullString = new byte[]
  {
   0xff, 0xff, 0xff, 0xff
  };
  System.Array.Copy(nullString, 0, this.iwr, offset, 4);
  offset += 4;
 }
 if (tokens != null)
 {
  // The offset keeps advancing, so the shared tokens land directly after these tokens.
  System.Array.Copy(tokens, 0, this.iwr, offset, tokens.Length);
  offset += tokens.Length;
 }
 if (sharedTokens != null)
 {
  System.Array.Copy(sharedTokens, 0, this.iwr, offset, sharedTokens.Length);
  offset += sharedTokens.Length;
 }
}
}
