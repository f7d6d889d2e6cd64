/*
 * Reads and writes a container record made of a required preamble and layout plus up to eleven
 * optional blocks. Read first checks the stream against CreateHeader's template, and for most
 * optional blocks it probes that block's header template before allocating and reading it. Write
 * emits every non-null block in the same order. It then seeks back and rewrites the preamble with
 * a size computed from the bytes written, so writing needs a seekable stream. A null field means
 * the block is absent.
 */
using System;
using System.IO;
internal partial class RecordContainer : FlagRecordBase
{
    /// <summary>
    /// Each setter replaces the field directly. Setting an optional block to null removes it from
    /// Write's output, and a non-null value adds it.
    /// </summary>
    public RecordHeader Preamble()
    {
        return preamble;
    }
    public void SetPreamble(RecordHeader value)
    {
        preamble = value;
    }
    public AttributeTable Attributes()
    {
        return attributes;
    }
    public void SetAttributes(AttributeTable value)
    {
        attributes = value;
    }
    public LayoutBlock Layout()
    {
        return layout;
    }
    public void SetLayout(LayoutBlock value)
    {
        layout = value;
    }
    public MetadataBlock Metadata()
    {
        return metadata;
    }
    public void SetMetadata(MetadataBlock value)
    {
        metadata = value;
    }
    public DimensionBlock Dimensions()
    {
        return dimensions;
    }
    public void SetDimensions(DimensionBlock value)
    {
        dimensions = value;
    }
    public StyleBlock Style()
    {
        return style;
    }
    public void SetStyle(StyleBlock value)
    {
        style = value;
    }
    public CoordinateBlock Coordinates()
    {
        return coordinates;
    }
    public void SetCoordinates(CoordinateBlock value)
    {
        coordinates = value;
    }
    public CaptionBlock Caption()
    {
        return caption;
    }
    public void SetCaption(CaptionBlock value)
    {
        caption = value;
    }
    public FooterBlock Footer()
    {
        return footer;
    }
    public void SetFooter(FooterBlock value)
    {
        footer = value;
    }
    public DataBlockRecord Title()
    {
        return title;
    }
    public void SetTitle(DataBlockRecord value)
    {
        title = value;
    }
    public CrossRefEntry Trailer()
    {
        return trailer;
    }
    public void SetTrailer(CrossRefEntry value)
    {
        trailer = value;
    }
    public StyleBlock Highlight()
    {
        return highlight;
    }
    public void SetHighlight(StyleBlock value)
    {
        highlight = value;
    }
    public CoordinateBlock Anchor()
    {
        return anchor;
    }
    public void SetAnchor(CoordinateBlock value)
    {
        anchor = value;
    }
    /// <summary>
    /// This builds the template passed to TableHeader.nap in Read and used as the source of the
    /// preamble in Write. Each call returns a new instance, so no caller can alter a shared
    /// template.
    /// </summary>
    public static TableHeader CreateHeader()
    {
        TableHeader instance = new TableHeader();
        instance.nas(15);
        instance.naq((short)0);
        instance.naq(61444);
        return instance;
    }
    protected override void Read(BinaryReader reader)
    {
        // If the stream does not pass this check, reading stops with an exception before any field
        // is touched.
        if (!TableHeader.nap(CreateHeader(), reader))
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b(String.Empty, 17));
        }
        // The preamble is always read, into the instance the constructor created.
        Preamble().__n5feceb66ffc86f38d952786c(reader);
        // Every optional block follows this pattern: test against its template, and only on
        // success allocate a new block and read it. If the test fails, the field keeps its current
        // value, which is null on a new instance.
        if (TableHeader.nap(AttributeTable.tei(), reader))
        {
            SetAttributes(new AttributeTable());
            Attributes().__n5feceb66ffc86f38d952786c(reader);
        }
        Layout().__n5feceb66ffc86f38d952786c(reader);
        // Metadata has no header test. Whether it is read depends on Layout's waa being true and
        // vzx being false, so Layout must be read before this check.
        if (Layout().waa() && !Layout().vzx())
        {
            SetMetadata(new MetadataBlock());
            Metadata().__n5feceb66ffc86f38d952786c(reader);
        }
        if (TableHeader.nap(DimensionBlock.wan(), reader))
        {
            SetDimensions(new DimensionBlock());
            Dimensions().__n5feceb66ffc86f38d952786c(reader);
        }
        if (TableHeader.nap(StyleBlock.kgy(), reader))
        {
            SetStyle(new StyleBlock());
            Style().__n5feceb66ffc86f38d952786c(reader);
        }
        if (TableHeader.nap(CoordinateBlock.fay(), reader))
        {
            SetCoordinates(new CoordinateBlock());
            Coordinates().__n5feceb66ffc86f38d952786c(reader);
        }
        if (TableHeader.nap(CaptionBlock.nbl(), reader))
        {
            SetCaption(new CaptionBlock());
            Caption().__n5feceb66ffc86f38d952786c(reader);
        }
        if (TableHeader.nap(FooterBlock.tet(), reader))
        {
            SetFooter(new FooterBlock());
            Footer().__n5feceb66ffc86f38d952786c(reader);
        }
        if (TableHeader.nap(DataBlockRecord.CreateHeader(), reader))
        {
            SetTitle(new DataBlockRecord());
            Title().__n5feceb66ffc86f38d952786c(reader);
        }
        if (TableHeader.nap(CrossRefEntry.CreateHeader(), reader))
        {
            SetTrailer(new CrossRefEntry());
            Trailer().__n5feceb66ffc86f38d952786c(reader);
        }
        // The StyleBlock and CoordinateBlock templates are tested a second time here. The first
        // match fills Style or Coordinates, and a later match fills Highlight or Anchor.
        if (TableHeader.nap(StyleBlock.kgy(), reader))
        {
            SetHighlight(new StyleBlock());
            Highlight().__n5feceb66ffc86f38d952786c(reader);
        }
        if (TableHeader.nap(CoordinateBlock.fay(), reader))
        {
            SetAnchor(new CoordinateBlock());
            Anchor().__n5feceb66ffc86f38d952786c(reader);
        }
    }
    protected override void Write(BinaryWriter writer)
    {
        // Preamble is replaced from a fresh template, so a preamble read earlier is not what gets
        // written.
        SetPreamble(CreateHeader().naq());
        // The start position is remembered so the preamble can be rewritten once the body's size
        // is known.
        long start = writer.BaseStream.Position;
        Preamble().__n353767b239099863e13ca954(writer);
        if (Attributes() != null)
        {
            Attributes().__n353767b239099863e13ca954(writer);
        }
        // Layout is written without a null check, so it must not have been set to null.
        Layout().__n353767b239099863e13ca954(writer);
        if (Metadata() != null)
        {
            Metadata().__n353767b239099863e13ca954(writer);
        }
        if (Dimensions() != null)
        {
            Dimensions().__n353767b239099863e13ca954(writer);
        }
        if (Style() != null)
        {
            Style().__n353767b239099863e13ca954(writer);
        }
        if (Coordinates() != null)
        {
            Coordinates().__n353767b239099863e13ca954(writer);
        }
        if (Caption() != null)
        {
            Caption().__n353767b239099863e13ca954(writer);
        }
        if (Footer() != null)
        {
            Footer().__n353767b239099863e13ca954(writer);
        }
        if (Title() != null)
        {
            Title().__n353767b239099863e13ca954(writer);
        }
        if (Trailer() != null)
        {
            Trailer().__n353767b239099863e13ca954(writer);
        }
        if (Highlight() != null)
        {
            Highlight().__n353767b239099863e13ca954(writer);
        }
        if (Anchor() != null)
        {
            Anchor().__n353767b239099863e13ca954(writer);
        }
        // The value handed to orx is the byte count written since start minus 8. For example, a
        // start of 100 and an end of 160 give 52. The second preamble write must take the same
        // number of bytes as the first, or it would overwrite the start of the body.
        long position = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        Preamble().orx(position - start - 8L);
        Preamble().__n353767b239099863e13ca954(writer);
        // The position is restored to the end so later writes append after this record instead of
        // overwriting it.
        writer.BaseStream.Position = position;
    }
    /// <summary>
    /// Only the preamble and layout are created, because those are the two parts Read and Write use
    /// without checking. All the other blocks stay null until Read or a setter supplies them.
    /// </summary>
    public RecordContainer()
    {
        preamble = new RecordHeader();
        layout = new LayoutBlock();
    }
}
