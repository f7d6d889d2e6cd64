/*
 * Writes part content into the stream from the saver's Content(), encoded as UTF-8 with no
 * byte-order mark. Each public section or document method passes its own name to ᜈ and then runs a
 * chain of private helpers. WriteSectionElements calls WriteBodyElements, which calls
 * WriteCommonElements, so the header, body, footer and document-start sequences all begin with the
 * common group. The text, field and named-part methods format single w: elements or attributes
 * instead.
 */
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec;
using System;

internal class PartWriter : ElementWriter
{
    /// <summary>
    /// Passing false to UTF8Encoding suppresses the byte-order mark at the start of the content.
    /// </summary>
    internal PartWriter(MemoryFileSaver saver, bool closeOutput) : base(saver.Content(), new System.Text.UTF8Encoding(false), closeOutput, false) 
    {
    }
    
    internal void WriteSectionHeader()
    {
        ᜈ(nameof(WriteSectionHeader));
        WriteSectionElements();
    }
    
    internal void WriteSectionBody()
    {
        ᜈ(nameof(WriteSectionBody));
        WriteSectionElements();
    }
    
    /// <summary>
    /// The footer skips the section-specific group and writes only the body and common groups.
    /// </summary>
    internal void WriteSectionFooter()
    {
        ᜈ(nameof(WriteSectionFooter));
        WriteBodyElements();
    }
    
    internal void WriteDocumentStart()
    {
        ᜈ(nameof(WriteDocumentStart));
        this.WriteCommonElements();
        ᜇ("w:id", "");
    }
    
    /// <summary>
    /// Unlike WriteDocumentStart, the end writes no common group, only the single w:id call.
    /// </summary>
    internal void WriteDocumentEnd()
    {
        ᜈ(nameof(WriteDocumentEnd));
        ᜇ("w:id", "");
    }
    
    private void WriteSectionElements()
    {
        // The body group, and within it the common group, is written before the section-specific
        // calls that follow.
        WriteBodyElements();
        ᜇ("w:result", "");
        ᜇ("w:total", "");
        ᜇ("w:t", "");
        ᜇ("w:limit", "");
        ᜇ("w:t", "");
        ᜇ("w:type", "");
        ᜇ("w:name", "");
        ᜇ("w:location", "");
        ᜇ("w:tab", "");
        ᜇ("w:name", "");
        ᜇ("w:t", "");
        ᜇ("w:caps", "");
        ᜇ("w:small-caps", "");
        ᜇ("w:t", "");
        ᜇ("w:val", "");
    }
    
    private void WriteBodyElements()
    {
        this.WriteCommonElements();
        ᜇ("w:url", "");
        ᜇ("w:original", "");
    }
    
    private void WriteCommonElements()
    {
        ᜇ("w:t", "");
        ᜇ("w:fieldCharType", "");
        ᜇ("w:delInstrText", "");
        ᜇ("w:instrText", "");
    }
    
    internal void WriteText(string name)
    {
        ᜋ(string.Format("<w:{0}/>", name));
    }
    
    /// <summary>
    /// This produces exactly the same call as WriteText; for example, name "tab" gives
    /// &lt;w:tab/&gt;.
    /// </summary>
    internal void WriteTextLine(string name)
    {
        ᜋ(string.Format("<w:{0}/>", name));
    }
    
    internal void WriteField(string name, string value)
    {
        // A null value writes nothing at all.
        if (value != null)
        {
            ᜅ(string.Format("<w:{0} w:val=\"{1}\"/>", name, value.Replace("", "")));
        }
    }
    
    internal void WriteFieldLine(string name, string value)
    {
        WriteField(name, value);
        // ᜋ receives an empty string after the field even when value was null and WriteField wrote
        // nothing.
        ᜋ("");
    }
    
    internal void WriteNamedPart(string name)
    {
        string escapedName = sprầ.EscapeSpecialCharacters(name);
        string sanitizedName = sprầ.SanitizeIdentifier(name);
        ᜃ("w:name", escapedName);
        // The escaped name is always passed under w:name, and the sanitized form is added under
        // w:val only when it differs, so an identical value is not written twice.
        if (sanitizedName != escapedName)
        {
            ᜃ("w:val", sanitizedName);
        }
    }
}
