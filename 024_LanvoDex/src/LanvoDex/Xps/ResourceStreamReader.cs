/*
 * Adds no behavior: both constructors pass a stream, or a name and property table, straight to the
 * base.
 */
using System.Collections;
using System.IO;

namespace LanvoDex.Xps
{
	internal class ResourceStreamReader : IActionSource
	{
		internal ResourceStreamReader(Stream stream) : base(stream)
		{
		}

		internal ResourceStreamReader(string name, Hashtable properties) : base(name, properties)
		{
		}
	}
}
