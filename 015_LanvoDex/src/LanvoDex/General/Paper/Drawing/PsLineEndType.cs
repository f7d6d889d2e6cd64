namespace LanvoDex.General.Paper.Drawing
{
	/// <summary>
	/// Represents the shape of the end of a line.
	/// </summary>
	internal enum PsLineEndType
	{
		/// <summary>
		/// None is 0, so an unassigned line end type reads as None.
		/// </summary>
		None,
		Arrow,
		Stealth,
		Diamond,
		Oval,
		Open
	}
}
