/*
 * Derives Guids from digested bytes and int hashes from strings.
 */
using System;

internal class HashHelper2
{
	public static Guid ToGuid(byte[] data)
	{
		return ToGuid(data, 0, data.Length);
	}

	public static Guid ToGuid(byte[] data, int offset, int count)
	{
		DigestComputer digest = new DigestComputer();
		// The Guid constructor needs exactly 16 bytes, so the digest must produce 16.
		return new Guid(digest.ComputeHash(data, offset, count));
	}

	public static int HashString(string text)
	{
		int hash1 = 352654597;
		int hash2 = hash1;
		int index = 0;
		int remaining = text.Length;
		// Each pass mixes chars 0–1 into hash1 and 2–3 into hash2; with "ab" it breaks after
		// hash1, leaving hash2 seeded.
		while (remaining > 0)
		{
			int c0 = text[index];
			int c1 = remaining > 1 ? text[index + 1] : 0;
			int c2 = remaining > 2 ? text[index + 2] : 0;
			int c3 = remaining > 3 ? text[index + 3] : 0;
			int low = (c1 << 16) + c0;
			int high = (c3 << 16) + c2;
			hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ low;
			if (remaining <= 2)
				break;
			hash2 = ((hash2 << 5) + hash2 + (hash2 >> 27)) ^ high;
			index += 4;
			remaining -= 4;
		}
		return hash1 + hash2 * 1566083941;
	}
}
