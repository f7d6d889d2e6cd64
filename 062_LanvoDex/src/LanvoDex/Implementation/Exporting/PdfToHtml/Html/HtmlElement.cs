/*
 * Two enums list HTML attribute names (HtmlElement) and HTML tag names (HtmlElementTag). Both use
 * implicit values that count up from zero in declaration order. Style and Title appear in both
 * enums, but they are separate types with different numbers.
 */
using System;

namespace LanvoDex.Implementation.Exporting.PdfToHtml.Html
{
    /// <summary>
    /// Describes the html's attribute.
    /// </summary>
    internal enum HtmlElement
    {
        /// <summary>
        /// Inserting or reordering a member shifts the value of every member after it, which
        /// changes any stored integer or any index derived from these enums.
        /// </summary>
        Align,
        Alt,
        Background,
        Bgcolor,
        Border,
        Bordercolor,
        Cellpadding,
        Cellspacing,
        Checked,
        Class,
        Color,
        Cols,
        Colspan,
        Disabled,
        Height,
        Href,
        Id,
        Face,
        Language,
        Maxlength,
        Multiple,
        Name,
        Nowrap,
        ReadOnly,
        Rows,
        Rowspan,
        Rel,
        Selected,
        Size,
        Src,
        Style,
        Tabindex,
        Target,
        Title,
        Type,
        Valign,
        Value,
        Width,
        CharSet,
        HttpEquiv,
        Content,
        Data
    }

    internal enum HtmlElementTag
    {
        Body,
        I,
        Font,
        Head,
        Html,
        P,
        B,
        Br,
        Link,
        Img,
        Span,
        Script,
        Style,
        Title,
        Table,
        Sub,
        Sup,
        Td,
        Tr,
        Ul,
        Li,
        Ol,
        Div,
        Meta,
        Embed,
        Object
    }
}
