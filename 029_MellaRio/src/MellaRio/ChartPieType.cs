namespace MellaRio
{
    /// <summary>
    /// Normal is zero, so it is the default layout.
    /// </summary>
    public enum ChartPieType
    {
		/// <summary>
		/// Specifies the normal layout for the second section of a Pie of Pie or Bar of Pie chart.
		/// </summary>
        Normal,
		/// <summary>
		/// Specifies a Pie of Pie chart.
		/// </summary>
        Pie, 
		/// <summary>
		/// Specifies a Bar of Pie chart.
		/// </summary>
        Bar
    }
}
