/*
 * Builds a font from the first element of a field descriptor by reading that element's data
 * through a serializer, and wraps read failures in ParseException.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class DocumentReader : IComparer2
{
  private TrueTypeFont font;
  private ChildElement2 element;

  public DocumentReader()
  {
  }

  public FontProgram3 Read(FieldDescriptor descriptor)
  {
    try
    {
      this.element = descriptor.Elements()[0];
      this.font = new TrueTypeFont(descriptor);
      this.ParseFont();
    }
    catch (EndOfStreamException ex)
    {
      // Under Tolerant strictness a stream that ends early is not an error, and the font built so
      // far is returned.
      if (FontEncodingRegistry.lrx().lrz() != FontEncodingRegistry.ParsingStrictness.Tolerant)
        throw new ParseException(PdfNamedAction.b("让駽珿獁絃緅裇蜉躋覑葓諕", 13), ex);
    }
    catch (PassThroughException)
    {
      // Placed before the general catch so these exceptions leave without being wrapped.
      throw;
    }
    catch (Exception ex)
    {
      throw new ParseException(PdfNamedAction.b("让駽珿獁絃緅裇蜉躋覑葓諕", 13), ex);
    }
    return this.font;
  }

  public FontProgram3 Read(FieldDescriptor descriptor, BinaryStream stream)
  {
    return null;
  }

  private void ParseFont()
  {
    using (OffsetStreamReader reader = new OffsetStreamReader(this.element.aetw(), this.element.aetw().wlc()))
    {
      DocumentSerializer serializer = new DocumentSerializer(reader, this.font);
      this.font = serializer.Serialize();
    }
  }
}
