// The chart text-box settings interface ControlBase (WorksheetKeys.cs: properties), implemented by the chart's CaptionLabel
// (ChartView.GetRenderOptionsView) and the page preview's CellStyle11 (PagePreview.RendererView), which hold the same members
// under the same names in method form: each property is forwarded to the class's own getter/setter of that name.
using System.Drawing;

internal partial class CaptionLabel
{
    Font ControlBase.Font
    {
        get { return GetFont(); }
        set { SetFont(value); }
    }

    Color ControlBase.ForeColor
    {
        get { return ForeColor(); }
        set { SetForeColor(value); }
    }

    BorderWriter ControlBase.Alignment
    {
        get { return Alignment(); }
    }

    bool ControlBase.IsItalic
    {
        get { return IsItalic(); }
    }

    bool ControlBase.Locked
    {
        set { Locked(value); }
    }

    bool ControlBase.Wrapped
    {
        get { return IsWrapped(); }
        set { Wrapped(value); }
    }

    bool ControlBase.IsUnderlined
    {
        get { return IsUnderlined(); }
    }
}

internal partial class CellStyle11
{
    Font ControlBase.Font
    {
        get { return Font(); }
        set { Set(value); }
    }

    Color ControlBase.ForeColor
    {
        get { return ForeColor(); }
        set { Set(value); }
    }

    BorderWriter ControlBase.Alignment
    {
        get { return Alignment(); }
    }

    bool ControlBase.IsItalic
    {
        get { return IsItalic(); }
    }

    bool ControlBase.Locked
    {
        set { Locked(value); }
    }

    bool ControlBase.Wrapped
    {
        get { return IsWrapped(); }
        set { Wrapped(value); }
    }

    bool ControlBase.IsUnderlined
    {
        get { return IsUnderlined(); }
    }
}
