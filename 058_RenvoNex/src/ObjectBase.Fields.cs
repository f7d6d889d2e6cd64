// Fields of ObjectBase (absolute yearly recurrence record) that GetIndex/GetLevel and their setters use and no copy declares.
internal partial class ObjectBase
{
	private int _index;
	private DayPosition _level;
}
