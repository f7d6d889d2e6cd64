/*
 * Reads and writes compound files that start with the D0 CF 11 E0 signature. Loading reads the
 * header, the FAT (through CompoundFileWriter), the mini FAT and the directory entries from one
 * stream. BuildTree then turns the directory into an EntryMap tree whose leaves are MemoryStreams.
 * Saving walks that tree the other way: it appends each stream as 512-byte blocks, or as 64-byte
 * blocks in a separate mini stream, then writes the mini stream, mini FAT, directory and FAT, and
 * writes the header at offset 0 last. Load and save both replace the shared docStream, fat,
 * miniFat and miniStream fields.
 */
#region Using

using System;
using System.IO;
using System.Text;

#endregion
class CompoundFile
{
	private DirectoryEntryCollection directory;
	private CompoundFileWriter fat;
	private Stream docStream;
	private FileHeader2 header;
	private UInt32Buffer miniFat;
	private MemoryStream miniStream;
	/// <summary>
	/// Tree of storages and streams, set by a constructor or built lazily by Root() from the loaded
	/// directory.
	/// </summary>
	private EntryMap root;

	public CompoundFile(EntryMap tree)
	{
		this.root = tree;
	}
	public CompoundFile(Guid clsid)
		: this(new EntryMap(clsid))
	{
	}
	public CompoundFile(string filepath)
	{
		// The tree is built before the using block closes the file, because LoadEntry reads stream
		// contents through docStream.
		using (Stream fs = File.OpenRead(filepath))
		{
			this.Load(fs);
			this.BuildTree();
		}
	}
	public CompoundFile(Stream documentStream)
	{
		// The tree is not built here; Root() builds it on first call by reading from
		// documentStream, so that stream must still be open then.
		this.Load(documentStream);
	}

	public EntryMap Root()
	{
		if (root == null)
		{
			this.BuildTree();
		}
		return root;
	}

	internal CompoundFileWriter Fat()
	{
		return fat;
	}

	public static bool IsCompoundFile(Stream stream)
	{
		// The original position is restored, so the caller's stream is not moved; fewer than four
		// bytes read gives false.
		long pos = stream.Position;
		byte[] b = new byte[4];
		int len = stream.Read(b, 0, 4);
		stream.Position = pos;
		return HasSignature(b, len);
	}
	public static bool HasSignature(byte[] b, int len)
	{
		if (len < 4)
		{
			return false;
		}
		else if (b[0] != 0xD0) return false;
		else if (b[1] != 0xCF) return false;
		else if (b[2] != 0x11) return false;
		else if (b[3] != 0xE0) return false;
		else return true;
	}

	private void Load(Stream stream)
	{
		// The header must be read first, because the FAT, the mini FAT chain and the directory
		// chain all start from header fields.
		docStream = stream;
		docStream.Position = 0;
		header = new FileHeader2(new BinaryReader(docStream, Encoding.Unicode));
		fat = new CompoundFileWriter(docStream, header);
		fat.ReadDirectory();
		this.ValidateFat();
		// The mini FAT is read as regular blocks from header.nyg; the mini stream itself is loaded
		// only when ReadChain first needs it.
		miniFat = new UInt32Buffer(this.ReadChain(header.nyg, header.nyi(), header.nyi(), true));
		this.ReadDirectoryEntries();
	}

	private void ValidateFat()
	{
		// The FAT is rejected when its first ten entries (or fewer if it is shorter) are all zero;
		// an empty FAT also throws, because the loop never runs.
		uint length = (uint)Math.Min(10, fat.Count());
		for (uint i = 0; i < length; i++)
		{
			if (fat[i] != 0)
			{
				return;
			}
		}
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 6));
	}
	/// <summary>
	/// Save a document to a file.
	/// </summary>
	/// <param name="filepath">Full path to an OLE compound file.</param>
	public void Save(string filepath)
	{
		using (Stream fs = File.Create(filepath))
		{
			this.WriteTo(fs);
		}
	}
	/// <summary>
	/// Save a document to a stream.
	/// </summary>
	/// <param name="dest"> write to.</param>
	public void WriteTo(Stream dest)
	{
		// 'dest' is destination stream.
		this.docStream = dest;
		// The first 512 bytes are left for the header, which is written last, once every start
		// block is known.
		this.docStream.Position = 512;
		this.header = new FileHeader2();
		this.fat = new CompoundFileWriter(docStream, header);
		this.miniFat = new UInt32Buffer();
		this.miniStream = new MemoryStream();
		this.directory = new DirectoryEntryCollection();
		// Example: a root holding storage A (with stream x) and stream B gives root at index 0
		// with qyv=1, A at 1 with qyv=2, x at 2, and B at 3, with A.qze=3.
		this.WriteEntries(root, null);           // Store directory entries.
		if (miniStream.Length > 0)
		{
			// The root entry takes the mini stream's start block and length, which must happen
			// before the directory is serialized below.
			directory[0].qzf = this.AppendStream(miniStream, true); // Store mini stream.
			directory[0].qzg = miniStream.Length;
			int miniFatBlocks;
			header.nyg = this.AppendStream(miniFat.ToStream(), true,
				out miniFatBlocks);      // Store mini FAT.
			header.nxz = miniFatBlocks;
		}
		else
			header.nyg = uint.MaxValue - 1;            // No mini strems.
		header.nyf = this.AppendStream(directory.ToStream(), true);  // Store directory stream.
		// The FAT is written only after every append, because each append adds FAT entries.
		this.fat.WriteStream();
		docStream.Position = 0;
		header.nyi(new BinaryWriter(docStream, Encoding.Unicode));
		// Leaves dest positioned at its end.
		docStream.Position = docStream.Length;
		return;
	}
	/// <summary>
	/// Recursive operation to store directory entries in stream.
	/// </summary>
	/// <param name="tree">tree to store.</param>
	/// <param name="parent">parent's entry.</param>
	private void WriteEntries(EntryMap tree, DirectoryEntry parent)
	{
		if (parent == null)
		{
			parent = new DirectoryEntry(LanvoDex.Actions.PdfNamedAction.b("\x052C\x0341\x02DE\x05FE\x039E\x093Ca\x027E\x0326", 14), true, tree.aixi());
			directory.Add(parent);
		}

		// Children follow their parent.
		if (tree.Count > 0)
		{
			// qyv takes the index of the next entry to be added, which is this tree's first child.
			parent.qyv = (uint)this.directory.Count();
		}

		// Store child entries.
		for (int i = 0; i < tree.Count; i++)
		{
			string key = (string)tree.GetKey(i);
			object value = tree.GetByIndex(i);
			DirectoryEntry dentry;
			if (value is EntryMap)
			{
				// Have child tree.
				EntryMap child = (EntryMap)value;
				dentry = new DirectoryEntry(key, false, child.aixi());
				this.directory.Add(dentry);
				this.WriteEntries(child, dentry);
			}
			else if (value is Stream)
			{
				Stream child = (Stream)value;
				dentry = new DirectoryEntry(key,
					LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Stream, child.Length);
				this.directory.Add(dentry);
				dentry.qzf = this.AppendStream(child, false);
			}
			else
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("\x052C\x0301\x02DE\x05FE\x039E\x093Ca\x027E\x0326", 14));
			}
			if (i < tree.Count - 1)
			{
				// qze is set after the child's whole subtree has been added, so it holds the index
				// of the next sibling.
				dentry.qze = (uint)this.directory.Count();
			}
		}
	}
	private uint AppendStream(Stream src, bool forceRegular, out int actualBlockNumber)
	{
		actualBlockNumber = 0;
		if (src.Length == 0)
		{
			// An empty stream writes no blocks, adds no table entries and gets the end-of-chain
			// value as its start.
			return 0xFFFFFFFE;
		}
		// Large streams, and forced ones such as the mini stream, FAT data and directory, go in
		// 512-byte blocks in docStream; the rest go in 64-byte blocks in miniStream.
		bool regular = header.nyi(src.Length) || forceRegular;
		int blockSize = regular ? 512 : 64;
		UInt32Buffer table = regular ? fat : miniFat;
		Stream doc = regular ? docStream : miniStream;

		// Allocate blocks for the stream.
		uint startBlock = SectorMath.adyd(doc.Position, regular);
		src.Position = 0;
		CommonHelpers.CopyStream(src, doc);
		CommonHelpers.SeekOrExtendStream(doc, blockSize);  // To fit the size of the block.
		// Example: 1300 bytes in 512-byte blocks gives 3 blocks, so the table gets start+1,
		// start+2 and then 0xFFFFFFFE.
		actualBlockNumber = CommonHelpers.DivideRoundingUp(src.Length, blockSize);
		for (uint i = 1; i < actualBlockNumber; i++)
		{
			table.Add((uint)(startBlock + i));
		}
		table.Add(0xFFFFFFFE);

		return startBlock;
	}
	private uint AppendStream(Stream src, bool forceRegular)
	{
		int block;
		return this.AppendStream(src, forceRegular, out block);
	}
	/// <summary>
	/// Read directory entries from stream.
	/// </summary>
	private void ReadDirectoryEntries()
	{
		this.directory = new DirectoryEntryCollection();
		BinaryReader reader = new BinaryReader(docStream, Encoding.Unicode);

		// Get start block number for directory entries and look for chained
		// blocks.
		uint block = header.nyf;
		ChainList blockChain = new ChainList();
		while (block != 0xFFFFFFFE)                         // Chained blocks.
		{
			// A block number seen before means the chain loops back, which would otherwise read
			// forever.
			if (blockChain.__n6b86b273ff34fce19d6b804e(block)) // Circular chain.
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("\x052C\x0371\x02DE\x05FE\x039E\x093Ca\x027E\x0326", 3));
			}
			docStream.Position = SectorMath.adyd(block, true);
			// Each directory block is read as four consecutive entries.
			for (int i = 0; i < 4; i++)
			{
				directory.Add(new DirectoryEntry(reader));
			}
			blockChain.Add(block);
			block = fat[block];
		}
	}
	/// <summary>
	/// Reads a chain of blocks into a memory stream.
	/// </summary>
	private MemoryStream ReadChain(uint block, int size, int bsize, bool forceRegular)
	{
		// Mini chains use the 64-byte mini stream and mini FAT; the regular path is taken when
		// forced or when header.nyi(size) is true.
		bool regular = forceRegular || header.nyi((long)size);

		//Mini Streams are stuffed into the Root Entry.
		if (!regular)
		{
			DirectoryEntry rootEntry = directory[0];
			// The mini stream is loaded once, as a regular chain starting at the root entry's qzf
			// with length qzg, and then reused.
			if (rootEntry.qzf != 0xFFFFFFFF && miniStream == null)
			{
				miniStream = this.ReadChain(rootEntry.qzf, (int)rootEntry.qzg, (int)rootEntry.qzg, true);
			}
			if (header.nyi() == 0 || miniStream == null)
			{
				return new MemoryStream(0);
			}
		}

		UInt32Buffer table = regular ? fat : miniFat;
		Stream source = regular ? docStream : miniStream;
		// A chain can never hold more data than its source stream.
		bsize = (int)Math.Max(0L, Math.Min((long)Math.Min(size, bsize), source.Length));
		MemoryStream ms = new MemoryStream(bsize);
		ms.SetLength(bsize);
		int ssz = regular ? 512 : 64;
		int i = 0;
		long spos = source.Position;
		while (block != 0xFFFFFFFE && block != 0xFFFFFFFF)
		{
			long blockPos = SectorMath.adyd(block, regular);
			// Seeks only when the next block is not right after the previous one.
			if (spos != blockPos)
			{
				source.Position = spos = blockPos;
			}
			int remaining = bsize - i;
			// Reading stops once bsize bytes are filled, even if the chain continues.
			if (remaining == 0)
				break;
			int last = Math.Min(ssz, remaining);
			source.Read(ms.GetBuffer(), i, last);
			i += last;
			spos += last;
			block = table[block];
		}
		return ms;
	}

	/// <summary>
	/// Gets a stream from an "Entry Name", this method supports recursive
	/// search.
	/// </summary>
	/// <param name="docent">Document entry name.</param>
	public MemoryStream GetStream(string docent)
	{
		DirectoryEntry dirent = directory.FindByName(docent);
		if (dirent == null)
		{
			throw new InvalidOperationException(string.Format(
				LanvoDex.Actions.PdfNamedAction.b("\x052C\x0391\x02DE\x05FE\x039E\x093Ca\x027E\x0326", 3), docent));
		}
		return this.ReadChain(dirent.qzf, (int)dirent.qzg, 512, false);
	}

	private void BuildTree()
	{
		this.LoadEntry(directory[0], null);
	}
	private void LoadEntry(DirectoryEntry entry, EntryMap parentTree)
	{
		// qza marks an entry as visited, so an entry reached twice is loaded once and a looping
		// sibling or child link ends.
		if (entry.qza)
		{
			return;
		}
		entry.qza = true;

		switch (entry.qyz)
		{
			case LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Root:
			case LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Storage:
				EntryMap treechild = new EntryMap(entry.qyw);
				// The first Root entry becomes the tree root; any other storage is added to its
				// parent under qzd.
				if (entry.qyz == LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Root && root == null)
				{
					root = treechild;
				}
				else
				{
					parentTree.aixi(entry.qzd, treechild);
				}

				DirectoryEntry child = directory.GetEntryAt(entry, entry.qyv);
				if (child != null)
					this.LoadEntry(child, treechild);
				break;
			case LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Stream:
				parentTree.aixi(entry.qzd, this.ReadChain(entry.qzf, (int)entry.qzg,
					(int)entry.qzg, false));
				break;
			case LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Invalid:
				// Invalid entries return before their siblings are visited.
				return;
			default:
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("\x052C\x03F1\x02DE\x05FE\x039E\x093Ca\x027E\x0326", 19));
		}

		// Siblings belong to the same parent.
		DirectoryEntry left = directory.GetEntryAt(entry, entry.qzb);
		if (left != null)
			this.LoadEntry(left, parentTree);
		DirectoryEntry right = directory.GetEntryAt(entry, entry.qze);
		if (right != null)
			this.LoadEntry(right, parentTree);
	}
	public bool ContainsEntry(string docent)
	{
		// Only searches entries read by Load; directory is null for an instance built from an
		// EntryMap or Guid and not yet saved.
		return !(directory.FindByName(docent) == null);
	}
}
