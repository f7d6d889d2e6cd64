/*
 * Read takes a BinaryReader yet consumes nothing, leaving the stream position unchanged.
 */
using System.IO;

internal class EmptyRecord
{
	internal void Read(BinaryReader reader)
	{
	}
}
