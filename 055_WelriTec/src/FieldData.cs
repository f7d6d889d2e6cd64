/*
 * Holds one field's data: lists of code and result objects, content items, a paragraph format and
 * a dirty flag. It also holds a field type that ResolveFieldType works out from the text of the
 * first code entry and caches.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;

internal class FieldData
{
    private List<object> codes = new List<object>();

    private List<object> results = new List<object>();

    private List<ContentItem> contentItems = new List<ContentItem>();

    private FieldType fieldType = FieldType.FieldUnknown;

    private ParagraphFormat paragraphFormat = new ParagraphFormat();

    private bool isDirty;

    /// <summary>
    /// Returns the first code entry as text, or an empty string when there are no codes.
    /// </summary>
    public string GetFieldCode()
    {
        if (this.codes.Count <= 0)
        {
            return string.Empty;
        }
        return this.codes[0].ToString();
    }

    public List<object> GetCodes()
    {
        return this.codes;
    }

    public void SetCodes(List<object> value)
    {
        this.codes = value;
    }

    public List<object> GetResults()
    {
        return this.results;
    }

    public void SetResults(List<object> value)
    {
        this.results = value;
    }

    /// <summary>
    /// Looks up and caches a new type only when the first code has non-empty text; with no codes or
    /// an empty first code it returns the cached value, which starts as FieldUnknown.
    /// </summary>
    public FieldType ResolveFieldType()
    {
        if (this.codes.Count > 0)
        {
            if (this.codes[0].ToString().Length > 0)
            {
                this.fieldType = FieldTypeNames.ᜀ(this.codes[0].ToString());
            }
        }
        return this.fieldType;
    }

    public List<ContentItem> GetContentItems()
    {
        return this.contentItems;
    }

    public void SetContentItems(List<ContentItem> value)
    {
        this.contentItems = value;
    }

    public ParagraphFormat GetParagraphFormat()
    {
        return this.paragraphFormat;
    }

    public void SetParagraphFormat(ParagraphFormat value)
    {
        this.paragraphFormat = value;
    }

    public bool GetIsDirty()
    {
        return this.isDirty;
    }

    public void SetIsDirty(bool value)
    {
        this.isDirty = value;
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the clone shares its code, result and content lists
    /// and its paragraph format with the original.
    /// </summary>
    public FieldData Clone()
    {
        return (FieldData)MemberwiseClone();
    }
}
