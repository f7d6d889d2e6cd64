// Imported form data (PdfFormWidget.ImportData -> SetValue) names the selected button of a radio button list.
namespace LanvoDex.Widget
{
    public partial class PdfRadioButtonListFieldWidget
    {
        internal override void SetValue(string value)
        {
            this.SelectedValue = value;
        }
    }
}
