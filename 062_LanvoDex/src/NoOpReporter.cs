/// <summary>
/// A reporter that always says it is disabled and not verbose, and drops every message passed to
/// Report or ReportVerbose.
/// </summary>
internal class NoOpReporter : ReporterBase
{
	public bool IsEnabled
	{
		get
		{
			return false;
		}
	}

	public bool IsVerbose
	{
		get
		{
			return false;
		}
	}

	public void Report(string message)
	{
	}

	public void ReportVerbose(string message)
	{
	}

	public NoOpReporter()
	{
	}
}
