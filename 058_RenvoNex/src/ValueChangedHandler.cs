/// <summary>
/// The HTML tag callback of the converters (ReaderBuilder.ChangeHandler, ParserOptions.StreamSource, StreamChannel, HtmlWriter):
/// HtmlWriter calls it with the tag context it has just filled (SegmentWriter) and the HTML output writer, then clears the context.
/// </summary>
internal delegate void ValueChangedHandler(SegmentWriter context, DecoderContext writer);
