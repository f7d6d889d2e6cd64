/*
 * Reads and writes a document structure as a fixed sequence of parts: a header, an optional
 * catalog, a trailer, an optional resource map, and nine further optional parts, each guarded by a
 * buffer from a static method on its type and checked with DataBuffer.ufn. ReadEntries and
 * WriteEntries walk the parts in the same order, and each optional part is written only when its
 * field is non-null, so the fields left by a read decide what a later write emits, apart from the
 * header. Header and Trailer are created by the constructor and are used without null checks.
 * Every other part stays null until it is assigned or read. WriteEntries writes the header twice,
 * the second time after storing a length measured over everything it wrote.
 */
using System.Runtime.CompilerServices;

internal partial class DocumentStructure : SerializableBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public HeaderInfo Header()
    {
        return header;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Header(HeaderInfo value)
    {
        header = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CatalogEntry Catalog()
    {
        return catalog;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Catalog(CatalogEntry value)
    {
        catalog = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TrailerInfo Trailer()
    {
        return trailer;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Trailer(TrailerInfo value)
    {
        trailer = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ResourceMap Resources()
    {
        return resources;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Resources(ResourceMap value)
    {
        resources = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public AnnotationList Annotations()
    {
        return annotations;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Annotations(AnnotationList value)
    {
        annotations = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public GeometryInfo Geometry()
    {
        return geometry;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Geometry(GeometryInfo value)
    {
        geometry = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TransformInfo Transform()
    {
        return transform;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Transform(TransformInfo value)
    {
        transform = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public MetadataInfo Metadata()
    {
        return metadata;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Metadata(MetadataInfo value)
    {
        metadata = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public OptionSet Options()
    {
        return options;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Options(OptionSet value)
    {
        options = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ViewportInfo Viewport()
    {
        return viewport;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Viewport(ViewportInfo value)
    {
        viewport = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ActionList Actions()
    {
        return actions;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Actions(ActionList value)
    {
        actions = value;
    }

    /// <summary>
    /// Layout has the same type as Geometry and is read under the same GeometryInfo.puv() check, so
    /// only its place after Actions in ReadEntries tells the two apart.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public GeometryInfo Layout()
    {
        return layout;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Layout(GeometryInfo value)
    {
        layout = value;
    }

    /// <summary>
    /// Overlay shares its type and its TransformInfo.zjn() check with Transform, and is told apart
    /// only by being read last.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public TransformInfo Overlay()
    {
        return overlay;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Overlay(TransformInfo value)
    {
        overlay = value;
    }

    /// <summary>
    /// Builds a new DataBuffer with three calls each time it is called, so callers never share an
    /// instance. ReadEntries passes it to DataBuffer.ufn as the required opening check, and
    /// WriteEntries takes the header from it through ufo().
    /// </summary>
    public static DataBuffer CreateDefault()
    {
        DataBuffer buffer = new DataBuffer();
        buffer.ufq(15);
        buffer.ufo((short)0);
        buffer.ufo(61444);
        return buffer;
    }

    protected override void ReadEntries(System.IO.BinaryReader reader)
    {
        // The opening check is mandatory: if ufn returns false, the read stops with an exception
        // before Header is touched.
        DataBuffer buffer = CreateDefault();
        if (!DataBuffer.ufn(buffer, reader))
        {
            throw new System.Exception();
        }
        // Header and Trailer are read into the instances the constructor created, not into new
        // ones.
        Header().__n5feceb66ffc86f38d952786c(reader);
        DataBuffer marker = CatalogEntry.xsg();
        // When ufn returns false, Catalog keeps its previous value, so reading into an instance
        // that already holds a catalog leaves the old one in place. The same holds for every
        // optional part below.
        if (DataBuffer.ufn(marker, reader))
        {
            Catalog(new CatalogEntry());
            Catalog().__n5feceb66ffc86f38d952786c(reader);
        }
        Trailer().__n5feceb66ffc86f38d952786c(reader);
        // Resources has no check of its own. It is read only when the trailer just read reports
        // xtd() true and xta() false, so Trailer must be read first.
        if (Trailer().xtd() && !Trailer().xta())
        {
            Resources(new ResourceMap());
            Resources().__n5feceb66ffc86f38d952786c(reader);
        }
        marker = AnnotationList.xtq();
        if (DataBuffer.ufn(marker, reader))
        {
            Annotations(new AnnotationList());
            Annotations().__n5feceb66ffc86f38d952786c(reader);
        }
        marker = GeometryInfo.puv();
        if (DataBuffer.ufn(marker, reader))
        {
            Geometry(new GeometryInfo());
            Geometry().__n5feceb66ffc86f38d952786c(reader);
        }
        marker = TransformInfo.zjn();
        if (DataBuffer.ufn(marker, reader))
        {
            Transform(new TransformInfo());
            Transform().__n5feceb66ffc86f38d952786c(reader);
        }
        marker = MetadataInfo.mru();
        if (DataBuffer.ufn(marker, reader))
        {
            Metadata(new MetadataInfo());
            Metadata().__n5feceb66ffc86f38d952786c(reader);
        }
        marker = OptionSet.mrl();
        if (DataBuffer.ufn(marker, reader))
        {
            Options(new OptionSet());
            Options().__n5feceb66ffc86f38d952786c(reader);
        }
        marker = ViewportInfo.jhg();
        if (DataBuffer.ufn(marker, reader))
        {
            Viewport(new ViewportInfo());
            Viewport().__n5feceb66ffc86f38d952786c(reader);
        }
        marker = ActionList.abcg();
        if (DataBuffer.ufn(marker, reader))
        {
            Actions(new ActionList());
            Actions().__n5feceb66ffc86f38d952786c(reader);
        }
        // This repeats the check used for Geometry. If ufn accepts twice in a row, the first block
        // fills Geometry and the second fills Layout; if it accepts only once, Layout keeps its
        // previous value.
        marker = GeometryInfo.puv();
        if (DataBuffer.ufn(marker, reader))
        {
            Layout(new GeometryInfo());
            Layout().__n5feceb66ffc86f38d952786c(reader);
        }
        marker = TransformInfo.zjn();
        if (DataBuffer.ufn(marker, reader))
        {
            Overlay(new TransformInfo());
            Overlay().__n5feceb66ffc86f38d952786c(reader);
        }
    }

    protected override void WriteEntries(System.IO.BinaryWriter writer)
    {
        DataBuffer buffer = CreateDefault();
        // Any header held, including one read by ReadEntries, is replaced by the one from a fresh
        // default buffer before writing.
        this.Header(buffer.ufo());
        // The start offset is kept so the header can be rewritten in place once the total length
        // is known.
        long baseStreamPosition = writer.BaseStream.Position;
        Header().__n0e6523810856a138a75dec70(writer);
        if (Catalog() != null)
        {
            Catalog().__n0e6523810856a138a75dec70(writer);
        }
        // Trailer is written unconditionally. The parts after it are each written only when
        // non-null, in the same order ReadEntries reads them.
        Trailer().__n0e6523810856a138a75dec70(writer);
        if (Resources() != null)
        {
            Resources().__n0e6523810856a138a75dec70(writer);
        }
        if (Annotations() != null)
        {
            Annotations().__n0e6523810856a138a75dec70(writer);
        }
        if (Geometry() != null)
        {
            Geometry().__n0e6523810856a138a75dec70(writer);
        }
        if (Transform() != null)
        {
            Transform().__n0e6523810856a138a75dec70(writer);
        }
        if (Metadata() != null)
        {
            Metadata().__n0e6523810856a138a75dec70(writer);
        }
        if (Options() != null)
        {
            Options().__n0e6523810856a138a75dec70(writer);
        }
        if (Viewport() != null)
        {
            Viewport().__n0e6523810856a138a75dec70(writer);
        }
        if (Actions() != null)
        {
            Actions().__n0e6523810856a138a75dec70(writer);
        }
        if (Layout() != null)
        {
            Layout().__n0e6523810856a138a75dec70(writer);
        }
        if (Overlay() != null)
        {
            Overlay().__n0e6523810856a138a75dec70(writer);
        }
        // The length covers the header and every part written after it. For example, 200 bytes
        // written gives a length of 200, and ggb then receives 192.
        long length = writer.BaseStream.Position - baseStreamPosition;
        long position = writer.BaseStream.Position;
        // Seeking back needs a seekable stream. The second header write overwrites the first, so
        // it must take exactly as many bytes for the parts after it to stay intact.
        writer.BaseStream.Position = baseStreamPosition;
        Header().ggb(length - 8L);
        Header().__n0e6523810856a138a75dec70(writer);
        // Restoring the end position makes later writes continue after the last part rather than
        // after the header.
        writer.BaseStream.Position = position;
    }

    public DocumentStructure()
    {
        // Only header and trailer are created here, matching the two parts that ReadEntries and
        // WriteEntries use without null checks.
        header = new HeaderInfo();
        trailer = new TrailerInfo();
    }
}
