namespace LanvoDex.HtmlConverter.Qt
{
	/// <summary>
	/// Summary description for Clip.
	/// </summary>
	internal enum Clip
	{
		None = 0,
		Width = 1,
		Height = 2,
		/// <summary>
		/// Both is 4, not Width | Height, so test it by equality.
		/// </summary>
		Both = 4,
	}
}
