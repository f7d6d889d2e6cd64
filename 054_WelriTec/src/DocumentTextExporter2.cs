internal partial class DocumentTextExporter2 : ExporterBase, System.IDisposable {
    /// <summary>
    /// Each of the string fields from here down to RightDoubleQuote holds one character, made by
    /// joining a char code or literal with an empty string; they are readonly instance fields, not
    /// constants.
    /// </summary>
    const char FieldMarkChar = (char)2;
    const string defaultFontName = "Times New Roman";
    const int defaultFontSize = 8;
    private readonly string NonBreakingSpace = (char)160 + "";
    private readonly string EnSpace = (char)8194 + "";
    /// <summary>
    /// backslashChar and newLine hold the same single backslash. Despite its name, newLine is not a
    /// line break: it is the backslash that starts every control word, so newLine + "info" becomes
    /// \info.
    /// </summary>
    private readonly string backslashChar = @"\";
    private readonly string UnitSeparator = (char)31 + "";
    private readonly string SymbolBullet = (char)61553 + "";
    private readonly string SymbolBulletAlt = (char)61549 + "";
    private readonly string Ellipsis = (char)8230 + "";
    private readonly string RightSingleQuote = (char)8217 + "";
    private readonly string LeftSingleQuote = (char)8216 + "";
    private readonly string EnDash = (char)8211 + "";
    private readonly string EmDash = (char)8212 + "";
    private readonly string Dagger = (char)8224 + "";
    private readonly string DoubleDagger = (char)8225 + "";
    private readonly string OpenBrace = "{" + "";
    private readonly string CloseBrace = "}" + "";
    private readonly string SectionSign = (char)167 + "";
    private readonly string UpperUmlautU = (char)220 + "";
    private readonly string LowerUmlautU = (char)252 + "";
    private readonly string UpperUmlautO = (char)214 + "";
    private readonly string LowerUmlautO = (char)246 + "";
    private readonly string UpperUmlautA = (char)196 + "";
    private readonly string LowerUmlautA = (char)228 + "";
    private readonly string SharpS = (char)223 + "";
    private readonly string newLine = @"\" + "";
    private readonly string Bullet = (char)8226 + "";
    private readonly string LeftDoubleQuote = (char)8220 + "";
    private readonly string RightDoubleQuote = (char)8221 + "";
    /// <summary>
    /// The three counters start at 1, so the first id any of them hands out is 1, not 0.
    /// </summary>
    private int nextStyleId = 1;
    private int nextFontId = 1;
    private int colorCounter = 1;
    private System.Collections.Generic.Dictionary<string, PropertyEntry> styleEntries = new System.Collections.Generic.Dictionary<string, PropertyEntry>();
    WelriTec.Document document;
    System.IO.StreamWriter output;
    TextBuffer styleBuffer;
    TextBuffer bodyBuffer;
    TextBuffer footerBuffer;
    TextBuffer sectionBuffer;
    TextBuffer paragraphBuffer;
    TextBuffer mainBuffer;
    TextBuffer defaultsBuffer;
    TextBuffer rtfBuffer;
    TextBuffer bodyBuffer2;
    int indentLevel, listLevel;
    System.Collections.Generic.Dictionary<string, string> fontNames;
    System.Collections.Generic.Dictionary<string, string> styleNames;
    System.Collections.Generic.Dictionary<string, string> colorNames;
    System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<int, int>> nestedCounts;
    System.Collections.Generic.Dictionary<string, int> propertyCounts;
    /// <summary>
    /// emitStyles and compactOutput are reset to false at the start of every section in
    /// WriteSections, so their values never carry from one section into the next.
    /// </summary>
    bool emitStyles, compactOutput, headerPending;
    System.Collections.Generic.Dictionary<int, string> charMap;
    System.Collections.Generic.Dictionary<int, int> commentIds;
    System.Collections.Generic.Stack<object> containerStack;
    /// <summary>
    /// System.Drawing.Color equality also compares the known-color state and name, not just ARGB.
    /// Color.Red and Color.FromArgb(255, 0, 0) are therefore separate keys here.
    /// </summary>
    System.Collections.Generic.Dictionary<System.Drawing.Color, int> colorIndex;
    System.Collections.Generic.Stack<WelriTec.Fields.Field> fieldStack;
    /// <summary>
    /// Declares the GDI+ flat API call that turns an EMF handle into WMF bytes. The DLL is resolved
    /// on the first call rather than at class load, so the class still loads where gdiplus.dll is
    /// absent.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(@"gdiplus.dll")]
    static extern uint GdipEmfToWmfBits(System.IntPtr A_0, uint A_1, byte[] A_2, int A_3, ExporterBase.EmfToWmfBitsFlags A_4);
    /// <summary>
    /// Like every property below, this creates its backing object on first read and returns the
    /// same one afterwards. A field set to null, as Dispose and WriteSections do, is silently
    /// replaced by a fresh empty object on the next read.
    /// </summary>
    System.Collections.Generic.Stack<WelriTec.Fields.Field> FieldStack
    {
        get
        {
            if (fieldStack == null)
                fieldStack = new System.Collections.Generic.Stack<WelriTec.Fields.Field>();
            return fieldStack;
        }
    }
    TextBuffer StyleBuffer
    {
        get
        {
            if (styleBuffer == null)
                styleBuffer = new TextBuffer();
            return styleBuffer;
        }
    }
    /// <summary>
    /// HeaderBuffer is backed by the bodyBuffer field. BodyBuffer further down is backed by
    /// bodyBuffer2, so the two properties never share storage.
    /// </summary>
    TextBuffer HeaderBuffer
    {
        get
        {
            if (bodyBuffer == null)
                bodyBuffer = new TextBuffer();
            return bodyBuffer;
        }
    }
    TextBuffer FooterBuffer
    {
        get
        {
            if (footerBuffer == null)
                footerBuffer = new TextBuffer();
            return footerBuffer;
        }
    }
    TextBuffer SectionBuffer
    {
        get
        {
            if (sectionBuffer == null)
                sectionBuffer = new TextBuffer();
            return sectionBuffer;
        }
    }
    TextBuffer ParagraphBuffer
    {
        get
        {
            if (paragraphBuffer == null)
                paragraphBuffer = new TextBuffer();
            return paragraphBuffer;
        }
    }
    TextBuffer MainBuffer
    {
        get
        {
            if (mainBuffer == null)
                mainBuffer = new TextBuffer();
            return mainBuffer;
        }
    }
    TextBuffer DefaultsBuffer
    {
        get
        {
            if (defaultsBuffer == null)
                defaultsBuffer = new TextBuffer();
            return defaultsBuffer;
        }
    }
    TextBuffer RtfBuffer
    {
        get
        {
            if (rtfBuffer == null)
                rtfBuffer = new TextBuffer();
            return rtfBuffer;
        }
    }
    TextBuffer BodyBuffer
    {
        get
        {
            if (bodyBuffer2 == null)
                bodyBuffer2 = new TextBuffer();
            return bodyBuffer2;
        }
    }
    System.Collections.Generic.Dictionary<string, int> PropertyCounts
    {
        get
        {
            if (propertyCounts == null)
                propertyCounts = new System.Collections.Generic.Dictionary<string, int>();
            return propertyCounts;
        }
    }
    System.Collections.Generic.Dictionary<int, string> CharacterMap
    {
        get
        {
            if (charMap == null)
                charMap = new System.Collections.Generic.Dictionary<int, string>();
            return charMap;
        }
    }
    System.Collections.Generic.Dictionary<string, string> FontNameMap
    {
        get
        {
            if (fontNames == null)
                fontNames = new System.Collections.Generic.Dictionary<string, string>();
            return fontNames;
        }
    }
    System.Collections.Generic.Dictionary<string, string> StyleNameMap
    {
        get
        {
            if (styleNames == null)
                styleNames = new System.Collections.Generic.Dictionary<string, string>();
            return styleNames;
        }
    }
    System.Collections.Generic.Dictionary<string, string> ColorNameMap
    {
        get
        {
            if (colorNames == null)
                colorNames = new System.Collections.Generic.Dictionary<string, string>();
            return colorNames;
        }
    }
    System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<int, int>> NestedCounts
    {
        get
        {
            if (nestedCounts == null)
                nestedCounts = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<int, int>>();
            return nestedCounts;
        }
    }
    /// <summary>
    /// NumberMap is backed by the commentIds field.
    /// </summary>
    System.Collections.Generic.Dictionary<int, int> NumberMap
    {
        get
        {
            if (commentIds == null)
                commentIds = new System.Collections.Generic.Dictionary<int, int>();
            return commentIds;
        }
    }
    /// <summary>
    /// ObjectStack is backed by the containerStack field.
    /// </summary>
    System.Collections.Generic.Stack<object> ObjectStack
    {
        get
        {
            if (containerStack == null)
                containerStack = new System.Collections.Generic.Stack<object>();
            return containerStack;
        }
    }
    System.Collections.Generic.Dictionary<System.Drawing.Color, int> ColorIndex
    {
        get
        {
            if (colorIndex == null)
                colorIndex = new System.Collections.Generic.Dictionary<System.Drawing.Color, int>();
            return colorIndex;
        }
    }
    /// <summary>
    /// Nothing is set up here. The document and writer are only assigned when WriteDocument runs,
    /// so every export step depends on being called through it.
    /// </summary>
    public DocumentTextExporter2() {
    }
    /// <summary>
    /// Disposes and clears every buffer that was created. Dictionaries, stacks and the id counters
    /// are left as they are, so a reused instance keeps ids and maps from the previous run.
    /// </summary>
    public void Dispose() {
        // The writer is only dropped, not closed. It belongs to the caller, such as the using
        // block in SaveToFile.
        if (output != null)
            output = null;
        if (styleBuffer != null) {
            styleBuffer.Dispose();
            styleBuffer = null;
        }
        if (bodyBuffer != null) {
            bodyBuffer.Dispose();
            bodyBuffer = null;
        }
        if (footerBuffer != null) {
            footerBuffer.Dispose();
            footerBuffer = null;
        }
        if (sectionBuffer != null) {
            sectionBuffer.Dispose();
            sectionBuffer = null;
        }
        if (paragraphBuffer != null) {
            paragraphBuffer.Dispose();
            paragraphBuffer = null;
        }
        if (mainBuffer != null) {
            mainBuffer.Dispose();
            mainBuffer = null;
        }
        if (defaultsBuffer != null) {
            defaultsBuffer.Dispose();
            defaultsBuffer = null;
        }
        if (rtfBuffer != null) {
            rtfBuffer.Dispose();
            rtfBuffer = null;
        }
        if (bodyBuffer2 != null) {
            bodyBuffer2.Dispose();
            bodyBuffer2 = null;
        }
    }
    /// <summary>
    /// Overwrites the target file, because the append argument is false. With ASCII encoding, any
    /// character above 127 that reaches the writer is stored as '?', so such characters have to be
    /// turned into escapes before they are written.
    /// </summary>
    internal void SaveToFile(string A_0, WelriTec.Interface.IDocument A_1) {
        using (System.IO.StreamWriter sw = new System.IO.StreamWriter(A_0, false, System.Text.Encoding.ASCII))
            WriteDocument(sw, A_1);
    }
    /// <summary>
    /// If the argument is not a WelriTec.Document, the as-cast leaves document null. The first step
    /// then fails with a NullReferenceException when it reads DefCharFormat.
    /// </summary>
    internal void WriteDocument(System.IO.StreamWriter A_0, WelriTec.Interface.IDocument A_1) {
        document = A_1 as WelriTec.Document;
        output = A_0;
        // The steps run in a fixed order and each fills buffers on the instance. The stream itself
        // receives only the generator group, then the buffer contents through WriteStyles, then
        // the closing brace.
        WriteDocumentDefaults();
        AssignStyleIds();
        ExportLists();
        WriteAllStyles();
        WriteSections();
        WriteOverrideLevels();
        FlushBuffers();
        // Writes the literal group {\*\generator WelriTec;} followed by a line break.
        output.WriteLine("{" + newLine + "*" + newLine + "generator WelriTec;}");
        WriteStyles();
        // This brace closes the outermost group. Flush is needed because the writer is not
        // disposed here, and a caller that keeps it open would otherwise hold unwritten text.
        output.Write("}" + "");
        output.Flush();
    }
    /// <summary>
    /// Emits the buffers in the order they appear in the final file. Reordering these lines
    /// reorders the output. MainBuffer goes last and is streamed with WriteTo instead of being
    /// converted to a string.
    /// </summary>
    private void WriteStyles() {
        output.Write(HeaderBuffer.ToString());
        output.Write(FooterBuffer.ToString());
        output.Write(DefaultsBuffer.ToString());
        output.Write(StyleBuffer.ToString());
        output.Write(RtfBuffer.ToString());
        output.Write(BodyBuffer.ToString());
        MainBuffer.WriteTo(output);
    }
    /// <summary>
    /// Builds \info\title followed by the default character format, then \info\defformat followed
    /// by the default paragraph format, each ending with a line break. The Append("" + "") calls
    /// add nothing. The temporary buffer is disposed once its text is copied into DefaultsBuffer.
    /// </summary>
    void WriteDocumentDefaults() {
        using (var buffer = new TextBuffer()) {
            buffer.Append("" + newLine + "info" + newLine + "title");
            buffer.Append(CharacterFormatToRtf(document.DefCharFormat));
            buffer.Append("" + "");
            buffer.Append(System.Environment.NewLine);
            buffer.Append("" + newLine + "info" + newLine + "defformat");
            buffer.Append(ExportParagraph(document.DefParaFormat, null));
            buffer.Append("" + "");
            buffer.Append(System.Environment.NewLine);
            DefaultsBuffer.Append(buffer.ToString());
        }
    }
    /// <summary>
    /// The section count is read once before the loop, so sections added while exporting are not
    /// visited.
    /// </summary>
    void WriteSections() {
        int index, count;
        WelriTec.Section section;
        // The background is written once into MainBuffer, ahead of all section content.
        WriteBackground();
        index = 0;
        count = document.Sections.Count;
        for (; index < count; index++) {
            compactOutput = emitStyles = false;
            section = document.Sections[index];
            this.WriteSection(section);
            WriteSectionContent(section);
            WriteEndElement();
            // For each section, the paragraph text goes into MainBuffer before the section text.
            // Both buffers are then discarded and recreated empty on next use. With two sections,
            // MainBuffer ends up as paragraphs 0, section 0, paragraphs 1, section 1.
            MainBuffer.Append(ParagraphBuffer.ToString());
            if (paragraphBuffer != null) {
                paragraphBuffer.Dispose();
                paragraphBuffer = null;
            }
            MainBuffer.Append(SectionBuffer);
            if (sectionBuffer != null) {
                sectionBuffer.Dispose();
                sectionBuffer = null;
            }
        }
    }
    private void WriteBackground() {
        // Nothing is written when there is no background.
        if (document.Background.Type == WelriTec.Documents.BackgroundType.NoBackground)
            return;
        // Produces the text \{\*\background\\ followed by the formatted background and a line
        // break, then copies it into MainBuffer.
        using (var buffer = new TextBuffer()) {
            buffer.Append(newLine + "{" + "");
            buffer.Append("" + newLine + "*");
            buffer.Append("" + newLine + "background");
            buffer.Append("" + newLine + "" + newLine + "");
            buffer.Append(this.FormatBackground(document.Background));
            buffer.Append("" + "");
            buffer.Append(System.Environment.NewLine);
            MainBuffer.Append(buffer.ToString());
        }
    }
    private void WriteSectionContent(WelriTec.Section A_0) {
        // Only the section with no next sibling is treated as last. With three sections, the first
        // two end with \sect and the third does not, while every section still gets a trailing
        // line break.
        bool isLast = (A_0.NextSibling == null);
        // Headers and footers are exported before the body items of the same section.
        this.WriteHeadersFooters(A_0.HeadersFooters);
        this.WriteBodyRegion(A_0.Body.Items);
        if (!isLast)
            SectionBuffer.Append(newLine + "sect" + "");
        SectionBuffer.Append(System.Environment.NewLine);
    }
}
