/*
 * Builds record 427, whose payload is the picture's 16-byte bounds block followed by its raw image
 * bytes.
 */
using System;
internal class BinaryPayloadRecord : BiffRecord
{
	internal BinaryPayloadRecord(PictureData picture)
	{
		recordId = 427;
		int num = picture.GetImageData().Length;
		payload = new byte[16 + num];
		BinarySerializer.WriteBounds(picture.GetBounds(), payload, 0);
		System.Array.Copy(picture.GetImageData(), 0, payload, 16, num);
	}
}
