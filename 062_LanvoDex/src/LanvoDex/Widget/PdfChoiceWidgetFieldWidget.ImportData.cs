// Imported form data (PdfFormWidget.ImportData -> SetValue) names the selected option of a list or combo box.
namespace LanvoDex.Widget
{
    public partial class PdfChoiceWidgetFieldWidget
    {
        internal override void SetValue(string value)
        {
            this.SelectedValue = value;
        }
    }
}
