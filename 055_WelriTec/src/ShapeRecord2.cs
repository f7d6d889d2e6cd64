/*
 * Reads and writes a shape record: a fixed header, optionally followed by an embedded payload
 * record. ReadBody and WriteBody handle a payload placed right after the header, while LoadPayload
 * and SavePayload handle one placed at StreamOffset in the stream. Both write paths set DataLength
 * from what the payload write returns.
 */
using System;
using System.IO;
using WelriTec.Collections;
using WelriTec.Fields.Shape;

internal class ShapeRecord2 : RecordBase2
{
        /// <summary>
        /// Equals the bytes ReadHeader consumes: 1+1+16+2+4+4+4+1+1+1+1 = 36.
        /// </summary>
        internal const int HeaderSize = 36;
		internal ShapeRecord2()
			: base(EsRecordType.Bse, 2)
		{
		}

        internal int PayloadFlag;
        internal int Options;
        internal byte[] Identifier;
        internal int ShapeType;
        internal int DataLength;
        internal int ExtraLength;
        internal uint StreamOffset;
        internal int Marker;
        internal int Level;
        internal int Reserved;
        internal int Tail;
        private RecordBody payload;
        private bool hasPayload;

		internal void LoadPayload(BinaryReader reader)
		{
			// Nothing is loaded when the flag or ExtraLength is zero, or when the offset is uint
			// max; otherwise the reader seeks to that absolute offset.
			if (PayloadFlag == 0 || ExtraLength == 0 || StreamOffset == 4294967295u)
			{
				return;
			}
			reader.BaseStream.Position = StreamOffset;
			payload = (RecordFactory2.ᜀ(reader, ᜄ()) as RecordBody);
		}

		internal void SavePayload(BinaryWriter writer)
		{
			StreamOffset = (uint)writer.BaseStream.Position;
			DataLength = payload.ᜃ(writer);
		}

		internal bool HasPayload
		{
			get
			{
				return hasPayload;
			}
			set
			{
				hasPayload = value;
			}
		}

		internal RecordBody Payload
		{
			get
			{
				return payload;
			}
			set
			{
				payload = value;
			}
		}

		protected override void ReadBody(BinaryReader reader)
		{
			long position = reader.BaseStream.Position + ᜆ().ᜄ();
			ReadHeader(reader);
			// If the header alone reaches the computed record end, no inline payload follows, and
			// hasPayload is left unchanged.
			if (reader.BaseStream.Position >= position)
			{
				return;
			}
			hasPayload = true;
			payload = (RecordBody)RecordFactory2.ᜀ(reader, ᜄ());
		}

		protected override void WriteBody(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			WriteHeader(writer);
			if (hasPayload)
			{
				// The header went out before the payload length was known; after the payload is
				// written, the header is rewritten in place with the new DataLength and the stream
				// returns to the payload end.
				DataLength = payload.ᜃ(writer);
				long position2 = writer.BaseStream.Position;
				writer.BaseStream.Position = position;
				WriteHeader(writer);
				writer.BaseStream.Position = position2;
			}
		}

		private void ReadHeader(BinaryReader reader)
		{
			PayloadFlag = reader.ReadByte();
			Options = reader.ReadByte();
			Identifier = reader.ReadBytes(16);
			ShapeType = reader.ReadInt16();
			DataLength = reader.ReadInt32();
			ExtraLength = reader.ReadInt32();
			StreamOffset = reader.ReadUInt32();
			Marker = reader.ReadByte();
			Level = reader.ReadByte();
			Reserved = reader.ReadByte();
			Tail = reader.ReadByte();
			// A nonzero Level is rejected only after the whole header has been read.
			if (Level > 0)
			{
				throw new InvalidOperationException(ColumnCollection.b("╼㼰㸲䰴㰶㸸伺", 4));
			}
		}

		private void WriteHeader(BinaryWriter writer)
		{
			writer.Write((byte)PayloadFlag);
			writer.Write((byte)Options);
			writer.Write(Identifier);
			writer.Write((short)ShapeType);
			writer.Write(DataLength);
			writer.Write(ExtraLength);
			writer.Write(StreamOffset);
			writer.Write((byte)Marker);
			writer.Write((byte)Level);
			writer.Write((byte)Reserved);
			writer.Write((byte)Tail);
		}
}
