/// <summary>
/// Writes log text to a sink fetched again from the AppState registry on every call. Each Log
/// overload first checks __n4e07408562bedb8b60ce05c1(). The message-only overload writes through
/// its string overload. The exception overloads call exception.ToString(), so they need a non-null
/// exception, and write through SetRaw. Write checks IsSet() instead and passes the message through
/// unchanged.
/// </summary>
internal class TraceLogger : ILogger
{
	[System.Runtime.CompilerServices.SpecialName]
	IFlaggedValue Sink()
	{
		return AppState.GetInstance().GetRegistry().__n5feceb66ffc86f38d952786c();
	}

	public void Log(string message)
	{
		if (Sink().__n4e07408562bedb8b60ce05c1())
		{
			Sink().__n4e07408562bedb8b60ce05c1(string.Format("Creo " + "ss" + " line was failed convert to Distiller line. Detail:\r\n" + " {0}", message));
		}
	}

	public void Log(string message, System.Exception exception)
	{
		if (Sink().__n4e07408562bedb8b60ce05c1())
		{
			Sink().SetRaw(string.Format("Creo " + "line was failed convert to Distiller line. Index{0}, Detail: {1}", message, exception.ToString()));
		}
	}

	public void Log(System.Exception exception)
	{
		if (Sink().__n4e07408562bedb8b60ce05c1())
		{
			Sink().SetRaw(string.Format("Creo Distiller convert line was failed. Detail: {0}", exception.ToString()));
		}
	}

	public void Write(string message)
	{
		if (Sink().IsSet())
		{
			Sink().SetRaw(message);
		}
	}
}
