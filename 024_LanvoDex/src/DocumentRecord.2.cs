/*
 * Maps a document to a fixed sequence of sub-records on a binary stream. ReadBody requires the
 * stream to pass the CreateDefault test, then always fills Header and PageTree and fills each
 * optional part only when its own test or flag passes. WriteBody emits the same parts in the same
 * order and skips null ones. It then seeks back and rewrites Header with the measured length, so
 * the stream must be seekable.
 */
using System;
using System.IO;
using LanvoDex.ColorSpace;

internal class DocumentRecord : RecordBase
{
	/// <summary>
	/// Header and PageTree are created here because both body methods use them without null checks;
	/// the other parts stay null until read or assigned.
	/// </summary>
	public DocumentRecord()
	{
        this.Header = new ProfileTag();
        this.PageTree = new PageTreeRecord();
    }

    public ProfileTag Header { get; set; }

    public CatalogRecord Catalog { get; set; }

    public PageTreeRecord PageTree { get; set; }

    public InfoRecord Info { get; set; }

    public OutlineRecord Outlines { get; set; }

    public NameTreeRecord Names { get; set; }

    public ViewerRecord Viewer { get; set; }

    public PageListRecord Pages { get; set; }

    public ResourceRecord Resources { get; set; }

    public AnnotationRecord Annotations { get; set; }

    public FormRecord Forms { get; set; }

    public NameTreeRecord Destinations { get; set; }

    public ViewerRecord Actions { get; set; }

    /// <summary>
    /// Each call builds a new Operand, so no caller sees changes made by another; ReadBody uses it
    /// as the stream test and WriteBody passes its sjf() result to abia.
    /// </summary>
    public static Operand CreateDefault()
    {
      Operand operand = new Operand();
      operand.sjh(15);
      operand.sjf((short) 0);
      operand.sjf(61444);
      return operand;
    }

    protected override void ReadBody(BinaryReader reader)
    {
      // A failed test aborts the read before any part is touched.
      if (!Operand.sje(DocumentRecord.CreateDefault(), reader))
        throw new Exception(PdfICCColor.b("+<)", 7));
      this.Header.__n5feceb66ffc86f38d952786c(reader);
      if (Operand.sje(CatalogRecord.odo(), reader))
      {
        this.Catalog = new CatalogRecord();
        this.Catalog.__n5feceb66ffc86f38d952786c(reader);
      }
      this.PageTree.__n5feceb66ffc86f38d952786c(reader);
      // Info depends on flags of the PageTree just read, so PageTree must be read first.
      if (this.PageTree.kwg() && !this.PageTree.kwd())
      {
        this.Info = new InfoRecord();
        this.Info.__n5feceb66ffc86f38d952786c(reader);
      }
      if (Operand.sje(OutlineRecord.aejx(), reader))
      {
        this.Outlines = new OutlineRecord();
        this.Outlines.__n5feceb66ffc86f38d952786c(reader);
      }
      if (Operand.sje(NameTreeRecord.acun(), reader))
      {
        this.Names = new NameTreeRecord();
        this.Names.__n5feceb66ffc86f38d952786c(reader);
      }
      if (Operand.sje(ViewerRecord.afrp(), reader))
      {
        this.Viewer = new ViewerRecord();
        this.Viewer.__n5feceb66ffc86f38d952786c(reader);
      }
      if (Operand.sje(PageListRecord.ndx(), reader))
      {
        this.Pages = new PageListRecord();
        this.Pages.__n5feceb66ffc86f38d952786c(reader);
      }
      if (Operand.sje(ResourceRecord.rdc(), reader))
      {
        this.Resources = new ResourceRecord();
        this.Resources.__n5feceb66ffc86f38d952786c(reader);
      }
      if (Operand.sje(AnnotationRecord.kws(), reader))
      {
        this.Annotations = new AnnotationRecord();
        this.Annotations.__n5feceb66ffc86f38d952786c(reader);
      }
      if (Operand.sje(FormRecord.jie(), reader))
      {
        this.Forms = new FormRecord();
        this.Forms.__n5feceb66ffc86f38d952786c(reader);
      }
      // This repeats the Names test, and the Actions test repeats Viewer's; the place in the
      // sequence, not the test, decides which property is filled.
      if (Operand.sje(NameTreeRecord.acun(), reader))
      {
        this.Destinations = new NameTreeRecord();
        this.Destinations.__n5feceb66ffc86f38d952786c(reader);
      }
      if (Operand.sje(ViewerRecord.afrp(), reader))
      {
        this.Actions = new ViewerRecord();
        this.Actions.__n5feceb66ffc86f38d952786c(reader);
      }
    }

    protected override void WriteBody(BinaryWriter writer)
    {
      this.abia(DocumentRecord.CreateDefault().sjf());
      // This marks where Header starts so it can be rewritten once the rest is written.
      long position = writer.BaseStream.Position;
      this.Header.__n353767b239099863e13ca954(writer);
      if (this.Catalog != null)
        this.Catalog.__n353767b239099863e13ca954(writer);
      this.PageTree.__n353767b239099863e13ca954(writer);
      if (this.Info != null)
        this.Info.__n353767b239099863e13ca954(writer);
      if (this.Outlines != null)
        this.Outlines.__n353767b239099863e13ca954(writer);
      if (this.Names != null)
        this.Names.__n353767b239099863e13ca954(writer);
      if (this.Viewer != null)
        this.Viewer.__n353767b239099863e13ca954(writer);
      if (this.Pages != null)
        this.Pages.__n353767b239099863e13ca954(writer);
      if (this.Resources != null)
        this.Resources.__n353767b239099863e13ca954(writer);
      if (this.Annotations != null)
        this.Annotations.__n353767b239099863e13ca954(writer);
      if (this.Forms != null)
        this.Forms.__n353767b239099863e13ca954(writer);
      if (this.Destinations != null)
        this.Destinations.__n353767b239099863e13ca954(writer);
      if (this.Actions != null)
        this.Actions.__n353767b239099863e13ca954(writer);
      long num = writer.BaseStream.Position;
      writer.BaseStream.Position = position;
      // The span from Header's start to the end, minus 8, is passed on: Header at 100 and end at
      // 1100 gives 992. Rewriting in place relies on Header taking the same number of bytes both
      // times; otherwise it would overwrite the next part.
      this.Header.ndi(num - position - 8L);
      this.Header.__n353767b239099863e13ca954(writer);
      // The writer is left after the whole body.
      writer.BaseStream.Position = num;
    }
}
