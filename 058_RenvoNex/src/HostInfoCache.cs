using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

/// <summary>
/// Caches the local host's addresses and domain suffix for the life of the process; the address
/// lookup runs until it succeeds once.
/// </summary>
internal sealed class HostInfoCache
{
	private static IPAddress[] cachedAddresses;

	private static object syncRoot;

	internal static string HostDomain;

	/// <summary>
	/// Null gives false; only out-of-memory, stack-overflow and thread-abort exceptions count as
	/// fatal.
	/// </summary>
	internal static bool IsFatal(Exception exception)
	{
		if (exception == null)
		{
			return false;
		}
		if (exception is OutOfMemoryException)
		{
			return true;
		}
		if (exception is StackOverflowException)
		{
			return true;
		}
		return exception is ThreadAbortException;
	}

	private static object SyncRoot()
	{
		if (syncRoot == null)
		{
			// Only the first thread's object is kept, so every caller locks on the same instance.
			Interlocked.CompareExchange(ref syncRoot, new object(), null);
		}
		return syncRoot;
	}

	internal static IPAddress[] GetHostAddresses()
	{
		IPAddress[] addresses = cachedAddresses;
		if (addresses != null)
		{
			return addresses;
		}
		lock (SyncRoot())
		{
			// Checked again under the lock because another thread may have filled the cache
			// between the first check and taking the lock.
			addresses = cachedAddresses;
			if (addresses != null)
			{
				return addresses;
			}
			List<IPAddress> list = new List<IPAddress>();
			try
			{
				IPHostEntry hostEntry = Dns.GetHostByName(Dns.GetHostName());
				if (hostEntry != null)
				{
					if (hostEntry.HostName != null)
					{
						int index = hostEntry.HostName.IndexOf('.');
						if (index != -1)
						{
							// Keeps the leading dot: "pc.corp.local" gives ".corp.local". Stays
							// unchanged if the name has no dot.
							HostDomain = hostEntry.HostName.Substring(index);
						}
					}
					IPAddress[] addressList = hostEntry.AddressList;
					if (addressList != null)
					{
						for (int i = 0; i < addressList.Length; i++)
						{
							list.Add(addressList[i]);
						}
					}
				}
			}
			catch (Exception exception)
			{
				// A failed lookup yields an empty array that is not cached, so a later call
				// retries the lookup.
				if (IsFatal(exception))
				{
					throw;
				}
				return new IPAddress[0];
			}
			addresses = new IPAddress[list.Count];
			int position = 0;
			foreach (IPAddress address in list)
			{
				addresses[position] = address;
				position++;
			}
			cachedAddresses = addresses;
			return addresses;
		}
	}
}
