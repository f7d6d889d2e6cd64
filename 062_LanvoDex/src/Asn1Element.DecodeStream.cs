// The other half of Asn1Element (held by no folder): Decode(Stream), which its Decode(byte[]) and ParseChildren call, as the
// 015 copy (Asn1Element.DecodeStream) and the 024 copy (ParseStream) write it, in this copy's member names.
using System;
using System.IO;
using LanvoDex.Security;

internal partial class Asn1Element
{
	public bool Decode(Stream stream)
	{
		bool result;
		long position = stream.Position;
		byte b = (byte)stream.ReadByte();
		ASN1Tag tagType = this.ToTagType(b);
		stream.Position = position;
		try
		{
			if (tagType == ASN1Tag.SEQUENCE || tagType == ASN1Tag.SET || this.IsConstructedTag(b))
			{
				this.ParseChildren(stream);
			}
			else
			{
				this.ReadContent(stream);
			}
			result = true;
		}
		catch (Exception)
		{
			result = false;
		}
		return result;
	}
}
