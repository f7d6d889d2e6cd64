using System;
using System.IO;

using WelriTec;
using WelriTec.Core.Escher;

internal partial class EmfBlipRecord : EscherRecord
{
	internal CompressionMethod GetCompressionMethod() => CompressionMethod.msocompressionZip;

	/// <summary>
	/// Gets the raw image data. (if present)
	/// </summary>
	internal override byte[] GetImageBytes()
	{
		if (this.image == null)
		{
			return null;
		}
		return this.image.GetImageBytes();
	}

	/// <summary>
	/// Sets the raw image data. (if present)
	/// </summary>
	internal override void SetImageBytes(byte[] bytes)
	{
		// Images.Add gives back a shared image already counted once; decrementing keeps this
		// record from adding an extra reference. A null result leaves the count untouched.
		this.image = this.document.Images.Add(bytes, false);
		if (this.image != null)
		{
			SharedImage sharedImage = this.image;
			sharedImage.SetReferenceCount(sharedImage.GetReferenceCount() - 1);
		}
	}

	/// <summary>
	/// Gets the pic.
	/// </summary>
	/// <value>The pic.</value>
	internal override SharedImage GetImageData() => this.image;

	/// <summary>
	/// Sets the pic.
	/// </summary>
	internal override void SetImageData(SharedImage image)
	{
		this.image = image;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:EmfBlipRecord" /> class.
	/// </summary>
	/// <param name="document">The doc.</param>
	internal EmfBlipRecord(Document document) : base(document)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:EmfBlipRecord" /> class.
	/// </summary>
	/// <param name="image">The image.</param>
	/// <param name="document">The doc.</param>
	internal EmfBlipRecord(SharedImage image, Document document) : base(document)
	{
		if (image != null)
		{
			this.GetHeader().SetRecordType(MSOFBT.msofbtBlipEMF);
			// With an image, the header gets the EMF blip type, instance 980, a fresh UID copied
			// to the secondary UID, and the data length as the uncompressed size. Without an
			// image, the record is left blank for ReadBody to fill.
			this.GetHeader().SetInstance(980);
			base.SetUid(System.Guid.NewGuid());
			this.SetSecondaryUid(this.GetUid());
			this.image = image;
			this.uncompressedSize = this.image.GetDataLength();
			this.filter = 254;
			// Size is multiplied by 12700 per unit, so a width of 100 is stored as 1,270,000.
			this.width = image.GetSize().Width * 12700;
			this.height = image.GetSize().Height * 12700;
		}
	}

	/// <summary>
	/// Clones this instance.
	/// </summary>
	internal override IEscherRecord DeepCopy()
	{
		// The memberwise copy shares the header, image and UIDs; each is then copied so the clone
		// can be changed apart from this record.
		EmfBlipRecord record = (EmfBlipRecord)base.MemberwiseClone();
		if (this.image != null)
		{
			record.image = this.image.Clone();
		}
		((IEscherRecord)record).SetHeader(this.GetHeader().DeepCopy());
		Guid uid = this.GetUid();
		((EscherRecord)record).SetUid(new Guid(uid.ToByteArray()));
		Guid secondaryUid = this.GetSecondaryUid();
		record.SetSecondaryUid(new Guid(secondaryUid.ToByteArray()));
		record.document = this.document;
		return record;
	}

	/// <summary>
	/// Resets the state of this instance.
	/// </summary>
	internal override void ResetState()
	{
		base.ResetState();
	}

	/// <summary>
	/// Reads the record body from the stream.
	/// </summary>
	/// <param name="stream">The stream.</param>
	protected override void ReadBody(Stream stream)
	{
		// The start is kept so the stream can be placed at the exact end of the body given by the
		// header length, whatever the fields below consumed.
		int position = (int)stream.Position;
		this.ReadUids(stream);
		this.uncompressedSize = EscherIO.ReadInt32(stream);
		this.boundsLeft = EscherIO.ReadInt32(stream);
		this.boundsTop = EscherIO.ReadInt32(stream);
		this.boundsRight = EscherIO.ReadInt32(stream);
		this.boundsBottom = EscherIO.ReadInt32(stream);
		this.width = EscherIO.ReadInt32(stream);
		this.height = EscherIO.ReadInt32(stream);
		// This is the stored data length. A negative value becomes 0, and a value past the end of
		// the stream is cut to the bytes left, so a damaged length cannot force a huge or failing
		// read.
		int num = EscherIO.ReadInt32(stream);
		CompressionMethod compressionMethod = (CompressionMethod)stream.ReadByte();
		this.filter = (byte)stream.ReadByte();
		long available = stream.Length - stream.Position;
		if (num < 0)
		{
			num = 0;
		}
		else if (num > available)
		{
			num = (int)Math.Max(0L, available);
		}
		byte[] array = new byte[num];
		stream.Read(array, 0, num);
		// Only the Deflate and Zip methods are passed to Images.Add as compressed; any other byte
		// is taken as uncompressed data.
		if (compressionMethod == CompressionMethod.msocompressionDeflate || compressionMethod == CompressionMethod.msocompressionZip)
		{
			this.image = this.document.Images.Add(array, true);
		}
		else
		{
			this.image = this.document.Images.Add(array, false);
		}
		// This skips any padding or unread bytes, and also rewinds if the read went past the
		// declared length.
		stream.Position = position + this.GetHeader().GetLength();
	}

	/// <summary>
	/// Writes the record body to a stream.
	/// </summary>
	/// <param name="stream">The stream.</param>
	protected override void WriteBody(Stream stream)
	{
		Guid uid = this.GetUid();
		byte[] guidBytes = uid.ToByteArray();
		stream.Write(guidBytes, 0, guidBytes.Length);
		// The secondary UID is only written when present, so the body length depends on
		// HasSecondaryUid.
		if (this.HasSecondaryUid())
		{
			Guid secondaryUid = this.GetSecondaryUid();
			byte[] guidBytes2 = secondaryUid.ToByteArray();
			stream.Write(guidBytes2, 0, guidBytes2.Length);
		}
		EscherIO.WriteInt32(stream, this.uncompressedSize);
		EscherIO.WriteInt32(stream, this.boundsLeft);
		EscherIO.WriteInt32(stream, this.boundsTop);
		EscherIO.WriteInt32(stream, this.boundsRight);
		EscherIO.WriteInt32(stream, this.boundsBottom);
		EscherIO.WriteInt32(stream, this.width);
		EscherIO.WriteInt32(stream, this.height);
		// The length and the bytes both come from the image's compressedData, so writing needs an
		// image to be set.
		EscherIO.WriteInt32(stream, this.GetImageData().compressedData.Length);
		// The compression byte is written as 0, whatever GetCompressionMethod reports.
		stream.WriteByte((byte)0);
		stream.WriteByte(this.filter);
		stream.Write(this.GetImageData().compressedData, 0, this.GetImageData().compressedData.Length);
	}
}
