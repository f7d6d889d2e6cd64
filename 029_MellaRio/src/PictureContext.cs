/*
 * Wraps one SheetContext for writing. It builds a PictureCache over the context and keeps that
 * cache only when the cache produced markup. The markup and any images added through
 * RegisterShapeImage are linked through this context's own relation list. That list is numbered
 * apart from the cache's relations.
 */
using System.Collections;
using System.Drawing;
using System.IO;

internal class PictureContext
{
    internal System.Collections.ArrayList Images = new System.Collections.ArrayList();
    internal System.Collections.ArrayList Relations = new System.Collections.ArrayList();
    /// <summary>
    /// Stays -1 until PictureCache.AddContext assigns it from the Writer's BaseIndex.
    /// </summary>
    internal int ShapeIndex = -1;
    internal string ShapeRelationId;
    internal PictureCache Cache;
    internal PackageWriter5 Writer;
    internal SheetContext Shape;

    internal PictureContext(PackageWriter5 writer, SheetContext shape)
    {
        this.Writer = writer;
        this.Shape = shape;
        // Writer and Shape must already be set, because the PictureCache constructor reads both.
        // Building the cache runs its full shape scan, which can recurse into nested contexts.
        this.Cache = new PictureCache(this);
        // Null markup means no shapes were kept, so the cache is dropped and no relation is added.
        if (this.Cache.PictureMarkup == null)
        {
            this.Cache = null;
            return;
        }
        this.Cache.MarkupRelationId = this.AddRelation("M", "M" + this.Cache.PictureMarkup, null);
    }

    /// <summary>
    /// Works like PictureCache.RegisterImage but records into this context's Images and Relations.
    /// Null or empty data returns null.
    /// </summary>
    internal string RegisterShapeImage(byte[] data)
    {
        if (data == null || data.Length == 0)
        {
            return null;
        }
        ImageData2 image = new ImageData2();
        image.Bytes = data;
        Image picture = Image.FromStream(new MemoryStream(data));
        image.FileName = EnumTextConverter2.FormatFileName("M", this.Writer.NextUniqueId(), picture.RawFormat);
        this.Images.Add(image);
        image.RelationId = this.AddRelation("M", "M" + image.FileName, null);
        return image.RelationId;
    }

    private string AddRelation(string type, string target, string mode)
    {
        // Ids run from the count plus one and do not look at the existing ids, unlike the cache's
        // NextRelationIndex.
        string relationId = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + (this.Relations.Count + 1);
        FilePathInfo relation = new FilePathInfo(relationId, type, target, mode);
        this.Relations.Add(relation);
        return relationId;
    }
}
