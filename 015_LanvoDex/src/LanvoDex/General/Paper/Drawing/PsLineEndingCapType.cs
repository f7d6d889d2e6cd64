namespace LanvoDex.General.Paper.Drawing
{
	/// <summary>
	/// Specifies the cap style to use at the end of the line.
	/// </summary>
	internal enum PsLineEndingCapType
	{
		/// <summary>
		/// Squares.
		/// </summary>
		SquareLineCap,
		/// <summary>
		/// Flats.
		/// </summary>
		FlatLineCap,
		/// <summary>
		/// Rounds.
		/// </summary>
		RoundLineCap
	}
}
