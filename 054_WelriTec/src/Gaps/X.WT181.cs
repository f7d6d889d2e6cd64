// Written from its callers (WT181): the layout data flag TextBoxTable.CreateLayoutInfo sets for a floating text box's table.

internal partial class LayoutContainer2
{
	// The table of a text box that is not inline keeps no room below it in the flow (twin 055 TextBoxTable:
	// LayoutInfo.IsSkipBottom). Read by nothing built yet.
	internal bool IsSkipBottom { get; set; }
}
