/*
 * Applies one compressed record's properties to a new paragraph format, sending paragraph-pass
 * properties to a paragraph builder and table-row-pass properties to a row writer. ProcessRecord
 * resets the shared paragraph, state and row fields, then passes the record's own bytes and the
 * data to the chunk writer, which was given this handler.
 */
using System.IO;
using WelriTec;
using WelriTec.Formatting;

internal partial class TableRowFormatter : IAttributeHandler
{
	private readonly ChunkWriter chunkWriter;

	private ParagraphFormat paragraphFormat;

	private StateHolder state;

	private RowFormat rowFormat;

	private DocumentContext5 context;

	internal TableRowFormatter(BinaryReader reader, StringTable strings, RowReaderContext rowContext, DocumentContext5 documentContext)
	{
		context = documentContext;
		chunkWriter = new ChunkWriter(this, reader);
		afcl = new ParagraphBuilder2(reader, strings);
		afcm = new TableRowSprmWriter(reader, strings, rowContext);
	}

	internal void ProcessRecord(CompressedRecord record, byte[] data, Document document)
	{
		paragraphFormat = new ParagraphFormat(document);
		state = new StateHolder();
		rowFormat = null;
		afcl.kvm(paragraphFormat, state);
		// The group index is set under attribute 1000 before any property is read.
		paragraphFormat.SetAttr(1000, record.GroupIndex);
		chunkWriter.ksu(record.jsd());
		chunkWriter.ksu(data);
		if (rowFormat != null)
		{
			afcm.CommitRowFormat();
		}
		afcl.kvn();
	}

	internal ParagraphFormat CurrentParagraphFormat
	{
		get
		{
			return paragraphFormat;
		}
	}

	internal StateHolder CurrentState
	{
		get
		{
			return state;
		}
	}

	internal RowFormat CurrentRowFormat
	{
		get
		{
			return rowFormat;
		}
	}

	bool IAttributeHandler.__n5feceb66ffc86f38d952786c(PropertyId2 propertyId, ReadPass pass, int length, BinaryReader reader)
	{
		if (pass == ReadPass.Paragraph)
		{
			return afcl.kvm(propertyId, pass, length, reader);
		}
		if (pass == ReadPass.TableRow)
		{
			// The row format is made only on the first table-row property, with fixed layout by
			// default, so a record with no row properties leaves it null and skips the commit.
			if (rowFormat == null)
			{
				rowFormat = new RowFormat(context.Document2);
				rowFormat.SetAttr(4240, LayoutType.Fixed);
				afcm.__n5feceb66ffc86f38d952786c(rowFormat, state.Level);
			}
			return afcm.__n5feceb66ffc86f38d952786c(propertyId, pass, length, reader);
		}
		// Properties from any other pass are accepted with no action.
		return true;
	}
}
