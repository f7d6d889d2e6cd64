/*
 * Writes one dictionary object built from a font reference's name and metric getters. When the
 * font has an auxiliary stream, it also writes two stream objects after the dictionary. The
 * constructor creates the auxiliary stream, WriteDictionary creates the content stream and writes
 * references to both, and WriteContent fills and writes them. WriteDictionary must therefore run
 * before contentStream is used.
 */
using LanvoDex.Actions;

internal partial class PdfPageContentWriter
  : ContentElement
{
  private FontReference fontReference;

  internal PdfPageContentWriter(DocumentContext context, FontReference font)
    : base(context)
  {
    fontReference = font;
    if (font.HasAuxiliaryStream())
      auxiliaryStream = new ContentStream2(context, true);
  }

  public override void WriteContent(PdfObjectWriter writer)
  {
    WriteDictionary(writer);
    if (!fontReference.HasAuxiliaryStream())
      return;
    // A font reference that is a BinaryOperand gets the writer's catalog before it writes its
    // data.
    BinaryOperand operand = (object) fontReference as BinaryOperand;
    if (operand != null)
      operand.Catalog = writer.Catalog;
    fontReference.WriteData(auxiliaryStream.GetStream());
    contentStream.WriteContent(writer);
    // The stream is rewound after WriteData filled it, so its content is written from the start.
    auxiliaryStream.GetStream().Position = 0L;
    auxiliaryStream.WriteContent(writer);
  }

  private void WriteDictionary(PdfObjectWriter writer)
  {
    int seed = 15;
    // The object is registered with the writer before any entries are written.
    writer.RegisterObject(this);
    writer.WriteEndLine();
    writer.WriteNameValue(PdfNamedAction.Decrypt("RMgL6lkHlig16EBb8g==", seed), PdfNamedAction.Decrypt("t37ZdBESZYrK6ekHR78k9J9W3Kqvyqox7cTH7w==", seed));
    writer.WriteNameValue(PdfNamedAction.Decrypt("RMgL6lkHlig16EBb8g==", seed), string.Format(PdfNamedAction.Decrypt("wHuAo9zsrBKFhFega4ZVba919+b7KZu7SonR6w==", seed), fontReference.GetName()));
    ushort count = fontReference.Source.GetHeader().Count;
    // Integer division is used, so count 200 gives 3, and 3 * 3 writes 9; any count below 65
    // writes 0.
    writer.WriteIntValue(PdfNamedAction.Decrypt("RMgL6lkHlig16EBb8g==", seed), count / 65 * (count / 65));
    writer.WriteIntValue(PdfNamedAction.Decrypt("RMgL6lkHlig16EBb8g==", seed), fontReference.GetFlags());
    writer.WriteIntValue(PdfNamedAction.Decrypt("RMgL6lkHlig16EBb8g==", seed), fontReference.GetItalicAngle());
    writer.WriteIntValue(PdfNamedAction.Decrypt("RMgL6lkHlig16EBb8g==", seed), fontReference.GetAscent());
    writer.WriteIntValue(PdfNamedAction.Decrypt("RMgL6lkHlig16EBb8g==", seed), fontReference.GetDescent());
    writer.WriteIntValue(PdfNamedAction.Decrypt("RMgL6lkHlig16EBb8g==", seed), fontReference.GetCapHeight());
    writer.WriteIntValue(PdfNamedAction.Decrypt("RMgL6lkHlig16EBb8g==", seed), fontReference.GetStemV());
    writer.WriteIntValue(PdfNamedAction.Decrypt("RMgL6lkHlig16EBb8g==", seed), (int) count);
    if (fontReference.HasAuxiliaryStream())
    {
      // A new content stream is created on each call, given flag value 128, and referenced
      // together with the auxiliary stream.
      contentStream = new ContentStream2(Context);
      contentStream.SetFlags((byte) 128);
      writer.WriteNameValue(PdfNamedAction.Decrypt("RMgL6lkHlig16EBb8g==", seed), contentStream.GetReference());
      writer.WriteNameValue(PdfNamedAction.Decrypt("RMgL6lkHlig16EBb8g==", seed), auxiliaryStream.GetReference());
    }
    writer.WriteLineEnd();
    writer.WriteEndMarker();
  }
}
