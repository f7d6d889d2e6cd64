internal partial class Constants {
	/// <summary>
	/// Number of typographic points in one inch.
	/// </summary>
	public const int PointsPerInch = 72;
	public Constants() : 
		base() {
		
	}
}
