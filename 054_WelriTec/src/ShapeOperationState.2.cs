/// <summary>
/// Holds a shape operation's kind, column, row and length, and reads flipped, reversed and locked
/// states from separate bits of Flags.
/// </summary>
internal class ShapeOperationState
{
	internal WelriTec.Fields.Shape.Operation Kind;
	internal int Flags, Length;
	internal int Column;
	internal int Row;

	internal bool IsFlipped()
	{
		// Each check tests its own bit, so the three states can be set in any combination.
		return (Flags & 0x00000020) != 0;
	}

	internal bool IsReversed()
	{
		return (Flags & 0x00000040) != 0;
	}

	internal bool IsLocked()
	{
		return (Flags & 0x00000080) != 0;
	}
}
