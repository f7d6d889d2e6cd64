/// <summary>
/// Collects one shape's property values and writes them out through DocumentWriter3. ApplyProperty
/// is called per property id and stores each value as formatted text, or raw image bytes, in a
/// field, while pendingCount tracks how many calls count toward writing. WriteBasicAttributes emits
/// four stored values whatever the count. ApplyShapeProperties starts with jii, writes the name or
/// an image-based value, the link and the remaining values, and ends with jij, but only when
/// pendingCount is above zero. Setting TextWrap can also raise the count.
/// </summary>
internal class ShapePropertyWriter {
	private readonly DocumentWriter3 writer;

	private readonly IDocumentModel model;

	private readonly WelriTec.Fields.Shape.ShapeBase shape;

	/// <summary>
	/// Raised on every ApplyProperty call and lowered again for the ids that do not count.
	/// </summary>
	private int pendingCount;

	private byte[] imageData;

	private string name;

	private string primaryColor;

	private string weightValue;

	private string secondaryColor;

	private string rotation;

	private string linkValue;

	private string countValue;

	private string lineStyle;

	private string dashStyle;

	private string startBorderKind;

	private string endBorderKind;

	private string startBorderMode;

	private string startEffect;

	private string endBorderMode;

	private string endEffect;

	private string textWrap;

	private string arrowHead;

	private string trailingValue;

	private string leadingValue;

	internal ShapePropertyWriter(WelriTec.Fields.Shape.ShapeBase A_0, DocumentWriter3 A_1, IDocumentModel A_2)
	{
		shape = A_0;
		writer = A_1;
		model = A_2;
	}

	internal void ApplyProperty(int propertyId, object value)
	{
		// Counted up front, and the cases that decrement undo it. For example, calls with 448 then
		// 449 leave the count at 1, so ApplyShapeProperties will write.
		pendingCount++;
		switch (propertyId)
		{
		case 448:
			primaryColor = CssColorCodec.ToCssString((System.Drawing.Color)value);
			// Color 448 is stored but does not count, so a shape with only this property gets no
			// ApplyShapeProperties output.
			pendingCount--;
			return;
		case 449:
			weightValue = StringEncoder.ryr(value);
			return;
		case 450:
			secondaryColor = CssColorCodec.ToCssString((System.Drawing.Color)value);
			return;
		case 452:
			rotation = EnumFormatter.aewr((ShapeRotationInfo)value);
			return;
		case 454:
			linkValue = (string)value;
			return;
		case 459:
			// Only positive counts are formatted; zero or a negative value leaves countValue
			// unchanged. Either way the call does not count.
			if ((int)value > 0)
			{
				countValue = StringEncoder.ryo((int)value);
			}
			pendingCount--;
			return;
		case 461:
			lineStyle = EnumFormatter.aewr((WelriTec.Documents.ShapeLineStyle)value);
			return;
		case 462:
			dashStyle = EnumFormatter.aewr((WelriTec.LineDashing)value);
			return;
		case 464:
			startBorderKind = EnumFormatter.aewr((BorderKind)value);
			return;
		case 465:
			endBorderKind = EnumFormatter.aewr((BorderKind)value);
			return;
		case 466:
			startBorderMode = EnumFormatter.aewr((BorderMode)value);
			return;
		case 467:
			startEffect = EnumFormatter.aewr((ShapeEffectInfo)value);
			return;
		case 468:
			endBorderMode = EnumFormatter.aewr((BorderMode)value);
			return;
		case 469:
			endEffect = EnumFormatter.aewr((ShapeEffectInfo)value);
			return;
		case 470:
			textWrap = EnumFormatter.aewr((LineJoinKind)value);
			return;
		case 471:
			arrowHead = EnumFormatter.aewr((ArrowHeadStyle)value);
			return;
		case 505:
			trailingValue = StringEncoder.ryq(value);
			pendingCount--;
			return;
		case 508:
			leadingValue = StringEncoder.ryq(value);
			pendingCount--;
			return;
		// The raw bytes are kept unformatted and read back through ImageData.
		case 4110:
			imageData = (byte[])value;
			return;
		// Recognized ids that store nothing and do not count.
		case 451:
		case 455:
		case 456:
		case 457:
		case 458:
		case 460:
		case 463:
		case 473:
		case 474:
		case 475:
		case 477:
		case 478:
		case 479:
		case 481:
		case 482:
		case 503:
		case 504:
		case 506:
		case 507:
		case 509:
		case 510:
		case 511:
		case 4121:
			pendingCount--;
			return;
		// Any other id stores nothing but stays counted, so it still makes ApplyShapeProperties
		// write.
		default:
			return;
		}
	}

	internal void WriteBasicAttributes()
	{
		// Runs without checking pendingCount, and writes leadingValue, primaryColor, countValue
		// and trailingValue in that order.
		writer.pwl(WelriTec.BookmarkStart.b("粋粌粄粎粍粊粈粉粜粡粀", 11), leadingValue);
		writer.pwl(WelriTec.BookmarkStart.b("粋粌粄粎粍粊粈粉粜粡粀", 11), primaryColor);
		writer.pwl(WelriTec.BookmarkStart.b("粋粌粄粎粍粊粈粉粜粡粀", 11), countValue);
		writer.pwl(WelriTec.BookmarkStart.b("粋粌粄粎粍粊粈粉粜粡粀", 11), trailingValue);
	}

	internal void ApplyShapeProperties()
	{
		// Nothing is written, not even the jii call, when the count is zero or below.
		if (pendingCount <= 0)
		{
			return;
		}
		writer.jii(WelriTec.BookmarkStart.b("粋粌粄粎粍粎粋粉糒粓粔粅粊粕粖糕粕粁粀粒粉粆粚粔粑粈粒粅糎粈粅粋粈粕粓粊糅粔粉", 11));
		// Without a jjj result the plain name is written. Otherwise jjk builds the value from
		// ImageData and the shape cast to ShapeObject, which is null when the shape is of another
		// kind.
		if ((model as IShapeExtension).jjj() == null)
		{
			writer.pwl(model.__nd4735e3a265e16eee03f5971(), name);
		}
		else
		{
			writer.pwl(model.__nd4735e3a265e16eee03f5971(), (model as IShapeExtension).jjk(ImageData, shape as WelriTec.Fields.ShapeObject));
		}
		// Written through jin when a link was set or a name exists, so linkValue can be null here
		// when only the name is present.
		if (linkValue != null || !string.IsNullOrEmpty(name))
		{
			writer.jin(WelriTec.BookmarkStart.b("粋粌粄粎粍粎粋粉糒粓粔粅粊粕粖糕粕粁粀粒粉粆粚粔粑粈粒粅糎粈粅粋粈粕粓粊糅粔粉", 11), linkValue);
		}
		writer.pwl(WelriTec.BookmarkStart.b("粋粌粄粎粍粊粈粉粜粡粀", 11), textWrap);
		writer.pwl(WelriTec.BookmarkStart.b("粋粌粄粎粎粗粍粝粅粆粝粊粏粄", 11), dashStyle);
		writer.pwl(WelriTec.BookmarkStart.b("粋粌粄粎粕粆粈粆糒粔粉粑粙糙粕粆粈粆糒粔粉粑糐粐粄粏粇粙", 11), lineStyle);
		writer.pwl(WelriTec.BookmarkStart.b("粋粌粄粎粄粁粙粓粐粖糕塶糕私粄粅粋粇粜", 11), arrowHead);
		writer.pwl(WelriTec.BookmarkStart.b("粋粌粄粎粑粗粓粊粜粁粈粔糒粔粉粑矙粄粅粋粇粜糒粔粉粑磁", 11), startBorderKind);
		writer.pwl(WelriTec.BookmarkStart.b("粋粌粄粎粑粗粓粊粜粁粈粔糒粔粉粑碙粄粅粋粇粜磁", 11), startBorderMode);
		writer.pwl(WelriTec.BookmarkStart.b("粋粌粄粎粑粗粓粊粜粁粈粔糒粔粉粑碙矕昆久甙怡攇", 11), startEffect);
		writer.pwl(WelriTec.BookmarkStart.b("粋粌粄粎粋粈粓粇糒粔粉糇糇粈粕粓粊糅粔粉糐粤粉粙粜糒粔粉粑矙", 11), endBorderKind);
		writer.pwl(WelriTec.BookmarkStart.b("粋粌粄粎粋粁粇粔粄粏糒粄粍粆糒粕粅粇粎粐粜泅", 11), endBorderMode);
		writer.pwl(WelriTec.BookmarkStart.b("粋粌粄粎粋粁粇粔粄粏糒粄粍粆糒粕粅粇粎粐粜攇", 11), endEffect);
		writer.pwl(WelriTec.BookmarkStart.b("粋粌粄粎粍粁粇粈粌粔糒粄粍粆糒粕粅粇粎粐粜泉", 11), weightValue);
		writer.pwl(WelriTec.BookmarkStart.b("粋粌粄粎粕粜粙粄粇糒粄粍粆糒粕粅粇粎粐粜泉", 11), secondaryColor);
		writer.pwl(WelriTec.BookmarkStart.b("粋粌粄粎粐糕糏站粄粍粆糒粕粅粇粎粐粜涉", 11), rotation);
		// Closes the sequence that jii began at the top of the method.
		writer.jij();
	}

	/// <summary>
	/// Bytes stored by id 4110, or null until that id is applied.
	/// </summary>
	internal byte[] ImageData
	{
		get
		{
			return imageData;
		}
	}

	internal string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	/// <summary>
	/// The setter raises pendingCount when both the old and the new value are null or empty, so
	/// ApplyShapeProperties can write even with no counted ApplyProperty calls. Each such set adds
	/// one more, and any other set leaves the count unchanged.
	/// </summary>
	internal string TextWrap
	{
		get
		{
			return textWrap;
		}
		set
		{
			if (string.IsNullOrEmpty(textWrap) && string.IsNullOrEmpty(value))
			{
				pendingCount++;
			}
			textWrap = value;
		}
	}
}
