namespace LanvoDex.Security
{
	/// <summary>
	/// Security handler kinds; only the standard handler, valued zero, is defined.
	/// </summary>
	internal enum SecurityHandlers
	{
		Standard
	}
}
