// Written from its callers (RadioButtonWriter writes an option button's linked cell under it; the out twin
// TextBoxShapeXmlWriter has a placeholder there): the x:ClientData element of a form control's linked cell
// (ECMA-376 Part 4, x:ClientData FmlaLink).
namespace MellaRio.Core.Spreadsheet.Shapes
{
    public partial class XlsShape
    {
        internal const string STRING_FMLA_LINK = "FmlaLink";
    }
}
