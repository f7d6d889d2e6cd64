using WelriTec;
using System;
using System.Collections.Generic;
using System.IO;

internal class PropertySetStream
	{
		private const int ByteOrderMark = 65534;

		private static readonly Guid formatId;

		private int currentIndex = -1;

		public List<PropertySection> Entries
		{
			get
			{
				return entries;
			}
		}

		private List<PropertySection> entries = new List<PropertySection>();

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertySetStream"/> class.
		/// </summary>
		public PropertySetStream()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertySetStream"/> class.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <exception cref="T:System.ArgumentNullException">
		///   <paramref name="stream" /> is null.</exception>
		public PropertySetStream(Stream stream)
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
				PropertySection entry = entries[i];
				entry.ReadEntries(stream);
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
			if (count < 0 || count * 20L > stream.Length - stream.Position)
			{
				throw new IOException();
			}
			for (int i = 0; i < count; i++)
			{
				stream.Read(array, 0, 16);
				Guid opid = new Guid(array);
				int num3 = StreamHelper.ReadInt32(stream, array);
				entries.Add(new PropertySection(opid, num3));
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
				entries[i].WriteEntries(stream);
			}
		}

		/// <summary>
		/// Writes the specified stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		private void Write(Stream stream)
		{
			StreamHelper.WriteInt32(stream, ByteOrderMark);
			StreamHelper.WriteInt16(stream, 261);
			StreamHelper.WriteInt16(stream, 2);
			for (int i = 0; i < 16; i++)
			{
				stream.WriteByte(0);
			}
			int count = entries.Count;
			StreamHelper.WriteInt32(stream, count);
			List<long> list = new List<long>();
			for (int i = 0; i < count; i++)
			{
				Guid opid = entries[i].FormatId;
				byte[] array = opid.ToByteArray();
				stream.Write(array, 0, array.Length);
				list.Add(stream.Position);
				StreamHelper.WriteInt32(stream, 0);
			}
			for (int i = 0; i < count; i++)
			{
				PropertySection entry = entries[i];
				long position = stream.Position;
				stream.Position = list[i];
				StreamHelper.WriteInt32(stream, (int)position);
				stream.Position = position;
				entry.WriteEntries(stream);
			}
		}

		public void Save(Stream stream)
		{
			Write(stream);
		}

		static PropertySetStream()
		{
			formatId = new Guid(BookmarkStart.b("", 7));
		}
	}
