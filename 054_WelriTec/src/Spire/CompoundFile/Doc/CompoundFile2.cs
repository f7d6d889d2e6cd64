using System;
using System.IO;

namespace Spire.CompoundFile.Doc
{
	/// <summary>
	/// Definition of a compound file class
	/// </summary>
	internal partial class CompoundFile2 : IPackage
	{
		#region Private Fields

        // Name of the RootStorage
        private const string RootName = "Root Entry";
		// Compound file content
		private Stream _stream;
		// HeaderData
		private FileHeader _header;
		// SAT
		private CompoundSectorTable _sectorTable;
		// MSAT
		private BlockChain _blockChain;
		// Directory
		private CompoundEntryList _entries;
		// Storage of directory entries
		private CompoundStorage2 _rootStorage;
		// Short stream
		private Stream _miniStream;
		// Short stream container (SBAT table)
		private Stream _miniTableStream;
		// SSAT
		private CompoundSectorTable _miniSectorTable;
		// Indicates wheter changes or not
		private bool _modified;
        #endregion


        #region Internal_Properties

        internal FileHeader Header()
        {
            return _header;
        }

        public CompoundEntryList Parts()
        {
            return _entries;
        }

        public IPathStore RootStorage()
        {
            return _rootStorage;
        }

        internal BlockChain MiniTable()
        {
            return _blockChain;
        }

        internal CompoundSectorTable SectorTable()
        {
            return _sectorTable;
        }

        internal Stream BaseStream()
        {
            return _stream;
        }

        internal bool IsModified()
        {
            return _modified;
        }

        internal void SetModified(bool modified)
        {
            _modified = modified;
        }

        public IPathStore Root()
        {
            return _rootStorage;
        }

        public IPathStore Storage()
        {
            return _rootStorage;
        }

        #endregion

#region Prv_Tes

        public static void DumpFileLength()
        {
            CompoundFile2 cf;
            using (FileStream fs = new FileStream(@"..\SampleFiles\MyFile.doc", FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                cf = new CompoundFile2();
                cf.Load(fs);
                IPathStore rs = cf.RootStorage();
                CompoundStream blob = rs.GetStream("MyFile.doc");
                Console.WriteLine(blob.Length);
            }

        }

        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the CompoundFile class without the backing file
        /// </summary>
        public CompoundFile2()
		{
			_stream = new MemoryStream();
			Initialize();
		}

		/// <summary>
		/// Initializes a new instance of the CompoundFile class from a specified Stream
		/// </summary>
		/// <param name="stream">The Stream containing the compound file</param>
		public CompoundFile2(Stream stream)
		{
			Load(stream);
		}

		/// <summary>
		/// Initializes a new instance of the CompoundFile class from a the specified path to a file
		/// </summary>
		/// <param name="path">The path representing the file CompoundFile</param>
		/// <param name="createNew">Specifies whether an empty compound file is created instead of reading the file</param>
		public CompoundFile2(string path, bool createNew)
		{
			if (!createNew)
				using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
					Load(fs);
			else
			{
				_stream = new MemoryStream();
				Initialize();
			}
		}
        #endregion

        #region Methods
        /// <summary>
        /// Reads a compound file from a specified Stream
        /// </summary>
        /// <param name="stream">The Stream containing a compound file</param>
        public void Load(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			long startPos = stream.Position;
			long length = stream.Length - startPos;
			int len = (int)length;
			MemoryStream ms = new MemoryStream(len);
			ms.SetLength(length);
			stream.Read(ms.GetBuffer(), 0, len);
			ms.Position = 0;
			_stream = ms;
			_header = new FileHeader(_stream);
			_blockChain = new BlockChain(_stream, _header);
			_sectorTable = new CompoundSectorTable(this, _stream, _blockChain, _header);
			byte[] data = _sectorTable.ReadStreamData(_stream, _header.PropertyStreamStart, this);
			_entries = new CompoundEntryList(data);
			var entry = _entries.Entries[0];
			_rootStorage = new CompoundStorage2(this, entry);
			int index = entry.StartSector();
			if (index >= 0)
			{
				//Store Mini Stream
				_miniStream = new MemoryStream(_sectorTable.ReadStreamData(_stream, index, this));
				_miniTableStream = new MemoryStream(_sectorTable.ReadStreamData(_stream, _header.MinStreamStart, this));
				_miniSectorTable = new CompoundSectorTable(_miniStream, _header.MiniSectorShift, _miniTableStream, 0);

				_sectorTable.ReleaseSector(index);

				//Clear Sbat block
				_sectorTable.ReleaseSector(_header.MinStreamStart);
			}
		}

		private void Initialize()
		{
			_entries = new CompoundEntryList();
			_rootStorage = new CompoundStorage2(this, RootName, 0);
			_stream.SetLength(512);
			_header = new FileHeader();
			_blockChain = new BlockChain();
			var entry = _rootStorage.GetEntry();
			entry.SetEntryType(DirEntryType.Root);
			_entries.SetEntry(entry);
			_sectorTable = new CompoundSectorTable(_stream, _header.SectorShift, 512);
		}
		/// <summary>
		/// Reads one sector of the compound file to the provided buffer
		/// </summary>
		internal void ReadSector(byte[] buffer, int offset, int sector, FileHeader header)
		{
			ushort sectorShift = header.SectorShift;
			int size = header.SectorSize;
			long pos = SectorOffset(sector, sectorShift);
			_stream.Position = pos;
			_stream.Read(buffer, offset, size);
		}

		/// <summary>
		/// Returns a stream containing data of a stream entry, or null for other entries
		/// </summary>
		/// <param name="dirEntry">Entry belonging to the compound file</param>
		/// <returns>The stream associate to entry</returns>
		internal Stream OpenEntryStream(CompoundEntry dirEntry)
		{
            if (dirEntry == null)
                throw new ArgumentNullException("dirEntry");

            Stream st = null;
            if (dirEntry.GetEntryType() == DirEntryType.Stream)
            {
                CompoundSectorTable fat;
                Stream source;
                if (_miniSectorTable == null || dirEntry.Size() >= _header.MinStreamSize)
                {
                    fat = _sectorTable;
                    source = _stream;
                }
                else
                {
                    fat = _miniSectorTable;
                    source = _miniStream;
                }

                byte[] data = fat.ReadStreamData(source, dirEntry.StartSector(), this);

                long available;
                if (data != null)
                {
                    st = new MemoryStream(data);
                    available = data.Length;
                }
                else
                {
                    st = new MemoryStream();
                    available = 0;
                }
                st.SetLength(System.Math.Min(dirEntry.Size(), available));
            }

            return st;
		}

		/// <summary>
		/// Writes an entry and its data to the compound file
		/// </summary>
		/// <param name="dirEntry">Entry description</param>
		/// <param name="data">Data of entry</param>
		internal void SetEntryStream(CompoundEntry dirEntry, Stream data)
		{
			if (dirEntry == null)
				throw new ArgumentNullException("dirEntry");

			// Root to write to Ministream ?
			if (data.Length < (long)(ulong)_header.MinStreamSize)
			{
				WriteMiniStream(dirEntry, data);
			}
			else
			{
				WriteRegularStream(dirEntry, data);
			}
			dirEntry.SetSize((uint)data.Length);
		}

		/// <summary>
		/// Writes an entry and its data to the file compound while using
		/// the The sector Allocation Table (SAT) SAT
		/// </summary>
		/// <param name="entry">Entry description</param>
		/// <param name="data">Data of entry</param>
		private void WriteRegularStream(CompoundEntry entry, Stream data)
		{
			_ = _header.SectorShift;
			int sectorSize = _header.SectorSize;
			long entryLength = entry.Size();
			long dataLength = data.Length;

			int sectNumberCur = (int)System.Math.Ceiling((double)entryLength / sectorSize);
			int sectNumberNew = (int)System.Math.Ceiling((double)dataLength / sectorSize);

			ResizeChain(entry, sectNumberCur, sectNumberNew, _sectorTable);
			WriteData(_stream, entry.StartSector(), data, _sectorTable);
		}

		/// <summary>
		/// Writes an entry and its data to the file compound while using
		/// the The Short-Sector Allocation Table (SSAT)
		/// </summary>
		/// <param name="entry">Entry description</param>
		/// <param name="data">Data of entry</param>
		private void WriteMiniStream(CompoundEntry entry, Stream data)
		{
			if (_miniStream == null)
			{
				_miniStream = new MemoryStream();
			}
			if (_miniSectorTable == null)
			{
				_miniSectorTable = new CompoundSectorTable(_miniStream, _header.MiniSectorShift, 0);
			}

			_ = _header.MiniSectorShift;
			int sectorSize = _miniSectorTable.SectorSize();
			long entryLength = entry.Size();
			long dataLength = data.Length;

			int sectNumberCur = (int)System.Math.Ceiling((double)entryLength / sectorSize);
			int sectNumberNew = (int)System.Math.Ceiling((double)dataLength / sectorSize);

			ResizeChain(entry, sectNumberCur, sectNumberNew, _miniSectorTable);
			WriteData(_miniStream, entry.StartSector(), data, _miniSectorTable);
		}

		/// <summary>
		/// Writes the data to the compound file
		/// </summary>
		/// <param name="target">The compound file stream</param>
		/// <param name="sector">First sect of the compound file to write</param>
		/// <param name="newData">The new data to replace</param>
		/// <param name="table">Indicates whether FAT or MiniFAT is used</param>
		private void WriteData(Stream target, int sector, Stream newData, CompoundSectorTable table)
		{
			if (newData == null)
				throw new ArgumentNullException("newData");

			long pos = table.GetSectorOffset(sector);
			int size = table.SectorSize();
			byte[] data = new byte[size];

			long prev = newData.Position;
			newData.Position = 0;
			int byteRead;
			while ((byteRead = newData.Read(data, 0, size)) > 0)
			{
				target.Position = pos;
				target.Write(data, 0, byteRead);
				sector = table.GetChainEntry(sector);
				if (sector < 0)
					break;
				pos = table.GetSectorOffset(sector);
			}
			newData.Position = prev;
		}

		/// <summary>
		/// Resizes the chain of sects of an entry to the sect numbers passed in parameters
		/// </summary>
		/// <param name="entry">entry which data representing</param>
		/// <param name="currentCount">number of sect representing the entry in the fat</param>
		/// <param name="newCount">Number of section to write</param>
		/// <param name="table">Indicates whether FAT or MiniFAT is used</param>
		private void ResizeChain(CompoundEntry entry, int currentCount, int newCount, CompoundSectorTable table)
		{
			if (currentCount == newCount)
				return;
			int index;
			if (entry.CachedSector < 0)
			{
				var sectNumber = entry.StartSector();
				index = sectNumber;
			}
			else
				index = entry.CachedSector;
			int sect = ReallocateChain(index, currentCount, newCount, table);
			if (index < 0)
				entry.SetStartSector(sect);
		}

		/// <summary>
		/// Resizes the chain of sects starting at the given sect
		/// </summary>
		/// <param name="sector">The sect index where the chain starts</param>
		/// <param name="currentCount">Number of sects of the chain</param>
		/// <param name="newCount">Number of sects to write</param>
		/// <param name="table">Indicates whether FAT or MiniFAT is used</param>
		/// <returns>The first sect of a new or unchanged chain, otherwise -1</returns>
		private int ReallocateChain(int sector, int currentCount, int newCount, CompoundSectorTable table)
		{
			int firstSect = -1;
			if (currentCount == newCount)
			{
				firstSect = sector;
			}
			else if (currentCount >= newCount)
			{
				for (int i = 0; i < newCount - 1; i++)
					sector = table.GetChainEntry(sector);
				table.ReleaseSector(sector);
			}
			else
			{
				// We go to the last sector of the chain and chain new ones
				int nextFreeSect = sector >= 0 ? table.GetChainEntry(sector) : sector;
				while (nextFreeSect >= 0)
				{
					sector = nextFreeSect;
					nextFreeSect = table.GetChainEntry(sector);
				}
				int newSect = table.TakeFreeSectors(sector, newCount - currentCount);
				if (sector < 0)
					firstSect = newSect;
			}
			return firstSect;
		}

		/// <summary>
		/// Computes the absolute position within the
		/// compound file of the starting sect
		/// </summary>
		/// <param name="sector">The sector number to compute position from</param>
		/// <param name="sectorShift">At version 3, sector shift is 9</param>
		/// <returns>the absolute position within the compound file of the starting sect</returns>
		[System.CLSCompliant(false)]
		public static long SectorOffset(int sector, ushort sectorShift)
		{
			return (sector << sectorShift) + 512;
		}

		/// <summary>
		/// Computes the absolute position within the
		/// compound file of the starting sect
		/// </summary>
		[System.CLSCompliant(false)]
		public static long SectorOffsetWithBase(int sector, ushort sectorShift, int baseOffset)
		{
			return (sector << sectorShift) + baseOffset;
		}

		/// <summary>
		/// Returns true if stream is a compound file
		/// </summary>
		/// <param name="stream">The System.IO.Stream instance to check</param>
		/// <returns>if strem is a compound file returns true otherwise false</returns>
		public static bool IsCompoundFile(Stream stream)
		{
			return FileHeader.IsCompoundFile(stream);
		}

		/// <summary>
		/// Adds a new directory entry to this compound file
		/// </summary>
		/// <param name="name">The entry name</param>
		/// <param name="type">The entry type</param>
		/// <returns>A new created entry</returns>
		internal CompoundEntry CreateEntry(string name, DirEntryType type)
		{
			CompoundEntry de = new CompoundEntry(name, type, _entries.Entries.Count);
			
			_entries.SetEntry(de);
			DateTime now = DateTime.Now;
			de.SetCreationTime(now);
			de.SetModifiedTime(now);
			return de;
		}

		/// <summary>
		/// Deletes an entry and updates the fat.
		/// </summary>
		/// <param name="deEntry">The entry to delte</param>
		internal void DeleteEntry(CompoundEntry deEntry)
		{
            if (deEntry == null)
                throw new ArgumentNullException("deEntry");

            deEntry.SetEntryType(DirEntryType.Invalid);
            if (deEntry.GetEntryType() == DirEntryType.Stream)
            {
                _sectorTable.ReleaseSector(deEntry.StartSector());
                deEntry.SetStartSector(-1);
            }
		}

		/// <summary>
		/// Reads all bytes from the stream
		/// </summary>
		/// <param name="entry">The directory entry to read</param>
		/// <param name="position">The position to start in the file</param>
		/// <param name="buffer">The destination buffer</param>
		/// <param name="count">The count of bytes to read</param>
		/// <returns>The count of byte read</returns>
		internal int ReadEntryData(CompoundEntry entry, long position, byte[] buffer, int count)
		{
			throw new System.Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Writes count bytes of memory from source to the stream
		/// </summary>
		/// <param name="entry">The directory entry to write</param>
		/// <param name="position">The position in stream to start writing</param>
		/// <param name="buffer">The source buffer</param>
		/// <param name="offset">The start position of the source buffer</param>
		/// <param name="count">The count of bytes to write</param>
		internal void WriteEntryData(CompoundEntry entry, long position, byte[] buffer, int offset, int count)
		{
			// Determine wether the destination stream must be grown up
			// First, we get existing and new sectors count
			_ = _header.SectorShift;
			int sectorSize = _header.SectorSize;
			long entryLength = entry.Size();
			long newEntryLength = position + count;

			int sectNumberCur = (int)System.Math.Ceiling((double)entryLength / sectorSize);
			int sectNumberNew = (int)System.Math.Ceiling((double)newEntryLength / sectorSize);

			if (sectNumberNew > sectNumberCur)
				ResizeChain(entry, sectNumberCur, sectNumberNew, _sectorTable);

			int index;
			int sectSize;
			int sectNumber = entry.StartSector();
            sectSize = _sectorTable.SectorSize();

			int fatSectSize = sectSize;

			SeekSector(entry, position, ref fatSectSize, ref sectNumber);

			entry.CachedSector = sectNumber;
			entry.CachedExtent = fatSectSize;

			index = (int)(position % sectSize);

			while (count > 0)
			{
				int sizeToWrite = System.Math.Min(count, sectSize - index);

				//Calculate the new position and write from the buffer
				long posToWrite = _sectorTable.GetSectorOffset(sectNumber) + index;
				_stream.Position = posToWrite;
				_stream.Write(buffer, offset, sizeToWrite);

				//And then diminish data to write
				index = 0;
				offset += sizeToWrite;
				count -= sizeToWrite;

				//The current sector is written we pass to the next if data to write still remain
				sectNumber = _sectorTable.GetChainEntry(sectNumber);
			}
			entry.SetSize((uint)System.Math.Max(entry.Size(), newEntryLength));
		}

		/// <summary>
		/// Retrieves the effective Fat Sector Number and Fat Sector size of new data to be added in the sector
		/// </summary>
		/// <param name="entry">The directory entry to write</param>
		/// <param name="newPosition">New position</param>
		/// <param name="fatSectSize">Effective sector size value of fatsector</param>
		/// <param name="sectNumber">Effective sector number value of fatsector</param>
		private void SeekSector(CompoundEntry entry, long newPosition, ref int fatSectSize, ref int sectNumber)
		{
			int size = _sectorTable.SectorSize();

			if (entry.CachedSector >= 0)
			{
				long offset = (int)newPosition % size;
				long position = offset > 0 ? newPosition + size - offset : newPosition;

				// Start from the cached sector when it does not lie beyond the position
				if (entry.CachedExtent <= position)
				{
					fatSectSize = entry.CachedExtent;
					sectNumber = entry.CachedSector;
				}
			}

			while (fatSectSize <= newPosition)
			{
				sectNumber = _sectorTable.GetChainEntry(sectNumber);
				fatSectSize = fatSectSize + size;
			}
		}

		/// <summary>
		/// Writes all pending changes to the underlying stream
		/// </summary>
		public void Dispose2()
		{
			_rootStorage.Flush();
			SaveMiniStream();
			SaveDirectory();
			_sectorTable.WriteSectors(_stream, _blockChain, _header);
			_blockChain.Save(_stream, _header);
			_header.WriteHeader(_stream);
			_stream.Position = 0;
		}

		/// <summary>
		/// Writes the compound file to the specified stream
		/// </summary>
		/// <param name="output">The destination stream</param>
		public void Save(Stream output)
		{
			Dispose2();
			WriteTo(output);
		}

		private void WriteTo(Stream output)
		{
			MemoryStream ms = _stream as MemoryStream;
			if (ms != null)
			{
				ms.WriteTo(output);
				return;
			}
			byte[] buffer = new byte[32768];
			int read;
			while ((read = _stream.Read(buffer, 0, 32768)) > 0)
				output.Write(buffer, 0, read);
		}

		/// <summary>
		/// Writes the mini stream and its sector table to the compound file
		/// </summary>
		private void SaveMiniStream()
		{
			if (_miniStream == null || _miniStream.Length == 0)
				return;

			int sectNumberNew = (int)System.Math.Ceiling((double)_miniStream.Length / _header.SectorSize);
			CompoundEntry root = _entries.Entries[0];
			int sect = root.StartSector();
			int sectNumberCur = (int)System.Math.Ceiling((double)root.Size() / _sectorTable.SectorSize());
			sect = ReallocateChain(sect, sectNumberCur, sectNumberNew, _sectorTable);
			WriteData(_stream, sect, _miniStream, _sectorTable);
			root.SetStartSector(sect);
			root.SetSize((uint)_miniStream.Length);

			MemoryStream table = new MemoryStream();
			_miniSectorTable.WriteChainBuffer(table, _header.SectorSize);
			sectNumberNew = (int)System.Math.Ceiling((double)table.Length / _header.SectorSize);
			sect = ReallocateChain(_header.MinStreamStart, _header.DirectoryStreamCount, sectNumberNew, _sectorTable);
			WriteData(_stream, sect, table, _sectorTable);
			_header.MinStreamStart = sect;
			_ = _header.MiniSectorShift;
			_header.DirectoryStreamCount = sectNumberNew;
		}

		/// <summary>
		/// Writes the directory entries to the compound file
		/// </summary>
		private void SaveDirectory()
		{
			MemoryStream ms = new MemoryStream();
			_entries.WriteEntries(ms);
			int sectNumberNew = (int)System.Math.Ceiling((double)ms.Length / _header.SectorSize);
			int sect = _header.PropertyStreamStart;
			int sectNumberCur = sect >= 0 ? _sectorTable.CountChain(sect) : 0;
			sect = ReallocateChain(sect, sectNumberCur, sectNumberNew, _sectorTable);
			_header.PropertyStreamStart = sect;
			WriteData(_stream, sect, ms, _sectorTable);
		}

		/// <summary>
		/// Writes the compound file to the specified path
		/// </summary>
		/// <param name="path">The destination file</param>
		public void SaveAs(string path)
		{
			using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
				Save(fs);
		}

		public void Dispose()
		{
			if (_rootStorage != null)
			{
				_rootStorage.Dispose();
				_rootStorage = null;
				_stream.Dispose();
				_stream = null;
				_header = null;
				_sectorTable = null;
				_entries = null;
			}
		}
        #endregion
    }
}
