// The field flags of a form field (/Ff, ISO 32000-1 tables 221, 226, 230): the bits the loaded fields test and set
// (read only; not exported with the form data; combo box editable text; list box multiple selection). Held by no folder; written from its callers
// (PdfCheckBoxWidgetFieldWidget, PdfFieldWidget.Export, PdfComboBoxWidgetFieldWidget.Editable, PdfListBoxWidgetFieldWidget.MultiSelect).
using System;

namespace LanvoDex.Fields
{
    [Flags]
    internal enum FieldFlags
    {
        ReadOnly = 1,
        NoExport = 1 << 2,
        Edit = 1 << 18,
        MultiSelect = 1 << 21
    }
}
