/// <summary>
/// Keeps a listener and a retry count behind plain accessors, plus a session that is created on the
/// first request.
/// </summary>
internal class ServiceContext
{
	private ChartLines session;

	private ChartPictureOptions listener;

	private int retryCount;

	internal ChartPictureOptions GetListener()
	{
		return listener;
	}

	internal void SetListener(ChartPictureOptions value)
	{
		listener = value;
	}

	internal ChartLines GetSession()
	{
		// The first call creates the session, and later calls return that same instance.
		if (session == null)
		{
			session = new ChartLines();
		}
		return session;
	}

	internal int GetRetryCount()
	{
		return retryCount;
	}

	internal void SetRetryCount(int value)
	{
		retryCount = value;
	}
}
