/*
 * Loads its state by reading from a BinaryReader.
 */
using System.IO;

internal interface IReaderLoader
{
	void Load(BinaryReader br);
}
