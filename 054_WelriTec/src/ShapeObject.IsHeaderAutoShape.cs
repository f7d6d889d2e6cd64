// ShapeObject members its callers use and src/ShapeObject.cs lacks: the key read it calls, and the line/fill flags as properties.
internal partial class ShapeObject
{
	// True when the shape stands in a header or footer (the RTF reader's shape flag; picture and text exporters read it).
	internal bool IsHeaderAutoShape { get; set; }

	// The text boxes of the auto shape (its ShapeObject2 text boxes), as the .doc readers and writers name them.
	internal WelriTec.Collections.TextBoxItemCollection AutoShapeTextCollection
	{
		get { return TextBoxes(); }
	}

	// The drawing property of a key (set on the shape, else the key's default), as src/ShapeObject.cs reads them.
	internal object __n4fc82b26aecb47d2868c4efb(int key)
	{
		return GetShapeAttr(key);
	}

	// fFilled, bit 0x10 of the fill flags (AttributeFlagMap): key 443.
	internal bool Filled
	{
		get { return (bool)GetShapeAttr(443); }
		set { SetShapeAttr(443, value); }
	}

	// fLine, bit 8 of the line flags (AttributeFlagMap): key 508.
	internal bool Stroked
	{
		get { return (bool)GetShapeAttr(508); }
		set { SetShapeAttr(508, value); }
	}

	// lineWidth, key 459, kept in EMUs; callers use points.
	internal double StrokeWeight
	{
		get { return UnitConverter.EmuToPoints((int)GetShapeAttr(459)); }
		set { SetShapeAttr(459, UnitConverter.PointsToEmu(value)); }
	}

	// adjustValue .. adjust8Value, keys 327-334 ([MS-ODRAW] 0x0147-0x014E): the n-th adjust value, n from 1.
	internal int rj(int index)
	{
		return (int)GetShapeAttr(326 + index);
	}

	// limoX / limoY, keys 339 and 340 ([MS-ODRAW] 0x0153, 0x0154).
	internal int LimoX
	{
		get { return (int)GetShapeAttr(339); }
		set { SetShapeAttr(339, value); }
	}

	internal int LimoY
	{
		get { return (int)GetShapeAttr(340); }
		set { SetShapeAttr(340, value); }
	}

	// Whether the shape's picture (ImageData) holds an image.
	internal bool HasImage
	{
		get { return ImageData.HasImage; }
	}

	// Whether the shape's picture holds encoded image bytes (not only a link).
	internal bool HasImageBytes
	{
		get { return ImageData.ImageBytes != null && ImageData.ImageBytes.Length > 0; }
	}

	// posh / posv, keys 911 and 913 ([MS-ODRAW] 0x038F, 0x0391).
	internal WelriTec.ShapeHorizontalAlignment HorizontalAlignment
	{
		get { return (WelriTec.ShapeHorizontalAlignment)GetShapeAttr(911); }
		set { SetShapeAttr(911, value); }
	}

	internal WelriTec.ShapeVerticalAlignment VerticalAlignment
	{
		get { return (WelriTec.ShapeVerticalAlignment)GetShapeAttr(913); }
		set { SetShapeAttr(913, value); }
	}

	// lTxid, key 128 ([MS-ODRAW] 0x0080): the id of the shape's text box story.
	internal int Txid
	{
		get { return (int)GetShapeAttr(128); }
		set { SetShapeAttr(128, value); }
	}

	internal WelriTec.Documents.TextWrappingStyle WrapType
	{
		get { return TextWrappingStyle; }
		set { TextWrappingStyle = value; }
	}

	private WelriTec.Fields.TextBox internerTextbox;

	private WelriTec.Fields.DocOleObject oleFormat;

	private FloatingShapeLayout fspa;

	// The text box story of a text-box shape, made on first use; readers fill its body.
	internal WelriTec.Fields.TextBox InternerTextbox
	{
		get
		{
			if (internerTextbox == null)
			{
				internerTextbox = new WelriTec.Fields.TextBox(Document);
			}
			return internerTextbox;
		}
	}

	internal bool HasInternalTextbox
	{
		get { return internerTextbox != null; }
	}

	// The OLE object an OLE shape shows, made on first use.
	internal WelriTec.Fields.DocOleObject OleFormat
	{
		get
		{
			if (oleFormat == null)
			{
				oleFormat = new WelriTec.Fields.DocOleObject(Document);
			}
			return oleFormat;
		}
	}

	// The shape's anchor record in the .doc (FSPA, the 26-byte [MS-DOC] Spa), built from the shape when none was read.
	internal FloatingShapeLayout FSPA
	{
		get
		{
			if (fspa == null)
			{
				fspa = new FloatingShapeLayout(this);
			}
			return fspa;
		}
		set { fspa = value; }
	}

	// The shape's hyperlink (ShapeBase.HRef).
	internal string HyperlinkAddress
	{
		get { return HRef; }
		set { HRef = value; }
	}

	internal bool HasHyperlink
	{
		get { return !string.IsNullOrEmpty(HRef); }
	}

	// Adjust value n (1..10, keys 327..336), as ResolveResourceId reads it; ShapeGeometry calls it under this name.
	internal int ᜅ(int index)
	{
		return ResolveResourceId(index);
	}
}
