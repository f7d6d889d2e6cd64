using System.Collections;

/// <summary>
/// Compares two file positions.
/// </summary>
internal class PositionComparer : IComparer
{
	#region Interface IComparer

	/// <summary>
	/// Compares two file positions.
	/// </summary>
	/// <param name="x">First item to compare (must be Position)</param>
	/// <param name="y">Second item to compare (must be Position)</param>
	/// <returns>0 if the elements are equal, non-zero if not.</returns>
	int IComparer.Compare(object x, object y) 
	{
		Position xPos = x as Position;
		Position yPos = y as Position;

		if (xPos.TransitionOffset != yPos.TransitionOffset)
			return (int)xPos.TransitionOffset - (int)yPos.TransitionOffset;

		if ((short)xPos.SourceOffset != 0)
			return (short)yPos.SourceOffset - (short)xPos.SourceOffset;

		return 0;
	}

	#endregion
}
