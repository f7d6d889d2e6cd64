// Written from its callers (the compound file Spire.CompoundFile.Doc.CompoundFile2 and its storage
// CompoundStorage2): the storage tree's rebuild on every child (IItemsHolder, the CompoundEntry twin of IContainerHost),
// the storage's Flush before CompoundFile2 writes its directory, and the header's parameterless exception.
using System.IO;

internal partial interface IItemsHolder
{
	// CompoundStorage2.RecreateStorageTree calls it on each child before it links the children's entries.
	void RecreateStorageTree();
}

internal partial class CompoundStorage2
{
	// CompoundFile2.Dispose2 flushes the root storage, then writes the mini stream and the directory: the child streams write
	// their data and the entries get their child and sibling links (RecreateStorageTree, called by nothing else).
	public void Flush()
	{
		foreach (IItemsHolder child in _children.Values)
		{
			CompoundStorage2 storage = child as CompoundStorage2;
			if (storage != null)
			{
				storage.Flush();
			}
			else
			{
				((Stream)child).Flush();
			}
		}
		RecreateStorageTree();
	}
}

internal partial class CompoundFileFormatException
{
	// The compound-file header (055 CompoundFileHeader.cs, class FileHeader) throws it when the stream is shorter than a header.
	public CompoundFileFormatException()
		: this(DefaultMessage)
	{
	}
}

namespace Spire.CompoundFile.Doc
{
	internal partial class CompoundFile2
	{
		// CompoundStorage2.CreateStream makes an EmbeddedStream (data written straight into the sectors once past 32768 bytes)
		// when it is set, else a cached BaseRecord; nothing sets it.
		internal bool UseEmbeddedStreams { get; set; }
	}
}
