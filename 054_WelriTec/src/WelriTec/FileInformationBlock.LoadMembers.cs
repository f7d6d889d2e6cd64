// Written from its callers: the .doc load's FIB read (onj/olz), oup and the proofing PLC slots (osk/ooj/osl/osn), FloatingShapeLayout under ShapeObject2's names, the Clx block kinds, the table/Data stream readers (dux/duw), the file's standard fonts and proofing data (psz..ptc, psy), Document.awo/awj and the import flags, NFibEnum.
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

	// fWriteReservation: the file asks for a password to save changes (Document.WriteProtected).
	internal bool oup()
	{
		return HasWriteReservation;
	}

	// The proofing state tables IndexTable reads: PlcfSpl (pair 55, spelling) and PlcfGram (pair 90, grammar), each a PLC
	// of 2-byte SPLS entries ([MS-DOC] FibRgFcLcb97).
	internal int osk()
	{
		return Clx.Slot55.int_0;
	}

	internal int ooj()
	{
		return Clx.Slot55.int_1;
	}

	internal int osl()
	{
		return Clx.Slot89.int_0;
	}

	internal int osn()
	{
		return Clx.Slot89.int_1;
	}
}

// The floating shape record (FSPA) under the property names ShapeObject2 uses for it (its persisted fields); the .doc
// reader and writer use the same record through the Get/Set members.
internal partial class FloatingShapeLayout
{
	internal int ShapeId
	{
		get { return GetId(); }
		set { SetId(value); }
	}

	internal int Left
	{
		get { return GetLeft(); }
		set { SetLeft(value); }
	}

	internal int Top
	{
		get { return GetTop(); }
		set { SetTop(value); }
	}

	internal int Width
	{
		get { return GetWidth(); }
		set { SetWidth(value); }
	}

	internal int Height
	{
		get { return GetHeight(); }
		set { SetHeight(value); }
	}

	internal WelriTec.Documents.HorizontalOrigin HorizontalOrigin
	{
		get { return GetHorizontalOrigin(); }
		set { SetHorizontalOrigin(value); }
	}

	internal WelriTec.Documents.VerticalOrigin VerticalOrigin
	{
		get { return GetVerticalOrigin(); }
		set { SetVerticalOrigin(value); }
	}

	internal WelriTec.Documents.TextWrappingStyle WrappingStyle
	{
		get { return GetWrapStyle(); }
		set { SetWrapStyle(value); }
	}

	internal WelriTec.Documents.TextWrappingType WrappingType
	{
		get { return GetWrapType(); }
		set { SetWrapType(value); }
	}

	// fBelowText.
	internal bool IsBelowText
	{
		get { return GetBehindText(); }
		set { SetBehindText(value); }
	}

	// The record's last field (cTxbx), kept with the others.
	internal int frg()
	{
		return GetReserved();
	}

	internal void frh(int value)
	{
		SetReserved(value);
	}
}

// The kinds of the blocks of the Clx ([MS-DOC] 2.9.38): a Prc (clxt 0x01) holds a grpprl of the pieces' properties,
// the Pcdt (clxt 0x02) the piece table.
internal enum WordComplexBlockType
{
	Sprms = 1,
	PieceTable = 2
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
		// What the .doc import takes from the FIB: fHasPic, and the version of the file (nFib).
		internal bool HasPicture { get; set; }

		internal int WordVersion { get; set; }

		// True while a reader (the .doc and RTF imports) fills the document.
		internal bool arp;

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

namespace WelriTec.Documents.Converters.BinaryDoc
{
	/// <summary>
	/// The version of a .doc file (FibBase.nFib, superseded by FibRgCswNew.nFibNew when present), [MS-DOC] 2.5.2 and
	/// 2.5.11: 0x00C1 Word 97 (the BiDi build of Word 97 saves 0x00C2; both read as 0x00C1), 0x010C Word 2003.
	/// </summary>
	internal enum NFibEnum
	{
		Word97 = 0x00C1,
		NFib193 = 0x00C1,
		Word97BiDi = 0x00C2,
		Word2003 = 0x010C
	}
}
