// The border style of a field or annotation widget (ISO 32000-1 12.5.4, border style dictionary /S: S solid,
// D dashed, B beveled, I inset, U underline). Held by no folder; written from its callers: FormFieldPainter and
// FieldAppearance (beveled/inset shading, dashed border, underline), PdfFreeTextAnnotationWidget, GraphicsProperties.
namespace LanvoDex.Fields
{
    public enum PdfBorderStyle
    {
        Solid,
        Dashed,
        Beveled,
        Inset,
        Underline
    }
}
