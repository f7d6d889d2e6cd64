/*
 * Builds and reads the drawing-record tree for one shape. Each builder method creates an
 * EscherShape, an EscherOptRecord property table, and placement and client records, then appends
 * them to this container's children in a fixed order. Some builders also attach an EscherBlip,
 * which is held in a separate field. Properties, Shape and Placement are found among the children
 * by CLR type on every read, and later property edits go through them. A property value of
 * uint.MaxValue means "not present", and the fill, background and gradient readers turn it into
 * defaults; the gradient writers use the same constants the readers decode, so a written gradient
 * reads back as the same style and variant.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Core.Escher;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class ShapeContainer2 : ShapeContainer
{
	/// <summary>
	/// The blip lives in the ksd field beside the child list; ReadFrom, Load, Clone and SetDocument
	/// each handle it separately from Children().
	/// </summary>
	internal EscherBlip Blip
	{
		get
		{
			return this.ksd;
		}
		set
		{
			this.ksd = value;
		}
	}

	/// <summary>
	/// The getter returns -1 when the opt record has no blip property. The setter writes straight
	/// into that property, so both the opt record and the blip property must already exist.
	/// </summary>
	internal int BlipReference
	{
		get
		{
			if (this.Properties.GetBlipPropertyOrNull() != null)
			{
				return (int)this.Properties.GetBlipPropertyOrNull().FlagValue();
			}
			return -1;
		}
		set
		{
			this.Properties.GetBlipPropertyOrNull().FlagValue((uint)value);
		}
	}

	internal EscherShape Shape
	{
		get
		{
			return this.FindChildByClrType(typeof(EscherShape)) as EscherShape;
		}
		set
		{
			this.FindChildByClrType(typeof(EscherShape));
		}
	}

	/// <summary>
	/// This is null until a builder or AddGroupPlaceholder adds an EscherOptRecord child, and most
	/// methods below dereference it without a check.
	/// </summary>
	internal EscherOptRecord Properties
	{
		get
		{
			return this.FindChildByClrType(typeof(EscherOptRecord)) as EscherOptRecord;
		}
	}

	/// <summary>
	/// Follows the same pattern as BlipReference but goes through GetPropertyOrNull, giving -1 when
	/// the property is absent; there is no setter.
	/// </summary>
	internal int SecondaryBlipReference
	{
		get
		{
			if (this.Properties.GetPropertyOrNull() != null)
			{
				return (int)this.Properties.GetPropertyOrNull().FlagValue();
			}
			return -1;
		}
	}

	/// <summary>
	/// Writes A_0 into simple property 128. It throws ArgumentNullException when there is no opt
	/// record and ArgumentException when entry 128 is missing or is not a simple property. The
	/// value is cast to uint, so -1 is stored as 4294967295.
	/// </summary>
	internal void SetBlipProperty(int A_0)
	{
		if (this.Properties == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("௤噦唨橪⩬⵮⽰ၲᄴ\u1338ᐺᘼᠾḀᨂ☄ⴆ␸➊㜌⤎❐", 5));
		}
		EscherSimpleProperty spr = this.Properties.GetProperties()[128] as EscherSimpleProperty;
		if (spr == null)
		{
			throw new ArgumentException(ColumnCollection.b("௤噦唨橪⩬⵮⽰ၲᄴ\u1338ᐺᘼᠾḀᨂ☄ⴆ␸␊Ⰼⴎ⠐ⴒ␔⤖䅘嘚", 5));
		}
		spr.FlagValue((uint)A_0);
	}

	internal ShapeLayoutRecord Placement
	{
		get
		{
			return this.FindChildByClrType(typeof(ShapeLayoutRecord)) as ShapeLayoutRecord;
		}
	}

	internal bool IsHidden
	{
		get
		{
			return this.isHidden;
		}
		set
		{
			this.isHidden = value;
		}
	}

	/// <summary>
	/// Creates an empty msofbtSpContainer bound to A_0; children come from one of the builder
	/// methods below.
	/// </summary>
	internal ShapeContainer2(Document A_0) : base(MSOFBT.msofbtSpContainer, A_0)
	{
	}

	/// <summary>
	/// Returns uint.MaxValue when there is no opt record, the same marker every reader below treats
	/// as "property absent".
	/// </summary>
	public uint GetPropertyValue(int A_0)
	{
		EscherOptRecord spr = this.Properties;
		if (spr != null)
		{
			return spr.GetPropertyValue(A_0);
		}
		return uint.MaxValue;
	}

	/// <summary>
	/// Returns null when there is no opt record, otherwise the bytes of complex property A_0.
	/// </summary>
	public byte[] GetComplexPropertyData(int A_0)
	{
		EscherOptRecord spr = this.Properties;
		if (spr != null)
		{
			return spr.GetPropertyBytes(A_0);
		}
		return null;
	}

	/// <summary>
	/// Determines if background should be filled with background color.
	/// </summary>
	internal bool IsFilled()
	{
		bool result = false;
		if (this.Properties == null)
		{
			return false;
		}
		// The checks run in order: no opt record gives false, a missing 447 gives true, a MaxValue
		// read gives false, and otherwise the result is the bit with value 16. For example,
		// 1048592 yields true and 1048576 yields false; these are the two defaults ApplyColor
		// writes.
		if (!this.Properties.GetProperties().ContainsKey(447))
		{
			return true;
		}
		uint num = this.GetPropertyValue(447);
		if (num == uint.MaxValue)
		{
			return result;
		}
		if ((num & 16u) == 16u)
		{
			result = true;
		}
		return result;
	}

	internal BackgroundFillType GetFillType()
	{
		// Falls back to msofillSolid when property 384 is absent or there is no opt record.
		uint num = this.GetPropertyValue(384);
		if (num != uint.MaxValue)
		{
			return (BackgroundFillType)num;
		}
		return BackgroundFillType.msofillSolid;
	}

	internal BackgroundType GetBackgroundType()
	{
		uint num = this.GetPropertyValue(384);
		if (num == uint.MaxValue)
		{
			return BackgroundType.NoBackground;
		}
		// A pattern fill is reported as NoBackground, and texture and picture map to their own
		// types. Every other fill type, solid included, is reported as Gradient.
		switch ((BackgroundFillType)num)
		{
		case BackgroundFillType.msofillPattern:
			return BackgroundType.NoBackground;
		case BackgroundFillType.msofillTexture:
			return BackgroundType.Texture;
		case BackgroundFillType.msofillPicture:
			return BackgroundType.Picture;
		default:
			return BackgroundType.Gradient;
		}
	}

	internal ImageSource GetPicture(EscherDrawingContext A_0)
	{
		// Property 390 holds a 1-based index into the background record's children, so 1 selects
		// child 0. A value of 0 wraps to uint.MaxValue when 1 is subtracted, and the unsigned
		// range check then rejects it along with any index past the end.
		uint num = this.GetPropertyValue(390);
		if (num == uint.MaxValue)
		{
			return null;
		}
		if ((ulong)(num - 1u) >= (ulong)((long)A_0.qac.eie().Children().Count))
		{
			return null;
		}
		EscherBlip spr = (EscherBlip)A_0.qac.eie().Children()[(int)(num - 1u)];
		if (spr.ydi() == null)
		{
			return null;
		}
		ImageSource result;
		// Any exception raised while producing the image is swallowed and reported as null.
		try
		{
			result = spr.ydi().Image();
		}
		catch
		{
			result = null;
		}
		return result;
	}

	internal byte[] GetPictureBytes(EscherDrawingContext A_0)
	{
		// Uses the same index rules as GetPicture but returns the bytes from ImageData instead of
		// an ImageSource.
		uint num = this.GetPropertyValue(390);
		if (num == uint.MaxValue)
		{
			return null;
		}
		if ((ulong)(num - 1u) >= (ulong)((long)A_0.qac.eie().Children().Count))
		{
			return null;
		}
		EscherBlip spr = (EscherBlip)A_0.qac.eie().Children()[(int)(num - 1u)];
		if (spr.ydi() == null)
		{
			return null;
		}
		byte[] result;
		try
		{
			result = spr.ydi().ImageData();
		}
		catch
		{
			result = null;
		}
		return result;
	}

	internal Color GetFillColor(bool A_0)
	{
		// A_0 selects property 387 instead of 385; White is returned when the selected property is
		// absent.
		Color result = Color.White;
		int num = 385;
		if (A_0)
		{
			num = 387;
		}
		uint num2 = this.GetPropertyValue(num);
		if (num2 != uint.MaxValue)
		{
			result = ColorConverter.edi(num2);
		}
		return result;
	}

	internal GradientShadingStyle ToGradientStyle(BackgroundFillType A_0)
	{
		// The two radial fill types map crosswise: ShadeCenter gives FromCorner and ShadeShape
		// gives FromCenter. For other fills, property 395 is compared with the three constants
		// SetGradientAngle writes, and an absent or unknown value falls back to Horizontal, which
		// SetGradientAngle never writes.
		if (A_0 == BackgroundFillType.msofillShadeCenter)
		{
			return GradientShadingStyle.FromCorner;
		}
		if (A_0 == BackgroundFillType.msofillShadeShape)
		{
			return GradientShadingStyle.FromCenter;
		}
		uint num = this.GetPropertyValue(395);
		if (num == uint.MaxValue)
		{
			return GradientShadingStyle.Horizontal;
		}
		if (num == 4286119936u)
		{
			return GradientShadingStyle.DiagonalUp;
		}
		if (num == 4289069056u)
		{
			return GradientShadingStyle.Vertical;
		}
		if (num == 4292018176u)
		{
			return GradientShadingStyle.DiagonalDown;
		}
		return GradientShadingStyle.Horizontal;
	}

	internal GradientShadingVariant ToGradientVariant(GradientShadingStyle A_0)
	{
		// FromCorner takes its variant from the fill-rectangle properties via
		// DetectShadingVariant. Otherwise property 396 mirrors SetGradientFocus: absent gives
		// ShadingDown (its skipped 0), 50 gives ShadingMiddle, 4294967246 (-50 as a signed int)
		// gives ShadingOut, and anything else, such as 100, gives ShadingUp.
		if (A_0 == GradientShadingStyle.FromCorner)
		{
			return this.DetectShadingVariant();
		}
		uint num = this.GetPropertyValue(396);
		if (num == uint.MaxValue)
		{
			return GradientShadingVariant.ShadingDown;
		}
		if (num == 50u)
		{
			return GradientShadingVariant.ShadingMiddle;
		}
		if (num != 4294967246u)
		{
			return GradientShadingVariant.ShadingUp;
		}
		return GradientShadingVariant.ShadingOut;
	}

	internal ShapeContainer2 AddRectangleShape()
	{
		// Builds a background rectangle with shape id 1025, an opt record of five fixed
		// properties, position flags and a client data record. The children are appended as shape,
		// opt record, layout, client data.
		EscherShape obj = new EscherShape(this.cnz);
		obj.ShapeType(EscherShapeType.msosptRectangle);
		obj.HasShapePath(true);
		obj.HasAnchor(true);
		obj.IsBackground(true);
		obj.ShapeId(1025);
		EscherOptRecord spr = new EscherOptRecord(this.cnz);
		spr.GetProperties().AddEntry(new EscherSimpleProperty(447, false, 1048576u));
		spr.GetProperties().AddEntry(new EscherSimpleProperty(459, false, 0u));
		spr.GetProperties().AddEntry(new EscherSimpleProperty(511, false, 524288u));
		spr.GetProperties().AddEntry(new EscherSimpleProperty(772, false, 9u));
		spr.GetProperties().AddEntry(new EscherSimpleProperty(831, false, 65537u));
		// Instance has to equal the number of entries, so it is set after the last AddEntry.
		spr.GetHeader().Instance = spr.GetProperties().Count;
		ClientDataRecord spr2 = new ClientDataRecord(this.cnz);
		spr2.SetBuffer(new byte[]
		{
			1,
			0,
			0,
			0
		});
		ShapeLayoutRecord spr3 = new ShapeLayoutRecord(this.cnz);
		spr3.SetPositionFlags(6291520u);
		this.Children().Add(obj);
		this.Children().Add(spr);
		this.Children().Add(spr3);
		this.Children().Add(spr2);
		return this;
	}

	internal void ApplyBackground(Document A_0, Background A_1)
	{
		// NoBackground returns before EnsureEscher, so neither the container nor the document is
		// touched.
		if (A_1.Type == BackgroundType.NoBackground)
		{
			return;
		}
		// EnsureEscher may replace A_0.Escher with a new context, so the context is read only
		// after that call.
		this.EnsureEscher(A_0);
		EscherDrawingContext escher = A_0.Escher;
		BackgroundType type = A_1.Type;
		switch (type)
		{
		case BackgroundType.Gradient:
			this.ApplyGradient(A_1.Gradient);
			break;
		case BackgroundType.Picture:
		case BackgroundType.Texture:
			// Without image bytes or a picture, no blip is added, but property 447 is still
			// overwritten below.
			if (A_1.ImageBytes != null || A_1.Picture != null)
			{
				// The old 390 and 384 entries are removed so that SetProperty adds fresh ones
				// carrying the flags ApplyPictureBackground passes, instead of keeping the old
				// flags. The count is read after Add, so it is the new blip's 1-based index. For
				// example, with two existing blips, 390 becomes 3, which GetPicture turns back
				// into child 2.
				this.ksd = new EscherBlip(this.cnz);
				this.ksd.__n5feceb66ffc86f38d952786c(A_1.ImageRecord);
				this.Properties.GetProperties().Remove(390);
				this.Properties.GetProperties().Remove(384);
				escher.qac.eie().Children().Add(this.ksd);
				int num = escher.qac.eie().Children().Count;
				this.ApplyPictureBackground(A_1, num);
			}
			break;
		case BackgroundType.Color:
			this.ApplyColor(A_1.Color);
			break;
		}
		// Every type except Color overwrites the whole value of 447 here, whereas ApplyColor edits
		// only one bit field of 447.
		if (A_1.Type != BackgroundType.Color)
		{
			this.SetProperty(this.Properties.GetProperties(), 1310740u, 447, false);
		}
	}

	internal void ApplyGradient(BackgroundGradient A_0)
	{
		// White colours are not written, so an absent 385 or 387 reads back as White through
		// GetFillColor.
		if (A_0.Color1 != Color.White)
		{
			uint a_ = ColorConverter.edg(A_0.Color1);
			this.SetProperty(this.Properties.GetProperties(), a_, 385, false);
		}
		if (A_0.Color2 != Color.White)
		{
			uint a_2 = ColorConverter.edg(A_0.Color2);
			this.SetProperty(this.Properties.GetProperties(), a_2, 387, false);
		}
		// Each of the four calls writes its own properties (395; 384; 397 to 400; 396), so their
		// order does not affect the result.
		this.SetGradientAngle(A_0.ShadingStyle);
		this.SetGradientFillType(A_0.ShadingStyle);
		this.SetGradientFillRect(A_0.ShadingStyle, A_0.ShadingVariant);
		this.SetGradientFocus(A_0.ShadingStyle, A_0.ShadingVariant);
	}

	internal void ApplyPictureBackground(Background A_0, int A_1)
	{
		// Picture writes 3 and texture writes 2 to property 384.
		if (A_0.Type == BackgroundType.Picture)
		{
			this.SetProperty(this.Properties.GetProperties(), 3u, 384, false);
		}
		else
		{
			this.SetProperty(this.Properties.GetProperties(), 2u, 384, false);
		}
		if (A_0.PictureBackColor != Color.White)
		{
			uint a_ = ColorConverter.edg(A_0.PictureBackColor);
			this.SetProperty(this.Properties.GetProperties(), a_, 387, false);
		}
		// A_1 is the 1-based blip index computed in ApplyBackground, stored with the flag argument
		// true.
		this.SetProperty(this.Properties.GetProperties(), (uint)A_1, 390, true);
		this.SetProperty(this.Properties.GetProperties(), 2u, 392, false);
	}

	internal void ApplyColor(Color A_0)
	{
		uint a_ = ColorConverter.edg(A_0);
		// When the converted colour equals 4278190080, the (16, 4) field of 447 is cleared, or 447
		// is created as 1048576, and no colour is written. Otherwise the field is set to 1
		// (default 1048592), the colour goes to 385 unless it equals the converted White, and the
		// alpha goes to 386 via ToTransparency.
		if (a_ == 4278190080u)
		{
			this.SetPropertyBits(this.Properties.GetProperties(), 447, 16, 4, 0, 1048576u);
			return;
		}
		uint a_2 = ColorConverter.edi(Color.White, true);
		this.SetPropertyBits(this.Properties.GetProperties(), 447, 16, 4, 1, 1048592u);
		if (a_ != a_2)
		{
			this.SetProperty(this.Properties.GetProperties(), a_, 385, false);
		}
		uint a_3 = this.ToTransparency(A_0.A);
		if (a_3 != uint.MaxValue)
		{
			this.SetProperty(this.Properties.GetProperties(), a_3, 386, false);
		}
	}

	/// <summary>
	/// Builds a plain-text watermark shape. A_0 goes into property 896 as UTF-16 text made of a
	/// NUL, the decimal digits, and a NUL, so 3 produces three characters.
	/// </summary>
	internal void AddTextWatermark(int A_0, TextWatermark A_1)
	{
		EscherShape spr = new EscherShape(this.cnz);
		spr.ShapeType(EscherShapeType.msosptTextPlainText);
		spr.HasAnchor(true);
		spr.HasShapePath(true);
		EscherOptRecord spr2 = new EscherOptRecord(this.cnz);
		if (A_1.Layout == WatermarkLayout.Diagonal)
		{
			// Only the diagonal layout writes property 4; other layouts leave it absent.
			spr2.GetProperties().AddEntry(new EscherSimpleProperty(4, false, 20643840u));
		}
		// A null Text is replaced by an empty string on the watermark object itself. The text is
		// stored as NUL-terminated UTF-16, and a NUL is appended only when one is not already at
		// the end, so "Draft" becomes 12 bytes.
		A_1.Text = ((A_1.Text == null) ? string.Empty : A_1.Text);
		byte[] bytes = Encoding.Unicode.GetBytes(A_1.Text.EndsWith("\0") ? A_1.Text : (A_1.Text + "\0"));
		BinaryBlip record = new BinaryBlip(192, false, bytes.Length);
		record.Data = bytes;
		spr2.GetProperties().AddEntry(record);
		// The font size is truncated to an int and shifted into the upper 16 bits, so 36 becomes
		// 2359296.
		uint val = (uint)((int)A_1.FontSize << 16);
		spr2.GetProperties().AddEntry(new EscherSimpleProperty(195, false, val));
		byte[] bytes2 = Encoding.Unicode.GetBytes(A_1.FontName.EndsWith("\0") ? A_1.FontName : (A_1.FontName + "\0"));
		BinaryBlip record2 = new BinaryBlip(197, false, bytes2.Length);
		record2.Data = bytes2;
		spr2.GetProperties().AddEntry(record2);
		uint val2 = ColorConverter.edg(A_1.Color);
		spr2.GetProperties().AddEntry(new EscherSimpleProperty(385, false, val2));
		if (A_1.Semitransparent)
		{
			spr2.GetProperties().AddEntry(new EscherSimpleProperty(386, false, 32768u));
		}
		spr2.GetProperties().AddEntry(new EscherSimpleProperty(447, false, 1048529u));
		spr2.GetProperties().AddEntry(new EscherSimpleProperty(511, false, 524288u));
		spr2.GetProperties().AddEntry(new EscherSimpleProperty(959, false, 2097184u));
		string s = "\0" + A_0.ToString() + "\0";
		byte[] bytes3 = Encoding.Unicode.GetBytes(s);
		BinaryBlip record3 = new BinaryBlip(896, false, bytes3.Length);
		record3.Data = bytes3;
		spr2.GetProperties().AddEntry(record3);
		spr2.GetHeader().Instance = spr2.GetProperties().Count;
		ShapeLayoutRecord spr3 = new ShapeLayoutRecord(this.cnz);
		spr3.SetHorizontalAlignment(2u);
		spr3.SetVerticalAlignment(2u);
		spr3.SetHorizontalRelation(0u);
		spr3.SetVerticalRelation(0u);
		spr3.SetLayoutInCell(false);
		spr3.SetAllowOverlap(false);
		ClientAnchorRecord spr4 = new ClientAnchorRecord(this.cnz);
		spr4.SetBuffer(new byte[]
		{
			2,
			0,
			0,
			0
		});
		ClientDataRecord spr5 = new ClientDataRecord(this.cnz);
		spr5.SetBuffer(new byte[]
		{
			1,
			0,
			0,
			0
		});
		// The children are appended as shape, opt record, layout, anchor, client data;
		// AddPictureWatermark instead appends the layout record last.
		this.Children().Add(spr);
		this.Children().Add(spr2);
		this.Children().Add(spr3);
		this.Children().Add(spr4);
		this.Children().Add(spr5);
	}

	internal void AddPictureWatermark(int A_0, PictureWatermark A_1)
	{
		BlipInfo spr = null;
		EscherShape spr2 = new EscherShape(this.cnz);
		spr2.ShapeType(EscherShapeType.msosptPictureFrame);
		spr2.HasAnchor(true);
		spr2.HasShapePath(true);
		EscherOptRecord spr3 = new EscherOptRecord(this.cnz);
		spr3.GetProperties().AddEntry(new EscherSimpleProperty(260, true, 1u));
		spr3.GetProperties().AddEntry(new EscherSimpleProperty(262, false, 2u));
		if (A_1.IsWashout)
		{
			spr3.GetProperties().AddEntry(new EscherSimpleProperty(264, false, 19661u));
			spr3.GetProperties().AddEntry(new EscherSimpleProperty(265, false, 22938u));
		}
		spr3.GetProperties().AddEntry(new EscherSimpleProperty(511, false, 524288u));
		spr3.GetProperties().AddEntry(new EscherSimpleProperty(959, false, 2097184u));
		string s = "\0" + A_0.ToString() + "\0";
		byte[] bytes = Encoding.Unicode.GetBytes(s);
		BinaryBlip record = new BinaryBlip(896, false, bytes.Length);
		record.Data = bytes;
		spr3.GetProperties().AddEntry(record);
		spr3.GetHeader().Instance = spr3.GetProperties().Count;
		// The blip is built only when OriginalPib is -1; otherwise Blip keeps whatever it held.
		// Metafiles get an EmfPictureBlip; other images get an EscherPictureBlip flagged by
		// IsBitmapFormat of the picture's RawFormat.
		if (A_1.OriginalPib == -1)
		{
			if (A_1.WordPicture.IsMetaFile)
			{
				spr = new EmfPictureBlip(A_1.WordPicture.ImageRecord, this.cnz);
			}
			else
			{
				bool a_ = this.IsBitmapFormat(A_1.Picture.RawFormat);
				spr = new EscherPictureBlip(A_1.WordPicture.ImageRecord, a_, this.cnz);
			}
			Guid guid = spr.cpd();
			EscherBlip spr4 = new EscherBlip(this.cnz);
			// The header and three blip fields take the value from cpb(), and one field takes the
			// GUID bytes from cpd(). The same seven steps recur in AddPicture and AddPictureShape.
			spr4.coa().gcp((int)spr.cpb());
			spr4.__n6b86b273ff34fce19d6b804e().eii = (int)spr.cpb();
			spr4.__n6b86b273ff34fce19d6b804e().eij = (int)spr.cpb();
			spr4.__n6b86b273ff34fce19d6b804e().eik = guid.ToByteArray();
			spr4.__n6b86b273ff34fce19d6b804e().eil = 255;
			spr4.__n6b86b273ff34fce19d6b804e().ein = 1;
			spr4.__n5feceb66ffc86f38d952786c(spr);
			this.Blip = spr4;
		}
		ShapeLayoutRecord spr7 = new ShapeLayoutRecord(this.cnz);
		spr7.SetHorizontalAlignment(2u);
		spr7.SetVerticalAlignment(2u);
		spr7.SetHorizontalRelation(0u);
		spr7.SetVerticalRelation(0u);
		spr7.SetLayoutInCell(false);
		spr7.SetAllowOverlap(false);
		ClientAnchorRecord spr5 = new ClientAnchorRecord(this.cnz);
		spr5.SetBuffer(new byte[]
		{
			2,
			0,
			0,
			0
		});
		ClientDataRecord spr6 = new ClientDataRecord(this.cnz);
		spr6.SetBuffer(new byte[]
		{
			1,
			0,
			0,
			0
		});
		this.Children().Add(spr2);
		this.Children().Add(spr3);
		this.Children().Add(spr5);
		this.Children().Add(spr6);
		this.Children().Add(spr7);
	}

	/// <summary>
	/// Add shape properties to shape container.
	/// </summary>
	public ShapeContainer2 AddPicture(DocPicture A_0, PictureProperties A_1)
	{
		// Stored image records become an EmfPictureBlip; all others become an EscherPictureBlip
		// flagged by IsBitmapFormat of Image.RawFormat.
		BlipInfo x = null;
		if (A_0.ImageRecord.IsStored())
		{
			x = new EmfPictureBlip(A_0.ImageRecord, this.cnz);
		}
		else
		{
			bool a_ = this.IsBitmapFormat(A_0.Image.RawFormat);
			x = new EscherPictureBlip(A_0.ImageRecord, a_, this.cnz);
		}
		EscherShape spr = new EscherShape(this.cnz);
		spr.ShapeType(EscherShapeType.msosptPictureFrame);
		spr.HasAnchor(true);
		spr.HasShapePath(true);
		this.Children().Add(spr);
		EscherOptRecord spr2 = new EscherOptRecord(this.cnz);
		// When the source picture shape already has an opt record, a clone of it is used in place
		// of the empty one.
		if (A_0.PictureShape.onl() != null && A_0.PictureShape.onl().Properties != null)
		{
			spr2 = (A_0.PictureShape.onl().Properties.Clone() as EscherOptRecord);
		}
		this.Children().Add(spr2);
		// ApplyPictureProperties edits this.Properties, so the opt record must already be in
		// Children(). Instance is set afterwards, so its count includes the entries that call
		// adds.
		this.ApplyPictureProperties(A_1);
		spr2.GetHeader().Instance = spr2.GetProperties().Count;
		EscherBlip spr4 = new EscherBlip(this.cnz);
		spr4.coa().gcp((int)x.cpb());
		spr4.__n6b86b273ff34fce19d6b804e().eii = (int)x.cpb();
		spr4.__n6b86b273ff34fce19d6b804e().eij = (int)x.cpb();
		spr4.__n6b86b273ff34fce19d6b804e().eik = x.cpd().ToByteArray();
		spr4.__n6b86b273ff34fce19d6b804e().eil = 255;
		spr4.__n6b86b273ff34fce19d6b804e().ein = 1;
		spr4.__n5feceb66ffc86f38d952786c(x);
		this.Blip = spr4;
		ClientAnchorRecord spr5 = new ClientAnchorRecord(this.cnz);
		spr5.SetBuffer(new byte[4]);
		ClientDataRecord spr6 = new ClientDataRecord(this.cnz);
		spr6.SetBuffer(new byte[]
		{
			1,
			0,
			0,
			0
		});
		this.Children().Add(spr5);
		this.Children().Add(spr6);
		this.Shape.coq(A_1.clk());
		ShapeLayoutRecord spr3 = new ShapeLayoutRecord(this.cnz);
		// The layout record is added before its setters run, and they act on the same object.
		this.Children().Add(spr3);
		spr3.SetHorizontalAlignment((uint)A_1.cmn());
		spr3.SetHorizontalRelation((uint)A_1.clw());
		spr3.SetVerticalAlignment((uint)A_1.cmp());
		spr3.SetVerticalRelation((uint)A_1.cly());
		spr3.SetLayoutInCell(A_0.LayoutInCell);
		spr3.SetAllowOverlap(A_0.AllowOverlap);
		return this;
	}

	/// <summary>
	/// Add shape properties to shape container.
	/// </summary>
	/// <param name="A_0">Picture.</param>
	/// <returns>Current instance of ShapeContainer2.</returns>
	public ShapeContainer2 AddPictureShape(DocPicture A_0)
	{
		BlipInfo spr = null;
		EscherShape spr3 = new EscherShape(this.cnz);
		spr3.ShapeType(EscherShapeType.msosptPictureFrame);
		spr3.HasAnchor(true);
		spr3.HasShapePath(true);
		EscherOptRecord spr2 = new EscherOptRecord(this.cnz);
		spr2.GetProperties().AddEntry(new EscherSimpleProperty(260, true, 1u));
		spr2.GetProperties().AddEntry(new EscherSimpleProperty(262, false, 2u));
		// Any existing 897 entry is removed first, so alternative text appears once, as
		// NUL-terminated UTF-16.
		if (!string.IsNullOrEmpty(A_0.AlternativeText))
		{
			if (spr2.GetProperties().ContainsKey(897))
			{
				spr2.GetProperties().Remove(897);
			}
			byte[] bytes = Encoding.Unicode.GetBytes(A_0.AlternativeText + '\0');
			BinaryBlip record = new BinaryBlip(897, false, bytes.Length);
			record.Data = bytes;
			spr2.GetProperties().AddEntry(record);
		}
		spr2.GetHeader().Instance = spr2.GetProperties().Count;
		// Here the bitmap check uses the format reported by the image record, not Image.RawFormat
		// as in AddPicture.
		if (!A_0.ImageRecord.IsStored())
		{
			bool a_ = this.IsBitmapFormat(A_0.ImageRecord.GetImageFormat());
			spr = new EscherPictureBlip(A_0.ImageRecord, a_, this.cnz);
		}
		else
		{
			spr = new EmfPictureBlip(A_0.ImageRecord, this.cnz);
		}
		EscherBlip spr6 = new EscherBlip(this.cnz);
		spr6.coa().gcp((int)spr.cpb());
		spr6.__n6b86b273ff34fce19d6b804e().eii = (int)spr.cpb();
		spr6.__n6b86b273ff34fce19d6b804e().eij = (int)spr.cpb();
		spr6.__n6b86b273ff34fce19d6b804e().eik = spr.cpd().ToByteArray();
		spr6.__n6b86b273ff34fce19d6b804e().eil = 255;
		spr6.__n6b86b273ff34fce19d6b804e().ein = 1;
		spr6.__n5feceb66ffc86f38d952786c(true);
		spr6.__n5feceb66ffc86f38d952786c(spr);
		ClientAnchorRecord spr7 = new ClientAnchorRecord(this.cnz);
		// This anchor buffer differs from the all-zero buffer in AddPicture and AddTextBox.
		spr7.SetBuffer(new byte[]
		{
			0,
			0,
			0,
			128
		});
		this.Children().Add(spr3);
		this.Children().Add(spr2);
		this.Children().Add(spr7);
		if (A_0.PictureShape.onl() != null && A_0.PictureShape.onl().Placement != null)
		{
			this.Children().Add(A_0.PictureShape.onl().Placement);
		}
		this.Blip = spr6;
		PictureProperties spr4 = new PictureProperties();
		spr4.cni(A_0.AlternativeText);
		spr4.cni(A_0.Chromakey);
		spr4.cnj(A_0.CropFromBottom);
		spr4.cnn(A_0.CropFromLeft);
		spr4.cno(A_0.CropFromRight);
		spr4.cnl(A_0.CropFromTop);
		spr4.cnv(A_0.WrapDistanceBottom);
		spr4.cnf(A_0.WrapDistanceLeft);
		spr4.cnu(A_0.WrapDistanceRight);
		spr4.cni(A_0.WrapDistanceTop);
		spr4.cni(A_0.Color);
		// Brightness is copied only when the parent shape has property 265, converted as (b + 100)
		// / 2, so -100, 0 and 100 become 0, 50 and 100.
		if (A_0.ParentShape.ShapePr.HasKey(265))
		{
			spr4.cng(((float)A_0.Brightness + 100f) / 2f);
		}
		if (A_0.ParentShape.ShapePr.HasKey(264))
		{
			spr4.cni((int)A_0.ParentShape.__nd4735e3a265e16eee03f5971(264));
		}
		this.ApplyPictureProperties(spr4);
		// When the source shape has no placement record, a new layout record is built from the
		// collected picture properties.
		if (A_0.PictureShape.onl() != null && A_0.PictureShape.onl().Placement != null)
		{
			this.Children().Add(A_0.PictureShape.onl().Placement);
		}
		else
		{
			ShapeLayoutRecord spr5 = new ShapeLayoutRecord(this.cnz);
			this.Children().Add(spr5);
			spr5.SetHorizontalAlignment((uint)spr4.cmn());
			spr5.SetHorizontalRelation((uint)spr4.clw());
			spr5.SetVerticalAlignment((uint)spr4.cmp());
			spr5.SetVerticalRelation((uint)spr4.cly());
			spr5.SetLayoutInCell(A_0.LayoutInCell);
			spr5.SetAllowOverlap(A_0.AllowOverlap);
		}
		return this;
	}

	/// <summary>
	/// Adds text box related shapes.
	/// </summary>
	/// <param name="A_0">format for the text box</param>
	/// <returns>Shape container</returns>
	public ShapeContainer2 AddTextBox(TextBoxFormat A_0)
	{
		EscherShape spr = new EscherShape(this.cnz);
		A_0.ParentShape.vs();
		spr.coq(A_0.ParentShape.FSPA.clk());
		spr.ShapeType((EscherShapeType)A_0.ParentShape.ShapeType);
		spr.HasAnchor(true);
		spr.HasShapePath(true);
		// The children are appended as shape, anchor, client data, textbox, layout, opt record.
		// The layout and opt records are in place before their property tables are passed on, and
		// Properties and Placement later resolve to these same objects.
		this.Children().Add(spr);
		ClientAnchorRecord spr2 = new ClientAnchorRecord(this.cnz);
		spr2.SetBuffer(new byte[4]);
		ClientDataRecord spr3 = new ClientDataRecord(this.cnz);
		spr3.SetBuffer(new byte[]
		{
			1,
			0,
			0,
			0
		});
		ClientTextboxRecord spr4 = new ClientTextboxRecord(this.cnz);
		spr4.TextboxId((int)A_0.TextBoxIdentificator);
		this.Children().Add(spr2);
		this.Children().Add(spr3);
		this.Children().Add(spr4);
		ShapeLayoutRecord spr5 = new ShapeLayoutRecord(this.cnz);
		this.Children().Add(spr5);
		EscherOptRecord spr6 = new EscherOptRecord(this.cnz);
		this.Children().Add(spr6);
		A_0.ParentShape.wm(spr6.GetProperties(), spr5.GetProperties(), spr.coo());
		spr6.GetHeader().Instance = spr6.GetProperties().Count;
		this.ApplyTextBoxFormat(A_0);
		this.Placement.SetHorizontalAlignment((uint)A_0.HorizontalAlignment);
		this.Placement.SetVerticalAlignment((uint)A_0.VerticalAlignment);
		// Inline text boxes use relation 3 with fixed position and layout flags; other wrapping
		// styles take the relations from the format's origins.
		if (A_0.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			this.Placement.SetHorizontalRelation(3u);
			this.Placement.SetVerticalRelation(3u);
			this.Placement.SetPositionFlags(6291456u);
			this.Placement.SetLayoutFlags(65537u);
		}
		else
		{
			this.Placement.SetHorizontalRelation((uint)A_0.HorizontalOrigin);
			this.Placement.SetVerticalRelation((uint)A_0.VerticalOrigin);
		}
		this.Shape.ShapeId(A_0.TextBoxShapeID);
		return this;
	}

	/// <summary>
	/// Only Emf and Wmf count as metafiles.
	/// </summary>
	public bool IsMetafileFormat(ImageFormat A_0)
	{
		return A_0.Equals(ImageFormat.Emf) || A_0.Equals(ImageFormat.Wmf);
	}

	/// <summary>
	/// Only Png, Bmp and MemoryBmp count; Jpeg, Gif and any other format produce an
	/// EscherPictureBlip with false.
	/// </summary>
	private bool IsBitmapFormat(ImageFormat A_0)
	{
		return A_0.Equals(ImageFormat.Png) || A_0.Equals(ImageFormat.Bmp) || A_0.Equals(ImageFormat.MemoryBmp);
	}

	/// <summary>
	/// The container is read first and its blip second from the same stream, the order in which
	/// Load finds them as records 0 and 1.
	/// </summary>
	public void ReadFrom(Stream A_0)
	{
		this.cod(A_0);
		if (this.Blip != null)
		{
			this.Blip.cod(A_0);
		}
	}

	internal ShapeContainer2 AddPictureFrameShape()
	{
		EscherShape obj = new EscherShape(this.cnz);
		obj.ShapeType(EscherShapeType.msosptPictureFrame);
		obj.HasAnchor(true);
		obj.HasShapePath(true);
		EscherOptRecord spr = new EscherOptRecord(this.cnz);
		spr.GetProperties().AddEntry(new EscherSimpleProperty(127, false, 20971840u));
		spr.GetHeader().Instance = spr.GetProperties().Count;
		ClientAnchorRecord spr2 = new ClientAnchorRecord(this.cnz);
		spr2.SetBuffer(new byte[]
		{
			0,
			0,
			0,
			128
		});
		ShapeLayoutRecord spr3 = new ShapeLayoutRecord(this.cnz);
		spr3.SetLayoutFlags(65537u);
		this.Children().Add(obj);
		this.Children().Add(spr);
		this.Children().Add(spr3);
		this.Children().Add(spr2);
		return this;
	}

	internal void AddGroupPlaceholder()
	{
		if (this.Properties == null)
		{
			EscherOptRecord obj = new EscherOptRecord(this.cnz);
			obj.GetProperties().AddEntry(new EscherSimpleProperty(260, true, 1u));
			obj.GetProperties().AddEntry(new EscherSimpleProperty(262, false, 2u));
			obj.GetHeader().Instance = obj.GetProperties().Count;
			this.Children().Add(obj);
		}
	}

	/// <summary>
	/// Parses records from A_1 using A_0. If the first record is not a ShapeContainer2, null is
	/// returned. A second record becomes Blip only when it is an EscherBlip.
	/// </summary>
	public static ShapeContainer2 Load(int A_0, Stream A_1, Document A_2)
	{
		ChildRecordList spr = new ChildRecordList(A_2);
		spr.wes(A_1, A_0);
		ShapeContainer2 spr2 = spr[0] as ShapeContainer2;
		if (spr2 != null && spr.Count > 1)
		{
			spr2.Blip = spr[1] as EscherBlip;
		}
		return spr2;
	}

	/// <summary>
	/// Throws for null input and for objects that are not a ShapeContainer2. It returns image info
	/// only for picture-frame or non-primitive shapes whose blip has it, and null in every other
	/// case.
	/// </summary>
	public static BlipInfo GetShapeImage(EscherObject A_0)
	{
		if (A_0 == null)
		{
			throw new NullReferenceException(ColumnCollection.b("غ崦唨橪⩬⵮⑰Ⱳ⥴⵶いⱺ♼㜾␀㔂⸄⬆", 7));
		}
		ShapeContainer2 spr = A_0 as ShapeContainer2;
		if (spr == null)
		{
			throw new ArgumentException(ColumnCollection.b("غ崦唨橪⩬⵮⑰Ⱳ⥴⵶いⱺ♼㜾␀㔂⸄⬆", 7));
		}
		EscherShape record = spr.Shape;
		if (spr.Blip == null || spr.Blip.ydi() == null)
		{
			return null;
		}
		if (record.ShapeType() == EscherShapeType.msosptPictureFrame || record.ShapeType() == EscherShapeType.msosptNotPrimitive)
		{
			return spr.Blip.ydi();
		}
		return null;
	}

	/// <summary>
	/// The blip lives outside the child list, so it is cloned here separately; the document
	/// reference is assigned, not cloned.
	/// </summary>
	internal override EscherObject Clone()
	{
		ShapeContainer2 spr = (ShapeContainer2)base.Clone();
		if (this.ksd != null)
		{
			spr.Blip = (EscherBlip)this.ksd.Clone();
		}
		spr.cnz = this.cnz;
		return spr;
	}

	/// <summary>
	/// Rebinds the container, each child, the blip and the blip's image info to A_0. It stops early
	/// when there is no blip, or when the blip has no image info.
	/// </summary>
	internal override void SetDocument(Document A_0)
	{
		this.cnz = A_0;
		this.coa().gcn = A_0;
		foreach (EscherObject spr in this.Children())
		{
			spr.cnz = A_0;
			spr.coa().gcn = A_0;
		}
		if (this.Blip == null)
		{
			return;
		}
		this.Blip.cnz = A_0;
		this.Blip.coa().gcn = A_0;
		if (this.Blip.ydi() == null)
		{
			return;
		}
		this.Blip.ydi().cnz = A_0;
		this.Blip.ydi().coa().gcn = A_0;
		// Size and format are read before the image is handed to A_0.Images and written back
		// afterwards, so the replacement image object keeps them.
		Size size = this.Blip.ydi().Image().gqc();
		ImageFormat format = this.Blip.ydi().Image().gqe();
		// Metafile blips go through lut with true; all other blips go through luv.
		if (this.Blip.ydi() is EmfPictureBlip)
		{
			((EmfPictureBlip)this.Blip.ydi()).__n5feceb66ffc86f38d952786c(A_0.Images.lut(this.Blip.ydi().Image().gpp, true));
		}
		else
		{
			this.Blip.ydi().__n5feceb66ffc86f38d952786c(A_0.Images.luv(this.Blip.ydi().Image().gpz()));
		}
		this.Blip.ydi().Image().gpx(size);
		this.Blip.ydi().Image().gpx(format);
	}

	/// <summary>
	/// Requires both Shape and Properties. It clears the OLE flag, removes 267 and clears one bit
	/// of 319 with InsertIntBits(value, 1, 1, 0). Property 319 is left alone when the lookup
	/// returns null.
	/// </summary>
	internal void ResetShapeFlags()
	{
		this.Shape.IsOleShape(false);
		if (this.Properties.GetProperties().ContainsKey(267))
		{
			this.Properties.GetProperties().Remove(267);
		}
		EscherSimpleProperty spr = (EscherSimpleProperty)this.Properties.GetProperties()[319];
		if (spr != null)
		{
			spr.FlagValue((uint)BinaryIoHelper.InsertIntBits((int)spr.FlagValue(), 1, 1, 0));
		}
	}

	internal void ApplyTextBoxFormat(TextBoxFormat A_0)
	{
		RecordIndex spr = this.Properties.GetProperties();
		// Rotation is stored in 16.16 fixed point, so 45 becomes 2949120; a zero rotation is not
		// written.
		if ((double)A_0.Rotation != 0.0)
		{
			uint val4 = (uint)(A_0.Rotation * 65536f);
			this.SetProperty(spr, val4, 4, false);
		}
		if (A_0.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			this.SetPropertyBits(spr, 127, 64, 6, 0, 20971840u);
		}
		// Property 128 is always replaced with the text box id, while 138 is rewritten only when
		// it already exists.
		if (spr.ContainsKey(128))
		{
			spr.Remove(128);
		}
		spr.AddEntry(new EscherSimpleProperty(128, false, (uint)A_0.TextBoxIdentificator));
		if (spr.ContainsKey(138))
		{
			spr.Remove(138);
			spr.AddEntry(new EscherSimpleProperty(138, false, (uint)A_0.TextBoxShapeID));
		}
		// Widths are scaled by 12700, so 1.5 becomes 19050; the width 0.75 is not written.
		float lineWidth = A_0.LineWidth * 12700f;
		if (A_0.LineWidth != 0.75f)
		{
			this.SetProperty(spr, (uint)lineWidth, 459, false);
		}
		if (A_0.LineDashing != LineDashing.Solid)
		{
			this.SetProperty(spr, (uint)A_0.LineDashing, 462, false);
		}
		if (A_0.LineStyle != TextBoxLineStyle.Simple)
		{
			this.SetProperty(spr, (uint)A_0.LineStyle, 461, false);
		}
		// The line colour is compared with Black using edg but written using edi(color, true). A
		// black line writes neither colour nor transparency.
		uint val2 = ColorConverter.edg(A_0.LineColor);
		uint val3 = ColorConverter.edg(Color.Black);
		if (val2 != val3)
		{
			val2 = ColorConverter.edi(A_0.LineColor, true);
			this.SetProperty(spr, val2, 448, false);
			Color lineColor = A_0.LineColor;
			uint num = this.ToTransparency(lineColor.A);
			if (num != uint.MaxValue)
			{
				this.SetProperty(spr, num, 449, false);
			}
		}
		if (A_0.NoLine)
		{
			this.SetPropertyBits(spr, 511, 8, 3, 0, 524288u);
		}
		// Inline clears the (1, 0) field of 959; other styles set the (32, 5) field only when
		// IsBelowText is true.
		if (A_0.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			this.SetPropertyBits(spr, 959, 1, 0, 0, 2097152u);
		}
		else if (A_0.IsBelowText)
		{
			this.SetPropertyBits(spr, 959, 32, 5, 1, 2097184u);
		}
		if (A_0.IsFitShapeToText)
		{
			this.SetPropertyBits(spr, 191, 31, 1, 1, 131072u);
		}
		uint val;
		// Margins are written only when they differ from 7.2 (left and right) or 3.6 (top and
		// bottom). Each is scaled by 12700 and rounded, so 10 becomes 127000.
		if (A_0.InternalMargin.Left != 7.2f)
		{
			val = (uint)Math.Round((double)(A_0.InternalMargin.Left * 12700f));
			this.SetProperty(spr, val, 129, false);
		}
		if (A_0.InternalMargin.Right != 7.2f)
		{
			val = (uint)Math.Round((double)(A_0.InternalMargin.Right * 12700f));
			this.SetProperty(spr, val, 131, false);
		}
		if (A_0.InternalMargin.Top != 3.6f)
		{
			val = (uint)Math.Round((double)(A_0.InternalMargin.Top * 12700f));
			this.SetProperty(spr, val, 130, false);
		}
		if (A_0.InternalMargin.Bottom != 3.6f)
		{
			val = (uint)Math.Round((double)(A_0.InternalMargin.Bottom * 12700f));
			this.SetProperty(spr, val, 132, false);
		}
		// Fill effects are applied only when the format has a document, because ApplyBackground
		// needs it for the drawing context.
		if (A_0.Document != null)
		{
			Color fillColor = A_0.FillColor;
			this.ApplyBackground(A_0.Document, A_0.FillEfects);
		}
	}

	internal void ApplyPictureProperties(PictureProperties A_0)
	{
		RecordIndex spr = this.Properties.GetProperties();
		// Properties 260 and 262 are added only when absent, so values in a cloned opt record are
		// kept.
		if (!spr.ContainsKey(260))
		{
			this.SetProperty(spr, 1u, 260, true);
		}
		if (!spr.ContainsKey(262))
		{
			this.SetProperty(spr, 2u, 262, false);
		}
		if (!string.IsNullOrEmpty(A_0.cnl()))
		{
			if (spr.ContainsKey(897))
			{
				spr.Remove(897);
			}
			byte[] bytes = Encoding.Unicode.GetBytes(A_0.cnl() + '\0');
			BinaryBlip record = new BinaryBlip(897, false, bytes.Length);
			record.Data = bytes;
			spr.AddEntry(record);
		}
		if (A_0.cmc())
		{
			this.SetPropertyBits(spr, 959, 32, 5, 1, 2097184u);
		}
		uint num;
		// Values below 50 count up from 4294934528 (2^32 minus 32768), and values above 50 count
		// up from 0. Both truncate to an integer first and step by 655, so 60 gives 6550 and 40
		// gives 4294960728.
		if (A_0.cnf() != 50f)
		{
			if (A_0.cnf() < 50f)
			{
				num = 4294934528u + (uint)A_0.cnf() * 655u;
			}
			else
			{
				num = (uint)(A_0.cnf() - 50f) * 655u;
			}
			this.SetProperty(spr, num, 265, false);
		}
		// cng() is written to 264 unless it equals 65536.
		if (A_0.cng() != 65536)
		{
			num = (uint)A_0.cng();
			this.SetProperty(spr, num, 264, false);
		}
		// Grayscale sets one field of 319. BlackAndWhite sets two; its second call finds the entry
		// the first call may have created.
		if (A_0.cnk() == PictureColor.Grayscale)
		{
			this.SetPropertyBits(spr, 319, 4, 2, 1, 393220u);
		}
		if (A_0.cnk() == PictureColor.BlackAndWhite)
		{
			this.SetPropertyBits(spr, 319, 2, 1, 1, 393222u);
			this.SetPropertyBits(spr, 319, 4, 2, 1, 393222u);
		}
		Color color = A_0.cnw();
		if (!color.IsEmpty)
		{
			uint colorValue = ColorConverter.edg(A_0.cnw());
			this.SetProperty(spr, colorValue, 263, false);
		}
		uint val;
		float crop;
		// A crop of zero is skipped. Negative crops get 65536 added before both are scaled by
		// 65536, so 0.25 becomes 16384. cnm, cni, cnp and cnq go to 258, 259, 256 and 257.
		if (A_0.cnm() != 0f)
		{
			crop = (A_0.cnm() < 0f) ? (65536f + A_0.cnm()) : A_0.cnm();
			val = (uint)(crop * 65536f);
			this.SetProperty(spr, val, 258, false);
		}
		if (A_0.cni() != 0f)
		{
			crop = (A_0.cni() < 0f) ? (65536f + A_0.cni()) : A_0.cni();
			val = (uint)(crop * 65536f);
			this.SetProperty(spr, val, 259, false);
		}
		if (A_0.cnp() != 0f)
		{
			crop = (A_0.cnp() < 0f) ? (65536f + A_0.cnp()) : A_0.cnp();
			val = (uint)(crop * 65536f);
			this.SetProperty(spr, val, 256, false);
		}
		if (A_0.cnq() != 0f)
		{
			crop = (A_0.cnq() < 0f) ? (65536f + A_0.cnq()) : A_0.cnq();
			val = (uint)(crop * 65536f);
			this.SetProperty(spr, val, 257, false);
		}
		// cnr and cnt are skipped at 9, and cnu and cns at 0. Each is scaled by 12700, so 4.5
		// becomes 57150.
		if (A_0.cnr() != 9.0)
		{
			val = (uint)(A_0.cnr() * 12700f);
			this.SetProperty(spr, val, 900, false);
		}
		if (A_0.cnt() != 9.0)
		{
			val = (uint)(A_0.cnt() * 12700f);
			this.SetProperty(spr, val, 902, false);
		}
		if (A_0.cnu() != 0f)
		{
			val = (uint)(A_0.cnu() * 12700f);
			this.SetProperty(spr, val, 903, false);
		}
		if (A_0.cns() != 0f)
		{
			val = (uint)(A_0.cns() * 12700f);
			this.SetProperty(spr, val, 901, false);
		}
	}

	/// <summary>
	/// For an existing key, only the value is updated and the entry keeps its flag; A_3 applies
	/// only when a new entry is added. The existing entry is cast to EscherSimpleProperty.
	/// </summary>
	private void SetProperty(RecordIndex A_0, uint A_1, int A_2, bool A_3)
	{
		if (A_0.ContainsKey(A_2))
		{
			EscherSimpleProperty spr = (EscherSimpleProperty)A_0[A_2];
			if (spr.FlagValue() == A_1)
			{
				return;
			}
			spr.FlagValue(A_1);
			return;
		}
		else
		{
			A_0.AddEntry(new EscherSimpleProperty(A_2, A_3, A_1));
			return;
		}
	}

	/// <summary>
	/// For an existing property, only the field described by A_2 and A_3 is rewritten, and only
	/// when it differs from A_4. For a missing property, A_4 is ignored and the whole default A_5
	/// is added, so A_5 must already contain the intended field value.
	/// </summary>
	private void SetPropertyBits(RecordIndex A_0, int A_1, int A_2, int A_3, int A_4, uint A_5)
	{
		if (A_0.ContainsKey(A_1))
		{
			EscherSimpleProperty spr = (EscherSimpleProperty)A_0[A_1];
			int value = (int)BinaryIoHelper.ExtractUIntBits(spr.FlagValue(), A_2, A_3);
			if (value != A_4)
			{
				spr.FlagValue((uint)BinaryIoHelper.InsertIntBits((int)spr.FlagValue(), A_2, A_3, A_4));
			}
			return;
		}
		A_0.AddEntry(new EscherSimpleProperty(A_1, false, A_5));
	}

	/// <summary>
	/// The result is about alpha times 257, since 655.35 / 2.55 is 257: an alpha of 128 gives 32896
	/// and 0 gives 0. An alpha of 255 makes num 0, and the MaxValue marker makes callers write
	/// nothing.
	/// </summary>
	private uint ToTransparency(byte A_0)
	{
		float num = (float)(100.0 - (double)A_0 / 2.55);
		if (num == 0f)
		{
			return uint.MaxValue;
		}
		return (uint)Math.Round((float)(100f - num) * 655.35);
	}

	/// <summary>
	/// A null document is ignored. A missing context, or one whose qad is empty, is replaced by a
	/// new context after qan(); otherwise a background record is added only when none is found.
	/// </summary>
	private void EnsureEscher(Document A_0)
	{
		if (A_0 == null)
		{
			return;
		}
		EscherDrawingContext escher2 = A_0.Escher;
		if (escher2 == null || escher2.qad.Count == 0)
		{
			EscherDrawingContext escher = new EscherDrawingContext(A_0);
			escher.qan();
			A_0.Escher = escher;
			return;
		}
		if (escher2.qac.eie() == null)
		{
			escher2.qac.Children().Add(new EscherBackground(this.cnz));
		}
	}

	/// <summary>
	/// Mirrors the FromCorner branch of SetGradientFillRect: neither 397 nor 400 gives Up, both
	/// give Middle, only 400 gives Out, and only 397 gives Down.
	/// </summary>
	private GradientShadingVariant DetectShadingVariant()
	{
		uint num = this.GetPropertyValue(397);
		uint num2 = this.GetPropertyValue(400);
		if (num == uint.MaxValue && num2 == uint.MaxValue)
		{
			return GradientShadingVariant.ShadingUp;
		}
		if (num != uint.MaxValue && num2 != uint.MaxValue)
		{
			return GradientShadingVariant.ShadingMiddle;
		}
		if (num == uint.MaxValue)
		{
			return GradientShadingVariant.ShadingOut;
		}
		return GradientShadingVariant.ShadingDown;
	}

	/// <summary>
	/// Horizontal writes nothing, which ToGradientStyle reads back as Horizontal. FromCorner and
	/// FromCenter fall into the last branch along with DiagonalDown.
	/// </summary>
	private void SetGradientAngle(GradientShadingStyle A_0)
	{
		if (A_0 == GradientShadingStyle.Horizontal)
		{
			return;
		}
		uint a_ = 0u;
		if (A_0 == GradientShadingStyle.Vertical)
		{
			a_ = 4289069056u;
		}
		else if (A_0 == GradientShadingStyle.DiagonalUp)
		{
			a_ = 4286119936u;
		}
		else
		{
			a_ = 4292018176u;
		}
		this.SetProperty(this.Properties.GetProperties(), a_, 395, false);
	}

	/// <summary>
	/// FromCorner and ShadingUp write 100, ShadingMiddle writes 50 and ShadingOut writes
	/// 4294967246. ShadingDown stays 0 and is skipped, matching the absent case in
	/// ToGradientVariant.
	/// </summary>
	private void SetGradientFocus(GradientShadingStyle A_0, GradientShadingVariant A_1)
	{
		uint a_ = 0u;
		if (A_0 == GradientShadingStyle.FromCorner)
		{
			a_ = 100u;
		}
		else
		{
			if (A_1 == GradientShadingVariant.ShadingMiddle)
			{
				a_ = 50u;
			}
			else
			{
				if (A_1 == GradientShadingVariant.ShadingUp)
				{
					a_ = 100u;
				}
				else
				{
					if (A_1 == GradientShadingVariant.ShadingDown)
					{
						a_ = 0u;
					}
					else
					{
						if (A_1 == GradientShadingVariant.ShadingOut)
						{
							a_ = 4294967246u;
						}
					}
				}
			}
		}
		if (a_ != 0u)
		{
			this.SetProperty(this.Properties.GetProperties(), a_, 396, false);
		}
	}

	/// <summary>
	/// FromCorner writes 5 and FromCenter writes 6 to property 384; every other style writes 7.
	/// </summary>
	private void SetGradientFillType(GradientShadingStyle A_0)
	{
		uint a_;
		if (A_0 == GradientShadingStyle.FromCorner)
		{
			a_ = 5u;
		}
		else if (A_0 == GradientShadingStyle.FromCenter)
		{
			a_ = 6u;
		}
		else
		{
			a_ = 7u;
		}
		this.SetProperty(this.Properties.GetProperties(), a_, 384, false);
	}

	/// <summary>
	/// Non-corner styles write 32768 to all four properties. For FromCorner, the value is 65536:
	/// Down sets 397 and 399, Out sets 398 and 400, Middle sets all four and Up sets none, since
	/// zeros are skipped.
	/// </summary>
	private void SetGradientFillRect(GradientShadingStyle A_0, GradientShadingVariant A_1)
	{
		uint a_ = 0u;
		uint a_2 = 0u;
		uint a_3 = 0u;
		uint a_4 = 0u;
		if (A_0 != GradientShadingStyle.FromCorner)
		{
			uint num = 32768u;
			a_2 = num;
			a_ = num;
			a_4 = num;
			a_3 = num;
		}
		else
		{
			if (A_1 == GradientShadingVariant.ShadingDown)
			{
				a_ = 65536u;
				a_2 = 65536u;
			}
			if (A_1 == GradientShadingVariant.ShadingOut)
			{
				a_3 = 65536u;
				a_4 = 65536u;
			}
			if (A_1 == GradientShadingVariant.ShadingMiddle)
			{
				uint num = 65536u;
				a_2 = num;
				a_ = num;
				a_4 = num;
				a_3 = num;
			}
		}
		if (a_ != 0u)
		{
			this.SetProperty(this.Properties.GetProperties(), a_, 397, false);
		}
		if (a_2 != 0u)
		{
			this.SetProperty(this.Properties.GetProperties(), a_2, 399, false);
		}
		if (a_3 != 0u)
		{
			this.SetProperty(this.Properties.GetProperties(), a_3, 398, false);
		}
		if (a_4 != 0u)
		{
			this.SetProperty(this.Properties.GetProperties(), a_4, 400, false);
		}
	}
}
