/*
 * Constructs ActionContext3 readers from either a stream or a name and a Hashtable.
 */
using System.Collections;
using System.IO;

internal class ObjectStreamReader : ActionContext3
{
	internal ObjectStreamReader(Stream stream) : base(stream)
	{
	}

	internal ObjectStreamReader(string name, Hashtable table) : base(name, table)
	{
	}
}
