namespace WelriTec
{
	/// <summary>
	/// Where the merged documents go; the binary settings keep it in three bits.
	/// </summary>
	public enum MailMergeDestination
	{
		NewDocument = 0,
		Printer = 1,
		Email = 2,
		Fax = 3
	}
}
