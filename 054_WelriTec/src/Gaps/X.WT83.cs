// Written from its callers (WT83): the .doc load's FIB read (onj/olz), the table/Data stream readers (dux/duw), the file's standard fonts and proofing data (psz..ptc, psy), and Document.awo/awj (set the watermark kind).
using System.IO;

internal partial class FileInformationBlock
{
	private BinaryReader wordDocumentReader;

	// CompoundDocumentFile.ReadDocument: the fixed part of the FIB (its first 68 bytes, which [MS-DOC] never encrypts) from the WordDocument stream.
	internal void onj(Stream stream)
	{
		wordDocumentReader = new BinaryReader(stream);
		ReadHeader(wordDocumentReader);
	}

	// The rest of the FIB from the same stream: FibRgLw97, the FibRgFcLcb table offsets and FibRgCswNew.
	internal void olz()
	{
		ReadTables(wordDocumentReader);
	}
}

internal partial class CompoundStorage
{
	// Readers over the table stream and the Data stream (FontTableSerializer.ReadFontEntries: font table, embedded fonts).
	internal BinaryReader dux()
	{
		return new BinaryReader(this.duf());
	}

	internal BinaryReader duw()
	{
		return new BinaryReader(this.dug());
	}
}

internal partial class CompoundDocumentFile
{
	// The style sheet's standard fonts by name (Stshi ftcAsci, ftcFE, ftcOther, ftcBi), as WordBinaryDocument.ReadStyleSheet looked them up in the font table.
	internal string psz()
	{
		return this.Context.Styles.NormalStyleName;
	}

	internal string pta()
	{
		return this.Context.Styles.HeadingStyleName;
	}

	internal string ptb()
	{
		return this.Context.Styles.TitleStyleName;
	}

	internal string ptc()
	{
		return this.Context.Styles.ListStyleName;
	}

	// The proofing data (spelling and grammar state) the table stream carries.
	internal IndexTable psy()
	{
		return this.Context.Styles.DrawingGroup;
	}
}

namespace WelriTec
{
	public partial class Document
	{
		// Gives the document a new watermark of the kind (text, picture or none); the reader then fills it in.
		internal void awo(WelriTec.Documents.WatermarkType type)
		{
			switch (type)
			{
				case WelriTec.Documents.WatermarkType.TextWatermark:
					Watermark = new TextWatermark(this);
					break;
				case WelriTec.Documents.WatermarkType.PictureWatermark:
					Watermark = new PictureWatermark(this);
					break;
				default:
					Watermark = new WatermarkBase(this, WelriTec.Documents.WatermarkType.NoWatermark);
					break;
			}
		}

		internal void awj(WelriTec.Documents.WatermarkType type)
		{
			awo(type);
		}
	}
}
