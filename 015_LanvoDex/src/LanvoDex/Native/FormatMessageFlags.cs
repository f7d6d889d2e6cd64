/*
 * Combinable message-format option bits, each a distinct power of two.
 */
using System;

namespace LanvoDex.Native
{
	[Flags]
	internal enum FormatMessageFlags
	{
		AllocateBuffer = 256,
		IgnoreInserts = 512,
		FromString = 1024,
		FromHmodule = 2048,
		FromSystem = 4096,
		ArgumentArray = 8192
	}
}
