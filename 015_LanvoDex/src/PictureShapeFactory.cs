/*
 * Builds a NamedValueRecord describing one picture from an OrderedElement. The header takes the
 * data length and the element's size in twips, with zeroed borders and both scales at 1000. A
 * JPEG-typed ShapeRecord wraps an EncryptionEntry carrying the picture bytes and goes into the
 * blip entries. The shape container then gets a header, a text block, five property options and
 * shape data with its flags set.
 */
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;

internal class PictureShapeFactory
{
	internal NamedValueRecord CreatePictureShape(OrderedElement picture)
	{
		NamedValueRecord record = new NamedValueRecord();
		record.Header.HeaderSize = 68;
		// A null Data2 throws NullReferenceException here, before anything else is built; the same
		// length also feeds shape.Left below.
		record.Header.DataLength = picture.Data2.Length;
		record.Header.MetafileInfo.MappingMode = 100;
		record.Header.PictureInfo.TopBorder = new PackedFlagsRecord(0, 0, 0, 0, false, false);
		record.Header.PictureInfo.LeftBorder = new PackedFlagsRecord(0, 0, 0, 0, false, false);
		record.Header.PictureInfo.BottomBorder = new PackedFlagsRecord(0, 0, 0, 0, false, false);
		record.Header.PictureInfo.RightBorder = new PackedFlagsRecord(0, 0, 0, 0, false, false);
		// The twip result is cast to short, so a size above 32767 twips wraps unless the build
		// checks overflow.
		record.Header.PictureInfo.GoalWidth = (short)UnitConverter.PointsToTwipsRounded(picture.Size2.Width);
		record.Header.PictureInfo.GoalHeight = (short)UnitConverter.PointsToTwipsRounded(picture.Size2.Height);
		record.Header.PictureInfo.ScaleX = 1000;
		record.Header.PictureInfo.ScaleY = 1000;
		ShapeRecord shape = new ShapeRecord();
		shape.ShapeType = Msobliptype.MsoblipJpeg;
		shape.SecondaryShapeType = Msobliptype.MsoblipJpeg;
		shape.Top = 1L;
		shape.ClientRecord = new ValueReader2();
		// The blip holds the array from Data2, a 16-byte zero Extra block and no trailer.
		EncryptionEntry blip = new EncryptionEntry();
		blip.Data = picture.Data2;
		blip.Extra = new byte[16];
		blip.Trailer = null;
		blip.Header.Instance = 1130;
		blip.SetKind(255);
		shape.ClientRecord.Record = blip;
		// Data length plus 25: a 1000-byte picture gives Left = 1025.
		shape.Left = picture.Data2.Length + 25;
		shape.Identifier = new byte[16];
		shape.OptionFlags = 255;
		ValueReader2 storeEntry = new ValueReader2();
		storeEntry.Record = shape;
		record.Body.BlipEntries.Add(storeEntry);
		record.Body.Shapes.AddRecord(new TableHeader());
		// ShapeHeader's Flags are written only after the TableHeader record is added, and
		// ShapeFlags only after ShapeData is added at the end.
		record.Body.Shapes.ShapeHeader.Flags = 2147483648L;
		record.Body.Shapes.AddRecord(new TextBlock2());
		record.Body.Shapes.Options.Size = new RecordCollection(126, 5);
		SizedRecord option = new SizedRecord();
		RecordEntry propertyEntry = new RecordEntry();
		option = new SizedRecord();
		option.Offset = 1L;
		propertyEntry = new RecordEntry();
		// Of the five options, only this first one sets IsBlipId, and none sets IsComplex.
		propertyEntry.PropertyId = 260;
		propertyEntry.IsBlipId = true;
		propertyEntry.IsComplex = false;
		option.Header = propertyEntry;
		record.Body.Shapes.Options.Size
			.Records
			.Add(option);
		option = new SizedRecord();
		option.Offset = 393216L;
		propertyEntry = new RecordEntry();
		propertyEntry.PropertyId = 319;
		propertyEntry.IsBlipId = false;
		propertyEntry.IsComplex = false;
		option.Header = propertyEntry;
		record.Body.Shapes.Options.Size
			.Records
			.Add(option);
		option = new SizedRecord();
		option.Offset = 1048576L;
		propertyEntry = new RecordEntry();
		propertyEntry.PropertyId = 447;
		propertyEntry.IsBlipId = false;
		propertyEntry.IsComplex = false;
		option.Header = propertyEntry;
		record.Body.Shapes.Options.Size
			.Records
			.Add(option);
		option = new SizedRecord();
		option.Offset = 524288L;
		propertyEntry = new RecordEntry();
		propertyEntry.PropertyId = 511;
		propertyEntry.IsBlipId = false;
		propertyEntry.IsComplex = false;
		option.Header = propertyEntry;
		record.Body.Shapes.Options.Size
			.Records
			.Add(option);
		option = new SizedRecord();
		option.Offset = 131072L;
		propertyEntry = new RecordEntry();
		propertyEntry.PropertyId = 959;
		propertyEntry.IsBlipId = false;
		propertyEntry.IsComplex = false;
		option.Header = propertyEntry;
		record.Body.Shapes.Options.Size
			.Records
			.Add(option);
		record.Body.Shapes.AddRecord(new ShapeData());
		// ResetFlags runs first, so it cannot undo the two flags set after it.
		record.Body.Shapes.ShapeFlags.ResetFlags();
		record.Body.Shapes.ShapeFlags.HasHyperlink = true;
		record.Body.Shapes.ShapeFlags.IsPicture = true;
		record.Label = "";
		return record;
	}
}
