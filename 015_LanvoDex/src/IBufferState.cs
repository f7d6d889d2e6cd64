/*
 * Exposes a memory buffer, an item list and a boolean flag that can be read and set.
 */
using System.Collections;
using System.IO;

interface IBufferState
{
	MemoryStream Buffer();

	ArrayList Items();

	bool Flag();

	void SetFlag(bool value);
}
