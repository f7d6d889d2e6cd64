// Written from its callers (CompoundDocumentFile.ReadDocumentProperties and Close, the .doc load): the file as a COM
// structured storage for the native property-set path, the ole32 entry point that opens its property sets (public Windows SDK:
// StgCreatePropSetStg), and the reader's Close. ole32 is Windows only: elsewhere the native path throws and the reader falls back
// to its own property-stream parser (ReadPropertiesFromStreams).
using System;
using System.IO;
using System.Runtime.InteropServices;

internal sealed partial class NativeMethods
{
	[DllImport("ole32.dll", EntryPoint = "StgCreatePropSetStg")]
	internal static extern int nfg(IStructuredStorage storage, uint reserved, out IStorageFactory propertySetStorage);
}

internal partial class CompoundStorage
{
	// The COM image of the file (opened once, by dud()); released by duz().
	private CompoundFileStream nativeImage;

	/// <summary>
	/// The file read as a COM structured storage (an in-memory copy of the stream it was loaded from), for the property sets.
	/// </summary>
	internal CompoundFileStream dud()
	{
		if (this.nativeImage == null)
		{
			this.stream.Position = 0L;
			this.nativeImage = new CompoundFileStream(this.stream);
		}
		return this.nativeImage;
	}

	/// <summary>
	/// Closes the file after reading: releases its COM image and drops the stream images read from it. The stream the file was
	/// loaded from stays open (its owner closes it).
	/// </summary>
	internal void duz()
	{
		if (this.nativeImage != null)
		{
			this.nativeImage.Dispose();
			this.nativeImage = null;
		}
		this.wordDocumentStream = null;
		this.tableStream = null;
		this.dataStream = null;
	}
}
