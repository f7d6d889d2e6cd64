/*
 * Reads and writes a metafile image record. The record holds an identifier, the uncompressed size,
 * bounds, a size, then the image bytes, which are kept as an entry in the document's image
 * collection. ReadBody clamps the bytes to what the record and stream hold and adds them as
 * compressed or not. WriteBody writes the entry's raw data back with its length. The entry
 * constructor fills the fields from an image, and Copy gives the copy its own record header and
 * identifiers but the same image entry.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using WelriTec;
using WelriTec.Core.Escher;
using WelriTec.Fields.Shape;

internal partial class MetafileBlip : BlipRecord
	{
		[SpecialName]
		internal override PresetTexture Texture()
		{
			return PresetTexture.Custom;
		}

		[SpecialName]
		internal CompressionMethod Compression()
		{
			return CompressionMethod.msocompressionZip;
		}

		[SpecialName]
		internal override byte[] ImageBytes()
		{
			if (this.image == null)
			{
				return null;
			}
			return this.image.GetBytes();
		}

		[SpecialName]
		internal override void ImageBytes(byte[] bytes)
		{
			this.image = this.document.Images.Add(bytes, false);
			if (this.image != null)
			{
				// One is taken off the reference count of the entry Add returned; a null result is
				// left alone.
				this.image.ReferenceCount(this.image.ReferenceCount() - 1);
			}
		}

		[SpecialName]
		internal override ImageEntry Image()
		{
			return this.image;
		}

		[SpecialName]
		internal override void Image(ImageEntry value)
		{
			this.image = value;
		}

		internal MetafileBlip(Document document)
			: base(document)
		{
		}

		internal MetafileBlip(ImageEntry entry, Document document)
			: base(document)
		{
			if (entry != null)
			{
				this.RecordHeader().set_RecordType(MSOFBT.msofbtBlipEMF);
				this.RecordHeader().set_Instance(980);
				this.Uid(Guid.NewGuid());
				// The second identifier starts equal to the first, a fresh GUID.
				this.SecondUid(this.Uid());
				this.image = entry;
				this.uncompressedSize = this.image.UncompressedLength();
				this.filter = 254;
				this.boundsRight = entry.Size().Width;
				this.boundsBottom = entry.Size().Height;
				// For example, a width of 96 gives 96 * 12700 * 72 / 96 = 914400.
				this.sizeWidth = entry.Size().Width * 12700 * 72 / 96;
				this.sizeHeight = entry.Size().Height * 12700 * 72 / 96;
			}
		}

		internal override EscherRecord Copy()
		{
			MetafileBlip copy = (MetafileBlip)base.MemberwiseClone();
			if (this.image != null)
			{
				// The copy shares the same image entry rather than a clone of it.
				copy.image = this.image;
			}
			((EscherRecord)copy).SetRecordHeader(this.RecordHeader().Clone());
			MetafileBlip uidTarget = copy;
			Guid guid = this.Uid();
			uidTarget.Uid(new Guid(guid.ToByteArray()));
			MetafileBlip secondUidTarget = copy;
			guid = this.SecondUid();
			secondUidTarget.SecondUid(new Guid(guid.ToByteArray()));
			copy.document = this.document;
			return copy;
		}

		internal override void Finish()
		{
			base.Finish();
		}

		protected override void ReadBody(Stream stream)
		{
			int position = (int)stream.Position;
			base.ReadUids(stream);
			this.uncompressedSize = BinaryStreamHelper.ReadInt32(stream);
			this.boundsLeft = BinaryStreamHelper.ReadInt32(stream);
			this.boundsTop = BinaryStreamHelper.ReadInt32(stream);
			this.boundsRight = BinaryStreamHelper.ReadInt32(stream);
			this.boundsBottom = BinaryStreamHelper.ReadInt32(stream);
			this.sizeWidth = BinaryStreamHelper.ReadInt32(stream);
			this.sizeHeight = BinaryStreamHelper.ReadInt32(stream);
			int length = BinaryStreamHelper.ReadInt32(stream);
			CompressionMethod compressionMethod = (CompressionMethod)stream.ReadByte();
			this.filter = (byte)stream.ReadByte();
			// Available bytes end at the record end or the stream end, whichever comes first. For
			// example, a body start of 0, a record length of 100 and the stream at 70 after the
			// fixed fields give 30, so a declared length above 30 or below 0 becomes 30.
			long available = Math.Min((long)position + (long)base.RecordHeader().get_Length(), stream.Length) - stream.Position;
			if (length < 0 || (long)length > available)
			{
				length = (int)Math.Max(0L, available);
			}
			byte[] data = new byte[length];
			stream.Read(data, 0, length);
			// Only deflate data is passed to Add with true; every other method is added with
			// false.
			if (compressionMethod == CompressionMethod.msocompressionDeflate)
			{
				this.image = this.document.Images.Add(data, true);
			}
			else
			{
				this.image = this.document.Images.Add(data, false);
			}
			// Seeks to the record end whatever was consumed, so the next record is read from its
			// own start.
			stream.Position = (long)(position + base.RecordHeader().get_Length());
		}

		protected override void WriteBody(Stream stream)
		{
			// Exactly one identifier is written: the second when present, otherwise the first.
			if (this.HasSecondUid())
			{
				byte[] uidBytes = this.SecondUid().ToByteArray();
				stream.Write(uidBytes, 0, uidBytes.Length);
			}
			else
			{
				byte[] uidBytes = this.Uid().ToByteArray();
				stream.Write(uidBytes, 0, uidBytes.Length);
			}
			BinaryStreamHelper.WriteInt32(stream, this.uncompressedSize);
			BinaryStreamHelper.WriteInt32(stream, this.boundsLeft);
			BinaryStreamHelper.WriteInt32(stream, this.boundsTop);
			BinaryStreamHelper.WriteInt32(stream, this.boundsRight);
			BinaryStreamHelper.WriteInt32(stream, this.boundsBottom);
			BinaryStreamHelper.WriteInt32(stream, this.sizeWidth);
			BinaryStreamHelper.WriteInt32(stream, this.sizeHeight);
			// The written length comes from the entry's RawData, not from uncompressedSize.
			BinaryStreamHelper.WriteInt32(stream, this.Image().RawData.Length);
			stream.WriteByte(0);
			stream.WriteByte(this.filter);
			stream.Write(this.Image().RawData, 0, this.Image().RawData.Length);
		}
	}
