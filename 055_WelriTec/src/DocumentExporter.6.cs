internal sealed partial class DocumentExporter
{
    /// <summary>
    /// Looks up a paragraph style by name and layers the document defaults under it. It returns
    /// null when no such style exists. Otherwise it returns the found style, or a clone of it when
    /// paragraph defaults are merged in.
    /// </summary>
    private WelriTec.Documents.ParagraphStyle MergeDefaultStyle()
    {
        WelriTec.Documents.ParagraphStyle style = document.Styles.FindByName(WelriTec.Collections.ColumnCollection.b("", 1)) as WelriTec.Documents.ParagraphStyle;
        if (style == null)
        {
            return null;
        }
        WelriTec.Documents.ParagraphStyle result = style;
        // Paragraph defaults come from document.bhl. When bhl is null, or when bhl.Sprms is null
        // in the branch below, result stays the found style itself rather than a copy.
        if (document.bhl != null)
        {
            // When the style already carries paragraph settings, only default sprms whose key
            // (from ᜂ()) the clone lacks are added, so the style's own entries take precedence.
            // Otherwise the whole DefParaFormat is imported into a clone.
            if ((style.ParagraphFormat.Sprms != null && style.ParagraphFormat.Sprms.ᜆ() != 0) || !style.ParagraphFormat.IsDefault)
            {
                if (document.bhl.Sprms != null)
                {
                    result = style.Clone() as WelriTec.Documents.ParagraphStyle;
                    // Example: if the style holds key A and the defaults hold keys A and B, only B
                    // is added and the style keeps its own value for A.
                    foreach (SprmEntry paraEntry in document.bhl.Sprms)
                    {
                        if (result.ParagraphFormat.Sprms.ᜇ((int)paraEntry.ᜂ()) == null)
                        {
                            result.ParagraphFormat.Sprms.ᜆ(paraEntry);
                        }
                    }
                }
            }
            else
            {
                result = style.Clone() as WelriTec.Documents.ParagraphStyle;
                result.ParagraphFormat.ImportContainer(document.DefParaFormat);
            }
        }
        // With no character defaults there is nothing more to merge, so the result of the
        // paragraph step is returned unchanged.
        if (document.DefCharFormat == null || document.DefCharFormat.Sprms == null)
        {
            return result;
        }
        // The same precedence rule applies to character formatting. Existing character entries
        // stay as they are, and only keys absent from the result are taken from
        // DefCharFormat.Sprms.
        if ((style.CharacterFormat.Sprms != null && style.CharacterFormat.Sprms.ᜆ() != 0) || !style.CharacterFormat.IsDefault)
        {
            if (style.CharacterFormat.Sprms != null)
            {
                foreach (SprmEntry charEntry in document.DefCharFormat.Sprms)
                {
                    if (result.CharacterFormat.Sprms.ᜇ((int)charEntry.ᜂ()) == null)
                    {
                        result.CharacterFormat.Sprms.ᜆ(charEntry);
                    }
                }
            }
            // The character style name and the four font names are filled from the defaults only
            // when the result does not already set them. The fonts are checked by the keys 230,
            // 270, 235 and 240.
            if (result.CharacterFormat.CharStyleName == null)
            {
                result.CharacterFormat.CharStyleName = document.DefCharFormat.CharStyleName;
            }
            if (!result.CharacterFormat.HasKey(230))
            {
                result.CharacterFormat.FontNameAscii = document.DefCharFormat.FontNameAscii;
            }
            if (!result.CharacterFormat.HasKey(270))
            {
                result.CharacterFormat.FontNameBidi = document.DefCharFormat.FontNameBidi;
            }
            if (!result.CharacterFormat.HasKey(235))
            {
                result.CharacterFormat.FontNameFarEast = document.DefCharFormat.FontNameFarEast;
            }
            if (!result.CharacterFormat.HasKey(240))
            {
                result.CharacterFormat.FontNameNonFarEast = document.DefCharFormat.FontNameNonFarEast;
            }
        }
        else
        {
            // The style has no character settings of its own, so all of DefCharFormat is imported
            // at once.
            result.CharacterFormat.ImportContainer(document.DefCharFormat);
        }
        return result;
    }

    /// <summary>
    /// Feeds document-level data to chunkWriter in a fixed sequence: properties (as clones),
    /// protection and picture flags, macros, OLE objects, grammar data, DOP settings, associated
    /// strings, fonts, view settings and variables. Optional parts are skipped when null or empty.
    /// Sections[0] is read unconditionally, so the document needs at least one section.
    /// </summary>
    private void WriteDocumentProperties()
    {
        if (document.BuiltinDocumentProperties != null)
        {
            chunkWriter.ᜀ(document.BuiltinDocumentProperties.Clone());
        }
        if (document.CustomDocumentProperties != null)
        {
            chunkWriter.ᜀ(document.CustomDocumentProperties.Clone());
        }
        chunkWriter.ᜀ(document.WriteProtected);
        chunkWriter.ᜁ(document.HasPicture);
        if (document.MacrosData != null)
        {
            // Raw macro bytes are wrapped in a MemoryStream before being handed to the writer.
            chunkWriter.ᜀ(new System.IO.MemoryStream(document.MacrosData));
        }
        if (document.MacroCommands != null)
        {
            chunkWriter.ᜁ(document.MacroCommands);
        }
        // OLE objects are serialized into a single byte block only when there is at least one.
        if (OleObjects().Count > 0)
        {
            chunkWriter.ᜁ(new System.IO.MemoryStream(WelriTec.Fields.DocOleObject.ᜀ(OleObjects())));
        }
        if (document.GrammarSpellingData != null)
        {
            chunkWriter.ᜀ(document.GrammarSpellingData);
        }
        if (document.DOP != null)
        {
            chunkWriter.ᜀ(document.DOP);
            chunkWriter.ᜊ().ᜪ().ᜀ(chunkWriter.gtr().ᜀ());
            // The default tab width is multiplied by 20 and cast to ushort. For example, 36
            // becomes 720.
            chunkWriter.ᜊ().ᜁ((ushort)(document.Sections[0].PageSetup.DefaultTabWidth * 20f));
            chunkWriter.ᜊ().ᜊ(document.Sections[0].PageSetup.GutterAtTop);
            chunkWriter.ᜊ().ᜀ(chunkWriter.__n8e460346e8391531988bbcb9());
        }
        if (document.AssociatedStrings != null)
        {
            chunkWriter.ᜂ(document.AssociatedStrings);
        }
        chunkWriter.ᜊ().ᜀ(document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter);
        chunkWriter.ᜃ(document.StandardAsciiFont);
        chunkWriter.ᜄ(document.StandardFarEastFont);
        chunkWriter.ᜂ(document.StandardNonFarEastFont);
        chunkWriter.ᜅ(document.StandardBidiFont);
        chunkWriter.ᜊ().ᜈ((byte)document.ViewSetup.DocumentViewType);
        // Zoom type is written only when it is not None, and zoom percent only when it is not 100,
        // so default view values are left out.
        if (document.ViewSetup.ZoomType != WelriTec.Documents.ZoomType.None)
        {
            chunkWriter.ᜊ().ᜁ((byte)document.ViewSetup.ZoomType);
        }
        if (document.ViewSetup.ZoomPercent != 100)
        {
            chunkWriter.ᜊ().ᜀ((ushort)document.ViewSetup.ZoomPercent);
        }
        if (document.Variables.Count > 0)
        {
            chunkWriter.ᜀ(document.Variables.ᜀ());
        }
    }

    /// <summary>
    /// Replaces the background shape container in the main Escher drawing and returns at once when
    /// there is no background. It first ensures an Escher container exists and sets a flag through
    /// DOP.ᜠ().ᜉ(true). It then builds the new container and swaps it in for the old one, both in
    /// the main shape document's list and in drawing.ᜉ().
    /// </summary>
    private void WriteBackground()
    {
        WelriTec.Background background = document.Background;
        if (background.Type == WelriTec.Documents.BackgroundType.NoBackground)
        {
            return;
        }
        EnsureEscherContainer();
        DrawingContainer drawing = document.Escher;
        document.DOP.ᜠ().ᜉ(true);
        EscherContainer backgroundContainer = new EscherContainer(document);
        backgroundContainer.ᜅ();
        EscherContainer oldContainer = drawing.ᜇ();
        // The old container's index is read before anything is removed, so the new container can
        // be inserted at that same index.
        int containerIndex = oldContainer.ᜄ().ᜀ();
        backgroundContainer.ᜀ(document, background);
        EscherShape2 shapeDoc = drawing.ᜀ(WelriTec.Core.DataStreamParser.Escher.ShapeDocType.Main);
        shapeDoc.diq().Remove(oldContainer);
        drawing.ᜉ().Remove(containerIndex);
        shapeDoc.diq().Add(backgroundContainer);
        drawing.ᜉ().Add(containerIndex, backgroundContainer);
    }

    /// <summary>
    /// Registers the background image as a blip and ties it to the container through fill property
    /// 390. If the container reports uint.MaxValue for that property, the blip is appended to the
    /// store and its id becomes the new store count. For example, a store holding 2 blips gives id
    /// 3. Otherwise the blip is placed at the existing id.
    /// </summary>
    private void WriteBackgroundPicture(EscherContainer container, EscherContainer parentContainer, WelriTec.Background background, DrawingContainer drawing)
    {
        const int FillBlipPropertyId = 390;
        BlipRecord blip = new BlipRecord(document);
        blip.ᜀ(background.ImageRecord);
        container.ᜀ(blip);
        uint blipId = container.ᜁ(FillBlipPropertyId);
        if (blipId == uint.MaxValue)
        {
            drawing.kac.ᜀ().diq().Add(blip);
            blipId = (uint)drawing.kac.ᜀ().diq().Count;
        }
        else
        {
            drawing.ᜀ((int)blipId, blip);
        }
        // The container is updated only after the id is settled, because it needs the final blip
        // id.
        container.ᜀ(background, (int)blipId);
    }

    /// <summary>
    /// Makes document.Escher usable before a background is written. A fresh, initialized
    /// DrawingContainer replaces one that is null or whose kad is empty. Otherwise a ShapeRecord is
    /// added when kac.ᜀ() returns null.
    /// </summary>
    private void EnsureEscherContainer()
    {
        DrawingContainer drawing = document.Escher;
        if (drawing == null || drawing.kad.Count == 0)
        {
            drawing = new DrawingContainer(document);
            drawing.ᜄ();
            document.Escher = drawing;
            return;
        }
        if (drawing.kac.ᜀ() == null)
        {
            drawing.kac.diq().Add(new ShapeRecord(document));
        }
    }

    /// <summary>
    /// Writes a comment's content and stores its length, measured with ChunkWriter.ᜟ() before and
    /// after, as BookmarkStartOffset, with BookmarkEndOffset set to 0. With a BodyPart, the owner
    /// paragraph is written and ended before the start position is taken, so the length covers only
    /// the body regions. Otherwise the inline items are processed, and commentStart stays 0 when
    /// there are none.
    /// </summary>
    private void WriteCommentBody(WelriTec.Fields.Comment comment)
    {
        int commentStart = 0;
        if (comment.BodyPart != null)
        {
            WriteParagraph((WelriTec.Interface.IParagraph)comment.OwnerParagraph);
            CurrentNode().ᜀ(WelriTec.Core.WordChunkType.ParagraphEnd);
            commentStart = (CurrentNode() as ChunkWriter).ᜟ();
            WriteBodyRegions(comment.BodyPart.BodyItems, false);
        }
        else if (comment.Items.Count > 0)
        {
            commentStart = (CurrentNode() as ChunkWriter).ᜟ();
            foreach (WelriTec.Fields.ParagraphBase item in comment.Items)
            {
                ProcessParagraphItem(item, (WelriTec.Interface.IParagraph)comment.OwnerParagraph);
            }
        }
        int commentEnd = (CurrentNode() as ChunkWriter).ᜟ();
        comment.Format.BookmarkStartOffset = commentEnd - commentStart;
        comment.Format.BookmarkEndOffset = 0;
    }

    /// <summary>
    /// Takes the comment's begin and end positions from the ranges stored by comment id. It leaves
    /// the comment unchanged when the id is unknown or the end is 0. Example: begin 10 and end 25
    /// give a start offset of 15 and an end offset of 0, while begin 25 and end 25 give 0 and 1.
    /// </summary>
    private void SetCommentBookmarkOffsets(WelriTec.Fields.Comment comment)
    {
        if (!EntriesById().ContainsKey(comment.Format.CommentId))
        {
            return;
        }
        System.Collections.DictionaryEntry commentRange = EntriesById()[comment.Format.CommentId];
        int rangeBegin = (int)commentRange.Key;
        int rangeEnd = (int)commentRange.Value;
        if (rangeEnd == 0)
        {
            return;
        }
        comment.Format.BookmarkStartOffset = rangeEnd - rangeBegin;
        if (comment.Format.BookmarkStartOffset != 0)
        {
            comment.Format.BookmarkEndOffset = 0;
        }
        else
        {
            comment.Format.BookmarkEndOffset = 1;
        }
    }

    /// <summary>
    /// Clears the owned collections and drops every reference, including document. Any later method
    /// that reads these fields would meet null, so this call must come after all writing is done.
    /// </summary>
    internal void ReleaseResources()
    {
        document = null;
        textBoxes = null;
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
        comments = null;
        if (pictures != null)
        {
            pictures.Clear();
            pictures = null;
        }
        if (oleObjects != null)
        {
            oleObjects.Clear();
            oleObjects = null;
        }
        groupTextBoxes = null;
        footnotes = null;
        endnotes = null;
        if (bookmarkIds != null)
        {
            bookmarkIds.Clear();
            bookmarkIds = null;
        }
        if (commentRanges != null)
        {
            commentRanges.Clear();
            commentRanges = null;
        }
        if (bookmarkNames != null)
        {
            bookmarkNames.Clear();
            bookmarkNames = null;
        }
    }

    /// <summary>
    /// Emits a bookmark start or end marker carrying the id registered for the name. A null name,
    /// or a name without an id in bookmarkIds, writes nothing.
    /// </summary>
    private void WriteBookmark(string name, bool isStart)
    {
        if (name == null || !bookmarkIds.ContainsKey(name))
        {
            return;
        }
        PropertyValue bookmarkValue;
        if (isStart)
        {
            bookmarkValue = CurrentNode().ᜅ();
        }
        else
        {
            bookmarkValue = CurrentNode().ᜂ();
        }
        bookmarkValue.ᜀ((ushort)bookmarkIds[name]);
    }

    /// <summary>
    /// Returns an empty string when the field is not a MergeField. Otherwise it returns the field
    /// name, or prefix + separator + name when the prefix is non-empty.
    /// </summary>
    private string GetMergeFieldText(WelriTec.Fields.Field field)
    {
        string text = string.Empty;
        WelriTec.Fields.MergeField mergeField = field as WelriTec.Fields.MergeField;
        if (mergeField == null)
        {
            return text;
        }
        if (mergeField.FieldName != null)
        {
            text = mergeField.FieldName;
        }
        if (mergeField.Prefix != null && mergeField.Prefix != "")
        {
            text = mergeField.Prefix + WelriTec.Collections.ColumnCollection.b("", 0) + mergeField.FieldName;
        }
        return text;
    }

    private string GetFieldResult(WelriTec.Fields.Field field, string fieldCode)
    {
        // Link and embed fields get an empty result. Every other field type returns its Text.
        if (field.Type == WelriTec.FieldType.FieldLink || field.Type == WelriTec.FieldType.FieldEmbed)
        {
            return string.Empty;
        }
        return field.Text;
    }
}
