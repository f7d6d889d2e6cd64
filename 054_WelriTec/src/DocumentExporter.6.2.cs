/*
 * Copies state from an in-memory document into a writer and its holder, as part of a larger
 * exporter class. It merges document-wide default paragraph and character formatting into the
 * "Normal" style, hands properties, macro and pool bytes, view and zoom settings to the writer,
 * and swaps the main drawing's background shape for a newly built one. It also records how many
 * characters a comment spans and stamps bookmark ids onto start and end records. Release drops the
 * document and clears the shared collections, so document and bookmarkIds must be set again before
 * the other methods here can run.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal sealed partial class DocExporter
{
    /// <summary>
    /// Merges defaults into the "Normal" style; if no such style exists nothing changes. When a
    /// format has no sprms and reports itself default, the whole default container is imported;
    /// otherwise only sprms whose raw-value key the style lacks are appended, so values already on
    /// the style are kept.
    /// </summary>
    void ApplyDefaultParagraphStyle()
    {
        ParagraphStyle style = document.Styles.FindByName("Normal") as ParagraphStyle;
        if (style == null)
            return;

        // The paragraph step runs only when document.atj is set; the empty case imports
        // DefParaFormat, while the merge case walks atj's sprms.
        if (document.atj != null)
        {
            if ((style.ParagraphFormat.Sprms == null || style.ParagraphFormat.Sprms.Count == 0) && style.ParagraphFormat.IsDefault)
            {
                style.ParagraphFormat.ImportContainer(document.DefParaFormat);
            }
            else if (document.atj.Sprms != null)
            {
                foreach (WordSprm sprm in document.atj.Sprms)
                {
                    if (style.ParagraphFormat.Sprms[sprm.GetRawValue()] == null)
                        style.ParagraphFormat.Sprms.Add(sprm);
                }
            }
        }

        // This return also skips the font-name copies below, so a document without default
        // character sprms leaves the style's fonts untouched.
        if (document.DefCharFormat == null || document.DefCharFormat.Sprms == null)
            return;

        if ((style.CharacterFormat.Sprms == null || style.CharacterFormat.Sprms.Count == 0) && style.CharacterFormat.IsDefault)
        {
            style.CharacterFormat.ImportContainer(document.DefCharFormat);
            // Returning here means the per-key font-name copies below run only on the merge path.
            return;
        }

        foreach (WordSprm sprm in document.DefCharFormat.Sprms)
        {
            if (style.CharacterFormat.Sprms[sprm.GetRawValue()] == null)
                style.CharacterFormat.Sprms.Add(sprm);
        }

        // Each named value is copied only when the style does not already hold it, checked by
        // CharStyleName being null or by HasKey for each font key.
        if (style.CharacterFormat.CharStyleName == null)
            style.CharacterFormat.CharStyleName = document.DefCharFormat.CharStyleName;
        if (!style.CharacterFormat.HasKey(68))
            style.CharacterFormat.FontNameAscii = document.DefCharFormat.FontNameAscii;
        if (!style.CharacterFormat.HasKey(61))
            style.CharacterFormat.FontNameBidi = document.DefCharFormat.FontNameBidi;
        if (!style.CharacterFormat.HasKey(69))
            style.CharacterFormat.FontNameFarEast = document.DefCharFormat.FontNameFarEast;
        if (!style.CharacterFormat.HasKey(70))
            style.CharacterFormat.FontNameNonFarEast = document.DefCharFormat.FontNameNonFarEast;
    }

    void WriteDocumentProperties()
    {
        if (document.BuiltinDocumentProperties != null)
            writer.SetBuiltinProperties(document.BuiltinDocumentProperties.Clone());
        if (document.CustomDocumentProperties != null)
            writer.SetCustomProperties(document.CustomDocumentProperties.Clone());

        writer.SetIsLoaded(document.WriteProtected);
        writer.SetIsReadOnly(document.HasPicture);

        // Each byte array is wrapped in a new MemoryStream, so the writer reads from position
        // zero.
        if (document.MacrosData != null)
            writer.SetMainStream(new MemoryStream(document.MacrosData));
        if (document.MacroCommands != null)
            writer.SetRawBytes(document.MacroCommands);
        if (document.ObjectPool != null)
            writer.SetDataStream(new MemoryStream(document.ObjectPool));
        if (document.GrammarSpellingData != null)
            writer.SetFontTable(document.GrammarSpellingData);

        if (document.DOP != null)
        {
            writer.pqx(document.DOP);
            writer.Holder().rbg().rdz(writer.GetFontTable().niq());
            writer.Holder().rbv(writer.BuiltIn());
        }

        if (document.AssociatedStrings != null)
            writer.SetSignature(document.AssociatedStrings);

        // Reads the first section, so the document needs at least one section or this line throws.
        writer.Holder().SetFacingPages(document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter);
        writer.SetFileName(document.StandardAsciiFont);
        writer.SetLabel(document.StandardFarEastFont);
        writer.SetKeywords(document.StandardNonFarEastFont);
        writer.SetDescription(document.StandardBidiFont);
        writer.Holder().SetViewKind((byte)document.ViewSetup.DocumentViewType);

        // Zoom type and percent are passed only when they differ from None and 100; for example
        // 150 is sent as ushort 150, while 100 leaves the holder's own value.
        if (document.ViewSetup.ZoomType != ZoomType.None)
            writer.Holder().SetZoomType((byte)document.ViewSetup.ZoomType);
        if (document.ViewSetup.ZoomPercent != 100)
            writer.Holder().SetZoomPercent((ushort)document.ViewSetup.ZoomPercent);

        // Variables are serialized only when at least one exists.
        if (document.Variables.Count > 0)
            writer.SetTrailerBytes(document.Variables.ToBytes());
    }

    /// <summary>
    /// Replaces the existing background shape while keeping its id: the old shape's id is read
    /// first, then the old shape leaves both the container's children and the shape index before
    /// the new one is added under the same id. Does nothing when the background type is
    /// NoBackground.
    /// </summary>
    void WriteBackground()
    {
        Background background = document.Background;
        if (background.Type == BackgroundType.NoBackground)
            return;

        // Must run before document.Escher is read, because it may install a new drawing.
        EnsureEscher();
        DocumentDrawing drawing = document.Escher;
        document.DOP.rbj().riy(true);
        ShapeRecordBuilder shape = new ShapeRecordBuilder(document);
        shape.CreateBackgroundShape();
        ShapeRecordBuilder oldShape = drawing.FindDrawingShape();
        int shapeId = oldShape.GetShapeRecord().uky();
        shape.ApplyBackground(document, background);
        DrawingContainerRecord container = drawing.FindTopRecord(ShapeDocType.Main);
        container.GetChildRecords().Remove(oldShape);
        drawing.ShapeIndex().Remove(shapeId);
        container.GetChildRecords().Add(shape);
        drawing.ShapeIndex().Add(shapeId, shape);
    }

    /// <summary>
    /// Property 390 of the shape gives the blip index; uint.MaxValue means none, so the blip is
    /// appended and the index becomes the new count, e.g. a store holding 2 entries gives 3. Any
    /// other value replaces the group child at that index.
    /// </summary>
    void WriteBackgroundShape(ShapeRecordBuilder shape, ShapeRecordBuilder other, Background background, DocumentDrawing drawing)
    {
        PictureBlipEntry blip = new PictureBlipEntry(document);
        blip.LoadFromReader(background.ImageRecord);
        shape.SetPicture(blip);
        uint blipIndex = shape.GetPropertyValue(390);
        if (blipIndex == uint.MaxValue)
        {
            drawing.DrawingGroup.GetBlipStore().GetChildRecords().Add(blip);
            blipIndex = (uint)drawing.DrawingGroup.GetBlipStore().GetChildRecords().Count;
        }
        else
        {
            drawing.ReplaceGroupChild((int)blipIndex, blip);
        }
        shape.ApplyBackgroundPicture(background, (int)blipIndex);
    }

    /// <summary>
    /// A missing or empty drawing is replaced by a fresh one with subdocument roots and returns
    /// early; an existing drawing only gains a blip store when it has none.
    /// </summary>
    void EnsureEscher()
    {
        DocumentDrawing drawing = document.Escher;
        if (drawing == null || drawing.TopRecords.Count == 0)
        {
            drawing = new DocumentDrawing(document);
            drawing.EnsureSubdocumentRoots();
            document.Escher = drawing;
            return;
        }
        if (drawing.DrawingGroup.GetBlipStore() == null)
            drawing.DrawingGroup.GetChildRecords().Add(new BlipStoreContainer(document));
    }

    /// <summary>
    /// BookmarkStartOffset becomes the number of characters written for the comment; for a body
    /// part counting starts after the owner paragraph's end mark, e.g. start 120 and end 135 gives
    /// 15. With neither a body part nor items, start stays 0, so the value equals the current
    /// offset.
    /// </summary>
    void WriteComment(Comment comment)
    {
        int start = 0;
        if (comment.BodyPart != null)
        {
            WriteParagraphFormat(comment.OwnerParagraph);
            Context().InsertChunk(WordChunkType.ParagraphEnd);
            start = (Context() as WordDocumentWriter).CurrentCharOffset();
            WriteRegionItems(comment.BodyPart.BodyItems, false);
        }
        else if (comment.Items.Count > 0)
        {
            start = (Context() as WordDocumentWriter).CurrentCharOffset();
            foreach (ParagraphBase item in comment.Items)
                WriteRun(item, comment.OwnerParagraph);
        }
        int end = (Context() as WordDocumentWriter).CurrentCharOffset();
        comment.Format.BookmarkStartOffset = end - start;
        comment.Format.BookmarkEndOffset = 0;
    }

    /// <summary>
    /// The bookmark table entry holds start as Key and end as Value; an end of 0 leaves the format
    /// unchanged. A zero-length range gets end offset 1, e.g. start 40 and end 40 gives offsets 0
    /// and 1.
    /// </summary>
    void WriteCommentBookmark(Comment comment)
    {
        if (!Bookmarks().ContainsKey(comment.Format.TagBkmk))
            return;
        DictionaryEntry entry = Bookmarks()[comment.Format.TagBkmk];
        int start = (int)entry.Key;
        int end = (int)entry.Value;
        if (end == 0)
            return;
        comment.Format.BookmarkStartOffset = end - start;
        if (comment.Format.BookmarkStartOffset != 0)
            comment.Format.BookmarkEndOffset = 0;
        else
            comment.Format.BookmarkEndOffset = 1;
    }

    /// <summary>
    /// Collections are cleared before their fields are nulled, so they are emptied as well as
    /// unlinked from this exporter.
    /// </summary>
    internal void Release()
    {
        document = null;
        textBoxes = null;
        headerTextBoxes = null;
        comments = null;
        footnotes = null;
        endnotes = null;
        if (bookmarkIds != null)
        {
            bookmarkIds.Clear();
            bookmarkIds = null;
        }
        if (namedCache != null)
        {
            namedCache.Clear();
            namedCache = null;
        }
        if (associatedStrings != null)
        {
            associatedStrings.Clear();
            associatedStrings = null;
        }
        if (fieldStack != null)
        {
            fieldStack.Clear();
            fieldStack = null;
        }
        if (bookmarks != null)
        {
            bookmarks.Clear();
            bookmarks = null;
        }
        if (pictures != null)
        {
            pictures.Clear();
            pictures = null;
        }
    }

    /// <summary>
    /// Only names present in bookmarkIds are stamped; a start takes the record from GetOtherProps,
    /// an end the one from Target, and the id is narrowed to ushort. A non-null name after Release
    /// throws, since bookmarkIds is then null.
    /// </summary>
    void WriteBookmark(string name, bool isStart)
    {
        if (name == null || !bookmarkIds.ContainsKey(name))
            return;
        BookmarkRef bookmark = null;
        if (isStart)
            bookmark = Context().GetOtherProps();
        else
            bookmark = Context().Target();
        bookmark.Category = (ushort)bookmarkIds[name];
    }

    /// <summary>
    /// Non-merge fields yield an empty string; with a non-empty prefix the result joins prefix, the
    /// separator returned by ClipboardData.b and the field name, and a null field name adds nothing
    /// to that join.
    /// </summary>
    string GetMergeFieldName(Field field)
    {
        string name = string.Empty;
        MergeField mergeField = field as MergeField;
        if (mergeField == null)
            return name;
        if (mergeField.FieldName != null)
            name = mergeField.FieldName;
        if (mergeField.Prefix != null && mergeField.Prefix != "")
            name = mergeField.Prefix + Spire.CompoundFile.Doc.ClipboardData.b("", 13) + mergeField.FieldName;
        return name;
    }

    /// <summary>
    /// Link and embed fields return an empty string; every other field returns its Text.
    /// </summary>
    string GetFieldValue(Field field, string value)
    {
        string text = string.Empty;
        if (field.Type == FieldType.FieldLink || field.Type == FieldType.FieldEmbed)
            return text;
        text = field.Text;
        return text;
    }
}
