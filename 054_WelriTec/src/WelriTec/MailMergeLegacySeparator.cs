namespace WelriTec
{
	/// <summary>
	/// Separator of the fields in a legacy mail merge data file.
	/// </summary>
	public enum MailMergeLegacySeparator
	{
		Tab = 0,
		Enter = 1
	}
}
