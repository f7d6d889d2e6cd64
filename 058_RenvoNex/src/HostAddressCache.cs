/*
 * Resolves the local host's DNS entry once, caches its addresses for all threads and records the
 * domain part of the host name. GetHostAddresses reads the cache without locking, then checks it
 * again under a lazily created shared lock, and IsFatal decides which lookup errors are rethrown.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

internal sealed class HostAddressCache
{
	private const int BufferSize = 256;
	private static IPAddress[] cachedAddresses;
	private static object syncRoot;
	internal static string DomainSuffix;

	internal static bool IsFatal(Exception exception)
	{
		if (exception == null)
		{
			return false;
		}
		if (exception is OutOfMemoryException || exception is StackOverflowException)
		{
			return true;
		}
		return exception is ThreadAbortException;
	}

	private static object SyncRoot
	{
		get
		{
			if (syncRoot == null)
			{
				// Racing threads may each allocate an object, but CompareExchange installs only
				// the first, so all callers lock the same instance.
				Interlocked.CompareExchange(ref syncRoot, new object(), null);
			}
			return syncRoot;
		}
	}

	internal static IPAddress[] GetHostAddresses()
	{
		IPAddress[] addresses = cachedAddresses;
		if (addresses != null)
		{
			return addresses;
		}
		object lockObject;
		Monitor.Enter(lockObject = SyncRoot);
		try
		{
			addresses = cachedAddresses;
			if (addresses != null)
			{
				return addresses;
			}
			List<IPAddress> list = new List<IPAddress>();
			// A failed lookup yields an empty array that is not cached, so a later call retries
			// the lookup.
			try
			{
				IPHostEntry hostEntry = Dns.GetHostByName(Dns.GetHostName());
				if (hostEntry != null)
				{
					if (hostEntry.HostName != null)
					{
						// DomainSuffix keeps the leading dot, so "pc1.corp.local" gives
						// ".corp.local"; a host name without a dot leaves the previous value in
						// place.
						int dotIndex = hostEntry.HostName.IndexOf('.');
						if (dotIndex != -1)
						{
							DomainSuffix = hostEntry.HostName.Substring(dotIndex);
						}
					}
					IPAddress[] hostAddresses = hostEntry.AddressList;
					if (hostAddresses != null)
					{
						for (int i = 0; i < hostAddresses.Length; i++)
						{
							list.Add(hostAddresses[i]);
						}
					}
				}
			}
			catch (Exception exception)
			{
				if (IsFatal(exception))
				{
					throw;
				}
				return new IPAddress[0];
			}
			addresses = new IPAddress[list.Count];
			int index = 0;
			foreach (IPAddress address in list)
			{
				addresses[index] = address;
				index++;
			}
			// The array is published only after it is filled, so lock-free readers never see a
			// partial result; a successful lookup with no addresses caches an empty array and is
			// not retried.
			cachedAddresses = addresses;
			return addresses;
		}
		finally
		{
			Monitor.Exit(lockObject);
		}
	}
}
