/*
 * Holds one blip store entry: info record lcp, optional blip data lcq, and flag lcr marking the
 * data as loaded. ReadHeader fills lcp and reads blip data right after it when ᜠ().ᜇ() exceeds 36.
 * WriteHeader writes lcp again once the blip's result is stored in lcp.ᜆ. LoadBlob reads data from
 * the offset held in lcp.ᜈ.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

internal partial class BlipStoreEntry : EscherRecord2
{
	internal BlipStoreEntry(Document document)
		: base(MSOFBT.msofbtBSE, 2, document)
	{
		lcp = new BlipStoreInfo();
	}

	protected override void ReadHeader(Stream stream)
	{
		lcp.ᜁ(stream);
		if (ᜠ().ᜇ() > 36)
		{
			lcr = true;
			lcq = sprẑ.ᜀ(stream, bmb) as BlipData;
		}
	}

	protected override void WriteHeader(Stream stream)
	{
		int num = Convert.ToInt32(stream.Position);
		lcp.ᜀ(stream);
		if (lcr && lcq != null)
		{
			lcp.ᜆ = lcq.ᜆ(stream);
			int num2 = Convert.ToInt32(stream.Position);
			// Rewinds to rewrite lcp now that ᜆ holds the value returned from writing the blip. It
			// then restores the end position so later writes follow the blip.
			stream.Position = num;
			lcp.ᜀ(stream);
			stream.Position = num2;
		}
	}

	internal void LoadBlob(Stream stream)
	{
		// Saves and restores the caller's position so reading from lcp.ᜈ leaves the stream where
		// it was.
		long position = stream.Position;
		stream.Position = lcp.ᜈ;
		lcq = sprẑ.ᜀ(stream, bmb) as BlipData;
		stream.Position = position;
	}

	internal void ReadBlobHeader(Stream stream)
	{
		lcp.ᜈ = (int)stream.Position;
		lcp.ᜆ = 0;
		if (lcq != null)
		{
			lcp.ᜆ = lcq.ᜆ(stream);
		}
	}

	internal void ReadRecord(RecordReader reader)
	{
		BlipData obj;
		if (!reader.ᜆ())
		{
			obj = new BitmapBlipRecord(reader, IsBitmapFormat(reader.ᜃ()), bmb);
		}
		else
		{
			obj = new sprᵳ(reader, bmb);
		}
		ᜠ().ᜁ((int)obj.ᜌ());
		EntryInfo.ᜂ = (int)obj.ᜌ();
		EntryInfo.ᜃ = (int)obj.ᜌ();
		EntryInfo.ᜄ = obj.ᜈ().ToByteArray();
		EntryInfo.ᜅ = 255;
		EntryInfo.ᜇ = 1;
		Blip = obj;
	}

	internal BlipData Blip
	{
		get
		{
			return lcq;
		}
		set
		{
			lcq = value;
		}
	}

	internal BlipStoreInfo EntryInfo
	{
		get
		{
			return lcp;
		}
	}

	internal bool IsBlipLoaded
	{
		get
		{
			return lcr;
		}
		set
		{
			lcr = value;
		}
	}

	internal override EscherRecord2 Copy()
	{
		BlipStoreEntry obj = new BlipStoreEntry(bmb);
		obj.lcr = lcr;
		obj.lcp = lcp.ᜀ();
		if (lcq != null)
		{
			obj.lcq = (BlipData)lcq.ᜂ();
		}
		obj.ᜀ(ᜠ().ᜆ());
		obj.bmb = bmb;
		return obj;
	}

	private bool IsMetafileFormat(ImageFormat format)
	{
		if (!format.Equals(ImageFormat.Emf))
		{
			return format.Equals(ImageFormat.Wmf);
		}
		return true;
	}

	private bool IsBitmapFormat(ImageFormat format)
	{
		if (!format.Equals(ImageFormat.Png))
		{
			return format.Equals(ImageFormat.Bmp);
		}
		return true;
	}
}
