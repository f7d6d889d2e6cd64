/*
 * Reads and writes a blip store entry: a fixed header held in a FontTableEntry, optionally
 * followed by an embedded image record. When the image is not inline, ReadImage fetches it from
 * the offset kept in RangeFlags3. On write, the header fields are set from what the image's Save
 * returns. SetImage builds the image record and fills the header from it.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using WelriTec;
using WelriTec.Core.Escher;

internal partial class BlipStoreEntry : EscherRecord
	{
		internal BlipStoreEntry(Document document)
			: base(MSOFBT.msofbtBSE, 2, document)
		{
			this.header = new FontTableEntry();
		}

		protected override void ReadBody(Stream stream)
		{
			this.header.Read(stream);
			// A body longer than 36 bytes carries the image record right after the header;
			// otherwise ReadImage must load it later.
			if (this.RecordHeader().get_Length() > 36)
			{
				this.hasBlip = true;
				this.blip = (EscherRecordHeader.Load(stream, this.document) as BlipRecord);
			}
		}

		protected override void WriteBody(Stream stream)
		{
			if (this.hasBlip && this.blip != null)
			{
				// The header is first written as a placeholder and the image is saved after it.
				// The header is then rewritten at start with the value Save returned, and the
				// position is moved back to end.
				int start = Convert.ToInt32(stream.Position);
				this.header.Write(stream);
				this.header.RangeFlags1 = this.blip.Save(stream);
				int end = Convert.ToInt32(stream.Position);
				stream.Position = (long)start;
				this.header.Write(stream);
				stream.Position = (long)end;
				return;
			}
			this.header.Write(stream);
		}

		internal void ReadImage(Stream stream)
		{
			// The caller's stream position is restored after the seek to RangeFlags3.
			long position = stream.Position;
			stream.Position = (long)this.header.RangeFlags3;
			this.blip = (EscherRecordHeader.Load(stream, this.document) as BlipRecord);
			stream.Position = position;
		}

		internal void ReadBlipHeader(Stream stream)
		{
			// RangeFlags3 records where the image is written and RangeFlags1 records what Save
			// returns; with no image, RangeFlags1 is 0.
			this.header.RangeFlags3 = (int)stream.Position;
			if (this.blip != null)
			{
				this.header.RangeFlags1 = this.blip.Save(stream);
				return;
			}
			this.header.RangeFlags1 = 0;
		}

		internal void SetImage(ImageEntry image)
		{
			BlipRecord newBlip;
			if (image.IsMetafile())
			{
				newBlip = new MetafileBlip(image, this.document);
			}
			else
			{
				// Images that are not metafiles become bitmap records, flagged when the format is
				// PNG or BMP.
				bool isPngOrBmp = this.IsPngOrBmp(image.Format());
				newBlip = new BitmapBlip(image, isPngOrBmp, this.document);
			}
			this.RecordHeader().set_Instance((int)newBlip.BlipType());
			this.Header().PitchAndFamily = (int)newBlip.BlipType();
			this.Header().Charset = (int)newBlip.BlipType();
			this.Header().Signature = newBlip.Uid().ToByteArray();
			this.Header().Weight = 255;
			this.Header().RangeFlags2 = 1;
			this.Blip(newBlip);
		}

		[SpecialName]
		internal BlipRecord Blip()
		{
			return this.blip;
		}

		[SpecialName]
		internal void Blip(BlipRecord value)
		{
			this.blip = value;
		}

		[SpecialName]
		internal FontTableEntry Header()
		{
			return this.header;
		}

		[SpecialName]
		internal bool HasBlip()
		{
			return this.hasBlip;
		}

		[SpecialName]
		internal void HasBlip(bool value)
		{
			this.hasBlip = value;
		}

		internal override EscherRecord Duplicate()
		{
			// Header, image and record header are cloned, so the copy shares none of them with
			// this entry.
			BlipStoreEntry copy = new BlipStoreEntry(this.document);
			copy.hasBlip = this.hasBlip;
			copy.header = this.header.Clone();
			if (this.blip != null)
			{
				copy.blip = (BlipRecord)this.blip.CloneRecord();
			}
			((EscherRecord)copy).SetRecordHeader(this.RecordHeader().Clone());
			copy.document = this.document;
			return copy;
		}

		private bool IsPngOrBmp(ImageFormat format)
		{
			return format.Equals(ImageFormat.Png) || format.Equals(ImageFormat.Bmp);
		}
	}
