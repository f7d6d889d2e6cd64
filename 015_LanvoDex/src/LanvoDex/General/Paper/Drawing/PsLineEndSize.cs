namespace LanvoDex.General.Paper.Drawing
{
	/// <summary>
	/// Specifies the width and height of the line cap at the end of a line.
	/// </summary>
	internal enum PsLineEndSize
	{
		/// <summary>
		/// Small is 0, so a size that is never set reads as Small.
		/// </summary>
		Small,
		Medium,
		Large
	}
}
