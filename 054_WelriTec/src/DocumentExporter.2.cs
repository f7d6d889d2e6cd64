internal partial class DocumentExporter : System.IDisposable {
    [System.Runtime.CompilerServices.SpecialName]
    private System.Collections.Generic.Dictionary<string, EmbeddedImage> NamedStates() {
        // Creates the `drafts` map on the first call and returns that same instance on later
        // calls, so callers never get null. `Dispose` clears the map and sets it to null, so a
        // call after `Dispose` starts again with a new empty map.
        if (drafts == null) {
            drafts = new System.Collections.Generic.Dictionary<string, EmbeddedImage>();
        }
        return drafts;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private System.Collections.Generic.Dictionary<int, WelriTec.Fields.Footnote> Footnotes() {
        if (footnoteMap == null) {
            footnoteMap = new System.Collections.Generic.Dictionary<int, WelriTec.Fields.Footnote>();
        }
        return footnoteMap;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private System.Collections.Generic.Dictionary<int, WelriTec.Fields.Footnote> Endnotes() {
        if (endnoteMap == null) {
            endnoteMap = new System.Collections.Generic.Dictionary<int, WelriTec.Fields.Footnote>();
        }
        return endnoteMap;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, EmbeddedImage>> NestedStates() {
        if (imageRelationsByPart == null) {
            imageRelationsByPart = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, EmbeddedImage>>();
        }
        return imageRelationsByPart;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private System.Collections.Generic.Stack<WelriTec.Fields.Field> FieldStack() {
        if (fieldStack == null) {
            fieldStack = new System.Collections.Generic.Stack<WelriTec.Fields.Field>();
        }
        return fieldStack;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private System.Collections.Generic.Stack<WelriTec.Fields.Field> PendingFields() {
        if (openFields == null) {
            openFields = new System.Collections.Generic.Stack<WelriTec.Fields.Field>();
        }
        return openFields;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private WelriTec.Fields.Field CurrentField() {
        if (openFields != null && openFields.Count > 0) {
            return openFields.Peek();
        }
        return null;
    }
    private int InitialLevel = 2;
    private int MinimumLevel = 1;
    private int DefaultLevel = 1;
    private int BufferSize = 1024;
    private int HashTableSize = 307;
    /// <summary>
    /// Unlike the lazily built maps above, these lists exist from construction. After `Dispose`
    /// sets them to null no getter recreates them.
    /// </summary>
    private System.Collections.Generic.List<int> PendingIds = new System.Collections.Generic.List<int>();
    private System.Collections.Generic.List<int> ReferenceIds = new System.Collections.Generic.List<int>();
    /// <summary>
    /// `bookmarkIds` (a string-to-int map) and `BookmarkIds` (an int list) differ only by letter
    /// case. They are separate fields and `Dispose` releases each one on its own.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, int> bookmarkIds = new System.Collections.Generic.Dictionary<string, int>();
    private System.Collections.Generic.Dictionary<string, int> LabelToIndex = new System.Collections.Generic.Dictionary<string, int>();
    private System.Collections.Generic.List<int> BookmarkIds = new System.Collections.Generic.List<int>();
    private System.Collections.Generic.List<int> ShapeIds = new System.Collections.Generic.List<int>();
    private bool EnableTracking = true;
    private int Depth = 2;
    /// <summary>
    /// Single-character strings made from char literals: a backslash, a double quote, and the NUL
    /// character.
    /// </summary>
    internal readonly string BackslashText = '\\'.ToString();
    internal readonly string Quote = '"'.ToString();
    internal readonly string NullText = '\0'.ToString();
    private string Suffix = string.Empty;
    /// <summary>
    /// Each exporter owns its own `Random` instance; `Dispose` drops it.
    /// </summary>
    private System.Random RandomSource = new System.Random();

    public DocumentExporter() {
        // The package is created here and `ᜀ` is called on it with the Normal compression level
        // before any part is written.
        archive = new OpcPackage();
        archive.ᜀ(Spire.Compression.CompressionLevel.Normal);
    }

    public void Dispose() {
        // The archive gets `ᜂ` and then `Dispose`, in that order, before the reference is cleared.
        if (archive != null) {
            archive.ᜂ();
            archive.Dispose();
            archive = null;
        }
        // Every collection is null-checked, cleared and then set to null, so a second `Dispose`
        // call finds everything null and does nothing more.
        if (levelOverrides != null) {
            levelOverrides.Clear();
            levelOverrides = null;
        }
        if (sections != null) {
            sections.Clear();
            sections = null;
        }
        if (PendingIds != null) {
            PendingIds.Clear();
            PendingIds = null;
        }
        if (ReferenceIds != null) {
            ReferenceIds.Clear();
            ReferenceIds = null;
        }
        if (templates != null) {
            templates.Clear();
            templates = null;
        }
        if (sources != null) {
            sources.Clear();
            sources = null;
        }
        if (backups != null) {
            backups.Clear();
            backups = null;
        }
        if (drafts != null) {
            drafts.Clear();
            drafts = null;
        }
        if (imageRelationsByPart != null) {
            imageRelationsByPart.Clear();
            imageRelationsByPart = null;
        }
        if (bookmarkIds != null) {
            bookmarkIds.Clear();
            bookmarkIds = null;
        }
        if (BookmarkIds != null) {
            BookmarkIds.Clear();
            BookmarkIds = null;
        }
        if (ShapeIds != null) {
            ShapeIds.Clear();
            ShapeIds = null;
        }
        if (headerFooters != null) {
            headerFooters.Clear();
            headerFooters = null;
        }
        if (fontNames != null) {
            fontNames.Clear();
            fontNames = null;
        }
        if (fieldStack != null) {
            fieldStack.Clear();
            fieldStack = null;
        }
        if (titles != null) {
            titles.Clear();
            titles = null;
        }
        if (streams != null) {
            streams.Clear();
            streams = null;
        }
        if (nestedStreams != null) {
            nestedStreams.Clear();
            nestedStreams = null;
        }
        if (parts != null) {
            parts.Clear();
            parts = null;
        }
        if (entries != null) {
            entries.Clear();
            entries = null;
        }
        if (commentIds != null) {
            commentIds.Clear();
            commentIds = null;
        }
        if (comments != null) {
            comments.Clear();
            comments = null;
        }
        if (footnoteMap != null) {
            footnoteMap.Clear();
            footnoteMap = null;
        }
        if (endnoteMap != null) {
            endnoteMap.Clear();
            endnoteMap = null;
        }
        if (keywords != null) {
            keywords.Clear();
            keywords = null;
        }
        if (replacements != null) {
            replacements.Clear();
            replacements = null;
        }
        if (variables != null) {
            variables.Clear();
            variables = null;
        }
        if (nestedAttributes != null) {
            nestedAttributes.Clear();
            nestedAttributes = null;
        }
        if (mappings != null) {
            mappings.Clear();
            mappings = null;
        }
        if (tags != null) {
            tags.Clear();
            tags = null;
        }
        if (aliases != null) {
            aliases.Clear();
            aliases = null;
        }
        if (nestedNames != null) {
            nestedNames.Clear();
            nestedNames = null;
        }
        if (attributes != null) {
            attributes.Clear();
            attributes = null;
        }
        if (customUiProperties != null) {
            customUiProperties.Clear();
            customUiProperties = null;
        }
        if (nestedEntries != null) {
            nestedEntries.Clear();
            nestedEntries = null;
        }
        if (activeNames != null) {
            activeNames.Clear();
            activeNames = null;
        }
        if (openFields != null) {
            openFields.Clear();
            openFields = null;
        }
        // `lines` is only set to null, not cleared.
        if (lines != null) {
            lines = null;
        }
        if (partHashes != null) {
            partHashes.Clear();
            partHashes = null;
        }
        // These three references are reset without any null check, since assigning null is
        // harmless either way.
        currentComment = null;
        commentOwners = null;
        RandomSource = null;
    }

    internal void SaveToFile(string path, WelriTec.Document doc) {
        // `FileMode.Create` replaces an existing file or makes a new one. The finally block
        // disposes the stream even when saving throws, which can leave a partly written file on
        // disk.
        System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Create);
        try {
            // When `ᝑ` returns 15 the namespace flag is set to true, otherwise to false.
            // `SaveToStream` repeats this same step, so callers that pass their own stream get the
            // same setting.
            if (doc.ᝑ() != 15) {
                doc.DocxNameSpace.ᜀ(false);
            } else {
                doc.DocxNameSpace.ᜀ(true);
            }
            SaveToStream(stream, doc);
            stream.Close();
        } finally {
            if (stream != null) {
                ((System.IDisposable) stream).Dispose();
            }
        }
    }

    internal void SaveToStream(System.IO.Stream stream, WelriTec.Document doc) {
        if (doc.ᝑ() != 15) {
            doc.DocxNameSpace.ᜀ(false);
        } else {
            doc.DocxNameSpace.ᜀ(true);
        }
        // `WriteParts` fills the in-memory archive first. Only after that is the archive copied to
        // the output, either directly or through encryption.
        WriteParts(doc);
        if (doc.IsEncrypted) {
            // For encrypted documents the package is first written to memory. It is rewound to
            // position 0 so `DocxWriter` reads it from the start.
            System.IO.MemoryStream package = new System.IO.MemoryStream();
            archive.ᜀ(package, false);
            CompoundFileReader2 reader = doc.ᝰ();
            try {
                DocxWriter docxWriter = new DocxWriter();
                package.Position = 0L;
                // `DocxWriter` combines the package bytes, `doc.atq` and the value from
                // `reader.ᜀ()`. The reader then writes its result to the caller's stream and is
                // disposed in the finally block.
                docxWriter.ᜀ(package, doc.atq, reader.ᜀ());
                reader.ᜀ(stream);
            } finally {
                if (reader != null) {
                    ((System.IDisposable) reader).Dispose();
                }
            }
        } else {
            // Without encryption the archive goes straight to the caller's stream.
            archive.ᜀ(stream, false);
        }
    }

    private void WriteParts(WelriTec.Document doc) {
        // The document is stored in a field first because the write methods that follow read it
        // from that field rather than taking it as a parameter.
        document = doc;
        WriteDocumentPart();
        WriteStylesPart();
        WriteNumberingPart();
        ᜡ();
        WriteSettingsDocument();
        WriteCoreProperties();
        WriteBuiltinProperties();
        EmbedFonts();
        WriteThemePart();
        // Custom properties are written only when the collection exists and holds at least one
        // entry, so a null or empty collection adds no part.
        if (document.CustomDocumentProperties != null) {
            if (document.CustomDocumentProperties.Count > 0) {
                WriteCustomProperties();
            }
        }
        // The VBA parts are written only when the document both contains macros and has them
        // enabled. The same two checks guard `WriteRelationshipsPart` near the end.
        if (document.IsContainMacro != false) {
            if (document.IsMacroEnabled != false) {
                WriteVbaProject();
                WriteMainPart();
            }
        }
        ᜟ();
        WritePackageParts();
        // The web settings part depends on `Sections()` having entries, so an empty section list
        // skips it.
        if (Sections().Count > 0) {
            WriteWebSettingsPart();
        }
        WriteHeadersFooters();
        // The second theme-like part is written only when comments were added and at least one of
        // three lookups is non-empty; `Export` always follows inside this block.
        if (commentsAdded) {
            WriteCommentsPart();
            if (NamedStates().Count > 0 || Mappings().Count > 0 || Links().Count > 0) {
                WriteThemePart2();
            }
            Export();
        }
        // The streaming and compressed checks are independent, so both can run. `SaveNoteParts` is
        // called with true in the first case and false in the second, and each case then checks
        // its own three collections.
        if (GetStreaming() != false) {
            SaveNoteParts(true);
            if (Backups().Count > 0 || Variables().Count > 0 || Fields().Count > 0) {
                WriteCorePart();
            }
        }
        if (GetCompressed() != false) {
            SaveNoteParts(false);
            if (Sources().Count > 0 || Replacements().Count > 0 || Bookmarks().Count > 0) {
                WriteFontsPart();
            }
        }
        // Footnote processing runs only when `hasNested` was set earlier.
        if (hasNested) {
            ProcessFootnotes(document.DocxPackage);
        }
        WriteDocumentParts();
        // Body and header processing each run only when their name set has entries.
        if (ActiveNames().Count > 0) {
            ProcessBody(document.DocxPackage);
        }
        if (TrackedNames().Count > 0) {
            ProcessHeaders(document.DocxPackage);
        }
        // Custom UI and custom XML containers are copied whenever present. The glossary is copied
        // only when saving as a template and a glossary exists.
        if (document.CustomUIPartContainer != null) {
            WriteFolder(document.CustomUIPartContainer);
        }
        if (document.CustomXMLContainer != null) {
            WriteFolder(document.CustomXMLContainer);
        }
        if (document.IsSaveTemplate) {
            if (document.GlossaryContainer != null) {
                WriteFolder(document.GlossaryContainer);
            }
        }
        SaveDocumentProperties();
        if (document.IsContainMacro != false) {
            if (document.IsMacroEnabled != false) {
                WriteRelationshipsPart();
            }
        }
        // `WritePackage` runs last, after every part and relationship has been added.
        WritePackage();
    }

    internal void SavePackage(string path, WelriTec.Document doc) {
        // Uses the same create-and-dispose pattern as `SaveToFile`, but writes through
        // `WriteXmlPackage`. It does not set the namespace flag itself.
        System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Create);
        try {
            WriteXmlPackage(stream, doc);
            stream.Close();
        } finally {
            if (stream != null) {
                ((System.IDisposable) stream).Dispose();
            }
        }
    }
}
