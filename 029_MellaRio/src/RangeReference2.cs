/// <summary>
/// Specifies a range reference.
/// </summary>
internal class RangeReference2
{
	internal byte Kind;

	internal ushort Row;

	internal ushort Column;

	internal bool IsRelative;

	internal byte Scope;

	internal string Name;

	/// <summary>
	/// True when the reference covers a whole column.
	/// </summary>
	internal bool IsWholeColumn
	{
		get { return Kind == 4 && Column == 65535; }
	}

	/// <summary>
	/// True when the reference has a bounded column.
	/// </summary>
	internal bool IsBounded
	{
		get { return Kind == 4 && Column != 65535; }
	}
}
