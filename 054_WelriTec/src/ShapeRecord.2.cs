using WelriTec;
using WelriTec.Documents.Converters;
using WelriTec.Fields.Shape;
using System;
using System.IO;

internal abstract class ShapeRecord
	{
		private qm header;

		private li owner;

		private byte[] rawData;

		internal static bool skipUnknown;

		protected abstract void Read(BinaryReader reader);

		protected abstract void Write(BinaryWriter writer);

		/// <summary>Initializes a new instance of the <see cref="ShapeRecord" /> class.</summary>
		internal ShapeRecord()
		{
			header = new qm();
		}

		/// <summary>Initializes a new instance of the <see cref="ShapeRecord" /> class.</summary>
		/// <param name="type">Type of the record</param>
		/// <param name="recordInstance">Record instance</param>
		internal ShapeRecord(EsRecordType type, int recordInstance)
			: this()
		{
			header.ᜀ(type);
			header.ᜂ(recordInstance);
		}

		/// <summary>Returns a string that represents the current object.</summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			return string.Format(BookmarkStart.b("", 7), GetType().Name, header.ToString(), ar.ᜁ(rawData));
		}

		/// <summary>Reads record data from the specified stream.</summary>
		/// <param name="reader"></param>
		/// <param name="owner"></param>
		internal void Read(BinaryReader reader, li owner)
		{
			ReadRecord(new qm(reader), reader, owner);
		}

		/// <summary>Reads record data from the specified stream.</summary>
		/// <param name="recordHeader"></param>
		/// <param name="reader"></param>
		/// <param name="owner"></param>
		internal void ReadRecord(qm recordHeader, BinaryReader reader, li owner)
		{
			header = recordHeader;
			this.owner = owner;
			int start = (int)reader.BaseStream.Position;
			Read(reader);
			if (skipUnknown)
			{
				reader.BaseStream.Position = start;
				rawData = reader.ReadBytes(header.ᜄ());
			}
		}

		/// <summary>Serializes the record.</summary>
		/// <param name="writer">The BinaryWriter to write the record to</param>
		internal int WriteRecord(BinaryWriter writer)
		{
			int start = (int)writer.BaseStream.Position;
			Header.ᜀ(writer);
			int dataStart = (int)writer.BaseStream.Position;
			Write(writer);
			int end = (int)writer.BaseStream.Position;
			Header.ᜀ(end - dataStart);
			writer.BaseStream.Seek(start, SeekOrigin.Begin);
			Header.ᜀ(writer);
			writer.BaseStream.Seek(end, SeekOrigin.Begin);
			return end - start;
		}

		/// <summary>
		/// Gets the instance header.
		/// </summary>
		internal qm Header
		{
			get
			{
				return header;
			}
		}

		protected void Warn(WarningTypeCore type, string message)
		{
		}

		protected li Owner
		{
			get
			{
				return owner;
			}
		}

		static ShapeRecord()
		{
		}
	}
