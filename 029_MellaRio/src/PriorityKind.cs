/// <summary>
/// Implicit values 0 to 2.
/// </summary>
internal enum PriorityKind
{
	Value0,
	Value1,
	Value2,
	// check box state: VisibilityController sets (PriorityKind)1 for true and 0 for false; [MS-XLS] FtCblsData fChecked (0 unchecked, 1 checked, 2 mixed)
	Unchecked = Value0,
	Checked = Value1,
	Mixed = Value2,
	// the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
	Disabled = 3,
	Highlighted = 4,
	Normal = 5
}
