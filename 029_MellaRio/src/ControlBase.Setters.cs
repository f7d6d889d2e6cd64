// Written from its caller (EntryIndexer WriteSummary, the chart's data table): the setters of the two
// flags of the data-table box that the interface did not name, held by both implementers beside the other two (CaptionLabel
// visible/underlined, CellStyle11 shown/underlined; the order visible, italic (Locked), wrapped, underlined in both).
internal partial interface ControlBase
{
    bool Visible { set; }

    bool Underlined { set; }
}

internal partial class CaptionLabel
{
    bool ControlBase.Visible
    {
        set { SetVisible(value); }
    }

    bool ControlBase.Underlined
    {
        set { SetUnderlined(value); }
    }
}

internal partial class CellStyle11
{
    bool ControlBase.Visible
    {
        set { Shown(value); }
    }

    bool ControlBase.Underlined
    {
        set { Underlined(value); }
    }
}
