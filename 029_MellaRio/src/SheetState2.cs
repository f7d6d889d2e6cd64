// Written from its callers: the check-box / option-button state a Shape holds (Shape.getTextStyle/setTextStyle),
// set by ShapeConverter (option button: Highlighted when selected, else Normal; check box: Map(PriorityKind)) and read by
// CellPainter.DrawCheckBox/DrawRadioButton, which draw the check mark / the dot for 1 and the grey hatch for 2 ([MS-XLS]
// FtCblsData fChecked: 0 unchecked, 1 checked, 2 mixed). Normal is the unset state 0; Disabled, fixed by nothing, takes
// the next value.
internal enum SheetState2
{
    Normal = 0,
    Highlighted = 1,
    Disabled = 2
}
