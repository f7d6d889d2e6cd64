// Written from its caller (DocumentEncryptor, the .doc decryptor): the streams of the file by name. The WordDocument,
// table and Data streams are the ones the .doc reader holds (due/duf/dug), so a stream decrypted in place or put in
// place here is the one the reader goes on with.
using System.IO;

internal partial class CompoundStorage
{
	// The streams of the file by name (the decryptor's view of the storage).
	internal CompoundStorage ahci()
	{
		return this;
	}

	internal bool ContainsKey(string name)
	{
		return this.entries != null && this.ContainsStream(name);
	}

	internal Stream aeyp(string name)
	{
		return this[name];
	}

	// A stream of the file, or null when it has none.
	internal MemoryStream this[string name]
	{
		get
		{
			if (!this.ContainsKey(name))
			{
				return null;
			}
			if (name == "WordDocument")
			{
				return this.due();
			}
			if (name == (this.useTable1 ? "1Table" : "0Table"))
			{
				return this.duf();
			}
			if (name == "Data")
			{
				return this.dug();
			}
			return this.GetStream(name);
		}
		set
		{
			if (name == "WordDocument")
			{
				this.wordDocumentStream = value;
			}
			else if (name == (this.useTable1 ? "1Table" : "0Table"))
			{
				this.tableStream = value;
			}
			else if (name == "Data")
			{
				this.dataStream = value;
			}
		}
	}
}
