/*
 * Turns a recognized image block into a floating picture in a Word document that is being built.
 * ProcessRecognizedBlock first appends a marker run through the builder. AddPictureShape then
 * records the block's anchor rectangle, stores the image bytes as a blip entry, and appends a
 * picture shape record that points at that blip by its 1-based position. Containers on the
 * document are created lazily on first use and reused afterward, so successive calls add to shared
 * lists. The shapeId field is the only state kept between calls and supplies the ids of the shapes
 * written.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

/// <summary>
/// Writes recognized image blocks into a Word document as floating picture shapes.
/// </summary> 
internal class WordImageWriter
{
    /// <summary>
    /// Shape id counter. Each block advances it by 4 in total, so from the start value 2 the first
    /// block uses 3, the second 7 and the third 11.
    /// </summary>
    private int shapeId = 2;

    /// <summary>
    /// Adds a black run whose text comes from DecodeString and whose ᜁ flag is set, placed in the
    /// flow just before the picture is attached to the document.
    /// </summary>
    private void AppendMarkerRun(DocumentBuilder builder)
    {
        sprợ run = new sprợ();
        run.ᜀ(PdfNamedAction.DecodeString("", 13));
        run.ᜀ(Color.Black);
        run.ᜁ(true);
        builder.ᜀ(run);
    }

    public void ProcessRecognizedBlock(IReportable block, RecognitionMode mode, DocumentBuilder builder)
    {
        // Bumped before the shape is written so that AddPictureShape sees the new id; the later +=
        // 3 leaves a gap before the next block's id.
        shapeId++;
        AppendMarkerRun(builder);
        AddPictureShape(block, builder.ᜀ());
        shapeId += 3;
    }

    /// <summary>
    /// Records the image bytes as a blip and returns its 1-based position. The result is 1 when the
    /// chain is new, otherwise one past the number of records already linked; for example, two
    /// existing records give 3.
    /// </summary>
    private static int AddBlipEntry(byte[] data, ImageContext context)
    {
        // Bytes that match neither signature stay MsoblipError but are still stored.
        Msobliptype blipType = Msobliptype.MsoblipError;
        if (data.Length > 2)
        {
            // A leading 255, 216 selects JPEG and the eight-byte sequence below selects PNG; both
            // checks require the array to be longer than the bytes they read.
            if (data[0] == 255 && data[1] == 216)
            {
                blipType = Msobliptype.MsoblipJpeg;
            }
            else if (data.Length > 8
                && data[0] == 137
                && data[1] == 80
                && data[2] == 78
                && data[3] == 71
                && data[4] == 13
                && data[5] == 10
                && data[6] == 26
                && data[7] == 10)
            {
                blipType = Msobliptype.MsoblipPng;
            }
        }

        NameRecord entry = new NameRecord();
        entry.ᜀ(blipType);
        entry.ᜁ(blipType);
        entry.ᜁ(1L);
        // This is the same RecordReader2 overload used on the tail record at 114, so the new
        // record starts with a null reader there.
        entry.ᜀ((RecordReader2)null);
        entry.ᜀ(data);
        entry.ᜁ(new byte[16]);
        entry.ᜂ((long)data.Length);
        entry.ᜀ(255);
        // Every entry is also added to context.ᜂ, whether or not the chain already existed.
        context.ᜂ.Add(entry);

        // For the first blip the container is created and its reader is put in the list; later
        // blips are chained from that first reader instead of being added to this list.
        if (context.sgj.Header().ᜅ() == null)
        {
            context.sgj.Header().ᜀ(new ShapeSetting());
            RecordReader2 firstReader = new RecordReader2();
            firstReader.ᜀ((sprḭ)entry);
            context.sgj.Header().ᜅ().ᜃ().Add(firstReader);
            return 1;
        }

        RecordReader2 reader = (RecordReader2)context.sgj.Header().ᜅ().ᜃ()[0];
        // Starts at 2 because the first record already holds position 1; each hop in the loop adds
        // one.
        int index = 2;
        NameRecord current = (NameRecord)(object)reader.ᜀ();
        while (current.ᜋ() != null)
        {
            reader = current.ᜋ();
            index++;
            current = (NameRecord)(object)reader.ᜀ();
        }

        RecordReader2 nextReader = new RecordReader2();
        nextReader.ᜀ((sprḭ)entry);
        current.ᜀ(nextReader);
        return index;
    }

    /// <summary>
    /// Appends one anchor header per picture and keeps the sgi value list in step. On the first
    /// call ᜂ() = 10 gives [9, 10]; a later call with 20 rewrites the last value and appends,
    /// giving [9, 19, 20].
    /// </summary>
    private void AddShapeAnchor(IReportable block, int id, WordDocument document)
    {
        if (document.ᜉ().sgi == null)
        {
            document.ᜉ().sgi = new ArrayRecord();
            document.ᜉ().sgi.ᜀ().Add(document.ᜆ().ᜂ() - 1L);
        }
        else
        {
            document.ᜉ().sgi.ᜀ()[document.ᜉ().sgi.ᜀ().Count - 1] = document.ᜆ().ᜂ() - 1L;
        }

        document.ᜉ().sgi.ᜀ().Add(document.ᜆ().ᜂ());
        FieldHeader header = new FieldHeader();
        header.ᜀ((short)0);
        header.ᜂ((short)0);
        header.ᜀ(true);
        header.ᜁ((short)3);
        if (header.ᜆ() == 3)
        {
            header.ᜁ(false);
        }

        header.ᜃ((short)0);
        // Ties the anchor to the same id that the picture record gets at 287.
        header.ᜀ(id);
        ShapeAnchor bottom = header.ᜃ();
        // Edges are converted separately and then summed, so Y = 100 and Height = 50 store ᜋ(100)
        // + ᜋ(50).
        bottom.ᜀ(UnitConverter.ᜋ((double)block.ᜃ().Y) + UnitConverter.ᜋ((double)block.ᜂ().Height));
        ShapeAnchor left = header.ᜃ();
        left.ᜂ(UnitConverter.ᜋ((double)block.ᜃ().X));
        ShapeAnchor right = header.ᜃ();
        right.ᜃ(UnitConverter.ᜋ((double)block.ᜃ().X) + UnitConverter.ᜋ((double)block.ᜂ().Width));
        ShapeAnchor top = header.ᜃ();
        top.ᜁ(UnitConverter.ᜋ((double)block.ᜃ().Y));
        document.ᜉ().sgi.ᜁ().Add(header);
    }

    private void AddPictureShape(IReportable block, WordDocument document)
    {
        AddShapeAnchor(block, shapeId, document);
        // Must exist before AddBlipEntry runs, because that method reads sgj.Header() without a
        // null check.
        if (document.ᜉ().sgj == null)
        {
            document.ᜉ().sgj = new ObjectFinder();
        }

        int blipIndex = AddBlipEntry(block.ᜀ(), document.ᜉ());
        // Setup of the counters and the four-entry list runs only for the document's first
        // picture; later pictures take the else branch.
        if (document.ᜉ().sgj.Header().ᜁ() == null)
        {
            document.ᜉ().sgj.Header().ᜀ(new sprẛ());
            FreeListRecord freeList = document.ᜉ().sgj.Header().ᜁ().FreeList();
            freeList.ᜁ(freeList.ᜁ() + 1L);
            // ᜃ reads ᜂ before ᜂ is overwritten in the next statement, and ᜂ reads ᜀ before ᜀ is
            // set to 2050. When those getters read 0, the results are 2 and 3.
            document.ᜉ().sgj.Header().ᜁ().FreeList()
                .ᜃ((document.ᜉ().sgj.Header().ᜁ().FreeList()
                        .ᜂ() == 0L)
                    ? 2L
                    : (document.ᜉ().sgj.Header().ᜁ().FreeList()
                        .ᜂ() + 1L));
            document.ᜉ().sgj.Header().ᜁ().FreeList()
                .ᜂ((document.ᜉ().sgj.Header().ᜁ().FreeList()
                        .ᜀ() == 0L)
                    ? 3L
                    : (document.ᜉ().sgj.Header().ᜁ().FreeList()
                        .ᜀ() + 1L));
            document.ᜉ().sgj.Header().ᜁ().FreeList()
                .ᜀ(2050L);
            document.ᜉ().sgj.Header().ᜁ().ObjectIndex()
                .ᜁ(1L);
            document.ᜉ().sgj.Header().ᜁ().ObjectIndex()
                .ᜀ(4L);
            document.ᜉ().sgj.Header()
                .ᜀ(new PageCatalog());
            document.ᜉ().sgj.Header().ᜆ().Entries()
                .Add(new sprὲ((short)255, (short)255, (short)0, false));
            document.ᜉ().sgj.Header().ᜆ().Entries()
                .Add(new sprὲ((short)0, (short)0, (short)255, false));
            document.ᜉ().sgj.Header().ᜆ().Entries()
                .Add(new sprὲ((short)128, (short)128, (short)128, false));
            document.ᜉ().sgj.Header().ᜆ().Entries()
                .Add(new sprὲ((short)247, (short)0, (short)0, false));
        }
        else
        {
            // For later pictures ᜂ follows the blip position; for example, blipIndex 2 gives 3.
            document.ᜉ().sgj.Header().ᜁ().FreeList()
                .ᜀ(1026L);
            document.ᜉ().sgj.Header().ᜁ().FreeList()
                .ᜂ((long)(blipIndex + 1));
        }

        if (document.ᜉ().sgj.Trailer().ᜁ() == null)
        {
            document.ᜉ().sgj.Trailer()
                .ᜀ(new IndirectObject());
        }

        if (document.ᜉ().sgj.Trailer().ᜁ().ᜁ == null)
        {
            document.ᜉ().sgj.Trailer().ᜁ().ᜁ = new ObjectRecord2();
        }

        ObjectRecord2 objectRecord = document.ᜉ().sgj.Trailer().ᜁ().ᜁ;
        // Incremented once per picture, so it counts the pictures added to this document.
        objectRecord.Offset(objectRecord.Offset() + 1L);
        document.ᜉ().sgj.Trailer().ᜁ().ᜁ.Length(1025L);
        document.ᜉ().sgj.Trailer().ᜁ().ᜁ.Flags((short)1);
        document.ᜉ().sgj.Trailer().ᜁ().ᜁ.Header().ᜀ((short)1);

        // A shared record with a fixed property list, built once per document.
        if (document.ᜉ().sgj.Trailer().ᜁ().ᜄ == null)
        {
            document.ᜉ().sgj.Trailer().ᜁ().ᜄ = new EmptyRecord();
            document.ᜉ().sgj.Trailer().ᜁ().ᜄ.ᜈ().ᜋ(true);
            document.ᜉ().sgj.Trailer().ᜁ().ᜄ.ᜈ().ᜊ(true);
            document.ᜉ().sgj.Trailer().ᜁ().ᜄ.ᜈ().ᜁ(true);
            document.ᜉ().sgj.Trailer().ᜁ().ᜄ.ᜀ(new FillStyle2());
            document.ᜉ().sgj.Trailer().ᜁ().ᜄ.ᜌ().qbt = FillStyle2.ᜀ().ᜁ();
            document.ᜉ().sgj.Trailer().ᜁ().ᜄ.ᜀ(new ColorScheme2());
            document.ᜉ().sgj.Trailer().ᜁ().ᜄ.ᜅ().quz = ColorScheme2.ᜀ().ᜁ();
            document.ᜉ().sgj.Trailer().ᜁ().ᜄ.ᜀ(new LineStyle2());
            document.ᜉ().sgj.Trailer().ᜁ().ᜄ.ᜋ().ᜀ(new PropertyTable2());
            document.ᜉ().sgj.Trailer().ᜁ().ᜄ.ᜋ().ᜂ().ᜀ().Add(new ShapeProperty(1048576L, 447, false, false));
            document.ᜉ().sgj.Trailer().ᜁ().ᜄ.ᜋ().ᜂ().ᜀ().Add(new ShapeProperty(0L, 459, false, false));
            document.ᜉ().sgj.Trailer().ᜁ().ᜄ.ᜋ().ᜂ().ᜀ().Add(new ShapeProperty(524288L, 511, false, false));
            document.ᜉ().sgj.Trailer().ᜁ().ᜄ.ᜋ().ᜂ().ᜀ().Add(new ShapeProperty(9L, 772, false, false));
            document.ᜉ().sgj.Trailer().ᜁ().ᜄ.ᜋ().ᜂ().ᜀ().Add(new ShapeProperty(65537L, 831, false, false));
        }

        if (document.ᜉ().sgj.Trailer().ᜁ().ᜃ == null)
        {
            document.ᜉ().sgj.Trailer().ᜁ().ᜃ = new ItemCollection2();
        }

        sprỡ sprỡ;
        EmptyRecord sprℴ;
        // When the item list is empty, a leading record numbered shapeId - 1 goes in before the
        // first picture; for example, it is 2 when the picture is 3.
        if (document.ᜉ().sgj.Trailer().ᜁ().ᜃ.ᜃ().Count == 0)
        {
            sprỡ = new sprỡ();
            sprℴ = new EmptyRecord();
            sprℴ.ᜀ(new TextBoxOptions());
            sprℴ.ᜈ().ᜇ();
            sprℴ.ᜈ().ᜂ(true);
            sprℴ.ᜈ().ᜇ(true);
            sprℴ.ᜈ().ᜀ((long)(shapeId - 1));
            sprỡ.ᜀ((sprḭ)sprℴ);
            document.ᜉ().sgj.Trailer()
                .ᜁ()
                .ᜃ
                .ᜃ()
                .Add(sprỡ);
        }

        // A new picture record is appended on every call.
        sprỡ = new sprỡ();
        sprℴ = new EmptyRecord();
        sprℴ.ᜀ(new FillStyle2());
        sprℴ.ᜌ().qbt = FillStyle2.ᜀ().ᜁ();
        sprℴ.ᜀ(new ColorScheme2());
        sprℴ.ᜅ().quz = ColorScheme2.ᜀ().ᜁ();
        sprℴ.ᜁ(new ShadowData());
        sprℴ.ᜆ().ᜁ().ᜀ(0L);
        sprℴ.ᜆ().ᜁ().ᜀ((ushort)61730);
        sprℴ.ᜆ().ᜁ().ᜀ((short)7);
        sprℴ.ᜆ().ᜁ().ᜁ((short)3);
        sprℴ.ᜆ().ᜀ(new PropertyTable2());
        sprℴ.ᜆ().ᜂ().ᜀ().Add(new ShapeProperty(6291456L, 447, false, false));
        sprℴ.ᜆ().ᜂ().ᜀ().Add(new ShapeProperty(0L, 911, false, false));
        sprℴ.ᜆ().ᜂ().ᜀ().Add(new ShapeProperty(1L, 912, false, false));
        sprℴ.ᜆ().ᜂ().ᜀ().Add(new ShapeProperty(0L, 913, false, false));
        sprℴ.ᜆ().ᜂ().ᜀ().Add(new ShapeProperty(1L, 914, false, false));
        sprℴ.ᜆ().ᜂ().ᜀ().Add(new ShapeProperty(0L, 938, false, false));
        sprℴ.ᜆ().ᜂ().ᜀ().Add(new ShapeProperty(65536L, 1343, false, false));
        sprℴ.ᜈ().ᜇ();
        sprℴ.ᜈ().ᜊ(true);
        sprℴ.ᜈ().ᜁ(true);
        sprℴ.ᜈ().ᜀ((long)shapeId);
        sprℴ.ᜀ(new LineStyle2());
        sprℴ.ᜋ().ᜀ(new PropertyTable2());
        // Points the shape at the stored image by the position AddBlipEntry returned; it is the
        // only property here whose third argument is true.
        sprℴ.ᜋ().ᜂ().ᜀ().Add(new ShapeProperty((long)blipIndex, 260, true, false));
        sprℴ.ᜋ().ᜂ().ᜀ().Add(new ShapeProperty(0L, 267, false, false));
        sprℴ.ᜋ().ᜂ().ᜀ().Add(new ShapeProperty(393216L, 319, false, false));
        sprℴ.ᜋ().ᜂ().ᜀ().Add(new ShapeProperty(65536L, 386, false, false));
        sprℴ.ᜋ().ᜂ().ᜀ().Add(new ShapeProperty(65536L, 388, false, false));
        sprℴ.ᜋ().ᜂ().ᜀ().Add(new ShapeProperty(1048576L, 447, false, false));
        sprℴ.ᜋ().ᜂ().ᜀ().Add(new ShapeProperty(524288L, 511, false, false));
        sprℴ.ᜋ().ᜂ().ᜀ().Add(new ShapeProperty(0L, 769, false, false));
        sprℴ.ᜋ().ᜂ().ᜀ().Add(new ShapeProperty(0L, 904, false, false));
        sprℴ.ᜋ().ᜂ().ᜀ().Add(new ShapeProperty(2228256L, 959, false, false));
        sprỡ.ᜀ((sprḭ)sprℴ);
        document.ᜉ().sgj.Trailer().ᜁ().ᜃ.ᜃ()
            .Add(sprỡ);
    }
}
