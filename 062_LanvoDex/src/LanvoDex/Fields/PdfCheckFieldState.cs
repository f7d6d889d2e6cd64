// The four appearance states a check box / radio button item is drawn in (normal /N on and off, down /D on and
// off). Held by no folder; written from its callers: PdfStateFieldWidget.WriteAppearance/DrawState/CreateState,
// PdfCheckBoxWidgetFieldWidget.Draw, the choice fields and FormFieldPainter (DrawCheckBox/DrawCheckMark/DrawRoundShadow).
namespace LanvoDex.Fields
{
    internal enum PdfCheckFieldState
    {
        Unchecked,
        Checked,
        PressedUnchecked,
        PressedChecked
    }
}
