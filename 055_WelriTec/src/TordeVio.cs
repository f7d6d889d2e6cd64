using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Cryptography.Xml;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutItem : IDisposable
{
	internal bool HasTrailingBreak()
	{
		LayoutItem item = Children[Children.Count - 1];
		ContentHost element = item.Element;
		while (item != null && item.Children.Count > 0)
		{
			item = item.Children[item.Children.Count - 1];
			element = item.Element;
		}
		Break lastBreak = element as Break;
		if (lastBreak == null)
		{
			return false;
		}
		return lastBreak.BreakType == BreakType.PageBreak || lastBreak.BreakType == BreakType.ColumnBreak;
	}

	internal void ResetLayout()
	{
		if (cjm != null && cjm.Count > 0)
		{
			cjm.Clear();
		}
		WelriTec.DocumentObject document = cjl as WelriTec.DocumentObject;
		if (document != null)
		{
			document.ResetLayoutInfo();
		}
	}

	internal float MeasureRowHeight()
	{
		float height = 0f;
		if (!(Element is TableRow))
		{
			return height;
		}
		int count = Children.Count;
		for (int i = 0; i < count; i++)
		{
			LayoutItem cell = Children[i];
			if (!(cell.Element is TableCell) || cell.Children.Count <= 0)
			{
				continue;
			}
			if (cell.Children[0].Element is TableCell)
			{
				height = Math.Max(height, cell.Children[0].Bounds.Height);
			}
		}
		return height;
	}

	internal float MaxChildExtent()
	{
		float extent = 0f;
		foreach (LayoutItem child in Children)
		{
			extent = Math.Max(extent, child.MinWidth);
		}
		return extent;
	}

	internal float MaxChildWidth()
	{
		float width = 0f;
		foreach (LayoutItem child in Children)
		{
			width = Math.Max(width, child.Bounds.Width);
		}
		return width;
	}

	internal bool IsWithinBounds()
	{
		foreach (LayoutItem child in Children)
		{
			if (child.Bounds.Top <= cjj.Top)
			{
				return false;
			}
		}
		return true;
	}

	private void MeasureLineHeights(DrawingContext2 context, out double maxHeight, out double maxAscent, out double maxLineHeight)
	{
		maxHeight = 0d;
		maxAscent = 0d;
		maxLineHeight = 0d;
		for (int i = 0; i < Children.Count; i++)
		{
			LayoutItem child = Children[i];
			if (child.Bounds.Height <= 0f)
			{
				continue;
			}
			ContentHost element = child.Element;
			if (element.GetLayoutInfo().IsSkipped())
			{
				continue;
			}
			maxHeight = Math.Max(maxHeight, (double)child.Bounds.Height);
			if (element is ContentFrame || element is FieldBox)
			{
				ContentFrame frame = element as ContentFrame;
				if (frame == null)
				{
					FieldBox fieldBox = element as FieldBox;
					if (fieldBox != null)
					{
						frame = fieldBox.GetResultFrame();
					}
				}
				if (frame == null)
				{
					continue;
				}
				TextMetrics metrics = frame.Measure(context, true);
				double ascent = metrics.GetAscent();
				CheckBoxFormField checkBox = element as CheckBoxFormField;
				if (checkBox != null && checkBox.SizeType == CheckBoxSizeType.Auto)
				{
					SizeF size;
					if (context.UseCharacterFormatFonts())
					{
						size = context.MeasureString("", context.GetFont(checkBox.CharacterFormat), null);
					}
					else
					{
						size = context.MeasureString("", checkBox.CharacterFormat.Font, null);
					}
					ascent = size.Height;
				}
				maxAscent = Math.Max(maxAscent, ascent);
				if (ckc.GetAscent() < ascent)
				{
					ckc = metrics;
					ckb = i;
				}
			}
			else if (element is Symbol)
			{
				TextMetrics symbolMetrics = context.MeasureSymbol(element as Symbol);
				double symbolAscent = symbolMetrics.GetAscent();
				if (ckc.GetAscent() < symbolAscent)
				{
					ckc = symbolMetrics;
					ckb = i;
				}
			}
			else if (!(element is BookmarkEnd) && !(element is BookmarkStart) && !(element is FieldMark))
			{
				maxAscent = maxHeight;
				if (element.GetLayoutInfo().AffectsLineHeight())
				{
					maxLineHeight = Math.Max(maxLineHeight, (double)child.Bounds.Height);
				}
			}
		}
	}
}

#if WELRITEC_TORDEVIO_ELEMENTLIST_COPY
internal partial class ElementList : IDisposable
{
	private List<LayoutElement> elements;

	public List<LayoutElement> Elements
	{
		get
		{
			return elements;
		}
	}

	public ElementList()
	{
		elements = new List<LayoutElement>();
	}

	public void Dispose()
	{
		if (elements == null)
		{
			return;
		}
		int count = elements.Count;
		for (int i = 0; i < count; i++)
		{
			LayoutElement element = elements[i];
			if (element != null)
			{
				element.Dispose();
			}
			elements[i] = null;
		}
		elements.Clear();
		elements = null;
	}
}
#endif

#if WELRITEC_UNNAMED_CLASSES // SignatureTransform: named by no file
internal class SignatureTransform
{
	private const string C14nAlgorithm = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";

	private const string RelationshipTransformAlgorithm = "http://schemas.openxmlformats.org/package/2006/RelationshipTransform";

	private readonly WelriTec.Fields.Shape.TransformType transformType;

	private readonly RelationshipSet relationshipIds;

	internal SignatureTransform(RelationshipPart reader)
	{
		relationshipIds = RelationshipSet.Create();
		string algorithm = reader.GetAttribute("Algorithm", null);
		if (algorithm == C14nAlgorithm)
		{
			transformType = WelriTec.Fields.Shape.TransformType.TransformC14n;
			return;
		}
		if (algorithm == RelationshipTransformAlgorithm)
		{
			transformType = WelriTec.Fields.Shape.TransformType.TransformRelationship;
			while (reader.ReadToFollowing("Algorithm"))
			{
				if (reader.GetLocalName() == "Algorithm")
				{
					relationshipIds.Add(reader.GetAttribute("Algorithm", null));
				}
			}
			return;
		}
		transformType = WelriTec.Fields.Shape.TransformType.TransformUnknown;
	}

	internal MemoryStream ApplySignatureTransform(Stream stream)
	{
		MemoryStream memoryStream = null;
		stream.Position = 0L;
		switch (transformType)
		{
			case WelriTec.Fields.Shape.TransformType.TransformC14n:
			{
				XmlDsigC14NTransform xmlDsigC14NTransform = new XmlDsigC14NTransform();
				xmlDsigC14NTransform.LoadInput(stream);
				memoryStream = (MemoryStream)xmlDsigC14NTransform.GetOutput(typeof(MemoryStream));
				break;
			}
			case WelriTec.Fields.Shape.TransformType.TransformRelationship:
			{
				XmlDocument source = LoadDocument(stream);
				stream.Position = 0L;
				XmlDocument xmlDocument = LoadDocument(stream);
				XmlNode xmlNode2 = xmlDocument.GetElementsByTagName("Relationships")[0];
				xmlNode2.RemoveAll();
				foreach (string element in relationshipIds)
				{
					XmlNode xmlNode = source.SelectSingleNode(string.Format("//{0}[@{1}='{2}']", "Relationship", "Id", element));
					XmlAttribute xmlAttribute = xmlNode.OwnerDocument.CreateAttribute("xml");
					xmlAttribute.Value = "http://www.w3.org/2000/xmlns/";
					xmlNode.Attributes.Append(xmlAttribute);
					XmlNode newChild = xmlDocument.ImportNode(xmlNode, deep: true);
					xmlNode2.AppendChild(newChild);
				}
				memoryStream = new MemoryStream();
				xmlDocument.Save(memoryStream);
				break;
			}
		}
		return memoryStream;
	}

	private XmlDocument LoadDocument(Stream stream)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.PreserveWhitespace = true;
		xmlDocument.Load(stream);
		return xmlDocument;
	}
}
#endif

internal class LayoutValues
{
	internal const int Value1970 = 1970;

	internal const int Value1980 = 1980;

	internal const int Value1990 = 1990;

	internal const int Value2000 = 2000;

	internal const int Value2010 = 2010;

	internal const int Value2020 = 2020;

	internal const int Value2030 = 2030;

	internal const int Value2040 = 2040;

	internal const int Value2050 = 2050;

	internal const int Value2060 = 2060;

	internal const int Value2070 = 2070;

	internal const int Value2080 = 2080;

	internal const int Value2090 = 2090;

	internal const int Value2100 = 2100;

	internal const int Value2110 = 2110;

	internal const int Value2120 = 2120;

	internal const int Value2130 = 2130;

	internal const int Value2140 = 2140;

	internal const int Value2150 = 2150;

	internal const int Value2160 = 2160;

	internal const int Value2170 = 2170;

	internal const int Value2180 = 2180;

	internal const int Value2190 = 2190;

	internal const int Value2200 = 2200;

	internal const int Value2210 = 2210;

	internal const int Value2220 = 2220;

	internal const int Value2230 = 2230;

	internal const int Value2240 = 2240;

	internal const int Value2250 = 2250;

	internal const int Value2260 = 2260;

	internal const int Value2270 = 2270;

	internal const int Value2280 = 2280;

	internal const int Value2290 = 2290;

	internal const int Value2300 = 2300;

	internal const int Value2310 = 2310;

	internal const int Value2312 = 2312;

	internal const int Value2320 = 2320;

	internal const int Value2330 = 2330;

	internal const int Value2340 = 2340;

	internal const int Value2350 = 2350;

	internal const int Value2360 = 2360;

	internal const int Value2370 = 2370;

	internal const int Value2380 = 2380;

	internal const int Value2390 = 2390;

	internal const int Value2400 = 2400;

	internal const int Value2410 = 2410;

	internal const int Value2420 = 2420;

	internal const int Value2430 = 2430;

	internal const int Value2440 = 2440;

	internal const int Value2450 = 2450;

	internal const int Value2500 = 2500;

	internal const int Value2510 = 2510;

	internal const int Value2520 = 2520;

	internal const int Value2530 = 2530;

	internal const int Value2600 = 2600;

	internal const int Value2610 = 2610;

	internal const int Value2620 = 2620;

	internal const int Value2630 = 2630;

	internal const int Value2640 = 2640;

	internal const int Value100 = 100;

	public LayoutValues()
	{
	}
}

internal class ItemCollection2 : IEnumerable
{
	private readonly ArrayList items = new ArrayList();

	internal int Count
	{
		get
		{
			return items.Count;
		}
	}

	internal ShapeObject2 this[int index]
	{
		get
		{
			return (ShapeObject2)items[index];
		}
	}

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}

	internal void Add(ShapeObject2 item)
	{
		items.Add(item);
	}
}
