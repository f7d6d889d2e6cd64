/*
 * Applies paragraph and table properties taken from two byte sequences. WriteRow resets the
 * per-row state and hands the paragraph format and row state to afek. It then feeds both sequences
 * to propertyWriter, which was built with this instance. The IPrlApplier method sends paragraph
 * records to afek and table records to afel.
 */
using System.IO;
using WelriTec;
using WelriTec.Formatting;

#pragma warning disable 1591

internal partial class TableRowWriter : IPrlApplier
{
	private readonly PropertyWriter propertyWriter;
	private ParagraphFormat paragraphFormat;
	private FlagState rowState;
	private RowFormat rowFormat;
	private IDocumentProvider documentProvider;
	#region Constructor Function
	internal TableRowWriter(BinaryReader reader, DocumentContext7 context, DocumentVersion bodyDescriptor, IDocumentProvider document)
	{
		this.documentProvider = document;
		this.propertyWriter = new PropertyWriter(this, reader);
		this.afek = new ParagraphFormatWriter2(reader, context);
		this.afel = new CellRecordWriter(reader, context, bodyDescriptor);
	}
	#endregion
	#region Methods
	/// <summary>
	/// Applies the paragraph and row properties
	/// </summary>
	internal void WriteRow(ParagraphPropertyBytes dopOle, byte[] lvlTextValueBytes, Document document)
	{
		this.paragraphFormat = new ParagraphFormat(document);
		this.rowState = new FlagState();
		// Clearing rowFormat lets the check after both kuc calls tell whether the row had any
		// table record, because only the callback sets it.
		this.rowFormat = null;
		this.afek.kwu(this.paragraphFormat, this.rowState);
		this.paragraphFormat.SetAttr(1000, dopOle.mim());
		// The bytes from dopOle's jtl are passed first and lvlTextValueBytes second, so the second
		// set is applied after the first.
		this.propertyWriter.kuc(dopOle.jtl());
		this.propertyWriter.kuc(lvlTextValueBytes);
		// Only a row that produced a row format has afel's ahiq called.
		if (this.rowFormat != null)
		{
			this.afel.ahiq();
		}
		this.afek.kwv();
	}
	#endregion

	#region InteriorProperties
	internal ParagraphFormat GetParagraphFormat()
	{
		return this.paragraphFormat;
	}

	internal FlagState GetRowState()
	{
		return this.rowState;
	}

	internal RowFormat GetRowFormat()
	{
		return this.rowFormat;
	}
	#endregion

	#region Interface implementations
	bool IPrlApplier.__n5feceb66ffc86f38d952786c(SprmCode sprm, RecordKind3 kind, int length, BinaryReader data)
	{
		if (kind == RecordKind3.Paragraph)
		{
			return this.afek.kwu(sprm, kind, length, data);
		}
		// Records of any other kind are not applied, and the method returns true for them.
		if (kind != RecordKind3.Table)
		{
			return true;
		}
		// The first table record of a row creates a fixed-layout row format and passes it to afel
		// with the row depth. Later records reuse that format.
		if (this.rowFormat == null)
		{
			//A new row format is created here
			this.rowFormat = new RowFormat(documentProvider.xnd());
			this.rowFormat.SetAttr(4240, LayoutType.Fixed);
			this.afel.__n5feceb66ffc86f38d952786c(this.rowFormat, this.rowState.Depth);
		}
		return this.afel.__n5feceb66ffc86f38d952786c(sprm, kind, length, data);
	}
	#endregion
}
