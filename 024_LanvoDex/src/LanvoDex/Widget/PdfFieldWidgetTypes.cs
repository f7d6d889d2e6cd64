/*
 * Lists seven form field widget kinds, from push button to signature field, followed by a final
 * Null member.
 */
namespace LanvoDex.Widget
{
    /// <summary>
    /// IternalPdfFormFieldWidgetType
    /// </summary>
    internal enum PdfFieldWidgetTypes
    {
        PushButton,
        CheckBox,
        RadioButton,
        TextField,
        ListBox,
        ComboBox,
        SignatureField,
        Null
    }
}
