#if !MOBILE
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Drawing;


internal class TextBoxFormatConverter
{
	public static void ReadFormat(ShapeRecord3 record, TextBoxFormat asctextbox)
	{
		asctextbox.HorizontalPosition = record.HorizontalPosition() / 20f;
		asctextbox.VerticalPosition = record.VerticalPosition() / 20f;
		asctextbox.Width = record.Width() / 20f;
		asctextbox.Height = record.Height() / 20f;

		if (record.InternalMarginLeft() != uint.MaxValue) asctextbox.InternalMargin.Left = record.InternalMarginLeft() / 12700f;
		if (record.InternalMarginRight() != uint.MaxValue) asctextbox.InternalMargin.Right = record.InternalMarginRight() / 12700f;
		if (record.InternalMarginTop() != uint.MaxValue) asctextbox.InternalMargin.Top = record.InternalMarginTop() / 12700f;
		if (record.InternalMarginBottom() != uint.MaxValue) asctextbox.InternalMargin.Bottom = record.InternalMarginBottom() / 12700f;

		asctextbox.HorizontalAlignment = record.HorizontalAlignment();
		asctextbox.VerticalAlignment = record.VerticalAlignment();
		asctextbox.HorizontalOrigin = record.HorizontalOrigin();
		asctextbox.VerticalOrigin = record.VerticalOrigin();
		asctextbox.FillColor = record.FillColor();
		asctextbox.LineColor = record.LineColor();
		asctextbox.LineDashing = record.LineDashing();
		asctextbox.LineStyle = record.LineStyle();
		asctextbox.LineWidth = record.LineWidth();
		asctextbox.NoLine = record.NoLine();
		asctextbox.TextWrappingStyle = record.TextWrappingStyle();
		asctextbox.TextWrappingType = record.TextWrappingType();
		asctextbox.WrappingMode = record.WrappingMode();
		asctextbox.IsBelowText = record.IsBelowText();
		asctextbox.IsFitShapeToText = record.IsFitShapeToText();
		asctextbox.TextBoxIdentificator = record.TextBoxIdentificator();
		asctextbox.IsHeaderTextBox = record.IsHeaderTextBox();
		asctextbox.TextBoxShapeID = record.TextBoxShapeID();
	}

	public static void WriteRecord(TextBoxFormat asctextbox, ShapeRecord3 wordtextbox)
	{
		((IPictureAttributes)wordtextbox).HorizontalPosition((int)Math.Round(asctextbox.HorizontalPosition * 20));
		wordtextbox.VerticalPosition((int)Math.Round(asctextbox.VerticalPosition * 20));
		wordtextbox.Width((int)Math.Round(asctextbox.Width * 20));
		wordtextbox.Height((int)Math.Round(asctextbox.Height * 20));
		((IPictureAttributes)wordtextbox).HorizontalOrigin(asctextbox.HorizontalOrigin);
		((IPictureAttributes)wordtextbox).VerticalOrigin(asctextbox.VerticalOrigin);
		((FloatingShapeAlignment)wordtextbox).HorizontalAlignment(asctextbox.HorizontalAlignment);
		((FloatingShapeAlignment)wordtextbox).VerticalAlignment(asctextbox.VerticalAlignment);

		if (asctextbox.InternalMargin.Left != 7.2f) wordtextbox.InternalMarginLeft((uint)Math.Round(asctextbox.InternalMargin.Left * 12700));
		if (asctextbox.InternalMargin.Right != 7.2f) wordtextbox.InternalMarginRight((uint)Math.Round(asctextbox.InternalMargin.Right * 12700));
		if (asctextbox.InternalMargin.Top != 3.6f) wordtextbox.InternalMarginTop((uint)Math.Round(asctextbox.InternalMargin.Top * 12700));
		if (asctextbox.InternalMargin.Bottom != 3.6f) wordtextbox.InternalMarginBottom((uint)Math.Round(asctextbox.InternalMargin.Bottom * 12700));

		wordtextbox.FillColor(asctextbox.FillColor);
		wordtextbox.LineColor(asctextbox.LineColor);
		wordtextbox.LineDashing(asctextbox.LineDashing);
		wordtextbox.LineStyle(asctextbox.LineStyle);
		wordtextbox.LineWidth(asctextbox.LineWidth);
		wordtextbox.NoLine(asctextbox.NoLine);

		((IPictureAttributes)wordtextbox).TextWrappingStyle(asctextbox.TextWrappingStyle);
		((IPictureAttributes)wordtextbox).TextWrappingType(asctextbox.TextWrappingType);
		wordtextbox.WrappingMode(asctextbox.WrappingMode);
		wordtextbox.IsBelowText(asctextbox.IsBelowText);
		((IPictureAttributes)wordtextbox).IsFitShapeToText(asctextbox.IsFitShapeToText);
		wordtextbox.TextBoxShapeID(asctextbox.TextBoxShapeID);
		wordtextbox.TextBoxIdentificator(asctextbox.TextBoxIdentificator);
	}

	internal static void ReadFormatExtended(EscherContainer dps, IPictureAttributes attributes, TextBoxFormat asctextbox, bool skipOrigin)
	{
		uint len = 0;

		asctextbox.HorizontalPosition = attributes.HorizontalPosition() / 20f;
		asctextbox.VerticalPosition = attributes.VerticalPosition() / 20f;
		if (!skipOrigin)
		{
			asctextbox.HorizontalOrigin = attributes.HorizontalOrigin();
			asctextbox.VerticalOrigin = attributes.VerticalOrigin();
		}

		asctextbox.Width = attributes.Width() / 20f;
		asctextbox.Height = attributes.Height() / 20f;
		asctextbox.TextWrappingStyle = attributes.TextWrappingStyle();
		asctextbox.TextWrappingType = attributes.TextWrappingType();
		asctextbox.IsHeaderTextBox = attributes.IsHeaderTextBox();
		asctextbox.TextBoxShapeID = attributes.TextBoxShapeID();

		asctextbox.ReadShapeProperties(dps, asctextbox.Document);

		//Line
		len = dps.GetPropertyValue(459);
		if (len != uint.MaxValue) asctextbox.LineWidth = len / 12700f;
		len = dps.GetPropertyValue(461);
		if (len != uint.MaxValue) asctextbox.LineStyle = (TextBoxLineStyle)len;
		len = dps.GetPropertyValue(462);
		if (len != uint.MaxValue) asctextbox.LineDashing = (LineDashing)len;

		len = dps.GetPropertyValue(133);
		if (len != uint.MaxValue) asctextbox.WrappingMode = (WrapMode)len;
		len = dps.GetPropertyValue(191);
		if (len != uint.MaxValue) asctextbox.IsFitShapeToText = (len & 2) == 2;
		else asctextbox.IsFitShapeToText = false;
		len = dps.GetPropertyValue(136);
		if (len != uint.MaxValue) asctextbox.LayoutFlowAlt = (TextDirection)len;
		len = dps.GetPropertyValue(135);
		if (len != uint.MaxValue) asctextbox.TextAnchor = (ShapeVerticalAlignment)len;

		//Fills
		len = dps.GetPropertyValue(385);
		if (len != uint.MaxValue)
		{
			asctextbox.FillColor = ShapeColor.FromBgr(len);
			asctextbox.FillEfects.Type = BackgroundType.Color;
		}
		else
		{
			len = dps.GetPropertyValue(447);
			if ((len & 0x0010) == 0x0010) asctextbox.FillColor = Color.White;
		}

		len = dps.GetPropertyValue(386);
		if (len != uint.MaxValue)
		{
			if (len != 0)
			{
				asctextbox.Opacity = (float)Math.Round(1.0f - len / 65535f, 2);
			}
			else
			{
				asctextbox.Opacity = len;
			}
		}

		len = dps.GetPropertyValue(447);
		bool bFillShapeTypeVisible = (len & 0x0010) == 0x0010;
		if (!bFillShapeTypeVisible && (len & 0x100000) == 0x100000) asctextbox.FillColor = Color.Empty;

		len = dps.GetPropertyValue(448);
		if (len != uint.MaxValue) asctextbox.LineColor = ShapeColor.FromBgr(len);
		len = dps.GetPropertyValue(511);
		if (len != uint.MaxValue) asctextbox.NoLine = (len & 0x0008) == 0;

		asctextbox.TextBoxIdentificator = dps.GetPropertyValue(128);
		len = dps.GetPropertyValue(959);
		if (len != uint.MaxValue) asctextbox.IsBelowText = (len & 0x0020) == 0x0020;
		else asctextbox.IsBelowText = false;

		//Wrap Distance
		len = dps.GetPropertyValue(900);
		if (len != uint.MaxValue) asctextbox.WrapDistanceLeft = len / 12700f;
		len = dps.GetPropertyValue(902);
		if (len != uint.MaxValue) asctextbox.WrapDistanceRight = len / 12700f;
		len = dps.GetPropertyValue(903);
		if (len != uint.MaxValue) asctextbox.WrapDistanceBottom = len / 12700f;
		len = dps.GetPropertyValue(901);
		if (len != uint.MaxValue) asctextbox.WrapDistanceTop = len / 12700f;

		len = dps.GetPropertyValue(4);
		if (len != uint.MaxValue) asctextbox.Rotation = len / 65536f;

		if (dps.GetAnchorRecord() != null)
		{
			ReadAnchorAlignment(dps, asctextbox);
		}
		ReadInternalMargins(dps, asctextbox);
	}

	internal static void WriteLayout(IPictureAttributes attributes, TextBoxFormat asctextbox)
	{
		attributes.HorizontalPosition((int)Math.Round(asctextbox.HorizontalPosition * 20));
		attributes.VerticalPosition((int)Math.Round(asctextbox.VerticalPosition * 20));
		attributes.Width((int)Math.Round(asctextbox.Width * 20));
		attributes.Height((int)Math.Round(asctextbox.Height * 20));
		attributes.HorizontalOrigin(asctextbox.HorizontalOrigin);
		attributes.VerticalOrigin(asctextbox.VerticalOrigin);

		TextWrappingStyle wrappingStyle = (TextWrappingStyle)asctextbox.ParentTextBox.GetShapeAttribute(4097);
		attributes.TextWrappingStyle(wrappingStyle == TextWrappingStyle.Inline ? TextWrappingStyle.InFrontOfText : wrappingStyle);
		attributes.TextWrappingType(asctextbox.TextWrappingType);
		attributes.IsBelowText(asctextbox.IsBelowText);
		attributes.IsFitShapeToText(asctextbox.IsFitShapeToText);
		attributes.TextBoxShapeID(asctextbox.TextBoxShapeID);
	}

	private static void ReadAnchorAlignment(EscherContainer dps, TextBoxFormat asctextbox)
	{
		if (dps.GetAnchorRecord().HorizontalAlign() != uint.MaxValue)
			asctextbox.HorizontalAlignment = (ShapeHorizontalAlignment)dps.GetAnchorRecord().HorizontalAlign();
		if (dps.GetAnchorRecord().VerticalAlign() != uint.MaxValue)
			asctextbox.VerticalAlignment = (ShapeVerticalAlignment)dps.GetAnchorRecord().VerticalAlign();
		if (dps.GetAnchorRecord().HorizontalRelation() != uint.MaxValue)
			asctextbox.HorizontalOrigin = (HorizontalOrigin)dps.GetAnchorRecord().HorizontalRelation();
		if (dps.GetAnchorRecord().VerticalRelation() != uint.MaxValue)
			asctextbox.VerticalOrigin = (VerticalOrigin)dps.GetAnchorRecord().VerticalRelation();
	}

	private static void ReadInternalMargins(EscherContainer dps, TextBoxFormat asctextbox)
	{
		uint len = dps.GetPropertyValue(129);
		if (len != uint.MaxValue) asctextbox.InternalMargin.Left = len / 12700f;
		len = dps.GetPropertyValue(131);
		if (len != uint.MaxValue) asctextbox.InternalMargin.Right = len / 12700f;
		len = dps.GetPropertyValue(130);
		if (len != uint.MaxValue) asctextbox.InternalMargin.Top = len / 12700f;
		len = dps.GetPropertyValue(132);
		if (len != uint.MaxValue) asctextbox.InternalMargin.Bottom = len / 12700f;
	}
}

internal class BufferedShapes : System.Collections.IEnumerable
{
	private readonly Hashtable _table = new Hashtable();


	internal BufferedShapes()
	{
	}


	public int Count
	{
		get
		{
			return _table.Count;
		}
	}


	public BufferedShape this[string name]       
	{
		get
		{
			return (BufferedShape)_table[name];
		}
	}


	public BufferedShape this[int index]
	{
		get
		{
			return (BufferedShape)_table.GetByIndex(index);
		}
	}


	public System.Collections.IEnumerator GetEnumerator()
	{
		return _table.GetValueList().GetEnumerator();
	}


	public void Add(BufferedShape bShape)
	{
		_table.Add(bShape.Name, bShape);
	}


	internal void EditAdd(BufferedShape bShape)
	{
		_table[bShape.Name] = bShape;
	}


	public bool Contains(string name)
	{
		return _table.Contains(name);
	}


	public int IndexOf(string name)
	{
		return _table.IndexOfKey(name);
	}


	public void Remove(string name)
	{
		_table.Remove(name);
	}


	public void RemoveAt(int index)
	{
		_table.RemoveAt(index);
	}


	public void Clear()
	{
		_table.Clear();
	}


	/// <summary>
	/// Copies the collection, cloning each shape.
	/// </summary>
	internal BufferedShapes Clone()
	{
		BufferedShapes newCol = new BufferedShapes();
		foreach (BufferedShape bShape in this)
		{
			newCol.Add(bShape.Clone());
		}

		return newCol;
	}
}

internal class RecordTypeCodes
{
	internal const int PrimaryCode = 10010;
	internal const int SecondaryCode = 12;
	internal const int TertiaryCode = 14;
}
#endif
