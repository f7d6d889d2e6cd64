// Written from its callers (ServerConnection, MailConnection, ItemCache, Channel2): the server end point of a pooled
// connection (host and port) with the pool settings ItemCache reads, and the TCP connect a Channel2 asks for.
using System;
using System.Net;
using System.Net.Sockets;

internal class CacheRequest
{
	private readonly string host;
	private readonly int port;

	internal CacheRequest(string host, int port)
	{
		this.host = host;
		this.port = port;
	}

	/// <summary>The host name.</summary>
	internal string vcl()
	{
		return host;
	}

	/// <summary>The port.</summary>
	internal int vcn()
	{
		return port;
	}

	/// <summary>The most connections the pool keeps for this end point.</summary>
	internal int vcm()
	{
		return int.MaxValue;
	}

	/// <summary>How long (ms) an idle pooled connection is kept.</summary>
	internal int vco()
	{
		return 100000;
	}

	/// <summary>The idle time (ms) a connection reads for its lifetime; Infinite turns the idle expiry off.</summary>
	internal int vcp()
	{
		return System.Threading.Timeout.Infinite;
	}

	/// <summary>
	/// Connects a socket to the end point (each address of the host in turn) and gives it with the address it reached.
	/// A failure to reach any address throws the last socket error.
	/// </summary>
	internal Socket vcj(Channel2 channel, object state, bool isAsync, out IPAddress address, ref Socket ipv4Socket, ref Socket ipv6Socket, int timeout)
	{
		address = null;
		Exception last = null;
		foreach (IPAddress candidate in Dns.GetHostAddresses(host))
		{
			Socket socket = new Socket(candidate.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			if (candidate.AddressFamily == AddressFamily.InterNetworkV6)
				ipv6Socket = socket;
			else
				ipv4Socket = socket;
			try
			{
				socket.Connect(new IPEndPoint(candidate, port));
				address = candidate;
				return socket;
			}
			catch (SocketException ex)
			{
				last = ex;
				socket.Close();
			}
		}
		throw last ?? new SocketException((int)SocketError.HostNotFound);
	}
}
