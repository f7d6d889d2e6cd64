/*
 * Implementers write themselves to a BinaryWriter and expose a Name.
 */
using System;

internal interface IBinarySerializable2
{
	void Serialize(System.IO.BinaryWriter writer);
	System.String Name
	{
		get;
	}
}
