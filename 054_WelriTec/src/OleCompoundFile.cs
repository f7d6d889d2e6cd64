// Written from its callers (DocxPackageWriter.WriteObjectProperties CreateEmbeddedStream/FindClassIdForObject, DocxReader.ReadNotes ReadOleObject,
// OleObjectData: the compound file they name OleCompoundFile, OffsetCalculator and BlockLocator): an OLE compound
// file ([MS-CFB]) held in memory over the built COM structured-storage stream CompoundFileStream (ole32: Windows only), its
// root storage the built IReader over a COM storage (ComStorage), its directory the entries of the storage tree (name, class id).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc.Native;

internal class OleCompoundFile : IDisposable
{
	private CompoundFileStream file;

	private ComStorage root;

	private bool writable;

	/// <summary>
	/// A new, empty compound file in memory.
	/// </summary>
	public OleCompoundFile()
	{
		file = CompoundFileStream.CreateInMemory();
		writable = true;
		root = new ComStorage(file.GetStorage(), null);
	}

	/// <summary>
	/// The compound file read from a stream (from its position to its end).
	/// </summary>
	public OleCompoundFile(Stream stream)
	{
		file = new CompoundFileStream(stream);
		root = new ComStorage(file.GetStorage(), null);
	}

	/// <summary>
	/// The compound file at a path, or a new empty one in memory when createNew is set.
	/// </summary>
	public OleCompoundFile(string path, bool createNew)
	{
		if (createNew)
		{
			file = CompoundFileStream.CreateInMemory();
			writable = true;
		}
		else
		{
			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				file = new CompoundFileStream(stream);
			}
		}
		root = new ComStorage(file.GetStorage(), null);
	}

	public IReader GetRootStorage()
	{
		return root;
	}

	/// <summary>
	/// The directory: the root entry first, then every storage and stream below it, depth first. A storage that is open
	/// elsewhere (COM opens a child storage once at a time) is listed, its children are not.
	/// </summary>
	public OleCompoundFileDirectory GetDirectory()
	{
		List<ChunkOptions> entries = new List<ChunkOptions>();
		StorageStat stat = default(StorageStat);
		int hr = file.GetStorage().Stat(ref stat, 0u);
		if (hr != 0)
		{
			throw new ExternalException("Error reading the root storage", hr);
		}
		entries.Add(new ChunkOptions(this, null, stat.Name, stat.ClassId));
		AddEntries(file.GetStorage(), new List<string>(), entries);
		return new OleCompoundFileDirectory(entries);
	}

	private void AddEntries(IStructuredStorage storage, List<string> path, List<ChunkOptions> entries)
	{
		IEnumStatHandle enumerator = null;
		int hr = storage.EnumElements(0u, IntPtr.Zero, 0u, ref enumerator);
		if (hr != 0)
		{
			throw new ExternalException("Error enumerating storage", hr);
		}
		List<string> storages = new List<string>();
		StorageStat stat = default(StorageStat);
		uint fetched = 0u;
		while (enumerator.Next(1u, ref stat, ref fetched) == 0 && fetched == 1u)
		{
			entries.Add(new ChunkOptions(this, path.ToArray(), stat.Name, stat.ClassId));
			if (stat.Type == STGTY.STGTY_STORAGE)
			{
				storages.Add(stat.Name);
			}
		}
		Marshal.ReleaseComObject(enumerator);
		foreach (string name in storages)
		{
			IStructuredStorage child;
			if (storage.OpenStorage(name, IntPtr.Zero, OpenMode(), IntPtr.Zero, 0u, out child) != 0)
			{
				continue;
			}
			path.Add(name);
			AddEntries(child, path, entries);
			path.RemoveAt(path.Count - 1);
			Marshal.ReleaseComObject(child);
		}
	}

	private STGM OpenMode()
	{
		return writable ? CompoundFileStream.OpenReadWrite : CompoundFileStream.ShareExclusive;
	}

	// Opens the storages along a path from the root; the last one opened is the storage the path names.
	private List<IStructuredStorage> OpenPath(string[] path)
	{
		List<IStructuredStorage> opened = new List<IStructuredStorage>();
		IStructuredStorage current = file.GetStorage();
		foreach (string name in path)
		{
			IStructuredStorage child;
			int hr = current.OpenStorage(name, IntPtr.Zero, OpenMode(), IntPtr.Zero, 0u, out child);
			if (hr != 0)
			{
				Release(opened);
				throw new ExternalException("Error opening storage " + name, hr);
			}
			opened.Add(child);
			current = child;
		}
		return opened;
	}

	private void Release(List<IStructuredStorage> opened)
	{
		for (int i = opened.Count - 1; i >= 0; i--)
		{
			opened[i].Commit(0u);
			Marshal.ReleaseComObject(opened[i]);
		}
	}

	internal void RenameElement(string[] path, string oldName, string newName)
	{
		List<IStructuredStorage> opened = OpenPath(path);
		IStructuredStorage parent = opened.Count > 0 ? opened[opened.Count - 1] : file.GetStorage();
		int hr = parent.RenameElement(oldName, newName);
		Release(opened);
		if (hr != 0)
		{
			throw new ExternalException("Error renaming " + oldName, hr);
		}
	}

	internal void SetElementClass(string[] path, string name, Guid classId)
	{
		if (path == null)
		{
			file.GetStorage().SetClass(ref classId);
			return;
		}
		string[] storagePath = new string[path.Length + 1];
		path.CopyTo(storagePath, 0);
		storagePath[path.Length] = name;
		List<IStructuredStorage> opened = OpenPath(storagePath);
		int hr = opened[opened.Count - 1].SetClass(ref classId);
		Release(opened);
		if (hr != 0)
		{
			throw new ExternalException("Error setting the class of " + name, hr);
		}
	}

	public void Commit()
	{
		file.GetStorage().Commit(0u);
	}

	/// <summary>
	/// The image of the compound file as it stands.
	/// </summary>
	public Stream GetBaseStream()
	{
		MemoryStream stream = new MemoryStream();
		file.WriteFromStream(stream);
		stream.Position = 0L;
		return stream;
	}

	public void Save(Stream output)
	{
		Commit();
		file.WriteFromStream(output);
	}

	public void Dispose()
	{
		if (root != null)
		{
			// the root storage is the file's own COM storage, released with the file
			GC.SuppressFinalize(root);
			root = null;
		}
		if (file != null)
		{
			file.Dispose();
			file = null;
		}
	}
}

/// <summary>
/// The directory entries of an OleCompoundFile, the root entry first.
/// </summary>
internal class OleCompoundFileDirectory
{
	private List<ChunkOptions> entries;

	internal OleCompoundFileDirectory(List<ChunkOptions> entries)
	{
		this.entries = entries;
	}

	public List<ChunkOptions> GetEntries()
	{
		return entries;
	}
}

/// <summary>
/// One directory entry of an OleCompoundFile: a storage or stream (or the root) by its name and class id; renaming it or
/// setting its class writes through to the file.
/// </summary>
internal class ChunkOptions
{
	private OleCompoundFile file;

	// the names of the storages above the entry; null for the root entry
	private string[] path;

	private string name;

	private Guid classId;

	internal ChunkOptions(OleCompoundFile file, string[] path, string name, Guid classId)
	{
		this.file = file;
		this.path = path;
		this.name = name;
		this.classId = classId;
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		if (path != null)
		{
			file.RenameElement(path, name, value);
		}
		name = value;
	}

	public Guid GetClassId()
	{
		return classId;
	}

	public void SetClassId(Guid value)
	{
		file.SetElementClass(path, name, value);
		classId = value;
	}
}
