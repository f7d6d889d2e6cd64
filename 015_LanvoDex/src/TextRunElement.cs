/*
 * Holds one run of text with its font settings, color and superscript state, all read from a
 * NodeContext when the run is built. Font settings come from a Font attribute as a FontDescriptor,
 * or, when that attribute is absent, from separate FontFace, FontSize and FontStyle attributes
 * laid over defaults. Visit hands the run to an ElementVisitor through the subscript, superscript
 * or regular callback. It passes the descriptor when there is one, and the separate face, size and
 * style flags otherwise.
 */
using System;
using System.Drawing;

internal class TextRunElement : FlowElement
{
    private String text;
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum superscriptState;
    /// <summary>
    /// Passed unchanged to every visitor call along with the text.
    /// </summary>
    private Int32 index;
    private String fontFace;
    private Single fontSize;
    private Color color;
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;
    /// <summary>
    /// Stays null unless the context carries a Font attribute; Visit checks it to choose which
    /// visitor overload to call.
    /// </summary>
    private FontDescriptor font;

    internal TextRunElement(
        String text,
        LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum superscriptState,
        NodeContext context,
        Int32 index)
        : base(context)
    {
        // These defaults apply when the context gives no font descriptor or leaves a separate
        // attribute unset: size 12, black and regular style.
        fontFace = LanvoDex.Actions.PdfNamedAction.DecodeString("", 5);
        fontSize = 12F;
        color = Color.Black;
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
        this.text = text;
        this.index = index;

        if (context.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Font))
        {
            font = context[LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Font] as FontDescriptor;
            // The style comes from the descriptor: italic only gives Italic, bold only gives Bold,
            // both give Mixed, and neither leaves Regular. The three tests exclude each other, so
            // their order does not matter.
            if (font.IsItalic() && !font.IsBold())
            {
                fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
            }

            if (font.IsBold() && !font.IsItalic())
            {
                fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
            }

            if (font.IsBold() && font.IsItalic())
            {
                fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
            }
        }
        else
        {
            // The separate face, size and style attributes are read only when there is no Font
            // attribute, and each one that is missing keeps its default.
            if (context.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontFace))
            {
                fontFace = (String)context[LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontFace];
            }

            if (context.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontSize))
            {
                fontSize = (Single)context[LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontSize];
            }

            if (context.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle))
            {
                fontStyle = (LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle)context[LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle];
            }
        }

        // Color is applied in both branches and overrides the black default.
        if (context.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Color))
        {
            color = ColorHelper.ToColor((ColorValue)context[LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Color]);
        }

        this.superscriptState = superscriptState;
    }

    internal override void Visit(ElementVisitor visitor)
    {
        // Bit value 2 of the style marks bold and bit value 4 marks italic; these flags reach only
        // the overloads that take a face and a size.
        Boolean isBold = ((Int32)fontStyle & 2) == 2;
        Boolean isItalic = ((Int32)fontStyle & 4) == 4;

        switch (superscriptState)
        {
            case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript:
                // When a descriptor is present, its overload is used and fontFace, fontSize and
                // the style flags are ignored.
                if (font == null)
                {
                    visitor.VisitSubscript(text, fontFace, fontSize, isBold, isItalic, color, index);
                    return;
                }

                visitor.VisitSubscript(text, font, color, index);
                return;
            case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript:
                if (font == null)
                {
                    visitor.VisitSuperscript(text, fontFace, fontSize, isBold, isItalic, color, index);
                    return;
                }

                visitor.VisitSuperscript(text, font, color, index);
                return;
            case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular:
                if (font == null)
                {
                    visitor.VisitRegular(text, fontFace, fontSize, isBold, isItalic, color, index);
                    return;
                }

                visitor.VisitRegular(text, font, color, index);
                return;
        }

        // Reached only for a superscript state outside the three handled cases, because each case
        // returns.
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString(", ", 7));
    }

    internal String Text
    {
        get
        {
            return text;
        }
    }
}
