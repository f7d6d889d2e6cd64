/*
 * Holds a document's drawing data: one drawing-group record and a list of top-level drawing
 * containers, each tagged with a ShapeDocType. Reading parses the group, then containers that each
 * follow a one-byte type tag, indexes shapes by id in a dictionary created on first use, and loads
 * picture data from a second stream. Saving recomputes the group's counters, then writes the group
 * followed by each container after its type byte, the same layout the reader expects. Shapes added
 * for a subdocument get their pictures appended to the blip store and are indexed, and Release
 * clears the index and resets every record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec.Core.DataStreamParser.Escher;

internal class DocumentDrawing
{
    private const int MainDrawingId = 1;
    private const int HeaderFooterDrawingId = 2;
    private const int MainShapeIdBase = 1024;
    private const int HeaderFooterShapeIdBase = 2048;
    private const int MaxShapeIdOneDrawing = 2050;
    private const int MaxShapeIdTwoDrawings = 3074;
    /// <summary>
    /// Code casts every item to DrawingContainerRecord without checking, and RemoveHeaderFooter
    /// expects the header/footer container at position 1.
    /// </summary>
    internal System.Collections.ArrayList TopRecords;
    /// <summary>
    /// Maps a shape id to the record indexed for it; read it through ShapeIndex(), since Release
    /// sets this field back to null.
    /// </summary>
    private Dictionary<int, EscherContainerBase> m_shapeIndex;
    /// <summary>
    /// Cached on the first MainShape() call and not refreshed when the Main container's children
    /// later change.
    /// </summary>
    private ShapeRecordBuilder m_mainShape;
    private WelriTec.Document m_doc;
    private DrawingGroup2 m_drawingGroup;

    [System.Runtime.CompilerServices.SpecialName()]
    internal WelriTec.Document SourceDocument()
    {
        return m_doc;
    }
    [System.Runtime.CompilerServices.SpecialName()]
    internal Dictionary<int, EscherContainerBase> ShapeIndex()
    {
        // Creating the dictionary here means the index is never null for callers, even right after
        // Release.
        if (m_shapeIndex == null)
        {
            m_shapeIndex = new Dictionary<int, EscherContainerBase>();
        }
        return m_shapeIndex;
    }
    internal DrawingGroup2 DrawingGroup
    {
        get { return m_drawingGroup; }
    }
    [System.Runtime.CompilerServices.SpecialName()]
    internal ShapeRecordBuilder MainShape()
    {
        // When FindDrawingShape finds nothing the field stays null, so the next call searches
        // again.
        if (m_mainShape == null)
        {
            m_mainShape = FindDrawingShape();
        }
        return m_mainShape;
    }
    internal DocumentDrawing(WelriTec.Document doc)
    {
        m_doc = doc;
        TopRecords = new System.Collections.ArrayList();
        // A fresh group with a group container and an empty blip store lets a new document save
        // without reading anything first.
        CreateDrawingGroup();
    }
    internal DocumentDrawing(Stream stream, Stream blipStream, int offset, int length,
            WelriTec.Document doc)
        : this(doc)
    {
        // A length of zero keeps the empty group built by the chained constructor.
        stream.Position = offset;
        if (length != 0)
        {
            ReadChunk(stream, length, blipStream);
        }
    }
    internal void ReadChunk(Stream stream, int length, Stream blipStream)
    {
        // Clamping to the stream length stops the loop at the end of the stream when length
        // overruns it.
        long end = Math.Min(stream.Position + length, stream.Length);
        // The group read here replaces the one the constructor created, so blip indices found
        // later refer to this file's blip store.
        m_drawingGroup = EscherRecord2.Read(stream, m_doc) as DrawingGroup2;
        if (m_drawingGroup == null)
        {
            throw new ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("", 11));
        }
        while (stream.Position < end)
        {
            // Each container follows one byte holding its ShapeDocType, the same byte
            // WriteContainers writes before each container.
            int typeCode = stream.ReadByte();
            DrawingContainerRecord shapesContainer = EscherRecord2.Read(stream, m_doc) as DrawingContainerRecord;
            if (shapesContainer == null)
            {
                throw new ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("٪۝ߐॏଚह՞ہߖक३জॹ෿␡㌳ㄵ乷㘹㜻㠽츿쀁댃쐅", 11));
            }
            shapesContainer.puz((ShapeDocType)typeCode);
            TopRecords.Add(shapesContainer);
        }
        IndexAllContainers();
        // WriteRecords reads picture data from blipStream into shapes here; it must follow the
        // group read, because the blip indices point into that group's store.
        WriteRecords(blipStream);
    }
    /// <summary>
    /// Despite its name this only loads pictures, walking each top container recursively through
    /// LoadBlips.
    /// </summary>
    internal void WriteRecords(Stream stream)
    {
        foreach (object obj2 in TopRecords)
        {
            DrawingContainerRecord element = (DrawingContainerRecord)obj2;
            LoadBlips(element, stream);
        }
    }
    internal void WriteShapeOptions(Stream stream)
    {
        // Returns without writing when there is no group or no blip store.
        if (m_drawingGroup == null || m_drawingGroup.hnd() == null)
        {
            return;
        }
        int count = m_drawingGroup.hnd().hmy().Count;
        for (int i = 0; i < count; i++)
        {
            OfficeArtRecord escherRecord = m_drawingGroup.hnd().hmy()[i] as OfficeArtRecord;
            // Picture entries are written through SaveBlip; any other store entry goes through
            // SaveRecord.
            if (escherRecord is PictureBlipEntry)
            {
                (escherRecord as PictureBlipEntry).SaveBlip(stream);
            }
            else
            {
                escherRecord.SaveRecord(stream);
            }
        }
    }
    /// <summary>
    /// Returns the number of bytes written, or 0 when there is no group.
    /// </summary>
    internal uint SaveTo(Stream stream)
    {
        if (m_drawingGroup == null)
        {
            return 0;
        }
        long position = stream.Position;
        // Must run before writing: it may drop an empty header/footer container and sets the
        // counts that WriteDrawingGroup then writes out.
        UpdateDrawingGroupInfo();
        WriteDrawingGroup(stream);
        WriteContainers(stream);
        return (uint)(stream.Position - position);
    }
    internal void AddSubdocumentShape(WelriTec.Core.WordSubdocument subDocument, OfficeArtRecord element)
    {
        if (m_drawingGroup == null)
        {
            CreateDrawingGroup();
        }
        // Both Main and HeaderFooter containers are created if absent, so FindTopRecord below
        // finds the matching one.
        EnsureSubdocumentRoots();
        // Throws for any subdocument other than Main or HeaderFooter, after the roots above have
        // been ensured.
        ShapeDocType type = ToShapeDocType(subDocument);
        DrawingContainerRecord child = FindTopRecord(type);
        child.puy().hmy().Add(element);
        // Pictures are appended to the blip store before indexing, so each shape's stored blip
        // number matches its new position.
        RegisterBlips(element as EscherContainerBase);
        IndexContainer(element as EscherContainerBase);
    }
    internal DrawingContainerRecord FindTopRecord(ShapeDocType type)
    {
        // Returns the first container whose puz() equals type, or null when none matches.
        foreach (object obj2 in TopRecords)
        {
            DrawingContainerRecord child = (DrawingContainerRecord)obj2;
            if (child.puz() == type)
            {
                return child;
            }
        }
        return null;
    }
    internal void Prepare()
    {
    }
    internal void RemoveHeaderFooter()
    {
        // With one or no top containers nothing is removed.
        if (TopRecords.Count > 1)
        {
            DrawingContainerRecord container = TopRecords[1] as DrawingContainerRecord;
            // Only position 1 is removed, and only when it holds the header/footer drawing;
            // anything else there throws.
            if (container.puz() != ShapeDocType.HeaderFooter)
            {
                throw new ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("", 18));
            }
            TopRecords.RemoveAt(1);
        }
    }
    internal EscherContainerBase FindContainer(EscherContainerBase oldShape)
    {
        EscherContainerBase oldShapeClone = null;
        // Asks each top container through hmz(oldShape) and returns the first non-null answer.
        foreach (object obj2 in TopRecords)
        {
            EscherContainerBase element = (EscherContainerBase)obj2;
            oldShapeClone = element.hmz(oldShape);
            if (oldShapeClone != null)
            {
                return oldShapeClone;
            }
        }
        return null;
    }
    internal int GetShapeId(int cp)
    {
        // The cp argument is passed on as a shape id and matched against ShapeRecord.uky() in
        // FindShapeInContainer.
        ShapeRecordBuilder dggContainer = FindShape(cp);
        return dggContainer.GetShapeOptionValue();
    }
    internal void SetShapeOption(int cp, int shapeId)
    {
        ShapeRecordBuilder dggContainer = FindShape(cp);
        dggContainer.SetShapeOptionValue(shapeId);
        // The new value is also copied into the shape's client textbox id when the shape has one.
        ClientTextboxRecord clientData = dggContainer.hmz(WelriTec.Core.Escher.MSOFBT.msofbtClientTextbox) as ClientTextboxRecord;
        if (clientData != null)
        {
            clientData.TextboxId(shapeId);
        }
    }
    internal EscherContainerBase FindShapeContainer(int cp)
    {
        ShapeRecordBuilder dggContainer = FindShape(cp);
        if (dggContainer == null)
        {
            return null;
        }
        // A shape whose ull() type is nonzero, or whose ukw() is false, is returned as it is; only
        // the rest are resolved through FindContainer.
        if (dggContainer.GetShapeRecord().ull() != 0)
        {
            return dggContainer;
        }
        if (!dggContainer.GetShapeRecord().ukw())
        {
            return dggContainer;
        }
        return FindContainer(dggContainer);
    }
    internal ShapeRecordBuilder FindShape(int cp)
    {
        ShapeRecordBuilder dggContainer = null;
        // Depth-first search over the top containers in list order; the first match wins.
        foreach (object obj2 in TopRecords)
        {
            EscherContainerBase element = (EscherContainerBase)obj2;
            dggContainer = FindShapeInContainer(element, cp);
            if (dggContainer != null)
            {
                return dggContainer;
            }
        }
        return null;
    }
    internal EscherShapeType GetShapeType(ShapeRecordBuilder shape)
    {
        return shape.GetShapeRecord().ull();
    }
    internal int MapShapeId(WelriTec.Document doc, WelriTec.Core.WordSubdocument refDoc,
            int originalShapeId, int newShapeId)
    {
        EscherContainerBase dptContainer = null;
        // When newShapeId is taken in the target document, it is increased until free: with 1025
        // and 1026 taken, a request for 1025 gives 1027.
        if (doc.Escher.ShapeIndex().ContainsKey(newShapeId))
        {
            dptContainer = doc.Escher.ShapeIndex()[newShapeId];
        }
        if (dptContainer != null)
        {
            while (doc.Escher.ShapeIndex().ContainsKey(newShapeId))
            {
                dptContainer = doc.Escher.ShapeIndex()[newShapeId];
                newShapeId++;
            }
        }
        // Returns -1 when this drawing has no shape indexed under originalShapeId; the target id
        // search above has already run by then.
        if (!ShapeIndex().ContainsKey(originalShapeId))
        {
            return -1;
        }
        // The copy, not the indexed original, gets the new id and goes into the target document,
        // so this drawing's shape stays unchanged.
        EscherContainerBase dptContainerClone = (EscherContainerBase)ShapeIndex()[originalShapeId].Duplicate();
        dptContainerClone.TrySetShapeId(newShapeId);
        doc.Escher.AddSubdocumentShape(refDoc, dptContainerClone);
        dptContainerClone.hmz(doc);
        return newShapeId;
    }
    internal void FinalizeContainers()
    {
        foreach (object obj2 in TopRecords)
        {
            EscherContainerBase element = (EscherContainerBase)obj2;
            element.Reset2();
        }
    }
    internal void RemoveShape(int shapeId, bool isHeaderFooter)
    {
        DrawingContainerRecord container = FindTopRecord(isHeaderFooter ? ShapeDocType.HeaderFooter : ShapeDocType.Main);
        bool removed = false;
        OfficeArtRecord element = null;
        // The id leaves the index before the search, whether or not a matching record is found.
        ShapeIndex().Remove(shapeId);
        int count = container.hmy().Count;
        // Direct shape children are matched by uky(); nested containers are handed to the static
        // hmz, whose result marks removal and ends the loop on the next pass.
        for (int i = 0; i < count; i++)
        {
            if (removed)
            {
                return;
            }
            element = container.hmy()[i] as OfficeArtRecord;
            if (element is ShapeRecordBuilder)
            {
                if ((element as ShapeRecordBuilder).GetShapeRecord().uky() == shapeId)
                {
                    container.hmy().Remove(element);
                    removed = true;
                }
            }
            else if (element is EscherContainerBase)
            {
                removed = EscherContainerBase.hmz(element as EscherContainerBase, shapeId);
            }
        }
    }
    internal void RemoveGroupChild(int index)
    {
        // Index is 1-based: 1 removes the first entry of the first blip store holding at least
        // index entries.
        foreach (OfficeArtRecord escherRecord in m_drawingGroup.hmy())
        {
            if (escherRecord is BlipStoreContainer && index <= (escherRecord as BlipStoreContainer).hmy().Count)
            {
                (escherRecord as BlipStoreContainer).hmy().RemoveAt(index - 1);
                break;
            }
        }
    }
    internal void ReplaceGroupChild(int index, PictureBlipEntry entry)
    {
        foreach (OfficeArtRecord escherRecord in m_drawingGroup.hmy())
        {
            if (escherRecord is BlipStoreContainer && index <= (escherRecord as BlipStoreContainer).hmy().Count)
            {
                ((escherRecord as BlipStoreContainer).hmy()[index - 1] as PictureBlipEntry).Blip().SetImageData(entry.Blip().GetImageData());
                break;
            }
        }
    }
    internal ShapeRecordBuilder FindDrawingShape()
    {
        // Returns the first direct ShapeRecordBuilder child of the Main container, or null when
        // there is no Main container or no such child.
        DrawingContainerRecord container = FindTopRecord(ShapeDocType.Main);
        if (container == null)
        {
            return null;
        }
        foreach (OfficeArtRecord escherRecord in container.hmy())
        {
            if (escherRecord is ShapeRecordBuilder)
            {
                return escherRecord as ShapeRecordBuilder;
            }
        }
        return null;
    }
    internal bool HasGroupChild(int index)
    {
        bool result = false;
        // Index is 1-based; true only when that entry exists and has a Blip, and the cast assumes
        // store entries are PictureBlipEntry.
        if (m_drawingGroup.hnd() != null)
        {
            BlipStoreContainer blipStore = m_drawingGroup.hnd();
            if (blipStore.hmy().Count >= index)
            {
                PictureBlipEntry entry = (PictureBlipEntry)blipStore.hmy()[index - 1];
                if (entry.Blip() != null)
                {
                    result = true;
                }
            }
        }
        return result;
    }
    private void LoadBlips(EscherContainerBase container, Stream stream)
    {
        for (int i = 0; i < container.hmy().Count; i++)
        {
            OfficeArtRecord element = container.hmy()[i] as OfficeArtRecord;
            if (element is ShapeRecordBuilder)
            {
                ShapeRecordBuilder shape = element as ShapeRecordBuilder;
                if (shape.GetShapeRecord() != null)
                {
                    int blipIndex = GetBlipIndex(shape);
                    BlipStoreContainer blipStore = m_drawingGroup.hnd();
                    // Indices out of range, and -1 for shapes with no blip property, are skipped,
                    // so such shapes keep no picture.
                    if (blipIndex >= 0 && blipStore != null && blipIndex < blipStore.hmy().Count)
                    {
                        PictureBlipEntry entry = blipStore.hmy()[blipIndex] as PictureBlipEntry;
                        entry.LoadBlip(stream);
                        shape.SetPicture(entry);
                    }
                }
            }
            // A ShapeRecordBuilder is also a container, so after its own picture is loaded its
            // children are searched as well.
            if (element is EscherContainerBase)
            {
                LoadBlips(element as EscherContainerBase, stream);
            }
        }
    }
    private void UpdateDrawingGroupInfo()
    {
        DrawingGroupContainer drawingGroup = m_drawingGroup.hne();
        int shapesSaved = 0;
        // The per-drawing list is rebuilt from scratch, so calling SaveTo again does not duplicate
        // entries.
        drawingGroup.Blips().Clear();
        for (int i = 0; i < TopRecords.Count; i++)
        {
            DrawingContainerRecord container = TopRecords[i] as DrawingContainerRecord;
            container.UpdateGroupSize();
            // A header/footer drawing with at most one shape is dropped; i-- keeps the loop on the
            // item that moved into the freed slot.
            if (container.puz() == ShapeDocType.HeaderFooter && container.pux().GetShapeCount() <= 1)
            {
                RemoveShape(HeaderFooterShapeIdBase, true);
                TopRecords.RemoveAt(i);
                i--;
                shapesSaved--;
            }
            else
            {
                // Each kept drawing adds its shape count plus one: a Main container with 3 shapes
                // adds a pair holding its drawing id and 4, and adds 4 to shapesSaved.
                int shapeCount = CountShapes(container.puy());
                m_drawingGroup.hne().Blips().Add(new IntPairRecord(container.pux().GetDrawingId(), shapeCount + 1));
                shapesSaved += shapeCount + 1;
            }
        }
        drawingGroup.DrawingsSaved(TopRecords.Count);
        drawingGroup.ShapesSaved(shapesSaved);
        // Two drawings give 3 * 1024 + 2 = 3074 and one gives 2050, the values of the two
        // MaxShapeId constants.
        drawingGroup.MaxShapeId((TopRecords.Count + 1) * 1024 + 2);
    }
    private void WriteDrawingGroup(Stream stream)
    {
        m_drawingGroup.SaveRecord(stream);
    }
    private void WriteContainers(Stream stream)
    {
        foreach (object obj2 in TopRecords)
        {
            DrawingContainerRecord child = (DrawingContainerRecord)obj2;
            // The type byte before each container is what ReadChunk reads back to tag it.
            stream.WriteByte((byte)child.puz());
            child.SaveRecord(stream);
        }
    }
    internal void EnsureSubdocumentRoots()
    {
        // Main gets drawing id 1 with shape id base 1024, and HeaderFooter gets id 2 with base
        // 2048.
        if (FindTopRecord(ShapeDocType.Main) == null)
        {
            CreateTopRecord(ShapeDocType.Main, MainDrawingId, MainShapeIdBase);
        }
        if (FindTopRecord(ShapeDocType.HeaderFooter) == null)
        {
            CreateTopRecord(ShapeDocType.HeaderFooter, HeaderFooterDrawingId, HeaderFooterShapeIdBase);
        }
    }
    private void CreateDrawingGroup()
    {
        m_drawingGroup = new DrawingGroup2(m_doc);
        DrawingGroupContainer drawingGroup = new DrawingGroupContainer(m_doc);
        // The group container goes in first and the blip store second.
        m_drawingGroup.hmy().Add(drawingGroup);
        m_drawingGroup.hmy().Add(new BlipStoreContainer(m_doc));
    }
    private void CreateTopRecord(ShapeDocType type, int drawingId, int shapeId)
    {
        // The container is added to TopRecords before it is filled, so records created in order
        // Main then HeaderFooter keep that order.
        DrawingContainerRecord container = new DrawingContainerRecord(m_doc);
        container.puz(type);
        TopRecords.Add(container);

        DrawingGroupRecord record = new DrawingGroupRecord(m_doc);
        // The drawing record starts with one shape, the group shape below, and uses shapeId as its
        // last shape id.
        record.SetDrawingId(drawingId);
        record.SetShapeCount(1);
        record.SetLastShapeId(shapeId);
        container.hmy().Add(record);

        // After 'dg' comes a 'spgr'
        ShapeGroupContainer spgr = new ShapeGroupContainer(m_doc);
        container.hmy().Add(spgr);

        // Grandparent shape for the document or header/footer's dummy graphics
        ShapeRecordBuilder gMolder = new ShapeRecordBuilder(m_doc);
        spgr.hmy().Add(gMolder);

        ClientAnchor gSpRecord = new ClientAnchor(m_doc);
        gMolder.hmy().Add(gSpRecord);

        ShapeRecord data = new ShapeRecord(m_doc);
        data.ukw(shapeId);
        data.ukw(true);
        data.ula(true);
        data.ukw(EscherShapeType.msosptMin);

        gMolder.hmy().Add(data);
        // Dictionary.Add throws when this id is already indexed, so this runs only for a type that
        // has no container yet.
        ShapeIndex().Add(gMolder.GetShapeRecord().uky(), gMolder);

        if (type == ShapeDocType.Main)
        {
            ShapeRecordBuilder background = new ShapeRecordBuilder(m_doc);
            // Only the Main drawing gets a background shape.
            container.hmy().Add(background.CreateBackgroundShape());
            ShapeIndex().Add(background.GetShapeRecord().uky(), gMolder);
        }

        // The solver container is always the last child.
        container.hmy().Add(new WelriTec.Core.SolverContainerWriter(m_doc));
    }
    private static ShapeRecordBuilder FindShapeInContainer(EscherContainerBase element, int shapeId)
    {
        // Returns the container whose direct ShapeRecord child has the id; when that container is
        // not a ShapeRecordBuilder the cast yields null and the caller goes on with its next
        // child.
        for (int i = 0; i < element.hmy().Count; i++)
        {
            OfficeArtRecord escherRecord = element.hmy()[i] as OfficeArtRecord;
            if (escherRecord is ShapeRecord)
            {
                ShapeRecord shapeRecord = escherRecord as ShapeRecord;
                if (shapeRecord.uky() == shapeId)
                {
                    return element as ShapeRecordBuilder;
                }
            }
            else if (escherRecord is EscherContainerBase)
            {
                ShapeRecordBuilder shape = FindShapeInContainer(escherRecord as EscherContainerBase, shapeId);
                if (shape != null)
                {
                    return shape;
                }
            }
        }
        return null;
    }
    private void RegisterShapeBlip(ShapeRecordBuilder shape)
    {
        // Hidden shapes are skipped unless their shape id value is -1, and shapes without a
        // picture are skipped too.
        if (shape.GetHidden() && shape.GetShapeIdValue() != -1)
        {
            return;
        }
        if (shape.GetPicture() == null)
        {
            return;
        }
        // A blip store is created on demand when the group has none.
        if (m_drawingGroup.hnd() == null)
        {
            m_drawingGroup.hmy().Add(new BlipStoreContainer(m_doc));
        }
        m_drawingGroup.hnd().hmy().Add(shape.GetPicture());
        // The stored number is the 1-based position of the new entry: after appending to a store
        // of 2 entries, 3 is written.
        if (shape.GetShapeRecord().ull() == EscherShapeType.msosptPictureFrame)
        {
            shape.SetShapeIdValue(m_drawingGroup.hnd().hmy().Count);
            return;
        }
        // Other shapes get the same number in property 390, but only when the shape already has
        // that property.
        FlaggedRecord property = shape.GetShapeProperties().GetProperties()[390] as FlaggedRecord;
        if (property != null)
        {
            property.FlagValue((uint)m_drawingGroup.hnd().hmy().Count);
        }
    }
    internal static ShapeDocType ToShapeDocType(WelriTec.Core.WordSubdocument srcSubDocument)
    {
        // Only Main and HeaderFooter map; any other value throws, with the value's name in the
        // message.
        switch (srcSubDocument)
        {
            case WelriTec.Core.WordSubdocument.Main:
                {
                    return ShapeDocType.Main;
                }
            case WelriTec.Core.WordSubdocument.HeaderFooter:
                {
                    return ShapeDocType.HeaderFooter;
                }
            default:
                throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("ࢪशॸख़ढॊउơڬதౖͪࡎࣰ࢚ࠞࠬ࠲࠴○㔅猇楉㐋㔍㔏", 9) +
                    srcSubDocument.ToString() + Spire.CompoundFile.Doc.ClipboardData.b("Øෝթ๰⍢ਤဦစԨargੰ∲⑴ⱶ⵸ⱺ➼㝾", 9));
        }
    }
    private void RegisterBlips(EscherContainerBase shape)
    {
        // The container itself is registered first, then its children; direct ShapeRecordBuilder
        // children are registered but not searched for nested shapes.
        if (shape is ShapeRecordBuilder)
        {
            RegisterShapeBlip(shape as ShapeRecordBuilder);
        }
        for (int i = 0; i < shape.hmy().Count; i++)
        {
            OfficeArtRecord element = shape.hmy()[i] as OfficeArtRecord;
            if (element is ShapeRecordBuilder)
            {
                RegisterShapeBlip(element as ShapeRecordBuilder);
            }
            else if (element is EscherContainerBase)
            {
                RegisterBlips(element as EscherContainerBase);
            }
        }
    }
    private int CountShapes(EscherContainerBase container)
    {
        int count = 0;
        // A ShapeRecordBuilder counts as one and its children are not counted; other containers
        // are counted recursively.
        foreach (OfficeArtRecord element in container.hmy())
        {
            if (element is ShapeRecordBuilder)
            {
                count++;
            }
            else if (element is EscherContainerBase)
            {
                count += CountShapes(element as EscherContainerBase);
            }
        }
        return count;
    }
    private int GetBlipIndex(ShapeRecordBuilder shape)
    {
        // Blip numbers are 1-based, so 3 becomes index 2; property 390 is checked before 260, and
        // uint.MaxValue in both gives -1.
        uint blipId = shape.GetPropertyValue(390);
        if (blipId != uint.MaxValue)
        {
            return (int)blipId - 1;
        }
        uint fillBlipId = shape.GetPropertyValue(260);
        if (fillBlipId != uint.MaxValue)
        {
            return (int)fillBlipId - 1;
        }
        return -1;
    }
    private void IndexAllContainers()
    {
        // Runs after reading, so every parsed shape can be found by id.
        foreach (object obj2 in TopRecords)
        {
            DrawingContainerRecord element = (DrawingContainerRecord)obj2;
            IndexContainer(element);
        }
    }
    internal void IndexContainer(EscherContainerBase shape)
    {
        // A shape is indexed as itself and its children are not searched.
        if (shape is ShapeRecordBuilder)
        {
            IndexShape(shape as ShapeRecordBuilder);
            return;
        }
        foreach (OfficeArtRecord element in shape.hmy())
        {
            if (element is EscherContainerBase)
            {
                IndexContainer(element as EscherContainerBase);
            }
            // A group is indexed under its first shape's id unless that id was indexed during the
            // recursion just above.
            if (element is ShapeGroupContainer)
            {
                ShapeGroupContainer group = element as ShapeGroupContainer;
                if (!ShapeIndex().ContainsKey(group.GetFirstShape().uky()))
                {
                    ShapeIndex().Add(group.GetFirstShape().uky(), group);
                }
            }
        }
    }
    private void IndexShape(ShapeRecordBuilder shape)
    {
        // The first record registered for an id stays, and later duplicates are ignored.
        if (ShapeIndex().ContainsKey(shape.GetShapeRecord().uky()))
        {
            return;
        }
        if (shape.GetShapeRecord().ukw())
        {
            // Shapes whose ukw() is true are indexed under the record returned by FindContainer
            // rather than the shape itself.
            ShapeIndex().Add(shape.GetShapeRecord().uky(), FindContainer(shape));
            return;
        }
        ShapeIndex().Add(shape.GetShapeRecord().uky(), shape);
    }
    internal void Release()
    {
        if (m_shapeIndex != null)
        {
            m_shapeIndex.Clear();
            m_shapeIndex = null;
        }
        // Every top container and the group are reset, but TopRecords itself is not emptied.
        int count = TopRecords.Count;
        for (int i = 0; i < count; i++)
        {
            DrawingContainerRecord element = TopRecords[i] as DrawingContainerRecord;
            element.Reset2();
        }
        if (m_drawingGroup != null)
        {
            m_drawingGroup.Reset2();
        }
    }
}
