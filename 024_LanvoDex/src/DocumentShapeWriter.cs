/*
 * Converts a picture source into a floating Word drawing shape. ConvertWithRecognition advances
 * the running shape id, adds a marker annotation to the context and then calls WriteShape.
 * WriteShape records the anchor position and rectangle, registers the image bytes as a blip, and
 * builds the drawing table, drawing container, group and shape records on the loader's cache store
 * the first time they are needed. Later calls reuse those shared structures and append one more
 * anchor, blip and shape record each, so the order of calls decides anchor positions, blip indexes
 * and shape ids.
 */
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class DocumentShapeWriter
{
	/// <summary>
	/// Adds a black, visible annotation whose text comes from PdfNamedAction.GetString; it runs
	/// before the shape is written for each converted picture.
	/// </summary>
	private void AppendMarker(IWordContext context)
	{
		AnnotationItem item = new AnnotationItem();
		item.SetText(PdfNamedAction.GetString("", 6));
		item.SetColor(Color.Black);
		item.SetVisible(true);
		context.AddAnnotation(item);
	}

	/// <summary>
	/// The id is raised by one before writing and by three after, so it grows by four per call.
	/// From the initial 2, the first shape gets id 3 and the next gets 7. The mode argument is not
	/// read here.
	/// </summary>
	public void ConvertWithRecognition(DrawingSource source, RecognitionMode mode, IWordContext context)
	{
		shapeId++;
		AppendMarker(context);
		WriteShape(source, context.Loader());
		shapeId += 3;
	}

	/// <summary>
	/// Returns the 1-based position of the new blip in the store's chain: 1 when the store is
	/// created, otherwise one more than the number of blips already linked. The data must not be
	/// null, because its Length is read first.
	/// </summary>
	private static int AddPicture(byte[] data, FontTableWriter writer)
	{
		// Bytes that match neither signature keep the error type.
		Msobliptype type = Msobliptype.MsoblipError;
		if (data.Length > 2)
		{
			// FF D8 is the JPEG start-of-image marker; this check needs more than two bytes.
			if (data[0] == 255 && data[1] == 216)
			{
				type = Msobliptype.MsoblipJpeg;
			}
			else if (data.Length > 8
				&& data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71
				&& data[4] == 13 && data[5] == 10 && data[6] == 26 && data[7] == 10)
			{
				type = Msobliptype.MsoblipPng;
			}
		}

		BlipRecord blip = new BlipRecord();
		blip.SetWin32Type(type);
		blip.SetMacType(type);
		blip.SetReferenceCount(1L);
		blip.SetNext(null);
		blip.SetData(data);
		blip.SetUid(new byte[16]);
		blip.SetSize(data.Length);
		blip.SetTag(255);
		writer.ImageItems.Add(blip);

		// The first blip becomes the single entry in Records; every later blip is linked through
		// Next on the previous blip rather than added to Records.
		if (writer.DrawingTable.Store().BlipStore() == null)
		{
			writer.DrawingTable.Store().BlipStore(new PictureFrame());
			ActionFactory entry = new ActionFactory();
			entry.Child(blip);
			writer.DrawingTable.Store().BlipStore().Records().Add(entry);
			return 1;
		}

		// Walks the Next chain from the first record while counting. With two blips already
		// stored, the loop moves once and the new blip is returned as 3.
		ActionFactory current = (ActionFactory)writer.DrawingTable.Store().BlipStore().Records()[0];
		int index = 2;
		BlipRecord last = (BlipRecord)current.Child();
		while (last.Next() != null)
		{
			current = last.Next();
			index++;
			last = (BlipRecord)current.Child();
		}
		ActionFactory appended = new ActionFactory();
		appended.Child(blip);
		last.SetNext(appended);
		return index;
	}

	/// <summary>
	/// Keeps a position list one entry longer than the anchor list: each call sets the old trailing
	/// entry to Position - 1 and appends Position as the new end. For positions 100 and then 200
	/// the list becomes [99, 100] and then [99, 199, 200].
	/// </summary>
	private void WriteAnchor(DrawingSource source, int id, FontLoader loader)
	{
		if (loader.CacheStore().AnchorTable == null)
		{
			loader.CacheStore().AnchorTable = new IndexedTable();
			loader.CacheStore().AnchorTable.Positions().Add(loader.SharedContext().Position() - 1L);
		}
		else
		{
			loader.CacheStore().AnchorTable.Positions()[loader.CacheStore().AnchorTable.Positions().Count - 1] = loader.SharedContext().Position() - 1L;
		}
		loader.CacheStore().AnchorTable.Positions().Add(loader.SharedContext().Position());

		ShapeOption option = new ShapeOption();
		option.SetHorizontalRelation(0);
		option.SetVerticalRelation(0);
		option.SetHeader(true);
		option.SetWrap(3);
		// Wrap is always 3 just above, so BelowText is always set to false here.
		if (option.Wrap() == 3)
		{
			option.SetBelowText(false);
		}
		option.SetWrapKind(0);
		option.SetShapeId(id);
		// Each coordinate and extent is rounded on its own before summing, rather than rounding
		// the sum, so right and bottom follow the rounded left and top plus the rounded size.
		option.Anchor().SetBottom(MathUtil.Round(source.Location().Y) + MathUtil.Round(source.Size().Height));
		option.Anchor().SetLeft(MathUtil.Round(source.Location().X));
		option.Anchor().SetRight(MathUtil.Round(source.Location().X) + MathUtil.Round(source.Size().Width));
		option.Anchor().SetTop(MathUtil.Round(source.Location().Y));
		loader.CacheStore().AnchorTable.Anchors().Add(option);
	}

	private void WriteShape(DrawingSource source, FontLoader loader)
	{
		// The anchor is written first so that it captures the stream position before any drawing
		// records are built.
		WriteAnchor(source, shapeId, loader);
		// AddPicture dereferences DrawingTable, so the table has to exist before the picture is
		// added.
		if (loader.CacheStore().DrawingTable == null)
		{
			loader.CacheStore().DrawingTable = new HeadTable();
		}
		int blipIndex = AddPicture(source.ImageData(), loader.CacheStore());

		// The Frame branch runs only for the first shape. It seeds the extent values, the cluster
		// and a four-entry color block.
		if (loader.CacheStore().DrawingTable.Store().Frame() == null)
		{
			loader.CacheStore().DrawingTable.Store().Frame(new TextFrame());
			ExtentValues extent = loader.CacheStore().DrawingTable.Store().Frame().Extent();
			// ClusterCount is derived from MaxShapeId before MaxShapeId is replaced two lines
			// below.
			extent.ClusterCount(extent.MaxShapeId() + 1L);
			loader.CacheStore().DrawingTable.Store().Frame().Extent().SavedShapes(loader.CacheStore().DrawingTable.Store().Frame().Extent().SavedShapes() == 0L ? 2L : loader.CacheStore().DrawingTable.Store().Frame().Extent().SavedShapes() + 1L);
			// SavedDrawings is read here before the next line overwrites it with 2050, so swapping
			// these two lines would change MaxShapeId.
			loader.CacheStore().DrawingTable.Store().Frame().Extent().MaxShapeId(loader.CacheStore().DrawingTable.Store().Frame().Extent().SavedDrawings() == 0L ? 3L : loader.CacheStore().DrawingTable.Store().Frame().Extent().SavedDrawings() + 1L);
			loader.CacheStore().DrawingTable.Store().Frame().Extent().SavedDrawings(2050L);
			loader.CacheStore().DrawingTable.Store().Frame().Cluster().SetDrawingId(1L);
			loader.CacheStore().DrawingTable.Store().Frame().Cluster().SetCurrentShapeId(4L);
			loader.CacheStore().DrawingTable.Store().Colors(new RecordBlock());
			loader.CacheStore().DrawingTable.Store().Colors().Items().Add(new ColorEntry(255, 255, 0, false));
			loader.CacheStore().DrawingTable.Store().Colors().Items().Add(new ColorEntry(0, 0, 255, false));
			loader.CacheStore().DrawingTable.Store().Colors().Items().Add(new ColorEntry(128, 128, 128, false));
			loader.CacheStore().DrawingTable.Store().Colors().Items().Add(new ColorEntry(247, 0, 0, false));
		}
		else
		{
			// For later shapes MaxShapeId follows the blip index, so the second picture (blip
			// index 2) sets it to 3.
			loader.CacheStore().DrawingTable.Store().Frame().Extent().SavedDrawings(1026L);
			loader.CacheStore().DrawingTable.Store().Frame().Extent().MaxShapeId(blipIndex + 1);
		}

		if (loader.CacheStore().DrawingTable.Drawing().Container() == null)
		{
			loader.CacheStore().DrawingTable.Drawing().SetContainer(new GroupRecord());
		}

		if (loader.CacheStore().DrawingTable.Drawing().Container().Style == null)
		{
			loader.CacheStore().DrawingTable.Drawing().Container().Style = new PictureStyle();
		}
		PictureStyle style = loader.CacheStore().DrawingTable.Drawing().Container().Style;
		// The shape count grows by one on every call, while the last shape id, drawing id and
		// header instance are set to the same values each time.
		style.SetShapeCount(style.ShapeCount() + 1L);
		loader.CacheStore().DrawingTable.Drawing().Container().Style.SetLastShapeId(1025L);
		loader.CacheStore().DrawingTable.Drawing().Container().Style.SetDrawingId(1);
		loader.CacheStore().DrawingTable.Drawing().Container().Style.Header().SetInstance(1);

		// The group shape and its five geometry properties are built once and shared by all later
		// shapes.
		if (loader.CacheStore().DrawingTable.Drawing().Container().GroupShape == null)
		{
			loader.CacheStore().DrawingTable.Drawing().Container().GroupShape = new StructureBlock();
			loader.CacheStore().DrawingTable.Drawing().Container().GroupShape.Footer().SetBackground(true);
			loader.CacheStore().DrawingTable.Drawing().Container().GroupShape.Footer().SetHasAnchor(true);
			loader.CacheStore().DrawingTable.Drawing().Container().GroupShape.Footer().SetHasShapeType(true);
			loader.CacheStore().DrawingTable.Drawing().Container().GroupShape.Content(new ContentPart());
			loader.CacheStore().DrawingTable.Drawing().Container().GroupShape.Content().Data = ContentPart.Template().Copy();
			loader.CacheStore().DrawingTable.Drawing().Container().GroupShape.Metadata(new LineStyleOption());
			loader.CacheStore().DrawingTable.Drawing().Container().GroupShape.Metadata().Data = LineStyleOption.Template().Copy();
			loader.CacheStore().DrawingTable.Drawing().Container().GroupShape.Index(new IndexPart());
			loader.CacheStore().DrawingTable.Drawing().Container().GroupShape.Index().Geometry(new ShapeGeometry());
			loader.CacheStore().DrawingTable.Drawing().Container().GroupShape.Index().Geometry().Properties().Add(new ShapePropertyValue(1048576L, 447, false, false));
			loader.CacheStore().DrawingTable.Drawing().Container().GroupShape.Index().Geometry().Properties().Add(new ShapePropertyValue(0L, 459, false, false));
			loader.CacheStore().DrawingTable.Drawing().Container().GroupShape.Index().Geometry().Properties().Add(new ShapePropertyValue(524288L, 511, false, false));
			loader.CacheStore().DrawingTable.Drawing().Container().GroupShape.Index().Geometry().Properties().Add(new ShapePropertyValue(9L, 772, false, false));
			loader.CacheStore().DrawingTable.Drawing().Container().GroupShape.Index().Geometry().Properties().Add(new ShapePropertyValue(65537L, 831, false, false));
		}

		if (loader.CacheStore().DrawingTable.Drawing().Container().Shapes == null)
		{
			loader.CacheStore().DrawingTable.Drawing().Container().Shapes = new ShapeOptionList();
		}

		// The first record in the list is the patriarch group and takes the id one below the
		// current shape, so on the first call the group gets 2 and the picture gets 3.
		if (loader.CacheStore().DrawingTable.Drawing().Container().Shapes.Records().Count == 0)
		{
			ShapeRecord groupRecord = new ShapeRecord();
			StructureBlock groupBlock = new StructureBlock();
			groupBlock.Body(new BodyPart());
			groupBlock.Footer().Initialize();
			groupBlock.Footer().SetGroup(true);
			groupBlock.Footer().SetPatriarch(true);
			groupBlock.Footer().SetShapeId(shapeId - 1);
			groupRecord.Child(groupBlock);
			loader.CacheStore().DrawingTable.Drawing().Container().Shapes.Records().Add(groupRecord);
		}

		// Every call appends one picture shape record with its own content, metadata, catalog and
		// index parts.
		ShapeRecord record = new ShapeRecord();
		StructureBlock block = new StructureBlock();
		block.Content(new ContentPart());
		block.Content().Data = ContentPart.Template().Copy();
		block.Metadata(new LineStyleOption());
		block.Metadata().Data = LineStyleOption.Template().Copy();
		block.Catalog(new CatalogPart());
		block.Catalog().Header().SetLength(0L);
		block.Catalog().Header().SetType(61730);
		block.Catalog().Header().SetInstance(7);
		block.Catalog().Header().SetVersion(3);
		block.Catalog().Geometry(new ShapeGeometry());
		block.Catalog().Geometry().Properties().Add(new ShapePropertyValue(6291456L, 447, false, false));
		block.Catalog().Geometry().Properties().Add(new ShapePropertyValue(0L, 911, false, false));
		block.Catalog().Geometry().Properties().Add(new ShapePropertyValue(1L, 912, false, false));
		block.Catalog().Geometry().Properties().Add(new ShapePropertyValue(0L, 913, false, false));
		block.Catalog().Geometry().Properties().Add(new ShapePropertyValue(1L, 914, false, false));
		block.Catalog().Geometry().Properties().Add(new ShapePropertyValue(0L, 938, false, false));
		block.Catalog().Geometry().Properties().Add(new ShapePropertyValue(65536L, 1343, false, false));
		block.Footer().Initialize();
		block.Footer().SetHasAnchor(true);
		block.Footer().SetHasShapeType(true);
		block.Footer().SetShapeId(shapeId);
		block.Index(new IndexPart());
		block.Index().Geometry(new ShapeGeometry());
		// This property carries the blip index returned by AddPicture, which ties the shape to its
		// picture in the blip store.
		block.Index().Geometry().Properties().Add(new ShapePropertyValue(blipIndex, 260, true, false));
		block.Index().Geometry().Properties().Add(new ShapePropertyValue(0L, 267, false, false));
		block.Index().Geometry().Properties().Add(new ShapePropertyValue(393216L, 319, false, false));
		block.Index().Geometry().Properties().Add(new ShapePropertyValue(65536L, 386, false, false));
		block.Index().Geometry().Properties().Add(new ShapePropertyValue(65536L, 388, false, false));
		block.Index().Geometry().Properties().Add(new ShapePropertyValue(1048576L, 447, false, false));
		block.Index().Geometry().Properties().Add(new ShapePropertyValue(524288L, 511, false, false));
		block.Index().Geometry().Properties().Add(new ShapePropertyValue(0L, 769, false, false));
		block.Index().Geometry().Properties().Add(new ShapePropertyValue(0L, 904, false, false));
		block.Index().Geometry().Properties().Add(new ShapePropertyValue(2228256L, 959, false, false));
		record.Child(block);
		loader.CacheStore().DrawingTable.Drawing().Container().Shapes.Records().Add(record);
	}

	/// <summary>
	/// Running shape id shared across calls on this writer; ConvertWithRecognition advances it
	/// around each write.
	/// </summary>
	private int shapeId = 2;

	public DocumentShapeWriter()
	{
	}
}
