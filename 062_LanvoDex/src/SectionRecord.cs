/*
 * Reads and writes a section record as a header, a body and a footer, in the same fixed order in
 * both directions.
 */
using System.IO;

internal class SectionRecord : RecordBase
{
    private HeaderBlock header = new HeaderBlock();
    private BodyBlock body = new BodyBlock();
    private FooterBlock footer = new FooterBlock();

    internal HeaderBlock Header
    {
      get
      {
        return this.header;
      }
      set
      {
        this.header = value;
      }
    }

    internal BodyBlock Body
    {
      get
      {
        return this.body;
      }
      set
      {
        this.body = value;
      }
    }

    internal FooterBlock Footer
    {
      get
      {
        return this.footer;
      }
      set
      {
        this.footer = value;
      }
    }

    /// <summary>
    /// The header must be read first, because the footer's format is copied from the header and its
    /// version is set from the header's version, narrowed to short, before the footer is read.
    /// </summary>
    protected override void Read(BinaryReader reader)
    {
      this.header.Deserialize(reader);
      this.Body.Deserialize(reader);
      this.Footer.Format = this.header.Info.Format;
      VersionedFormat format = this.Footer.Format as VersionedFormat;
      format.Version = (short) this.header.Info.Version;
      this.Footer.Deserialize(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
      this.header.Serialize(writer);
      this.Body.Serialize(writer);
      this.Footer.Serialize(writer);
    }
}
