// Written from its callers (PictureParagraph's style-relation cloning CloneStyleRelations/
// CloneStyleObject/ClonePart/CloneRelations and DocxReader.LoadRelationships): the names they give the
// package tree of Document.DocxPackage. DocxPart is the package folder PartContainer (Parts: its sub-folders, Files():
// its parts, Relations/GetItems(): its links), PackagePart a kept part (StreamHolder), BookmarkItem a link (LabeledStream:
// Data its stream, Id its label, the key its folder keeps it under); OpcPackage.GetPart finds a folder by path.
// PictureParagraph's drawing interface IPictureHolder is the block layouters' item interface.
global using DocxPart = PartContainer;
global using PackagePart = StreamHolder;
global using BookmarkItem = LabeledStream;
global using IPictureHolder = LayoutElement2;
using System.Collections.Generic;
using System.IO;

internal partial class PartContainer
{
	internal Dictionary<string, PartContainer> Parts
	{
		get { return EnsureFolders(); }
	}

	internal Dictionary<string, LabeledStream> Relations
	{
		get { return EnsureLinks(); }
	}

	internal Dictionary<string, LabeledStream> GetItems()
	{
		return EnsureLinks();
	}
}

internal partial class OpcPackage
{
	internal PartContainer GetPart(string path)
	{
		return GetFolder2(path);
	}
}

internal partial class StreamHolder
{
	internal string Name
	{
		get { return GetName(); }
		set { SetName(value); }
	}
}

internal partial class LabeledStream
{
	internal Stream Data
	{
		get { return BaseStream(); }
	}

	internal string Id
	{
		get { return Label(); }
		set { Label(value); }
	}
}
