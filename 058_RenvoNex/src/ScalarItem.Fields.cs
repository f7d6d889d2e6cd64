// Field of ScalarItem (absolute monthly recurrence record) that GetAmount/SetAmount use and no copy declares: the day of the month.
internal partial class ScalarItem
{
	private int jqh;
}
