using System;
using System.IO;
using System.Collections;

// Summary:
//     A storage of a compound file: named streams and nested storages.
internal class Storage2 : System.Collections.SortedList
{
	// Summary:
	//    Constructs an empty storage without a class id.
	public Storage2() : this(Guid.Empty)
	{
	}


	// Summary:
	//     Class id of the storage
	private Guid clsid = Guid.Empty;

	// Summary:
	//    Constructs an empty storage with the given class id.
	//
	// Parameters:
	//   clsid:
	public Storage2(Guid clsid) : base(new LengthThenOrdinalComparer())
	{
		this.clsid = clsid;
	}

	// Summary:
	//		get or set the class id
	public Guid ClassId
	{
		get
		{
			return clsid;
		}
		set
		{
			clsid = value;
		}
	}

	// Summary:
	//     Add a MemoryStream to the storage.
	//
	// Parameters:
	//   name:
	//
	//   stm:
	public void AddStream(string name, MemoryStream stm)
	{
		base.Add(name, stm);
	}
	// Summary:
	//     Add a nested storage to the storage.
	//
	// Parameters:
	//   name:
	//
	//   col:
	public void AddStorage(string name, Storage2 col)
	{
		base.Add(name, col);
	}

	// Summary:
	//     Get MemoryStream.
	//
	// Parameters:
	//   name:
	public MemoryStream GetStream(string name)
	{
		MemoryStream stm = this[name] as MemoryStream;
		if (stm != null)
		{
			stm.Position = 0;
		}
		return stm;
	}

	//
	// Parameters:
	//   name:
	public MemoryStream GetRequiredStream(string name)
	{
		MemoryStream stm = GetStream(name);
		if (stm == null)
		{
			throw new InvalidOperationException(string.Format(SR.stgNotExist, name));
		}
		return stm;
	}

	//
	// Parameters:
	//   name:
	public Storage2 GetStorage(string name)
	{
		return (Storage2)this[name];
	}

	//
	// Parameters:
	//   name:
	public Storage2 GetRequiredStorage(string name)
	{
		Storage2 col = GetStorage(name);
		if (col == null)
		{
			throw new InvalidOperationException(string.Format(SR.stgNotExist, name));
		}
		return col;
	}
}
