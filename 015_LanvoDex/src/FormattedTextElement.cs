/*
 * Represents one run of text with its resolved font, color and superscript state, and writes it to
 * an IDocumentWriter. The constructor reads the attribute collection once. A Font attribute, when
 * present, supplies a FontMetrics object, and only its bold and italic flags set fontStyle; the
 * FontFace, FontSize and FontStyle attributes are then ignored. Otherwise those three attributes
 * override the defaults. Color applies in either case. Write picks one of three writer methods by
 * superscript state, and within each it uses the overload taking FontMetrics when one was stored.
 */
using System;

class FormattedTextElement : FormatContainer
{
    private string text;
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum superscriptState;
    /// <summary>
    /// Passed to the writer unchanged in every call.
    /// </summary>
    private int index;
    /// <summary>
    /// The default face "Times New Roman" is kept only when neither a Font nor a FontFace attribute
    /// is set.
    /// </summary>
    private string fontFace = new string(new char[] {'T', 'i', 'm', 'e', 's', ' ', 'N', 'e', 'w', ' ', 'R', 'o', 'm', 'a', 'n'});
    private float fontSize = 12.0f;
    private System.Drawing.Color color = System.Drawing.Color.Black;
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
    /// <summary>
    /// Stays null unless a Font attribute is present; Write tests it to choose the overload.
    /// </summary>
    private FontMetrics fontMetrics;

    internal FormattedTextElement(string text, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum superscriptState, AttributeCollection attributes, int index)
        : base(attributes)
    {
        this.text = text;
        this.index = index;

        // Sets the style
        if (attributes.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Font))
        {
            fontMetrics = attributes.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Font) as FontMetrics;
            // Italic and bold together give Mixed, italic alone gives Italic, bold alone gives
            // Bold, and neither keeps Regular.
            if (fontMetrics.IsItalic)
            {
                if (!fontMetrics.IsBold)
                {
                    fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                }
                else
                {
                    fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
                }
            }
            else if (fontMetrics.IsBold)
            {
                fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
            }
        }
        else
        {
            // Sets the style
            if (attributes.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontFace))
            {
                fontFace = (string)attributes.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontFace);
            }
            // Sets the style
            if (attributes.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontSize))
            {
                // Unboxing to float throws InvalidCastException unless the stored value is exactly
                // a boxed float, so a boxed double or int fails.
                fontSize = (float)attributes.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontSize);
            }
            // Sets the style
            if (attributes.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle))
            {
                fontStyle = (LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle)attributes.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle);
            }
        }
        // Sets the style
        if (attributes.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Color))
        {
            // Without a Color attribute the color stays black.
            color = ColorConverter.ToSystemColor((ArgbColor)attributes.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Color));
        }
        // Sets the superscript state
        this.superscriptState = superscriptState;
    }

    internal override void Write(IDocumentWriter writer)
    {
        // These are bit tests, so a combined style sets both flags only if its value contains the
        // bits of Bold and of Italic. The flags reach the writer only on the path without
        // FontMetrics.
        bool isBold = (fontStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
        bool isItalic = (fontStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
        switch (superscriptState)
        {
            case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript:
                // When FontMetrics is present, fontFace, fontSize and the bold and italic flags
                // are not passed; the metrics object takes their place.
                if (fontMetrics == null)
                {
                    writer.__n6b86b273ff34fce19d6b804e(text, fontFace, fontSize, isBold, isItalic, color, index);
                }
                else
                {
                    writer.__n6b86b273ff34fce19d6b804e(text, fontMetrics, color, index);
                }
                break;
            case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript:
                if (fontMetrics == null)
                {
                    writer.__nd4735e3a265e16eee03f5971(text, fontFace, fontSize, isBold, isItalic, color, index);
                }
                else
                {
                    writer.__nd4735e3a265e16eee03f5971(text, fontMetrics, color, index);
                }
                break;
            case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular:
                if (fontMetrics == null)
                {
                    writer.__n5feceb66ffc86f38d952786c(text, fontFace, fontSize, isBold, isItalic, color, index);
                }
                else
                {
                    writer.__n5feceb66ffc86f38d952786c(text, fontMetrics, color, index);
                }
                break;
            default:
                // Any enum value other than the three handled throws instead of writing nothing.
                throw new System.InvalidOperationException("Invalid SuperscriptState in spr5380.spr4762()");
        }
    }

    internal string Text
    {
        get
        {
            return text;
        }
    }
}
