internal sealed partial class DocumentConverter
{
    /// <summary>
    /// When the paragraph style found by name already carries its own formatting (ᜈ non-zero or
    /// IsDefault false), the defaults are merged in entry by entry so that the style's own settings
    /// win. Otherwise the whole default container is imported. Paragraph and character formatting
    /// go through this choice separately.
    /// </summary>
    private void CopyDefaultStyleFormatting() {
        WelriTec.Documents.ParagraphStyle style;
        // If no style has that name, or the match is not a ParagraphStyle, the method changes
        // nothing.
        if ((style = document.Styles.FindByName(WelriTec.BookmarkStart.b("", 17)) as WelriTec.Documents.ParagraphStyle) != null) {
            // Only the paragraph merge depends on document.zr; the character merge below runs
            // whether or not zr is set.
            if (document.zr != null) {
                if ((style.ParagraphFormat.Sprms != null && style.ParagraphFormat.Sprms.ᜈ() != 0) || !style.ParagraphFormat.IsDefault) {
                    if (document.zr.Sprms != null) {
                        System.Collections.IEnumerator paraEnumerator = document.zr.Sprms.GetEnumerator();
                        try {
                            while (paraEnumerator.MoveNext()) {
                                spr᪱ paraSprm = (spr᪱)paraEnumerator.Current;
                                // An entry from zr is passed to ᜆ only when ᜇ returns null for
                                // that entry's ᜃ value, so values the style already holds stay as
                                // they are.
                                if (style.ParagraphFormat.Sprms.ᜇ((int)paraSprm.ᜃ()) == null) {
                                    style.ParagraphFormat.Sprms.ᜆ(paraSprm);
                                }
                            }
                        } finally {
                            (paraEnumerator as System.IDisposable)?.Dispose();
                        }
                    }
                } else {
                    // This branch imports DefParaFormat, while the merge branch above draws its
                    // entries from zr.
                    style.ParagraphFormat.ImportContainer(document.DefParaFormat);
                }
            }
            // Character defaults are applied only when DefCharFormat and its Sprms both exist.
            if (document.DefCharFormat != null && document.DefCharFormat.Sprms != null) {
                if ((style.CharacterFormat.Sprms != null && style.CharacterFormat.Sprms.ᜈ() != 0) || !style.CharacterFormat.IsDefault) {
                    System.Collections.IEnumerator charEnumerator = document.DefCharFormat.Sprms.GetEnumerator();
                    try {
                        while (charEnumerator.MoveNext()) {
                            spr᪱ charSprm = (spr᪱)charEnumerator.Current;
                            if (style.CharacterFormat.Sprms.ᜇ((int)charSprm.ᜃ()) == null) {
                                style.CharacterFormat.Sprms.ᜆ(charSprm);
                            }
                        }
                    } finally {
                        (charEnumerator as System.IDisposable)?.Dispose();
                    }
                    // After the entry merge, these named properties are filled one at a time.
                    // CharStyleName is copied only when null, and each font name only when HasKey
                    // is false for the number checked beside it.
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
                } else {
                    style.CharacterFormat.ImportContainer(document.DefCharFormat);
                }
            }
        }
    }

    /// <summary>
    /// Copies document-level metadata, raw stream bytes and view settings onto binaryWriter.
    /// Property collections are cloned rather than shared, and byte arrays are either wrapped in a
    /// MemoryStream or assigned directly.
    /// </summary>
    private void WriteDocumentProperties() {
        if (document.BuiltinDocumentProperties != null)
            binaryWriter.BuiltinProperties = document.BuiltinDocumentProperties.Clone();
        if (document.CustomDocumentProperties != null)
            binaryWriter.CustomProperties = document.CustomDocumentProperties.Clone();
        binaryWriter.IsEncrypted = document.WriteProtected;
        binaryWriter.IsSaved = document.HasPicture;
        if (document.MacrosData != null)
            binaryWriter.MainStream = new System.IO.MemoryStream(document.MacrosData);
        if (document.MacroCommands != null)
            binaryWriter.StreamBytes = document.MacroCommands;
        if (document.ObjectPool != null)
            binaryWriter.TempStream = new System.IO.MemoryStream(document.ObjectPool);
        if (document.GrammarSpellingData != null)
            binaryWriter.HeaderBytes = document.GrammarSpellingData;
        if (document.DOP != null) {
            binaryWriter.Settings = document.DOP;
            // Settings becomes document.DOP, and the value from the writer's own method is passed
            // to ᜀ right after.
            binaryWriter.Settings.ᜀ(binaryWriter.__n8e460346e8391531988bbcb9());
        }
        if (document.AssociatedStrings != null)
            binaryWriter.ProtectionKey = document.AssociatedStrings;
        // From here Settings is used without a null check, and Sections[0] needs at least one
        // section. Both must hold even when DOP was null above.
        binaryWriter.Settings.ᜀ(document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter);
        binaryWriter.DocumentName = document.StandardAsciiFont;
        binaryWriter.Password = document.StandardFarEastFont;
        binaryWriter.Company = document.StandardNonFarEastFont;
        binaryWriter.Author = document.StandardBidiFont;
        binaryWriter.Settings.ᜉ((byte)document.ViewSetup.DocumentViewType);
        // Zoom values are written only when they differ from the defaults. For example, ZoomType
        // None with ZoomPercent 100 leaves Settings untouched.
        if (document.ViewSetup.ZoomType != WelriTec.Documents.ZoomType.None)
            binaryWriter.Settings.ᜁ((byte)document.ViewSetup.ZoomType);
        if (document.ViewSetup.ZoomPercent != 100)
            binaryWriter.Settings.ᜀ((ushort)document.ViewSetup.ZoomPercent);
        // Variables are handed over only when at least one exists.
        if (document.Variables.Count > 0)
            binaryWriter.Variables = document.Variables.ᜀ();
    }

    /// <summary>
    /// Replaces the shape returned by escher.ᜆ with a new ShapeRecord2 built from the background.
    /// The new shape reuses the old shape's id, so both the main container's list and the id map
    /// now point to it. Nothing happens for NoBackground.
    /// </summary>
    private void WriteBackground() {
        WelriTec.Background background = document.Background;
        if (background.Type != WelriTec.Documents.BackgroundType.NoBackground) {
            // EnsureEscher runs first so that document.Escher is set before it is read on the next
            // line.
            EnsureEscher();
            DocumentContext escher = document.Escher;
            document.DOP.gqb().ᜉ(true);
            ShapeRecord2 backgroundShape = new ShapeRecord2(document);
            backgroundShape.ᜆ();
            ShapeRecord2 oldShape = escher.ᜆ();
            // The id is read from the old shape before that shape is removed, because the new
            // shape takes this id.
            int shapeId = oldShape.ᜅ().ᜀ();
            backgroundShape.ᜀ(document, background);
            sprᰨ mainContainer = escher.ᜀ(WelriTec.Core.DataStreamParser.Escher.ShapeDocType.Main);
            mainContainer.bdk().Remove(oldShape);
            // The old entry under shapeId is removed before the new shape is added under the same
            // id.
            escher.ᜈ().Remove(shapeId);
            mainContainer.bdk().Add(backgroundShape);
            escher.ᜈ().Add(shapeId, backgroundShape);
        }
    }

    /// <summary>
    /// Wraps the background's ImageRecord in a PictureRecord, attaches it to the shape and records
    /// which picture slot the shape uses.
    /// </summary>
    private void AddBackgroundPicture(ShapeRecord2 backgroundShape, ShapeRecord2 oldShape, WelriTec.Background background, DocumentContext context) {
        PictureRecord picture = new PictureRecord(document);
        picture.ᜀ(background.ImageRecord);
        backgroundShape.ᜀ(picture);
        uint existingIndex = backgroundShape.ᜁ(390);
        uint pictureIndex;
        // A result of uint.MaxValue from ᜁ(390) means no slot yet. The picture is then appended,
        // and the slot number is the count after appending, so two existing entries give 3.
        if (existingIndex == uint.MaxValue) {
            context.fpg.ᜀ().bdk().Add(picture);
            pictureIndex = (uint)context.fpg.ᜀ().bdk().Count;
        } else {
            pictureIndex = existingIndex;
            // When a slot already exists, its number is kept and the picture is handed to ᜀ with
            // it.
            context.ᜀ((int)pictureIndex, picture);
        }
        backgroundShape.ᜀ(background, (int)pictureIndex);
    }

    /// <summary>
    /// An existing context is kept only when it is non-null and fph has entries; in that case a
    /// ShapeRecord is added when fpg.ᜀ() is null. Otherwise a new context is created, ᜄ is called
    /// on it and it is stored on the document, replacing any empty one.
    /// </summary>
    private void EnsureEscher() {
        DocumentContext escher = document.Escher;
        if (escher != null && escher.fph.Count != 0) {
            if (escher.fpg.ᜀ() == null)
                escher.fpg.bdk().Add(new ShapeRecord(document));
        } else {
            escher = new DocumentContext(document);
            escher.ᜄ();
            document.Escher = escher;
        }
    }

    /// <summary>
    /// The active writer must be a sprṌ, since the ᜟ values read from it are cast without a check.
    /// With a BodyPart, the owner paragraph and its paragraph end are written before the start
    /// value is taken. Otherwise the start is taken first and each item is written against the
    /// owner paragraph.
    /// </summary>
    private void WriteCommentBody(WelriTec.Fields.Comment comment) {
        int startPosition = 0;
        if (comment.BodyPart != null) {
            WriteParagraph((WelriTec.Interface.IParagraph)comment.OwnerParagraph);
            GetActiveWriter().ᜀ(WelriTec.Core.WordChunkType.ParagraphEnd);
            startPosition = (GetActiveWriter() as sprṌ).ᜟ();
            WriteRegion(comment.BodyPart.BodyItems, false);
        } else if (comment.Items.Count > 0) {
            startPosition = (GetActiveWriter() as sprṌ).ᜟ();
            System.Collections.IEnumerator e = comment.Items.GetEnumerator();
            try {
                while (e.MoveNext()) {
                    WelriTec.Fields.ParagraphBase paragraphBase = (WelriTec.Fields.ParagraphBase)e.Current;
                    WriteParagraphItem(paragraphBase, comment.OwnerParagraph);
                }
            } finally {
                (e as System.IDisposable)?.Dispose();
            }
        }
        // BookmarkStartOffset is the span written, for example 52 minus 40 gives 12. If the
        // comment had neither a body nor items, start stays 0 and the offset equals the full
        // current value.
        int endPosition = (GetActiveWriter() as sprṌ).ᜟ();
        comment.Format.BookmarkStartOffset = endPosition - startPosition;
        comment.Format.BookmarkEndOffset = 0;
    }

    /// <summary>
    /// Looks up TagBkmk in the entry map and treats the entry's Key as start and its Value as end.
    /// Nothing changes when the tag is absent or the end is 0. Otherwise, start 10 and end 15 give
    /// offsets 5 and 0, while start 15 and end 15 give offsets 0 and 1.
    /// </summary>
    private void SetCommentBookmarkOffsets(WelriTec.Fields.Comment comment) {
        if (GetEntryMap().ContainsKey(comment.Format.TagBkmk)) {
            System.Collections.DictionaryEntry dictionaryEntry = GetEntryMap()[comment.Format.TagBkmk];
            int value = (int)dictionaryEntry.Key;
            int num = (int)dictionaryEntry.Value;
            if (num != 0) {
                comment.Format.BookmarkStartOffset = num - value;
                if (comment.Format.BookmarkStartOffset != 0)
                    comment.Format.BookmarkEndOffset = 0;
                else
                    comment.Format.BookmarkEndOffset = 1;
            }
        }
    }

    /// <summary>
    /// Drops the document and every cached collection, clearing dictionaries and lists before
    /// releasing them. The converter cannot be used after this, because document is null.
    /// </summary>
    internal void ReleaseResources() {
        document = null;
        if (textBoxes != null) {
            textBoxes = null;
        }
        if (headerTextBoxes != null) {
            headerTextBoxes = null;
        }
        if (comments != null) {
            comments = null;
        }
        if (footnotes != null) {
            footnotes = null;
        }
        if (endnotes != null) {
            endnotes = null;
        }
        if (bookmarkIds != null) {
            bookmarkIds.Clear();
            bookmarkIds = null;
        }
        if (styleEntries != null) {
            styleEntries.Clear();
            styleEntries = null;
        }
        if (bookmarkNames2 != null) {
            bookmarkNames2.Clear();
            bookmarkNames2 = null;
        }
        if (fieldStack != null) {
            fieldStack.Clear();
            fieldStack = null;
        }
        if (bookmarkEntries != null) {
            bookmarkEntries.Clear();
            bookmarkEntries = null;
        }
        if (pictures != null) {
            pictures.Clear();
            pictures = null;
        }
    }

    /// <summary>
    /// Writes the stored id of a known bookmark, cast to ushort, into one of two CharacterFormat2
    /// objects from the active writer, chosen by flag. A null or unknown name writes nothing.
    /// </summary>
    private void AppendBookmarkIndex(string name, bool flag) {
        if (name != null && bookmarkIds.ContainsKey(name)) {
            CharacterFormat2 format;
            if (flag)
                format = GetActiveWriter().ᜈ();
            else
                format = GetActiveWriter().ᜆ();
            format.ᜀ((ushort)bookmarkIds[name]);
        }
    }

    /// <summary>
    /// Non-merge fields give an empty string. A non-empty Prefix is joined to FieldName with a
    /// separator string, and if FieldName is null the result is the prefix and separator alone.
    /// </summary>
    private string GetMergeFieldName(WelriTec.Fields.Field field) {
        string result = string.Empty;
        if (field is WelriTec.Fields.MergeField) {
            WelriTec.Fields.MergeField mergeField = field as WelriTec.Fields.MergeField;
            if (mergeField.FieldName != null)
                result = mergeField.FieldName;
            if (mergeField.Prefix != null && mergeField.Prefix != "")
                result = mergeField.Prefix + WelriTec.BookmarkStart.b("", 5) + mergeField.FieldName;
        }
        return result;
    }

    /// <summary>
    /// FieldLink and FieldEmbed fields give an empty string; every other field type gives its Text.
    /// </summary>
    private string GetFieldText(WelriTec.Fields.Field field, string value) {
        string result = string.Empty;
        if (field.Type != WelriTec.FieldType.FieldLink && field.Type != WelriTec.FieldType.FieldEmbed)
            result = field.Text;
        return result;
    }
}
