/*
 * Wraps a stream as a PartReader by passing it to the base constructor.
 */
using System.IO;

internal class DocumentStreamReader : PartReader
{
	internal DocumentStreamReader(Stream A_0)
		: base(A_0)
	{
	}
}
