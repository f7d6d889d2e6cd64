/*
 * Extracts the bitmap payload of a WMF StretchDib record. GetStretchDibData calls luy and returns
 * the captured bytes, or null if no such record set them.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System.Drawing;

internal class StretchDibReader : MetafileRecordHandler
{
	private byte[] dibData;

	public StretchDibReader(PageInfo page)
		: base(page)
	{
	}

	/// <summary>
	/// Window origin and extent records return true, while a StretchDib record or any other record
	/// returns false. For StretchDib, 22 bytes are skipped and the rest is read; for example, an
	/// aisn() of 1022 reads 1000 bytes.
	/// </summary>
	protected override bool ReadRecord()
	{
		GdiWmfRecordType recordType = lvf().aisl();
		switch (recordType)
		{
		case GdiWmfRecordType.WmfSetWindowOrg:
		case GdiWmfRecordType.WmfSetWindowExt:
			return true;
		}
		if (recordType == GdiWmfRecordType.WmfStretchDib)
		{
			lvc().BaseStream.Position += 22L;
			int size = lvf().aisn() - 22;
			dibData = ImageFormatHelper.ReadPlaceableBlock(lvc(), size);
			return false;
		}
		return false;
	}

	internal byte[] GetStretchDibData()
	{
		luy(default(SizeF), false);
		return dibData;
	}
}
