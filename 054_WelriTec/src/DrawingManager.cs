/*
 * Keeps the shapes of a document in two tables keyed by shape Id, one for the main drawing and one
 * for the header drawing, together with a background shape and blip records keyed by blip Uid.
 * Read parses a drawing group record and its blips. It then reads a run of containers, each
 * preceded by one type byte, until it reaches the given end, and loads the shapes of each
 * container into the table for its type. Save rebuilds the group and containers from these tables,
 * main first and then header. It then writes the blips, assigns shape-id clusters and writes
 * everything, returning the number of bytes written. Any drawing type other than Main or Header
 * throws InvalidOperationException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using ChunkType = WelriTec.Documents.Converters.BinaryDoc.evnelin.EscherDrawingType;

internal class DrawingManager
{
    const int ClusterSize = 1024;
    readonly Document document;

    /// <summary>
    /// AddShape uses Hashtable.Add, so adding a second shape with an Id already present throws
    /// ArgumentException, whereas LoadShapes overwrites through the indexer.
    /// </summary>
    readonly Hashtable mainShapes = new Hashtable();
    readonly Hashtable headerShapes = new Hashtable();
    /// <summary>
    /// Maps a blip Uid to its ShapeRecord; registering the same Uid again replaces the earlier
    /// record.
    /// </summary>
    readonly Hashtable blipRecords = new Hashtable();

    DrawingGroupRecord drawingGroup;
    ContainerList containers;
    ShapeObject background;

    internal static bool isLoaded;

    internal DrawingManager(Document doc)
    {
        document = doc;
    }

    internal ShapeBase GetShape(int id, ChunkType drawingType)
    {
        Hashtable shapes;
        shapes = GetShapes(drawingType);
        // Returns null when no shape has this id, because the Hashtable indexer returns null for a
        // missing key.
        return (ShapeBase)shapes[id];
    }

    internal void RemoveShape(int id, ChunkType drawingType)
    {
        Hashtable shapes;
        shapes = GetShapes(drawingType);
        shapes.Remove(id);
    }

    internal void AddShape(ShapeBase shape, ChunkType drawingType)
    {
        Hashtable shapes;
        shapes = GetShapes(drawingType);
        shapes.Add(shape.Id, shape);
    }

    internal void Read(BinaryReader reader, int offset, int length, BinaryReader blipReader)
    {
        // With zero length, the tables, drawingGroup and containers are left as they were.
        if (length == 0)
        {
            return;
        }
        reader.BaseStream.Position = offset;

        int end;
        end = offset + length;

        drawingGroup = (DrawingGroupRecord)EscherSerializer.ReadRecord(reader);
        // Blips come from their own reader before the blip store entries are indexed by Uid below.
        drawingGroup.ReadBlips(blipReader);

        if (drawingGroup.BlipStore() != null)
        {
            foreach (ShapeRecord record in drawingGroup.BlipStore().Records())
            {
                if (record.Blip() != null)
                {
                    RegisterContainer(record);
                }
            }
        }

        containers = new ContainerList();

        // Each container is preceded by one byte holding its drawing type, the same layout
        // WriteContainers produces; the loop ends as soon as the position reaches or passes end.
        while (reader.BaseStream.Position < end)
        {
            var drawingType = (ChunkType)reader.ReadByte();
            var item = (DrawingContainer)EscherSerializer.ReadRecord(reader);
            item.SetDrawingType(drawingType);
            containers.Add(item);
        }

        // Shapes are loaded only after every container has been read.
        foreach (var entry in containers)
        {
            var container = (DrawingContainer)entry;
            this.LoadDrawing(container);
        }
    }

    internal void RegisterContainer(ShapeRecord record)
    {
        blipRecords[record.Blip().Uid()] = record;
    }

    internal ShapeRecord GetContainer(Guid uid)
    {
        return (ShapeRecord)blipRecords[uid];
    }

    internal int Save(BinaryWriter writer, BinaryWriter blipWriter, bool hasHeaders)
    {
        const int nothingWritten = 0;

        // Without main shapes, header shapes or a background, the method returns 0 and leaves
        // drawingGroup and containers untouched.
        if (!this.HasShapes)
            return nothingWritten;

        drawingGroup = DrawingGroupRecord.Create();
        containers = new ContainerList();

        // Main is added first, so it gets the first id cluster in UpdateClusters; the header
        // drawing is saved only when hasHeaders is true, even if headerShapes has entries.
        SaveDrawing(ChunkType.Main);

        if (hasHeaders)
            SaveDrawing(ChunkType.Header);

        drawingGroup.WriteBlips(blipWriter);
        drawingGroup.UpdateBlipStore();

        UpdateClusters();

        return this.WriteContainers(writer);
    }

    void SaveDrawing(ChunkType drawingType)
    {
        var container = DrawingContainer.Create(drawingType);
        var properties = new ShapeProperties();
        var context = new ShapeContext(document, drawingGroup.BlipStore(), properties);
        var converter = new ShapeConverter(context);

        var shapeTable = this.GetShapes(drawingType);
        var shapes = SortShapes(shapeTable);

        var group = container.ShapeGroup();

        for (int index = 0; index < shapes.Length; index++)
        {
            var shape = shapes[index];

            // Shapes are written as top-level children of the container's group, in the order
            // ShapeZOrderComparer gives them.
            group.Children().Add(converter.WriteShape(shape, EscherShapeKind.Top));
        }

        // A background is written only into the main drawing, after the shape group.
        if (drawingType == ChunkType.Main && background != null)
        {
            var backgroundRecord = converter.WriteBackground(background, EscherShapeKind.Background);
            container.Children().Add(backgroundRecord);
        }

        // The properties record is attached only if the converter put entries into it while
        // writing.
        if (properties.Count() > 0)
        {
            container.Children().Add(properties);
        }

        containers.Add(container);
    }

    private static ShapeBase[] SortShapes(Hashtable table)
    {
        var index = 0;

        var shapes = new ShapeBase[table.Count];

        foreach (ShapeBase shape in table.Values)
        {
            shapes[index] = shape;
            index++;
        }

        System.Array.Sort(shapes, new ShapeZOrderComparer());

        return shapes;
    }

    void UpdateClusters()
    {
        DrawingContainer container = null;
        int remaining = 0;

        var dgg = drawingGroup.Dgg();
        var clusters = dgg.Clusters();

        // Clusters are rebuilt from scratch on every save.
        clusters.Clear();

        int shapesSaved = 0;

        foreach (DrawingContainer item in this.containers)
        {
            container = item;

            // The group shape's id is set to clusters.Count * 1024 + 1024. The first container
            // starts at 1024; if it used two clusters, the next starts at 2 * 1024 + 1024 = 3072.
            container.ShapeGroup().Shape().SetShapeId(clusters.Count * 1024 + 1024);
            container.AssignShapeIds();

            // Counts the ids the container spans, for example first id 1024 and last 1030 give 7.
            remaining = container.Drawing().LastShapeId() - container.ShapeGroup().Shape().ShapeId() + 1;

            while (remaining > 0)
            {
                // Each cluster covers at most 1024 ids, so a span of 1500 becomes clusters of 1024
                // and 476.
                var size = System.Math.Min(remaining, 1024);

                clusters.Add(new BlipStoreEntry(container.Drawing().DrawingId(), size));

                remaining -= size;
            }

            shapesSaved += container.Drawing().ShapeCount();
            dgg.SetDrawingsSaved(dgg.DrawingsSaved() + 1);
        }

        dgg.SetShapesSaved(shapesSaved);
        // With one cluster this gives 1 * 1024 + 1024 + 2 = 2050.
        dgg.SetMaxShapeId(clusters.Count * 1024 + 1024 + 2);
    }

    int WriteContainers(BinaryWriter writer)
    {
        var start = (int)writer.BaseStream.Position;

        drawingGroup.Write(writer);

        foreach (DrawingContainer container in this.containers)
        {
            writer.Write((byte)container.DrawingType());
            container.Write(writer);
        }
        // The returned length counts the drawing group as well as every type byte and container.
        return (int)writer.BaseStream.Position - start;
    }

    void LoadDrawing(DrawingContainer container)
    {
        const int messageKey = 14;

        var context = new ShapeContext(document, drawingGroup.BlipStore(), container.Properties);
        var converter = new ShapeConverter(context);

        var shapes = this.GetShapes(container.DrawingType());

        int index = 0;
        EscherChild child = null;
        ShapeContainerRecord shapeRecord = null;

        while (index < container.ChildCount())
        {
            child = ((EscherRecord)container).GetChild(index);

            switch (child.Header().RecordType())
            {
                case EscherRecordType.ShapeContainer:
                    shapeRecord = (ShapeContainerRecord)child;
                    // Only a background that is not deleted is kept; if several qualify, the last
                    // one read wins.
                    if (shapeRecord.Properties().IsBackground() && !shapeRecord.Properties().IsDeleted())
                    {
                        background = converter.ReadBackground(shapeRecord);
                    }
                    break;
                case EscherRecordType.ShapeGroupContainer:
                    var group = (EscherContainer)child;
                    // Only a patriarch group that is not deleted contributes shapes.
                    if (group.Shape().IsPatriarch() && !group.Shape().IsDeleted())
                    {
                        LoadShapes(group, converter, shapes);
                    }
                    break;
                case EscherRecordType.SolverContainer:
                case EscherRecordType.Dg:
                case EscherRecordType.RegroupItems:
                    break;
                // Any record type not listed above aborts loading with InvalidOperationException.
                default:
                    throw new System.InvalidOperationException(BookmarkStart.b("レケ趣㨶ᨸ", messageKey));
            }
            index++;
        }
    }

    private static void LoadShapes(EscherContainer group, ShapeConverter converter, System.Collections.Hashtable shapes)
    {
        // Starts at 1, skipping the group's own first child, so ZOrder = index - 1 gives the first
        // loaded shape 0.
        for (int index = 1; index < group.ChildCount(); index++)
        {
            var record = (EscherRecord)group.GetChild(index);
            var shape = converter.ReadShape((EscherChild)record);

            shape.ZOrder = index - 1;

            // A shape whose Id repeats replaces the earlier entry.
            shapes[shape.Id] = shape;
        }
    }

    private Hashtable GetShapes(ChunkType drawingType)
    {
        switch (drawingType)
        {
            case ChunkType.Main:
                return mainShapes;
            case ChunkType.Header:
                return headerShapes;
            default:
                throw new System.InvalidOperationException(BookmarkStart.b("讚η㨶ᨸ", 13));
        }
    }

    internal ShapeObject Background
    {
        get { return background; }
        set { background = value; }
    }

    internal Document Document
    {
        get { return document; }
    }

    internal DrawingGroupRecord DrawingGroup
    {
        get { return drawingGroup; }
    }

    private bool HasShapes
    {
        get
        {
            if (this.mainShapes.Count > 0)
            {
                return true;
            }
            if ((background != null || this.headerShapes.Count > 0))
            {
                return true;
            }
            return false;
        }
    }
}
