/*
 * Lazily creates, then reuses, session data built from the constructor's table and a string
 * options dictionary.
 */
using System.Collections.Generic;

internal class SessionContext
{
	private SessionData session;
	private DataBlockTable dataBlockTable;
	private Dictionary<string, string> options;
	/// <summary>
	/// Stays 11 until SetVersion changes it.
	/// </summary>
	private byte version = 11;

	internal SessionContext(DataBlockTable table)
	{
		this.dataBlockTable = table;
	}

	internal byte GetVersion()
	{
		return version;
	}

	internal void SetVersion(byte value)
	{
		version = value;
	}

	internal SessionData Session()
	{
		(session) = ((session==null)?(new SessionData(dataBlockTable)):(session));
		return session;
	}

	internal Dictionary<string, string> Options()
	{
		(options) = ((options==null)?(new Dictionary<string, string>()):(options));
		return options;
	}
}
