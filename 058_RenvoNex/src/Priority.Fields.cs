// Fields of Priority (the calendar PRIORITY property, Priority.cs) that its members use and no copy declares: the level and
// the four shared instances its static constructor builds (0 undefined, 1 high, 5 normal, 9 low).
internal partial class Priority
{
	private int _priority;

	internal static Priority Undefined;
	internal static Priority High;
	internal static Priority Normal;
	internal static Priority Low;
}
