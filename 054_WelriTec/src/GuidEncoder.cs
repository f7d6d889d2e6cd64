// Written from its callers: the digest GuidHelper.GuidFromBytesRange (BloodSaber.cs) turns into a Guid, the key
// under which identical bytes are found again (EmbeddedObjectExporter.AddImage's image parts, ShapeWriter2.3.AddBlip's blip
// store entries, DocumentImporterBase.InternEmbeddedData). A Guid takes 16 bytes: the MD5 digest of the range, as the
// picture-part key ImageHash.Compute is the MD5 digest of the picture's bytes.
using System.Security.Cryptography;

internal class GuidEncoder
{
	internal byte[] hwi(byte[] data, int offset, int count)
	{
		using (MD5 md5 = MD5.Create())
		{
			return md5.ComputeHash(data, offset, count);
		}
	}
}
