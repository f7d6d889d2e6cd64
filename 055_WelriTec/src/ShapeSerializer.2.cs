/// <summary>
/// Collects the fill properties of one shape as formatted strings, keyed by the numeric codes
/// passed to SetAttribute, and later sends them to the writer. All SetAttribute calls must come
/// before WriteLineStyle or WriteShape, because both only read the stored fields. attributeCount
/// decides whether WriteShape writes anything. Most keys raise it, but some cancel their own count,
/// among them the fill colour and the filled value, which WriteLineStyle writes instead. Name and
/// the raw bytes from key 4111 matter only for the first value WriteShape writes through the
/// context.
/// </summary>
internal class ShapeSerializer
{
	private readonly sprḕ writer;

	private readonly WelriTec.Fields.Shape.ShapeBase shape;

	private readonly IShapeContext context;

	/// <summary>
	/// Net number of calls that justify WriteShape output; every SetAttribute call adds one before
	/// the switch, and the cancelling keys take it back.
	/// </summary>
	private int attributeCount = 0;

	private byte[] imageData = null;

	private string name = null;

	/// <summary>
	/// shadeCenter and shadeUnscale are only ever set to true, by key 384, and are never reset.
	/// After two 384 calls both can be true, and WriteShape then takes the shadeCenter branch.
	/// </summary>
	private bool shadeCenter = false;

	private bool shadeUnscale = false;

	/// <summary>
	/// Each fill string stays null until its key is set; WriteShape passes most of them to the
	/// writer unconditionally, null included.
	/// </summary>
	private string fillType = null;

	private string fillColor = null;

	private string fillOpacity = null;

	private string fillBackColor = null;

	private string fillBackOpacity = null;

	private string fillBlipName = null;

	private string fillAngle = null;

	private string fillFocus = null;

	private string fillToLeft = null;

	private string fillToTop = null;

	private string fillToRight = null;

	private string fillToBottom = null;

	private string fillRectLeft = null;

	private string fillRectTop = null;

	private string fillRectRight = null;

	private string fillRectBottom = null;

	private string fillDimension = null;

	private string fillShadeColors = null;

	private string fillOriginX = null;

	private string fillOriginY = null;

	private string fillShapeOriginX = null;

	private string fillShapeOriginY = null;

	private string fillShadeType = null;

	private string fillOption1 = null;

	private string fillOption2 = null;

	private string filled = null;

	private string fillHitTest = null;

	private string fillShape = null;

	private string fillUseRect = null;

	private string fillNoHitTest = null;

	internal ShapeSerializer(WelriTec.Fields.Shape.ShapeBase shape, sprḕ writer, IShapeContext context)
	{
		this.writer = writer;
		this.shape = shape;
		this.context = context;
	}

	internal void SetAttribute(int key, object value)
	{
		attributeCount++;
		switch (key)
		{
			case 384:
				fillType = ShapeEnumMaps.FormatFillType((WelriTec.Fields.Shape.FillType)value);
				if ((WelriTec.Fields.Shape.FillType)value == WelriTec.Fields.Shape.FillType.ShadeCenter)
				{
					shadeCenter = true;
				}
				else if ((WelriTec.Fields.Shape.FillType)value == WelriTec.Fields.Shape.FillType.ShadeUnscale)
				{
					shadeUnscale = true;
				}
				return;
			case 385:
				// Colour is counted out. Setting only 385 and 443 leaves attributeCount at 0, so
				// WriteShape writes nothing while WriteLineStyle still writes both values.
				fillColor = ColorConverter2.ᜁ((System.Drawing.Color)value);
				attributeCount--;
				return;
			case 386:
				fillOpacity = ImageDecoder.ᜁ(value);
				return;
			case 387:
				fillBackColor = ColorConverter2.ᜁ((System.Drawing.Color)value);
				return;
			case 388:
				fillBackOpacity = ImageDecoder.ᜁ(value);
				return;
			case 391:
				fillBlipName = (string)value;
				return;
			case 395:
				fillAngle = ImageDecoder.ᜁ(value);
				return;
			case 396:
				fillFocus = ImageDecoder.ᜁ((int)value);
				return;
			case 397:
				fillToLeft = ImageDecoder.ᜁ(value);
				return;
			case 398:
				fillToTop = ImageDecoder.ᜁ(value);
				return;
			case 399:
				fillToRight = ImageDecoder.ᜁ(value);
				return;
			case 400:
				fillToBottom = ImageDecoder.ᜁ(value);
				return;
			case 401:
				fillRectLeft = ImageDecoder.ᜁ(value);
				return;
			case 402:
				fillRectTop = ImageDecoder.ᜁ(value);
				return;
			case 403:
				fillRectRight = ImageDecoder.ᜁ(value);
				return;
			case 404:
				fillRectBottom = ImageDecoder.ᜁ(value);
				return;
			case 405:
				fillDimension = ShapeEnumMaps.FormatFillDimensionType((WelriTec.Fields.Shape.FillDimensionType)value);
				return;
			case 407:
				fillShadeColors = ImageDecoder.ᜀ((sprᤡ[])value);
				return;
			case 408:
				fillOriginX = ImageDecoder.ᜁ(value);
				return;
			case 409:
				fillOriginY = ImageDecoder.ᜁ(value);
				return;
			case 410:
				fillShapeOriginX = ImageDecoder.ᜁ(value);
				return;
			case 411:
				fillShapeOriginY = ImageDecoder.ᜁ(value);
				return;
			case 412:
				if ((int)value != 1073741835)
				{
					fillShadeType = "Shape Text";
				}
				else
				{
					fillShadeType = "Shape Text";
				}
				return;
			case 414:
				attributeCount--;
				return;
			case 415:
				attributeCount--;
				return;
			case 422:
				attributeCount--;
				return;
			case 441:
				// A false value for 441 or 442 stores nothing and is not counted; a true value is
				// formatted and counted.
				if (!(bool)value)
				{
					attributeCount--;
					return;
				}
				fillOption1 = ImageDecoder.ᜀ(value);
				return;
			case 442:
				if (!(bool)value)
				{
					attributeCount--;
					return;
				}
				fillOption2 = ImageDecoder.ᜀ(value);
				return;
			case 443:
				filled = ImageDecoder.ᜀ(value);
				attributeCount--;
				return;
			case 444:
				fillHitTest = ImageDecoder.ᜀ(value);
				attributeCount--;
				return;
			case 445:
				fillShape = ImageDecoder.ᜀ((bool)value);
				attributeCount--;
				return;
			case 446:
				fillUseRect = ImageDecoder.ᜀ(value);
				attributeCount--;
				return;
			case 447:
				fillNoHitTest = ImageDecoder.ᜀ(value);
				return;
			default:
				// Key 4111 keeps the raw bytes for ImageData. Any other unlisted key stores
				// nothing yet still counts, so such a key alone can make WriteShape write output.
				if (key == 4111)
				{
					imageData = (byte[])value;
				}
				return;
		}
	}

	internal void WriteLineStyle()
	{
		// Line shapes get no filled value, while the fill colour is written for every shape type.
		if (shape.ShapeType != WelriTec.Documents.ShapeType.Line)
		{
			writer.ᜁ("Shape Text", filled);
		}
		writer.ᜁ("Shape Text", fillColor);
	}

	internal void WriteShape()
	{
		if (attributeCount <= 0)
		{
			return;
		}
		writer.ᜊ("Shape Text");
		// context must be a ShapeContext, since the as-cast result is used without a check. When
		// its ᜁ() is null the stored Name is written; otherwise the writer gets what
		// ShapeContext.ᜀ returns for ImageData and the shape.
		if ((context as ShapeContext).ᜁ() == null)
		{
			writer.ᜁ(context.ᜂ(), name);
		}
		else
		{
			writer.ᜁ(context.ᜂ(), (context as ShapeContext).ᜀ(ImageData, shape as WelriTec.Fields.ShapeObject));
		}
		// The blip name from key 391 is written only once Name has been set.
		if (name != null)
		{
			writer.ᜅ("Shape Text", fillBlipName);
		}
		writer.ᜁ("Shape Text", fillOpacity);
		writer.ᜁ("Shape Text", fillBackColor);
		writer.ᜁ("Shape Text", fillBackOpacity);
		writer.ᜁ("Shape Text", fillDimension);
		writer.ᜂ("Shape Text", fillOriginX, fillOriginY);
		writer.ᜂ("Shape Text", fillShapeOriginX, fillShapeOriginY);
		writer.ᜁ("Shape Text", fillOption1);
		writer.ᜁ("Shape Text", fillOption2);
		writer.ᜁ("Shape Text", fillAngle);
		writer.ᜁ("Shape Text", fillShadeColors);
		// The to-left/to-top pair and the call after it are written only when at least one of the
		// two was set.
		if (fillToLeft != null || fillToTop != null)
		{
			writer.ᜂ("Shape Text", fillToLeft, fillToTop);
			writer.ᜅ("Shape Text", "");
		}
		writer.ᜁ("Shape Text", fillShadeType);
		writer.ᜁ("Shape Text", fillFocus);
		writer.ᜁ("Shape Text", fillType);
		writer.ᜁ("Shape Text", fillNoHitTest);
		// The four-item array is sent only after key 384 set a shade fill type, and its last item
		// depends on which flag is true.
		if (shadeCenter || shadeUnscale)
		{
			object[] array = new object[4]
			{
				"Shape Text",
				"Shape Text",
				"Shape Text",
				null
			};
			if (shadeCenter)
			{
				array[3] = "Shape Text";
			}
			else
			{
				array[3] = "Shape Text";
			}
			writer.ᜀ("Shape Text", array);
		}
		writer.ᜉ();
	}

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
}
