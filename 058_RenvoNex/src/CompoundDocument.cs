/*
 * Reads and writes a sector-based compound file (structured storage) and maps it to a tree of
 * CompoundStorage nodes whose leaves are MemoryStream streams. Load reads, in this order, the
 * header, the sector table, the mini table, the directory entries and the mini stream container,
 * then walks the directory recursively to rebuild the tree. Save leaves the first sector for the
 * header and writes the stream data first. It then writes the mini stream container, the mini
 * table, the directory and the sector table, and writes the header last at offset 0. The stream,
 * header, tables and container are shared fields that the current Load or Save sets, and both
 * mthSearch overloads depend on them.
 */
using System;
using System.Text;
using System.IO;

class CompoundDocument 
{
	/// <summary>
	/// Ends every sector chain, and mthSearch returns it in place of a start sector for empty data.
	/// </summary>
	private const uint ENDOFCHAIN = 0xFFFFFFFE;
	/// <summary>
	/// Streams that the header does not treat as regular-sized are packed into 64-byte mini sectors
	/// inside m_stmMiniStreamContainer.
	/// </summary>
	private const int c_intMiniSectorSize = 64;
	private Stream m_rootEntry;
	private CompoundFileHeader m_apsHeader;
	private IndexedTable smtSecTable;
	private UInt32Table smtMiniTable;
	private DirectoryEntryList smtEntryTable;
	private MemoryStream m_stmMiniStreamContainer;
	private CompoundStorage m_cepRoot;
	public CompoundDocument(Guid guid) : this(new CompoundStorage(guid)) { ; }

	public CompoundDocument(CompoundStorage cepRoot) {
		m_cepRoot = cepRoot;
	}
	public CompoundDocument(String strPath) {
		Load(strPath);
	}
	public CompoundDocument(Stream stmStream) {
		Load(stmStream);
	}
	public void Load(String strPath) {
		// Load copies every stream into a MemoryStream through mthSearch, so the file can be
		// closed once it returns.
		using (Stream stmFile = File.OpenRead(strPath)) {
			Load(stmFile);
		}
	}
	public void Load(Stream stmStream) {
		m_rootEntry = stmStream;
		m_rootEntry.Position = 0;
		m_apsHeader = new CompoundFileHeader(new BinaryReader(m_rootEntry, Encoding.Unicode));
		smtSecTable = new IndexedTable(m_rootEntry, m_apsHeader);
		smtSecTable.Load();
		// The mini table is read with boolOpen true, because it always lives in regular sectors
		// even when it is small.
		smtMiniTable = new UInt32Table(mthSearch(m_apsHeader.MiniFatStart, m_apsHeader.MiniFatSize, true));
		// Must follow smtSecTable.Load, because mrvSection follows directory chains through the
		// sector table.
		mrvSection();
		DirectoryEntry rootEntry = smtEntryTable.GetEntryOrNull(0);
		if (rootEntry.StartSector != uint.MaxValue) {
			// The container is itself stored in regular sectors, so boolOpen forces the regular
			// table even for a small size.
			m_stmMiniStreamContainer = mthSearch(rootEntry.StartSector, (int)rootEntry.StreamSize, true);
		}
		// Entry 0 is the root, and mthOpen sets m_cepRoot when it reaches it.
		mthOpen(rootEntry, null);
	}
	public void Save(String strPath) {
		using (Stream stmFile = File.Create(strPath)) {
			Save(stmFile);
		}
	}
	public void Save(Stream stmStream) {
		// The sector size is fixed at 512 before anything reads SectorLayout.SectorSize.
		SectorLayout.SetSectorSize(SectorLayout.SectorSizeKind.Size512);
		m_rootEntry = stmStream;
		// Data starts one sector in, so the first sector is left for the header written at the
		// end.
		m_rootEntry.Position = SectorLayout.SectorSize;
		m_apsHeader = new CompoundFileHeader();
		smtSecTable = new IndexedTable(m_rootEntry, m_apsHeader);
		smtMiniTable = new UInt32Table();
		m_stmMiniStreamContainer = new MemoryStream();
		smtEntryTable = new DirectoryEntryList();
		// Writes the data of every regular-sized stream and fills smtEntryTable, while small
		// streams go into the mini stream container.
		mthSave(m_cepRoot, null);
		if (m_stmMiniStreamContainer.Length > 0) {
			// The root entry records where the mini stream container starts and how long it is,
			// which Load uses to find it again.
			smtEntryTable.GetEntryOrNull(0).StartSector = mthSearch(m_stmMiniStreamContainer, true);
			smtEntryTable.GetEntryOrNull(0).StreamSize = m_stmMiniStreamContainer.Length;
			m_apsHeader.MiniFatStart = mthSearch(smtMiniTable.SerializeToStream(), true, out m_apsHeader.miniFatSectorCount);
		}
		else {
			m_apsHeader.MiniFatStart = ENDOFCHAIN;
		}
		// The directory is serialized only now, after every entry's start sector and links are
		// set.
		m_apsHeader.RootDirectoryStart = mthSearch(smtEntryTable.Serialize(), true);
		smtSecTable.Save();
		m_rootEntry.Position = 0;
		// The header goes last because it needs the start sectors that the steps above produced.
		m_apsHeader.Write(new BinaryWriter(m_rootEntry, Encoding.Unicode));
		m_rootEntry.Position = m_rootEntry.Length;
	}
	public CompoundStorage Root() {
		return m_cepRoot;
	}
	internal IndexedTable Sectors {
		get {
			return smtSecTable;
		}
	}
	/// <summary>
	/// Flattens the tree depth-first into smtEntryTable; a null objData means the root, which gets
	/// the "Root Entry" entry.
	/// </summary>
	private void mthSave(CompoundStorage objValue, DirectoryEntry objData) {
		if (objData == null) {
			objData = new DirectoryEntry("Root Entry", true, objValue.ClassId);
			smtEntryTable.Add(objData);
		}
		if (objValue.Count > 0) {
			// The next Add lands at index Count, so this is the index of the first child.
			objData.ChildId = (uint)smtEntryTable.Count;
		}
		for (int i = 0; i < objValue.Count; i++) {
			DirectoryEntry objSubData = null;
			string strKey = objValue.GetKey(i) as string;
			object objItemValue = objValue.GetByIndex(i);
			if (objItemValue is CompoundStorage) {
				CompoundStorage subTree = objItemValue as CompoundStorage;
				objSubData = new DirectoryEntry(strKey, false, subTree.ClassId);
				smtEntryTable.Add(objSubData);
				mthSave(subTree, objSubData);
			}
			else if (objItemValue is MemoryStream) {
				MemoryStream stmTemp = objItemValue as MemoryStream;
				objSubData = new DirectoryEntry(strKey, EntryKind.STGTY_STREAM, stmTemp.Length);
				smtEntryTable.Add(objSubData);
				// boolOpen false lets the stream's size choose between regular sectors and mini
				// sectors.
				objSubData.StartSector = mthSearch(stmTemp, false);
			}
			else {
				throw new InvalidOperationException("None object in memory storage.");
			}
			if (i < objValue.Count - 1) {
				// Count now also includes any entries added by the recursion. For example, if the
				// root is 0, storage A is 1, A's stream is 2 and then B is added, A's right
				// sibling is 3, which is B. Children form a right-linked chain, and left siblings
				// are never set.
				objSubData.RightSiblingId = (uint)smtEntryTable.Count;
			}
		}
	}
	/// <summary>
	/// Appends the data at the current position of the chosen store, pads it to a whole block, and
	/// records a contiguous chain. For example, 1300 bytes in 512-byte sectors gives _location 3
	/// and table entries first+1, first+2, ENDOFCHAIN. Table entries are appended in write order,
	/// so each table index matches its block.
	/// </summary>
	private uint mthSearch(MemoryStream m_stmData, bool boolOpen, out int _location) {
		bool boolRegular;
		UInt32Table objTable;
		Stream objStorage;
		int intBlockLen;
		uint intFirstSID;
		_location = 0;
		if (m_stmData.Length == 0) {
			return ENDOFCHAIN;
		}
		// Regular sectors are used when the size qualifies or when the caller forces them.
		boolRegular = m_apsHeader.IsRegularSized(m_stmData.Length) ? true : boolOpen;
		if (boolRegular) {
			objTable = smtSecTable;
			objStorage = m_rootEntry;
			intBlockLen = SectorLayout.SectorSize;
		}
		else {
			objTable = smtMiniTable;
			objStorage = m_stmMiniStreamContainer;
			intBlockLen = c_intMiniSectorSize;
		}
		intFirstSID = SectorLayout.ToIndex(objStorage.Position, boolRegular);
		m_stmData.Position = 0;
		EmailUtilities.CopyStream(m_stmData, objStorage);
		EmailUtilities.AlignStreamPosition(objStorage, intBlockLen);
		_location = EmailUtilities.DivideRoundUp(m_stmData.Length, intBlockLen);
		for (uint intSID = 1; intSID < _location; intSID++) {
			objTable.Add(intFirstSID + intSID);
		}
		objTable.Add(ENDOFCHAIN);
		return (intFirstSID);
	}
	private uint mthSearch(MemoryStream m_stmData, bool boolOpen) {
		int intTemp;
		return mthSearch(m_stmData, boolOpen, out intTemp);
	}
	/// <summary>
	/// Each directory sector holds SectorSize/128 entries, four at 512. All of them are read,
	/// including unused slots in the last sector.
	/// </summary>
	private void mrvSection() {
		int intSecEntCount;
		uint numSID;
		BinaryReader objReader = new BinaryReader(m_rootEntry, Encoding.Unicode);
		smtEntryTable = new DirectoryEntryList();
		intSecEntCount = SectorLayout.SectorSize / 128;
		numSID = m_apsHeader.RootDirectoryStart;
		while (numSID != ENDOFCHAIN) {
			m_rootEntry.Position = SectorLayout.ToOffset(numSID, true);
			for (int i = 0; i < intSecEntCount; i++) {
				smtEntryTable.Add(new DirectoryEntry(objReader));
			}
			numSID = smtSecTable[numSID];
		}
	}
	/// <summary>
	/// Reads a chain into a buffer of exactly intSize bytes, taking min(block, remaining) per
	/// block, for example 512, 512, 276 for 1300 bytes. It seeks only when the next block is not
	/// contiguous, and it stops once intSize bytes are read even if the chain continues.
	/// </summary>
	private MemoryStream mthSearch(uint SID, int intSize, bool boolOpen) {
		bool boolRegular;
		UInt32Table objTable;
		Stream objStorage;
		int intBlockLen;
		MemoryStream stmData = new MemoryStream(intSize);
		stmData.SetLength(intSize);
		boolRegular = m_apsHeader.IsRegularSized(intSize) ? true : boolOpen;
		if (boolRegular) {
			objTable = smtSecTable;
			objStorage = m_rootEntry;
			intBlockLen = SectorLayout.SectorSize;
		}
		else {
			objTable = smtMiniTable;
			objStorage = m_stmMiniStreamContainer;
			intBlockLen = c_intMiniSectorSize;
		}
		int intPosStart = 0;
		long intPosEnd = objStorage.Position;
		uint intSID = SID;
		while (intSID != ENDOFCHAIN) {
			long intSecPos = SectorLayout.ToOffset(intSID, boolRegular);
			if (intPosEnd != intSecPos) {
				objStorage.Position = intPosEnd = intSecPos;
			}
			int intRemaining = intSize - intPosStart;
			if (intRemaining == 0) {
				break;
			}
			int intStreamLength = Math.Min(intBlockLen, intRemaining);
			objStorage.Read(stmData.GetBuffer(), intPosStart, intStreamLength);
			intPosStart += intStreamLength;
			intPosEnd += intStreamLength;
			intSID = objTable[intSID];
		}
		return (stmData);
	}
	private void mthOpen(DirectoryEntry objInfo, CompoundStorage cepData) {
		CompoundStorage cepValue;
		DirectoryEntry dtrSubEntry, dtrChild, dtrNext;
		EntryKind field;
		// Marking an entry before recursing stops any entry from being visited twice.
		if (objInfo.IsLoaded == true) {
			return;
		}
		objInfo.IsLoaded = true;
		field = objInfo.EntryKind;
		switch (field) {
			case EntryKind.STGTY_STORAGE:
			case EntryKind.STGTY_ROOT:
				cepValue = new CompoundStorage(objInfo.ClassId);
				if (objInfo.EntryKind == EntryKind.STGTY_ROOT) {
					m_cepRoot = cepValue;
				}
				else {
					cepData.AddStorage(objInfo.Name, cepValue);
				}
				dtrChild = smtEntryTable.GetEntryOrNull(objInfo.ChildId);
				if (dtrChild != null) {
					// The child gets the new storage as parent, while siblings below keep the
					// current parent.
					mthOpen(dtrChild, cepValue);
				}
				break;
			case EntryKind.STGTY_STREAM:
				cepData.AddStream(objInfo.Name, mthSearch(objInfo.StartSector, (int)objInfo.StreamSize, false));
				break;
			default:
				// Kinds other than storage, root and stream stop the load with an exception.
				throw new InvalidOperationException("Structured storage.");
		}
		dtrSubEntry = smtEntryTable.GetEntryOrNull(objInfo.LeftSiblingId);
		if (dtrSubEntry != null) {
			mthOpen(dtrSubEntry, cepData);
		}
		dtrNext = smtEntryTable.GetEntryOrNull(objInfo.RightSiblingId);
		if (dtrNext != null) {
			mthOpen(dtrNext, cepData);
		}
	}
}
