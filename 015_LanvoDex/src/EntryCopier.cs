/*
 * Copies dictionary entries into a PropertyBag and gives out a lazily created shared instance of
 * the class, guarded by a monitor lock.
 */
using System.Collections.Generic;

internal sealed class EntryCopier
{
	private static EntryCopier instance;

	private static object syncRoot;

	/// <summary>
	/// Adds each entry through target.Add in the dictionary's enumeration order and returns the
	/// same target, so calls can be chained.
	/// </summary>
	internal static PropertyBag CopyEntries(PropertyBag target, Dictionary<string, object> entries)
	{
		foreach (KeyValuePair<string, object> item in entries)
		{
			target.Add(item.Key, item.Value);
		}
		return target;
	}

	public static EntryCopier GetInstance()
	{
		if (instance == null)
		{
			bool lockTaken = false;
			try
			{
				System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
				instance = new EntryCopier();
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(syncRoot);
				}
			}
		}
		return instance;
	}

	/// <summary>
	/// Creates the lock object before GetInstance can use it.
	/// </summary>
	static EntryCopier()
	{
		syncRoot = new object();
	}
}
