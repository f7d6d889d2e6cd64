namespace WelriTec
{
	/// <summary>
	/// How a mail merge reports errors; the binary settings keep it as a two-bit value plus one.
	/// </summary>
	public enum MailMergeCheckErrors
	{
		Simulate = 1,
		PauseOnError = 2,
		CollectErrors = 3
	}
}
