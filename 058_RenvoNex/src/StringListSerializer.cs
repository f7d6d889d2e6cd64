/*
 * Writes a multi-valued string property as one stream of 4-byte lengths plus one indexed
 * substorage stream per string. Each string is encoded with the options' encoding and ends in a
 * null character.
 */
using System.IO;
using System;
using System.Collections;
internal class StringListSerializer : PropertySerializer
{
	public override void Serialize(CompoundStorage storage, Stream stream, PropertyItem2 item, EncodingOptions options)
	{
		base.Serialize(storage, stream, item, options);
		MemoryStream memoryStream = new MemoryStream();
		storage.AddStream(SubstorageNames.BuildSubstgName(item.GetKey()), memoryStream);
		ICollection list = item.AsList();
		int num = 0;
		foreach (string value in list)
		{
			byte[] bytes = options.Encoding().GetBytes(value + "\0");
			// The length includes the terminator, so "ab" in UTF-16 gives 6.
			memoryStream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
			MemoryStream memoryStream2 = new MemoryStream();
			memoryStream2.Write(bytes, 0, bytes.Length);
			// The index num starts at 0 and follows the list order, which keeps the per-string
			// streams matched with the lengths.
			storage.AddStream(SubstorageNames.BuildSubstgNameWithIndex(item.GetKey(), num), memoryStream2);
			num++;
		}
	}
}
