/*
 * Holds a visual element's text and alternate text, both read back as empty strings rather than
 * null. When rendering asks for a content filter, the alternate text is turned into one. Cloning
 * copies both strings before handing the rest of the state to CopyTo.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.TextFormatting;

using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal partial class TextElement : VisualElement
{
    public string TextValue
    {
        // A null value, even one set explicitly, is replaced by a stored empty string on first
        // read, so this getter never returns null.
        get
        {
            if (((this.textValue != null)))
            {
                return textValue;
            }
            else
            {
                this.textValue = string.Empty;
                return textValue;

            }
        }
        set
        {
            this.textValue = value;
        }
    }
    public string AlternateText
    {
        get
        {
            if (((this.alternateText != null)))
            {
                return alternateText;
            }
            else
            {
                this.alternateText = string.Empty;
                return alternateText;
            }
        }
        set
        {
            this.alternateText = value;
        }
    }

    /// <summary>
    /// Empty alternate text means no filter at all; any other text is parsed into a filter by
    /// FilterParser.
    /// </summary>
    protected override ContentFilter CreateFilter(RenderContext2 context)
    {
        if (this.AlternateText.Length == 0)
        {
            return ContentFilter.None;
        }
        else
        {
            return FilterParser.Parse(this.AlternateText);
        }
    }
    public override EffectVisitor Clone()
    {
        TextElement clone = new TextElement();
        clone.TextValue = this.TextValue;
        clone.AlternateText = this.AlternateText;
        this.CopyTo(clone);
        return clone;
    }
}
