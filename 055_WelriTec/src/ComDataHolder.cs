/*
 * Holds format and medium pairs in a list and serves them through a COM data-transfer interface.
 * AddItem stores a copy of the caller's medium that has its own reference on the content and a
 * cleared release owner. GetData and FetchFirst return the first stored entry whatever format is
 * asked for, and CopyItems hands out the list. The query, pair and advise methods return fixed
 * failure codes.
 */
using System;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc.Native;

[ComVisibleAttribute(true)]
[CLSCompliant(false)]
[ClassInterface(ClassInterfaceType.None)]
[Guid("0000010E-0000-0000-C000-000000000046")]
internal class ComDataHolder : IDataTransfer
{
	private const uint FormatNotAvailable = 0x80040064;
	private const uint NotImplemented = 0x80000001;
	private const uint AdviseNotSupported = 0x80040003;

	DataItemList m_holder = new DataItemList();

	public uint FetchFirst(ref DataFormat pFormatetc, ref StorageMedium pmedium)
	{
		if (m_holder.Count > 0)
		{
			// The requested format is never checked; both out parameters are overwritten with the
			// first entry's format and medium.
			ComFormatEntry entry = (ComFormatEntry)m_holder[0];
			pFormatetc = entry.GetFormat();
			pmedium = entry.GetMedium();
			return 0;
		}
		return FormatNotAvailable;
	}

	uint IDataTransfer.GetData(ref DataFormat pFormatetc, ref StorageMedium pmedium)
	{
		return FetchFirst(ref pFormatetc, ref pmedium);
	}

	public uint FetchInto(ref DataFormat pFormatetc, ref StorageMedium pmedium)
	{
		return NotImplemented;
	}

	public uint TryGetFormat(ref DataFormat pFormatetc)
	{
		return NotImplemented;
	}

	public uint TryGetPair(ref DataFormat pFormatetcIn, ref DataFormat pFormatetcOut)
	{
		return NotImplemented;
	}

	public uint AddItem(ref DataFormat pFormatetc, ref StorageMedium pmedium, int fRelease)
	{
		DataFormat format = pFormatetc;
		StorageMedium medium = pmedium;
		// The stored copy takes its own reference on the content, so the content stays alive after
		// the caller's reference is released.
		if (IntPtr.Zero != medium.Content)
		{
			Marshal.AddRef(medium.Content);
		}
		// The stored copy keeps no pointer to the caller's release owner.
		medium.ReleaseOwner = IntPtr.Zero;
		// When fRelease is positive the caller hands over ownership, so its references are
		// released here; the AddRef above keeps the content alive through this release.
		if (fRelease > 0)
		{
			if (IntPtr.Zero != pmedium.Content)
			{
				Marshal.Release(pmedium.Content);
			}
			if (IntPtr.Zero != pmedium.ReleaseOwner)
			{
				Marshal.Release(pmedium.ReleaseOwner);
			}
		}
		m_holder.Add(
			new ComFormatEntry(
				DATADIR.DATADIR_SET,
				medium,
				format));

		return 0;
	}

	/// <summary>
	/// dwDirection is ignored, so every direction gets the same list.
	/// </summary>
	public uint CopyItems(uint dwDirection, ref ItemListOutput ppenumFormatetc)
	{
		ppenumFormatetc = m_holder;
		return 0;
	}

	public uint QueryBuffer(ref DataFormat pFormatetc, uint advf, IntPtr pAdvSink, ref uint pdwConnection)
	{
		return AdviseNotSupported;
	}

	public uint SkipItems(uint dwConnection)
	{
		return AdviseNotSupported;
	}

	public uint GetHandle(ref IntPtr ppenumAdvise)
	{
		return AdviseNotSupported;
	}
}
