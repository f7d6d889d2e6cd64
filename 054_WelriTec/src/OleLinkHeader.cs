/*
 * Holds the six-byte header of an OLE object and writes it to a document stream. The bytes either
 * come from reading a whole NamedStream or are chosen by CreateGrpprfTabs from the object subtype
 * and from whether the object is embedded or linked. ComputeSize reports six bytes whatever buffer
 * is held, which matches the length of every table CreateGrpprfTabs assigns.
 */
using WelriTec.Documents;

internal class OleLinkHeader : BinaryIoHelper
{
	const int LEN = 6;
	/// <summary>
	/// LoadFromBytesAt stores the array reference it is given, so this field shares the caller's
	/// array rather than holding its own copy.
	/// </summary>
	byte[] m_prgb;

	internal override int ComputeSize()
	{
		return LEN;
	}

	internal OleLinkHeader(NamedStream stm)
	{
		// Sizes the buffer to the full stream length and reads from offset 0, so the header takes
		// on whatever the stream holds.
		byte[] grpprl = new byte[stm.Length];
		stm.Read(grpprl, 0, grpprl.Length);

		LoadFromBytesAt(grpprl, 0);
	}
	internal OleLinkHeader()
	{
	}

	internal override void LoadFromBytesAt(byte[] prgb, int elementSize)
	{
		m_prgb = prgb;
	}

	/// <summary>
	/// Set the data for an object based on its subtype and link mode, and write it to the given stream.
	/// </summary>
	internal void CreateGrpprfTabs(CompoundFileStream docStream, OleLinkType oleLinkType, OleObjectType objectType)
	{
		// Each branch assigns a new six-byte table. For most subtype groups the table for Embed
		// differs from the one used for every other link type, while MediaClip, Package and
		// WaveSound use a single table for both.
		switch (objectType)
		{
			case OleObjectType.Undefined:
			case OleObjectType.WordPadDocument:
				if (oleLinkType != OleLinkType.Embed)
				{
					m_prgb = new byte[] { 0x10, 0x02, 3, 0x00, 0x0D, 0x00 };
				}
				else
				{
					m_prgb = new byte[] { 0x00, 0x00, 3, 0x00, 0x04, 0x00 };
				}
				break;

			case OleObjectType.MediaClip:
			case OleObjectType.Package:
			case OleObjectType.WaveSound:
				m_prgb = new byte[] { 0x40, 0x00, 3, 0x00, 0x04, 0x00 };
				break;

			case OleObjectType.MIDISequence:
			case OleObjectType.BitmapImage:
			case OleObjectType.VideoClip:
				if (oleLinkType != OleLinkType.Embed)
				{
					m_prgb = new byte[] { 0x10, 0x00, 3, 0x00, 0x04, 0x00 };
				}
				else
				{
					m_prgb = new byte[] { 0x00, 0x00, 3, 0x00, 0x04, 0x00 };
				}
				break;

			case OleObjectType.Equation:
				if (oleLinkType == OleLinkType.Embed)
				{
					m_prgb = new byte[] { 0x00, 0x00, 3, 0x00, 0x04, 0x00 };
				}
				break;

			case OleObjectType.ExcelChart:
			case OleObjectType.GraphChart:
				if (oleLinkType != OleLinkType.Embed)
				{
					m_prgb = new byte[] { 0x10, 0x00, 3, 0x00, 0x0D, 0x00 };
				}
				else
				{
					m_prgb = new byte[] { 0x00, 0x02, 3, 0x00, 0x0D, 0x00 };
				}
				break;

			case OleObjectType.Word_97_2003_Document:
			case OleObjectType.WordPicture:
				// The table used here for any link type other than Embed is the same as the one
				// for Undefined and WordPadDocument.
				if (oleLinkType != OleLinkType.Embed)
				{
					m_prgb = new byte[] { 0x10, 0x02, 3, 0x00, 0x0D, 0x00 };
				}
				else
				{
					m_prgb = new byte[] { 0x00, 0x02, 3, 0x00, 0x01, 0x00 };
				}
				break;

			case OleObjectType.PowerPoint_97_2003_Slide:
			case OleObjectType.WordDocument:
				if (oleLinkType != OleLinkType.Embed)
				{
					m_prgb = new byte[] { 0x10, 0x00, 3, 0x00, 0x0D, 0x00 };
				}
				else
				{
					m_prgb = new byte[] { 0x00, 0x00, 3, 0x00, 0x01, 0x00 };
				}
				break;

			case OleObjectType.Excel_97_2003_Worksheet:
			case OleObjectType.ExcelBinaryWorksheet:
			case OleObjectType.ExcelMacroWorksheet:
			case OleObjectType.ExcelWorksheet:
			case OleObjectType.PowerPoint_97_2003_Presentation:
			case OleObjectType.PowerPointMacroPresentation:
			case OleObjectType.PowerPointMacroSlide:
			case OleObjectType.PowerPointPresentation:
			case OleObjectType.PowerPointSlide:
			case OleObjectType.WordMacroDocument:
			case OleObjectType.VisioDrawing:
			case OleObjectType.OpenDocumentPresentation:
			case OleObjectType.OpenDocumentSpreadsheet:
			case OleObjectType.OpenOfficeSpreadsheet1_1:
			case OleObjectType.OpenOfficeText_1_1:
			case OleObjectType.AdobeAcrobatDocument:
			case OleObjectType.OpenOfficeSpreadsheet:
			case OleObjectType.OpenOfficeText:
			case OleObjectType.VisioDrawing_2013:
				// The table used here for any link type other than Embed is the same as the
				// ExcelChart and PowerPoint_97_2003_Slide ones, while the Embed table differs from
				// theirs.
				if (oleLinkType != OleLinkType.Embed)
				{
					m_prgb = new byte[] { 0x10, 0x00, 3, 0x00, 0x0D, 0x00 };
				}
				else
				{
					m_prgb = new byte[] { 0x40, 0x00, 3, 0x00, 0x0D, 0x00 };
				}
				break;

			default:
				break;
		}

		// Writes the whole current buffer, so the stream receives exactly the six bytes picked
		// above whenever a branch assigned a table.
		docStream.Write(m_prgb, 0, m_prgb.Length);
	}
}
