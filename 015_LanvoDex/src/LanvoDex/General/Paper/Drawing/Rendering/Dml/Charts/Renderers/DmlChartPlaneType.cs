namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
	/// <summary>
	/// Specifies supported chart plane (or chart feature) types.
	/// </summary>
	internal enum DmlChartPlaneType
	{
		/// <summary>
		/// No plane.
		/// </summary>
		None,
		/// <summary>
		/// A plane that uses a Cartesian coordinate system.
		/// </summary>
		Cartesian,
		/// <summary>
		/// A polar plane.
		/// </summary>
		Polar,
		/// <summary>
		/// A pie plane.
		/// </summary>
		Pie
	}
}
