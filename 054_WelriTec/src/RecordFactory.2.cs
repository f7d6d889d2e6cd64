#if !NETCOREAPP3_1_OR_GREATER

#endif
using System.IO;

internal class RecordFactory
{
	internal static SerializableRecord ReadRecord( BinaryReader reader)
	{
		RecordHeader3 header = new RecordHeader3(reader);
		Stream stream = reader.BaseStream;

		if( header.tiw() < 0 || stream.Position + header.tiw() > stream.Length )
			header.tiw((int)(stream.Length - stream.Position));

		SerializableRecord record = CreateRecord(header);
		record.fql(header, reader);
		return record;
	}

	#region Private Functions
	private static SerializableRecord CreateRecord(RecordHeader3 header)
	{
		RecordKind2 record = header.tja();

		switch(record)
		{
			case RecordKind2.DggContainer:
				return new TextRecord();
			case RecordKind2.BStoreContainer:
				return new CommentRecord();
			case RecordKind2.DgContainer:
				return new HeaderRecord();
			case RecordKind2.SpgrContainer:
				return new FrameRecord();
			case RecordKind2.SpContainer:
				return new FieldRecord2();
			case RecordKind2.SolverContainer:
				return new PaddingRecord();
			case RecordKind2.Dgg:
				return new TableRecord2();
			case RecordKind2.BSE:
				return new ShapeBlobWriter();
			case RecordKind2.Dg:
				return new MarkerRecord2();
			case RecordKind2.Spgr:
				return new NoteRecord();
			case RecordKind2.Sp:
				return new LinkRecord();
			case RecordKind2.Opt:
			case RecordKind2.TertiaryOpt:
				return new RecordState();
			case RecordKind2.ClientTextbox:
				return new SpacerRecord();
			case RecordKind2.ChildAnchor:
				return new FormRecord();
			case RecordKind2.ClientAnchor:
				return new ListRecord();
			case RecordKind2.ClientData:
				return new ValueRecord();
			case RecordKind2.ConnectorRule:
				return new LabelRecord();
			case RecordKind2.ArcRule:
				return new IntPairRecord3();
			case RecordKind2.CalloutRule:
				return new RangeRecord();
			case RecordKind2.BlipEmf:
			case RecordKind2.BlipWmf:
			case RecordKind2.BlipPict:
				return new OlePackageObject();
			case RecordKind2.BlipJpeg:
			case RecordKind2.BlipPng:
			case RecordKind2.BlipDib:
			case RecordKind2.BlipJpegCmyk:
				return new ShapeFillBlob();
			case RecordKind2.SplitMenuColors:
				return new GroupRecord();
			case RecordKind2.RegroupItems:
			case RecordKind2.ColorMRU:
			case RecordKind2.DeletedPspl:
				return new UnknownRecord();
			default:
				return new UnknownRecord();
		}
	}
	#endregion
}
