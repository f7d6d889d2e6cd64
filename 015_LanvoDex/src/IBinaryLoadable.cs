/*
 * Lets an implementer fill its own state from a BinaryReader through Load.
 */
using System.IO;

interface IBinaryLoadable
{
	void Load(BinaryReader reader);
}
