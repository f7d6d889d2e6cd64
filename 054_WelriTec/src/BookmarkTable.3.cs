using WelriTec;
using System;
using System.Collections.Generic;
using System.IO;

internal class BookmarkTable
	{
		private const int ByteOrderMark = 65534;

		private static readonly Guid formatId;

		private int currentIndex = -1;

		public List<sprᲙ> Entries
		{
			get
			{
				return entries;
			}
		}

		private List<sprᲙ> entries = new List<sprᲙ>();

		/// <summary>
		/// Initializes a new instance of the <see cref="BookmarkTable"/> class.
		/// </summary>
		public BookmarkTable()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BookmarkTable"/> class.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <exception cref="T:System.ArgumentNullException">
		///   <paramref name="stream" /> is null.</exception>
		public BookmarkTable(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 1));
			}
			stream.Position = 0L;
			ReadHeader(stream);
			ReadSections(stream);
		}

		/// <summary>
		/// Reads the data of every entry.
		/// </summary>
		/// <param name="stream">The stream.</param>
		private void ReadSections(Stream stream)
		{
			int count = entries.Count;
			for (int i = 0; i < count; i++)
			{
				sprᲙ entry = entries[i];
				entry.ᜂ(stream);
			}
		}

		/// <summary>
		/// Reads the header and the list of entries.
		/// </summary>
		/// <param name="stream">The stream.</param>
		private void ReadHeader(Stream stream)
		{
			byte[] array = new byte[16];
			stream.Read(array, 0, 4);
			int num2 = BitConverter.ToInt32(array, 0);
			if (num2 != ByteOrderMark)
			{
				throw new IOException();
			}
			stream.Read(array, 0, 2);
			stream.Read(array, 0, 2);
			stream.Read(array, 0, 16);
			stream.Read(array, 0, 4);
			int count = BitConverter.ToInt32(array, 0);
			if (count < 0 || (long)count * 20L > stream.Length - stream.Position)
			{
				throw new IOException();
			}
			for (int i = 0; i < count; i++)
			{
				stream.Read(array, 0, 16);
				Guid opid = new Guid(array);
				int num3 = aci.ᜁ(stream, array);
				entries.Add(new sprᲙ(opid, num3));
			}
		}

		/// <summary>
		/// Writes the data of every entry.
		/// </summary>
		/// <param name="stream">The stream.</param>
		private void WriteSections(Stream stream)
		{
			int count = entries.Count;
			for (int i = 0; i < count; i++)
			{
				entries[i].ᜁ(stream);
			}
		}

		/// <summary>
		/// Writes the specified stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		private void Write(Stream stream)
		{
			aci.ᜂ(stream, ByteOrderMark);
			aci.ᜀ(stream, (short)261);
			aci.ᜀ(stream, (short)2);
			for (int i = 0; i < 16; i++)
			{
				stream.WriteByte(0);
			}
			int count = entries.Count;
			aci.ᜂ(stream, count);
			List<long> list = new List<long>();
			for (int i = 0; i < count; i++)
			{
				Guid opid = entries[i].ᜃ();
				byte[] array = opid.ToByteArray();
				stream.Write(array, 0, array.Length);
				list.Add(stream.Position);
				aci.ᜂ(stream, 0);
			}
			for (int i = 0; i < count; i++)
			{
				sprᲙ entry = entries[i];
				long position = stream.Position;
				stream.Position = list[i];
				aci.ᜂ(stream, (int)position);
				stream.Position = position;
				entry.ᜁ(stream);
			}
		}

		public void Save(Stream stream)
		{
			Write(stream);
		}

		static BookmarkTable()
		{
			formatId = new Guid(BookmarkStart.b("", 7));
		}
	}
