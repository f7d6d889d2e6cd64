using System.Drawing;

internal interface ICellBoundsData
{
	RectangleF Bounds { get; set; }

	CellBorders Borders { get; }

	int Index { get; set; }

	/// <summary>
	/// Attaches these bounds to a box supplied by the caller.
	/// </summary>
	void Attach(BoundsBox box);

	float Height { get; set; }
}
