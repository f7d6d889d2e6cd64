// Written from its callers (WT183) for BlipStoreEntry (BlipStoreEntry.7.cs ReadContent/LoadBlip): reads one record of the
// EscherRecordBase2 family (header EscherRecord2, then its body) and returns it; the blip records are made by type as the
// twin EscherRecord2.CreateRecord makes them (EMF/WMF: the metafile blip BlipShape; JPEG/PNG/DIB: the bitmap blip BlipImage).
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

internal static class EscherRecordFactory
{
	internal static EscherRecordBase2 ReadRecord(Stream stream, Document document)
	{
		EscherRecord2 header = new EscherRecord2(stream, document);
		EscherRecordBase2 record = CreateRecord(header, document);
		if (record != null)
		{
			record.ReadRecord(header, stream);
		}
		return record;
	}

	private static EscherRecordBase2 CreateRecord(EscherRecord2 header, Document document)
	{
		switch (header.Type)
		{
			case MSOFBT.msofbtBlipEMF:
			case MSOFBT.msofbtBlipWMF:
				return new BlipShape(document);

			case MSOFBT.msofbtBlipJPEG:
			case MSOFBT.msofbtBlipPNG:
			case MSOFBT.msofbtBlipDIB:
				return new BlipImage(document);
		}
		return null;
	}
}
