/*
 * Turns a CharacterFormat's stylistic set, contextual alternates, texture and colors into calls on
 * the shared writer, and hands paragraph writing on to WriteParagraphFormat. Every name is built
 * at run time by passing a literal and the method's local key1 to BookmarkStart.b, and most of
 * those names are then looked up in tagNames, so writer and tagNames are the state all methods
 * here share. Each of the three CharacterFormat methods makes its aezt calls first, then its
 * attribute calls, and ends with as many parameterless aezq calls as it made aezt calls.
 * Reordering or dropping any of those calls changes the sequence the writer receives.
 */
using WelriTec.Formatting;
using Spire.License;
using System;
using System.Drawing;
using System.Windows.Forms;
using WelriTec.Collections;
using WelriTec.Documents;

using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Lists;

using DocPicture = WelriTec.Fields.DocPicture;


internal partial class DocxPackageWriter : IDisposable
{
/// <summary>
/// Writes output only when the format holds key 124, and the StylisticSetType value picks which
/// tagNames entry goes into the single four-argument aezq call.
/// </summary>
private void WriteFontFeatures(CharacterFormat A_0)
{
  // Passed with every literal to BookmarkStart.b in this method, and each method here has its own
  // value (8 here, 6 and 9 below), so keep each literal together with the key it is written beside
  // when moving code.
  int key1 = 8;
  // Without key 124 no writer call is made at all, neither the opening aezt calls nor the closing
  // aezq calls.
  if (!A_0.HasKey(124))
    return;
  // This and the next line are two aezt calls with identical arguments, matched one for one by the
  // two parameterless aezq calls at the end, so removing one here means removing one there.
  this.writer.aezt(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗⭙", key1)]);
  this.writer.aezt(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗⭙", key1)]);
  WelriTec.Documents.StylisticSetType stylisticSetType = A_0.StylisticSetType;
  // The 21 cases (Default and StylisticSet01 to StylisticSet20) differ only in the tagNames key,
  // and the first, second and fourth arguments are the same literals throughout. An enum value
  // with no case writes nothing inside the switch, but the opening and closing calls around it
  // still run.
  switch (stylisticSetType)
  {
    // Default is not skipped: it writes its own tagNames entry just like a numbered set.
    case WelriTec.Documents.StylisticSetType.Default:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗↙⍙⢲", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet01:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗↽⍗⣁࿃", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet02:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗↙⍙⣷ࡆ", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet03:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗\u2011⍕", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet04:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗↕⍗⡱ࡐ", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet05:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗\u2001⍕", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet06:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗↽⍉⣴࿚", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet07:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗\u2005⍙⡱࿍", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet08:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗\u2019⍕", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet09:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗\u2009⍕", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet10:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗↽⍗⣃ࡍ", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet11:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗↽⍛", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet12:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗\u2002⍙⣷ࡆ", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet13:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗↼⍙⢲", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet14:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗\u2011⍛", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet15:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗\u2005⍙⣴࿷", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet16:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗↙⍛", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet17:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗\u2011⍙⣹", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet18:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗↕⍙⣹", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet19:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗↕⍙⣴ࡍ", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
    case WelriTec.Documents.StylisticSetType.StylisticSet20:
      this.writer.aezq(WelriTec.BookmarkStart.b("\uE3F9ㄻⴽ", key1), WelriTec.BookmarkStart.b("\uE3E0ㄮⴿ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3D4ㄨ\u2D30\u3413⁗\u2002⍙⡲", key1)], WelriTec.BookmarkStart.b("\uE3F0ㄸⴽ", key1));
      break;
  }
  // Two closing calls, one for each aezt call made above, and they run for every value of the
  // switch.
  this.writer.aezq();
  this.writer.aezq();
}

/// <summary>
/// Writes only when key 54 is present, and AllowContextualAlternates decides whether an attribute
/// call goes in between.
/// </summary>
private void WriteContextualAlternates(CharacterFormat A_0)
{
  int key1 = 6;
  if (!A_0.HasKey(54))
    return;
  this.writer.aezt(WelriTec.BookmarkStart.b("\uE3E1\u3486⭓ف", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3C0㄄⭛\u066e\u2c7b¨ܪࢦ\u2c6b⑨➜", key1)]);
  // When alternates are allowed, only the aezt call and the closing aezq() run, with nothing
  // between them. When they are not allowed, one four-argument aezq call is added.
  if (!A_0.AllowContextualAlternates)
    this.writer.aezq(WelriTec.BookmarkStart.b("\uE3E1\u3486⭓ف", key1), WelriTec.BookmarkStart.b("\uE3D8㄄⭍ؽၨޫࣴ\uf257", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3C0㄄⭛\u066e\u2c7b¨ܪࢦ\u2c6b⑨➜⍅㡌㩚劝瑨䕓㡈喡刟涒祎", key1)], WelriTec.BookmarkStart.b("\uE3C9㄄⭇ر", key1));
  // Runs whether or not the attribute call above ran, and matches the single aezt call.
  this.writer.aezq();
}

/// <summary>
/// Has no key gate: the aezt call, the texture aezq call and the closing aezq() run for every
/// format, while the two color calls depend on the color values and on keys 6 and 9.
/// </summary>
private void WriteColors(CharacterFormat A_0)
{
  int key1 = 9;
  this.writer.aezt(WelriTec.BookmarkStart.b("\uE3E7㄄⭇آ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3CF㄄⭜ؚၕވࢢࣱ\uf253\u138b⁈♛ᾏ", key1)]);
  // The texture value comes from GetTextureValue(TextureStyle) and is written every time, whatever
  // TextureStyle holds.
  this.writer.aezq(WelriTec.BookmarkStart.b("\uE3E7㄄⭇آ", key1), WelriTec.BookmarkStart.b("\uE3EBㄅ⭕؝ၓވࢢࣱ\uf253\u138b⁈♛ᾏ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3CF㄄⭜ؚၕވࢢࣱ\uf253\u138b⁈♛ᾏⲗᑖⲗ⽓⑖⍚⦞", key1)], this.GetTextureValue(A_0.TextureStyle));
  // A set foreground color comes first and writes its ColorToHex value. Otherwise, only if key 6
  // is present, a fixed literal is written in its place, and with neither no foreground call is
  // made. Only a value equal to Color.Empty counts as unset: Color.FromArgb(0, 0, 0, 0) compares
  // unequal to Empty, so it goes through ColorToHex.
  if (A_0.ForeColor != Color.Empty)
    this.writer.aezp(WelriTec.BookmarkStart.b("\uE3E7㄄⭇آ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3CF㄄⭜ؚၕވࢢࣱ\uf253\u138b⁈♛ᾏ", key1)], this.ColorToHex(A_0.ForeColor));
  else if (A_0.HasKey(6))
    this.writer.aezp(WelriTec.BookmarkStart.b("\uE3E7㄄⭇آ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3CF㄄⭜ؚၕވࢢࣱ\uf253\u138b⁈♛ᾏ", key1)], WelriTec.BookmarkStart.b("\uE3C9㄄⭇ر", key1));
  // Follows the same rule as the foreground, with key 9 as the fallback check. Both aezp calls use
  // the same name literal as the opening aezt call and differ only in the value.
  if (A_0.TextBackgroundColor != Color.Empty)
    this.writer.aezp(WelriTec.BookmarkStart.b("\uE3E7㄄⭇آ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3CF㄄⭜ؚၕވࢢࣱ\uf253\u138b⁈♛ᾏ", key1)], this.ColorToHex(A_0.TextBackgroundColor));
  else if (A_0.HasKey(9))
    this.writer.aezp(WelriTec.BookmarkStart.b("\uE3E7㄄⭇آ", key1), this.tagNames[WelriTec.BookmarkStart.b("\uE3CF㄄⭜ؚၕވࢢࣱ\uf253\u138b⁈♛ᾏ", key1)], WelriTec.BookmarkStart.b("\uE3C9㄄⭇ر", key1));
  // Single closing call that matches the one aezt call at the top of this method.
  this.writer.aezq();
}

private void WriteParagraph(ParagraphFormat A_0, Paragraph A_1)
{
  // Delegates entirely to WriteParagraphFormat, passing both arguments on with false as the third
  // argument.
  this.WriteParagraphFormat(A_0, A_1, false);
}
}
