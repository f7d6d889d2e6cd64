/*
 * Named, versioned codec that checks bytes with FormatHex, encodes data to a stream under a name,
 * and exposes a payload.
 */
using System.IO;

internal interface IPayloadCodec
{
	[System.Runtime.CompilerServices.SpecialName]
	string Name();

	[System.Runtime.CompilerServices.SpecialName]
	string Version();

	bool FormatHex(byte[] data);

	string Encode(byte[] data, Stream output, string name);

	[System.Runtime.CompilerServices.SpecialName]
	byte[] Payload();
}
