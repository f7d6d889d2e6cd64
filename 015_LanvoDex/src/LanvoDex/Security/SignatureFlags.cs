/*
 * Combinable signature flags: none is 0, signatures exist 1, append only 2.
 */
using System;

namespace LanvoDex.Security
{
	[Flags]
	internal enum SignatureFlags
	{
		None = 0,
		SignaturesExists = 1,
		AppendOnly = 2
	}
}
