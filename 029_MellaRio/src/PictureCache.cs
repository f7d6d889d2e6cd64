/*
 * Gathers the package relationships and images needed to write one drawing part or one sheet. A
 * constructor first loads the relations already held by the shape collection. CollectPictures then
 * walks the shapes and registers new relations for picture sources, image bytes, hyperlinks and
 * chart contexts, and it returns the shapes that will be written. RegisterRelation numbers each
 * new id past the highest one already in Relations. ImageCache and ResolvedCache record the ids
 * that were given out. Chart shapes create a PictureContext, which builds its own PictureCache, so
 * one scan can recurse into nested drawings that share the same Writer counters.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal class PictureCache
{
    /// <summary>
    /// Holds the entries loaded from the shape collection plus every FilePathInfo added by
    /// RegisterRelation. NextRelationIndex reads every entry back as a FilePathInfo.
    /// </summary>
    internal System.Collections.ArrayList Relations = new System.Collections.ArrayList();
    /// <summary>
    /// Maps a picture source key to the relation id given for it, so each source is registered
    /// once. The key is an alternative text string or a boxed PartCount int.
    /// </summary>
    internal System.Collections.Hashtable ImageCache = new System.Collections.Hashtable();
    /// <summary>
    /// Maps each Hyperlink passed to RegisterHyperlink to its relation id. A repeated link
    /// overwrites the id and leaves an extra relation behind.
    /// </summary>
    internal System.Collections.Hashtable ResolvedCache = new System.Collections.Hashtable();
    /// <summary>
    /// Holds one PictureContext for each chart context passed to AddContext, in the order they were
    /// registered.
    /// </summary>
    internal System.Collections.ArrayList Contexts = new System.Collections.ArrayList();
    /// <summary>
    /// Set by PictureContext after construction to the relation id of PictureMarkup.
    /// </summary>
    internal string MarkupRelationId;
    /// <summary>
    /// Left null when there is nothing to write. PictureContext drops the cache in that case.
    /// </summary>
    internal string PictureMarkup;
    internal PackageWriter5 Writer;
    internal PackageWriter4 SheetWriter;
    internal SheetContext DrawingPart;
    internal System.Collections.Hashtable ShapeTable;
    /// <summary>
    /// Starts at 1 and is raised past every EndIndex seen on a kept shape, so indexes from
    /// NextPictureIndex don't collide with existing ones.
    /// </summary>
    internal int PictureCounter = 1;
    /// <summary>
    /// Null when the scan found no shapes. Otherwise it holds only the kept shapes and may be
    /// empty.
    /// </summary>
    internal DrawingObject[] Pictures;
    /// <summary>
    /// Holds the ImageData2 entries created by RegisterImage, one per accepted call.
    /// </summary>
    internal System.Collections.ArrayList ImageBlobs = new System.Collections.ArrayList();

    /// <summary>
    /// Builds the cache for a drawing part. DrawingPart is set here, so GetShapes reads from the
    /// context and not from a sheet.
    /// </summary>
    internal PictureCache(PictureContext context)
    {
        this.Writer = context.Writer;
        this.DrawingPart = context.Shape;
        // Existing relations must load before the scan, so that NextRelationIndex numbers new ids
        // after them.
        this.AddRelations(this.DrawingPart.pud());
        this.Pictures = this.CollectPictures();
        // A table id is taken from the Writer only when at least one shape was kept.
        if (this.Pictures != null && this.Pictures.Length > 0)
        {
            this.PictureMarkup = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + EnumTextConverter2.ToInvariantString(this.Writer.NextTableId()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }
    }

    /// <summary>
    /// Builds the cache for a worksheet. DrawingPart stays null, so GetShapes falls back to the
    /// sheet.
    /// </summary>
    internal PictureCache(PackageWriter4 sheetWriter)
    {
        this.SheetWriter = sheetWriter;
        this.Writer = sheetWriter.PackageState;
        Worksheet2 sheet = sheetWriter.Workbook;
        // A chart sheet skips the shape scan: its first child context becomes a PictureContext,
        // markup is always set, and Pictures stays null.
        if (sheet.PrintMode() == BoundSheetType.Chart)
        {
            SheetContext context = sheet.Children().ajws(0);
            this.AddContext(context);
            this.PictureMarkup = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + EnumTextConverter2.ToInvariantString(this.Writer.NextTableId()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        }
        else
        {
            this.AddRelations(sheet.CurrentSorting());
            this.Pictures = this.CollectPictures();
            if (this.Pictures != null && this.Pictures.Length > 0)
            {
                this.PictureMarkup = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + EnumTextConverter2.ToInvariantString(this.Writer.NextTableId()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
            }
        }
        // This runs after the scan, so it only affects later readers of ImageCache. Caches built
        // from a PictureContext keep theirs.
        if (this.Relations.Count == 0)
        {
            this.ImageCache = null;
        }
    }

    /// <summary>
    /// Returns the shape's own EndIndex when it has one, or else hands out the counter and advances
    /// it. For example, after kept shapes with EndIndex 4 the counter is 5, so a new shape gets 5
    /// and the counter becomes 6.
    /// </summary>
    internal int NextPictureIndex(DrawingObject shape)
    {
        if (shape.Offset != null && shape.Offset.EndIndex != -1)
        {
            return shape.Offset.EndIndex;
        }
        return this.PictureCounter++;
    }

    /// <summary>
    /// A null collection, or a null or empty trj() list, adds nothing.
    /// </summary>
    private void AddRelations(ShapeCollection shapes)
    {
        if (shapes == null)
        {
            return;
        }
        ArrayList items = shapes.trj();
        if (items != null && items.Count > 0)
        {
            this.Relations.AddRange(items);
        }
    }

    /// <summary>
    /// Decodes the bytes with Image.FromStream only to learn RawFormat for the file name. Each call
    /// adds a new blob and relation with no dedup. Null or empty data returns null before any
    /// Writer counter is used.
    /// </summary>
    internal string RegisterImage(byte[] data)
    {
        if (data == null || data.Length == 0)
        {
            return null;
        }
        ImageData2 image = new ImageData2();
        image.Bytes = data;
        Image picture = Image.FromStream(new MemoryStream(data));
        image.FileName = EnumTextConverter2.FormatFileName("M", this.Writer.NextUniqueId(), picture.RawFormat);
        this.ImageBlobs.Add(image);
        image.RelationId = this.RegisterRelation("M", "M" + image.FileName, null);
        return image.RelationId;
    }

    /// <summary>
    /// Reads from DrawingPart when this cache was built from a PictureContext, and from the sheet
    /// otherwise.
    /// </summary>
    private ShapeCollection GetShapes()
    {
        if (this.DrawingPart != null)
        {
            return this.DrawingPart.pud();
        }
        return this.SheetWriter.Workbook.CurrentSorting();
    }

    /// <summary>
    /// Returns null when there are no shapes, otherwise an array trimmed to the kept count.
    /// Relations are registered as a side effect even for shapes that are not kept.
    /// </summary>
    private DrawingObject[] CollectPictures()
    {
        ShapeCollection shapes = this.GetShapes();
        if (shapes == null || shapes.Count == 0)
        {
            return null;
        }
        // Sized for the worst case, where every shape is kept, and trimmed at the end.
        DrawingObject[] found = new DrawingObject[shapes.Count];
        int count = 0;
        IEnumerator enumerator = shapes.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                DrawingObject shape = (DrawingObject)enumerator.Current;
                // A shape whose Offset has a Name is skipped entirely: no relations are added and
                // it is not kept.
                if (shape.Offset != null && shape.Offset.Name != null)
                {
                    continue;
                }
                if (shape.Mode() == ShapeKind.Picture)
                {
                    PictureShape picture = (PictureShape)(object)shape;
                    // A picture with a non-empty Caption2 is skipped entirely as well.
                    if (picture.Caption2() != null && picture.Caption2().Length > 0)
                    {
                        continue;
                    }
                    // A source relation is added only when the shape has no Offset path. Hidden
                    // pictures are keyed by alternative text and pass a mode. A PartCount of 0
                    // gets a fixed target. Any other PartCount must appear in Writer.StringIndex.
                    if (shape.Offset == null || shape.Offset.Path == null)
                    {
                        if (picture.IsHidden4())
                        {
                            if (!this.ImageCache.ContainsKey(picture.AlternativeText2()))
                            {
                                string linkId = this.RegisterRelation(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), picture.AlternativeText2(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                                this.ImageCache.Add(picture.AlternativeText2(), linkId);
                            }
                        }
                        else if (picture.PartCount() == 0)
                        {
                            if (!this.ImageCache.ContainsKey(picture.PartCount()))
                            {
                                string target = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
                                string relationId = this.RegisterRelation(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), target, null);
                                this.ImageCache.Add(picture.PartCount(), relationId);
                            }
                        }
                        else
                        {
                            // If a PartCount is missing from StringIndex, the whole shape is
                            // dropped: no image, no hyperlink, and it is not kept.
                            if (!this.Writer.StringIndex.ContainsKey(picture.PartCount()))
                            {
                                continue;
                            }
                            if (!this.ImageCache.ContainsKey(picture.PartCount()))
                            {
                                string target = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + (string)this.Writer.StringIndex[picture.PartCount()];
                                string relationId = this.RegisterRelation(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), target, null);
                                this.ImageCache.Add(picture.PartCount(), relationId);
                            }
                        }
                    }
                    // Runs for every picture that gets this far, whether or not a source relation
                    // was just added. Empty image data adds nothing.
                    this.RegisterImage(picture.ImageData());
                }
                else if (shape.Mode() == ShapeKind.Chart)
                {
                    // The chart's SheetContext becomes a new PictureContext, whose own cache scans
                    // that context before AddContext returns.
                    SheetContext context = ((StyledCell)(object)shape).StyleValue();
                    this.AddContext(context);
                }
                // Any kind of shape can carry a hyperlink, and its relation is registered before
                // the nested-shape check.
                if (shape.GetImageData() != null)
                {
                    this.RegisterHyperlink(shape.GetImageData());
                }
                // Nested shapes keep the relations registered above but are left out of the
                // result.
                if (shape.IsNestedShape())
                {
                    continue;
                }
                if (EnumTextConverter2.IsSuccessResult(shape) || shape.Mode() == ShapeKind.Picture || shape.Mode() == ShapeKind.Chart || shape.Mode() == ShapeKind.Text || shape.Mode() == ShapeKind.Group || shape.Mode() == ShapeKind.AutoShape || shape.Mode() == ShapeKind.OfficeArt || shape.Mode() == ShapeKind.Polygon)
                {
                    found[count++] = shape;
                    // Raising the counter here keeps NextPictureIndex from reusing this shape's
                    // EndIndex.
                    this.UpdatePictureCounter(shape);
                }
            }
        }
        finally
        {
            // Disposes the enumerator as a foreach would, even when a cast above throws.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        DrawingObject[] result = new DrawingObject[count];
        Array.Copy(found, result, count);
        return result;
    }

    /// <summary>
    /// For example, a shape with EndIndex 7 when the counter is 3 sets the counter to 8. An
    /// EndIndex below the counter leaves it unchanged.
    /// </summary>
    private void UpdatePictureCounter(DrawingObject shape)
    {
        if (shape.Offset != null && shape.Offset.EndIndex >= this.PictureCounter)
        {
            this.PictureCounter = shape.Offset.EndIndex + 1;
        }
    }

    /// <summary>
    /// The PictureContext is built before BaseIndex is incremented. A nested chart inside it
    /// therefore takes its index first, and the outer context gets the higher one.
    /// </summary>
    private void AddContext(SheetContext context)
    {
        PictureContext pictureContext = new PictureContext(this.Writer, context);
        // BaseIndex lives on the shared Writer, so each context in the package gets a distinct
        // index.
        this.Writer.BaseIndex++;
        pictureContext.ShapeIndex = this.Writer.BaseIndex;
        string target = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + EnumTextConverter2.ToInvariantString(pictureContext.ShapeIndex) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
        pictureContext.ShapeRelationId = this.RegisterRelation(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), target, null);
        this.Contexts.Add(pictureContext);
    }

    /// <summary>
    /// Uses no cache state. It returns true only when the sheet has a drawing target and at least
    /// one AutoShape whose Offset has a Path.
    /// </summary>
    internal bool IsPictureReady(Worksheet2 sheet)
    {
        if (sheet.Pictures == null || sheet.Pictures.DrawingTarget == null)
        {
            return false;
        }
        ShapeCollection shapes = sheet.CurrentSorting();
        int count = shapes.Count;
        if (count == 0)
        {
            return false;
        }
        for (int i = 0; i < count; i++)
        {
            DrawingObject shape = shapes.trj(i);
            if (shape != null && shape.Mode() == ShapeKind.AutoShape && shape.Offset != null && shape.Offset.Path != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// ValidateAddress chooses the form. Kinds 0 and 1 rewrite the address and pass a mode, and
    /// kind 1 gets a prefix when the marker text is present. Every other kind prefixes the raw
    /// address and passes no mode.
    /// </summary>
    private void RegisterHyperlink(Hyperlink link)
    {
        if (link == null)
        {
            return;
        }
        string relationId = null;
        int kind = link.ValidateAddress(this.Writer.Workbook.adbc());
        if (kind == 0 || kind == 1)
        {
            string address = link.Address().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
            if (kind == 1 && address.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)) != -1)
            {
                address = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + address;
            }
            relationId = this.RegisterRelation(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), address, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }
        else
        {
            relationId = this.RegisterRelation(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + link.Address(), null);
        }
        this.ResolvedCache[link] = relationId;
    }

    /// <summary>
    /// Always appends a new relation, even for a type and target that are already present.
    /// </summary>
    internal string RegisterRelation(string type, string target, string mode)
    {
        string relationId = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + this.NextRelationIndex();
        FilePathInfo relation = new FilePathInfo(relationId, type, target, mode);
        this.Relations.Add(relation);
        return relationId;
    }

    /// <summary>
    /// Starts from Relations.Count, so the result always exceeds the count. Entries whose Drive,
    /// read from its fourth character on, does not parse are ignored. For example, three relations
    /// whose numbers are 2, 5 and 9 give 10, and two relations numbered 1 and 2 give 3.
    /// </summary>
    private int NextRelationIndex()
    {
        int highest = this.Relations.Count;
        int count = this.Relations.Count;
        for (int i = 0; i < count; i++)
        {
            FilePathInfo relation = (FilePathInfo)this.Relations[i];
            try
            {
                int value = EnumTextConverter2.ParseInt(relation.Drive.Substring(3));
                if (value > highest)
                {
                    highest = value;
                }
            }
            catch (Exception)
            {
            }
        }
        return highest + 1;
    }
}
