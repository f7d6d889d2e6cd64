/// <summary>
/// Holds default sizes and text settings.
/// </summary>
internal class LayoutDefaults
{
	#region Static fields(静态字段)
	/// <summary>
	/// Default width.
	/// </summary>
	public static float DefaultWidth = 500.000000f;
	
	/// <summary>
	/// Default height.
	/// </summary>
	public static float DefaultHeight = 500.000000f;
	#endregion
	
	#region Fields(字段)
	
	/// <summary>
	/// Segment actions.
	/// </summary>
	public ActionDictionary Segment;

	/// <summary>
	/// Title text.
	/// </summary>
	public string Title=string.Empty;
	
	/// <summary>
	/// Subtitle text.
	/// </summary>
	public string Subtitle=string.Empty;
	
	/// <summary>
	/// Footer text.
	/// </summary>
	public string Footer=string.Empty;
	#endregion
}
