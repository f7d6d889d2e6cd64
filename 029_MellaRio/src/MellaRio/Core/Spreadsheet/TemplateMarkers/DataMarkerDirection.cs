namespace MellaRio.Core.Spreadsheet.TemplateMarkers
{
	/// <summary>
	/// Specifies the data marker direction.
	/// </summary>
	public enum DataMarkerDirection
	{
		/// <summary>
		/// Vertical.
		/// </summary>
		Vertical,

		/// <summary>
		/// Horizontal.
		/// </summary>
		Horizontal
	}
}
