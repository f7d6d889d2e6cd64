// Imported form data (PdfFormWidget.ImportData -> SetValue) names a check box's state: its on state checks it,
// Off (or nothing) clears it.
namespace LanvoDex.Widget
{
    public partial class PdfCheckBoxWidgetFieldWidget
    {
        internal override void SetValue(string value)
        {
            this.Checked = !string.IsNullOrEmpty(value) && value != "Off";
        }
    }
}
