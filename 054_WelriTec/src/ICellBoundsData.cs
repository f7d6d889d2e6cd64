using System.Drawing;

internal interface ICellBoundsData
{
	RectangleF Bounds { get; set; }

	CellBorders Borders { get; }

	int Index { get; set; }

#if WELRITEC_ICELLBOUNDSDATA_ATTACH_UNUSED // implemented and called by nothing built; BoundsBox is declared nowhere and settled by no twin
	/// <summary>
	/// Attaches these bounds to a box supplied by the caller.
	/// </summary>
	void Attach(BoundsBox box);
#endif

	float Height { get; set; }
}
