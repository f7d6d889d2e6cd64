/*
 * Holds one blip store entry: a BlipProperties block plus an optional ShapeBase that carries the
 * blip itself. Reading parses the properties and, for larger records, the blip that follows them.
 * Writing emits the properties and the blip, then rewrites the properties with the value the blip
 * write returned. StoreBlipData records in sfw where the blip is written, and LoadBlip later seeks
 * to sfw to read it back.
 */
using System;
using System.IO;

/// <summary>
/// Blip store entry record.
/// </summary>
internal class BlipStoreEntry : BlipRecordBase
{
	/// <summary>
	/// Create FBSE record and set the type, options
	/// </summary>
	internal BlipStoreEntry(WelriTec.Document doc) : base(WelriTec.Core.Escher.MSOFBT.msofbtBSE,2, doc)
	{
		this.blipProperties = new BlipProperties();
	}

	protected override void ReadContent(Stream stream)
	{
		this.blipProperties.sgb(stream);
		// The blip is parsed inline only when bzk().lrg() exceeds 36. Otherwise blipData stays
		// unset and isCompressed stays false.
		if (this.bzk().lrg() > 36)
		{
			this.isCompressed = true;
			this.blipData = BlipFactory.lrf(stream, this.bzj) as ShapeBase;
		}
	}

	protected override void __n5feceb66ffc86f38d952786c(Stream output)
	{
		// Convert.ToInt32 throws OverflowException if the stream position passes int.MaxValue.
		int num = Convert.ToInt32(output.Position);
		this.blipProperties.sgc(output);
		if (this.isCompressed && (this.blipData != null))
		{
			this.blipProperties.sfu = this.blipData.bzn(output);
			int num2 = Convert.ToInt32(output.Position);
			// The properties are rewritten at their start so they carry the sfu just returned by
			// bzn. Then the position is moved back to the end of the blip.
			output.Position = num;
			this.blipProperties.sgc(output);
			output.Position = num2;
		}
	}

	internal void LoadBlip(Stream stream)
	{
		long position = stream.Position;
		// The caller's position is saved and restored, so reading the blip at sfw does not disturb
		// the surrounding parse.
		stream.Position = this.blipProperties.sfw;
		this.blipData = BlipFactory.lrf(stream, this.bzj) as ShapeBase;
		stream.Position = position;
	}

	internal void StoreBlipData(Stream stream)
	{
		this.blipProperties.sfw = (int) stream.Position;
		// sfu is reset first, so an entry without blip data stores 0 rather than a stale value.
		this.blipProperties.sfu = 0;
		if (null != this.blipData)
		{
			this.blipProperties.sfu = this.blipData.bzn(stream);
		}
	}

	internal void LoadFrom(EscherReader stream)
	{
		ShapeBase imagePart;
		if (stream.icu())
		{
			imagePart = new PictureShape2(stream, this.bzj);
		}
		else
		{
			// Only Png and Bmp set the flag. For example, a Jpeg source gives false.
			bool isCompress = IsBitmapFormat(stream.icv());

			imagePart = new PictureFill(stream, isCompress, this.bzj);
		}
		this.bzk().lre((int) imagePart.bzs());
		GetBlipProperties().sfq = (int)imagePart.bzs();
		GetBlipProperties().sfr = (int)imagePart.bzs();
		GetBlipProperties().sfs = imagePart.bzu().ToByteArray();
		GetBlipProperties().sft = 0xff;
		GetBlipProperties().sfv = 1;
		this.SetBlipData(imagePart);
	}

	internal ShapeBase GetBlipData()
	{
		return this.blipData;
	}

	internal void SetBlipData(ShapeBase blip)
	{
		this.blipData = blip;
	}

	internal BlipProperties GetBlipProperties()
	{
		return this.blipProperties;
	}

	internal bool GetIsCompressed()
	{
		return this.isCompressed;
	}

	internal void SetIsCompressed(bool value)
	{
		this.isCompressed = value;
	}

	/// <summary>
	/// 复制属性
	/// </summary>
	internal override BlipRecordBase __n4e07408562bedb8b60ce05c1()
	{
		BlipStoreEntry blip = new BlipStoreEntry(this.bzj);
		blip.isCompressed = this.isCompressed;
		blip.blipProperties = this.blipProperties.sgc();
		if (this.blipData != null)
		{
			// The blip is copied through its own clone method, so the new entry does not share
			// blipData with this one.
			blip.blipData = (ShapeBase)this.blipData.__n4e07408562bedb8b60ce05c1();
		}
		blip.bzl(this.bzk().lrj());
		blip.bzj = this.bzj;
		return blip;
	}

	private bool IsMetafileFormat(System.Drawing.Imaging.ImageFormat format)
	{
		return (format.Equals(System.Drawing.Imaging.ImageFormat.Emf) || format.Equals(System.Drawing.Imaging.ImageFormat.Wmf));
	}

	private bool IsBitmapFormat(System.Drawing.Imaging.ImageFormat imageFormat)
	{
		return (imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Png) || imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp));
	}

	private bool isCompressed;
	private ShapeBase blipData;
	/// <summary>
	/// BlipId的存储数据结构
	/// </summary>
	private BlipProperties blipProperties;
}
