/*
 * Holds the blip store container record. Reading only checks that the header matches the template
 * with version 0xF and type 0xF001. Writing builds that header with recLen set to the byte size of
 * every child BlipStoreContainer and recInstance set to a count gathered by UpdateLength2.
 */
using System;
using System.IO;

internal class BStoreContainer : ContainerBase
{
	public static HeaderTemplate CreateBStoreHeader()
	{
		HeaderTemplate info = new HeaderTemplate();
		info.recVersion = 0xF;
		info.recType = 0xF001;

		return info;
	}

	protected override void ReadBody(BinaryReader rdr)
	{
		if (!HeaderTemplate.Check(CreateBStoreHeader(), rdr))
		{
			throw new Exception("'OfficeArtBStoreContainer' structure is not valid");
		}
	}

	/// <summary>
	/// Adds one for each BlipStoreEntry followed down the Child/Blip chain, plus one for a final
	/// non-null record. For example, an entry whose Blip holds a non-entry child counts 2, and an
	/// entry whose Blip is null counts 1.
	/// </summary>
	void UpdateLength2(ref short length, BlipStoreContainer record)
	{
		BlipStoreContainer rec = record;

		if (rec.Child is BlipStoreEntry)
		{
			while (rec != null && rec.Child is BlipStoreEntry)
			{
				length++;
				BlipStoreEntry blipStoreEntry = rec.Child as BlipStoreEntry;
				rec = blipStoreEntry.Blip;

				if (rec != null && !(rec.Child is BlipStoreEntry))
				{
					break;
				}
			}

			if (rec != null)
			{
				length++;
			}
		}
		else
		{
			length++;
		}
	}

	protected override OfficeArtRecordHeader SerializePayload()
	{
		OfficeArtRecordHeader recHeader = CreateBStoreHeader().CreateHeader();

		// The children are written into this scratch stream only to measure their size, and its
		// bytes are then thrown away.
		BinaryWriter bwForLength = new BinaryWriter(new MemoryStream());

		Int16 length = 0;
		foreach (BlipStoreContainer rec in ChildList)
		{
			UpdateLength2(ref length, rec);

			rec.WriteBytes(bwForLength);
		}

		recHeader.recLen = bwForLength.BaseStream.Length;
		recHeader.recInstance = length;

		bwForLength.Close();

		return recHeader;
	}

	protected override Record CreateChild()
	{
		return new BlipStoreContainer();
	}
}
