/*
 * Collects picture attributes for a shape, keyed by integer IDs, into string fields and then
 * writes them out as one element through a FieldValueWriter. ApplyAttribute is called once per
 * attribute, and WriteBookmarks runs afterwards, reading the state those calls stored. Values are
 * formatted with DocumentValueCodec and ColorFormatter when they are applied, so writing only
 * emits stored strings. Image bytes are either added to the package's image storage or decide
 * which name text is written. Element and attribute names come from BookmarkStart.b.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using System.Drawing;

internal class ShapeBookmarkWriter
{
	private readonly FieldValueWriter writer;
	private readonly ShapeBase shape;
	private readonly PackagePartInfo packageInfo;
	private byte[] imageData;
	private string altName;
	private string title;
	private string name;
	private string cropTop;
	private string cropBottom;
	private string cropLeft;
	private string cropRight;
	private string transparentColor;
	private string contrast;
	private string brightness;
	private string gamma;
	private string embossColor;
	private string pictureFlag;
	private string pictureOption;
	private string grayscale;
	private string biLevel;
	private string pictureBits;
	private string recolorTarget;

	internal ShapeBookmarkWriter(ShapeBase shape, FieldValueWriter writer, PackagePartInfo packageInfo)
	{
		this.writer = writer;
		this.shape = shape;
		this.packageInfo = packageInfo;
	}

	/// <summary>
	/// Keys not listed are ignored. A repeated key overwrites the earlier value. The value's
	/// runtime type must match the cast used for its key, or the cast throws InvalidCastException.
	/// </summary>
	internal void ApplyAttribute(int key, object value)
	{
		switch (key)
		{
			case 256:
				cropTop = DocumentValueCodec.FormatIntObject(value);
				break;
			case 257:
				cropBottom = DocumentValueCodec.FormatIntObject(value);
				break;
			case 258:
				cropLeft = DocumentValueCodec.FormatIntObject(value);
				break;
			case 259:
				cropRight = DocumentValueCodec.FormatIntObject(value);
				break;
			case 263:
				transparentColor = ColorFormatter.ToHexString((Color)value);
				break;
			case 264:
				contrast = DocumentValueCodec.FormatIntObject(value);
				break;
			case 265:
				brightness = DocumentValueCodec.FormatIntObject(value);
				break;
			case 266:
				gamma = DocumentValueCodec.FormatIntObject(value);
				break;
			case 268:
			{
				// This swaps the red and blue channels of the packed int and fixes alpha at 239;
				// for example 0x000000FF yields R=0xFF, B=0, A=239.
				Color color = Color.FromArgb((int)value);
				embossColor = ColorFormatter.ToHexString(Color.FromArgb(239, color.B, color.G, color.R));
				break;
			}
			case 282:
			{
				Color color = Color.FromArgb((int)value);
				// Same red/blue swap as key 268, but the input's alpha is kept.
				recolorTarget = ColorFormatter.ToHexString(Color.FromArgb(color.A, color.B, color.G, color.R));
				break;
			}
			case 313:
				pictureFlag = DocumentValueCodec.FormatNullableBool(value);
				break;
			case 316:
				pictureOption = DocumentValueCodec.FormatNullableBool(value);
				break;
			case 317:
				grayscale = DocumentValueCodec.FormatBoolIfChanged(value, false);
				break;
			case 318:
				biLevel = DocumentValueCodec.FormatBoolIfChanged(value, false);
				break;
			case 319:
				pictureBits = DocumentValueCodec.FormatNullableBool(value);
				break;
			case 4102:
				imageData = (byte[])value;
				break;
			case 4103:
				title = (string)value;
				break;
			case 4104:
				name = (string)value;
				break;
		}
	}

	internal void WriteBookmarks()
	{
		// Nothing is written unless image data, a name or an emboss color has been applied.
		if (imageData == null && name == null && embossColor == null)
		{
			return;
		}

		writer.WriteStartElement(BookmarkStart.b("", 18));
		// The next line uses both cast results without a null check, so packageInfo must be a
		// DocumentPackage and shape a ShapeObject.
		DocumentPackage package = packageInfo as DocumentPackage;
		ShapeObject shapeObject = shape as ShapeObject;
		if (package.GetImageStorage() != null && (shapeObject.ShapeType == ShapeType.Image || shapeObject.HasImage))
		{
			writer.WriteNonEmptyText(packageInfo.Title, package.AddImage(ImageData, shapeObject));
		}
		else
		{
			// The name goes to the description only when there is image data and the name differs
			// from AltName.
			if (imageData != null && name != altName)
			{
				writer.WriteNonEmptyText(packageInfo.Description, name);
			}

			// With no image data and a name equal to AltName, the title is written as an empty
			// string; in every other case it is AltName.
			if (imageData == null && name == altName)
			{
				writer.WriteNonEmptyText(packageInfo.Title, "");
			}
			else
			{
				writer.WriteNonEmptyText(packageInfo.Title, altName);
			}
		}

		// The title goes out as an attribute, while the crop, color and adjustment values go out
		// through WriteNonEmptyText.
		writer.WriteAttribute(BookmarkStart.b("", 18), title);
		writer.WriteNonEmptyText(BookmarkStart.b("", 18), cropTop);
		writer.WriteNonEmptyText(BookmarkStart.b("", 18), cropBottom);
		writer.WriteNonEmptyText(BookmarkStart.b("", 18), cropLeft);
		writer.WriteNonEmptyText(BookmarkStart.b("", 18), cropRight);
		writer.WriteNonEmptyText(BookmarkStart.b("", 18), transparentColor);
		writer.WriteNonEmptyText(BookmarkStart.b("", 18), contrast);
		writer.WriteNonEmptyText(BookmarkStart.b("", 18), brightness);
		writer.WriteNonEmptyText(BookmarkStart.b("", 18), gamma);
		writer.WriteNonEmptyText(BookmarkStart.b("", 18), grayscale);
		writer.WriteNonEmptyText(BookmarkStart.b("", 18), biLevel);
		writer.WriteNonEmptyText(BookmarkStart.b("", 18), embossColor);
		writer.WriteNonEmptyText(BookmarkStart.b("", 18), recolorTarget);
		// Closes the element opened at the start of this method.
		writer.WriteEndElement();
	}

	/// <summary>
	/// Set only through ApplyAttribute with key 4102.
	/// </summary>
	internal byte[] ImageData
	{
		get
		{
			return imageData;
		}
	}

	/// <summary>
	/// ApplyAttribute never sets this, so the caller must assign it before WriteBookmarks for the
	/// description and title choices to use it.
	/// </summary>
	internal string AltName
	{
		get
		{
			return altName;
		}
		set
		{
			altName = value;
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
