using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using LanvoDex.Actions;

#if LANVODEX_024_UNNAMED_INTERFACES // PairLoader: the key/value and size-defaults markup loader (LoadPairs, Parse into SizeDefaults over ConfigNode), named by no compiled file; the ConfigNode it builds is a private nested class elsewhere
internal static class PairLoader
{
    public static void LoadPairs(ref Hashtable values, string text)
    {
        string key = "";
        string value = "";
        string[] entries = text.Split(new string[4]
        {
            PdfNamedAction.b("", 8),
            PdfNamedAction.b("", 8),
            PdfNamedAction.b("", 8),
            PdfNamedAction.b("", 8)
        }, StringSplitOptions.RemoveEmptyEntries);
        for (int index = 0; index < entries.Length; index++)
        {
            string entry = entries[index];
            string[] pair = entry.Split(new string[1] { PdfNamedAction.b("", 8) }, StringSplitOptions.RemoveEmptyEntries);
            if (pair.Length < 2)
            {
                continue;
            }
            key = pair[0].Trim();
            value = pair[1].Trim();
            if (values.ContainsKey(key))
            {
                values.Remove(key);
            }
            values.Add(key, value);
        }
    }

    public static SizeDefaults Parse(string markup)
    {
        SizeDefaults result = new SizeDefaults();
        markup = markup.Replace(PdfNamedAction.b("", 3), PdfNamedAction.b("", 3));
        try
        {
            ConfigNode root = new ConfigNode(PdfNamedAction.b("", 3), new Hashtable(), null);
            result.layout = root;
            markup = markup.Substring(markup.IndexOf(PdfNamedAction.b("", 3)), markup.Length - markup.IndexOf(PdfNamedAction.b("", 3)));
            XmlTextReader reader = new XmlTextReader(new StringReader(markup));
            reader.XmlResolver = null;
            Stack stack = new Stack();
            stack.Push(root);
            while (reader.Read())
            {
                Hashtable attributes = new Hashtable();
                if (reader.HasAttributes)
                {
                    string style = "";
                    for (int index = 0; index < reader.AttributeCount; index++)
                    {
                        reader.MoveToAttribute(index);
                        if (reader.Name == PdfNamedAction.b("", 3))
                        {
                            attributes.Add(PdfNamedAction.b("", 3), reader.Value);
                        }
                        else if (reader.Name == PdfNamedAction.b("", 3))
                        {
                            style = reader.GetAttribute(PdfNamedAction.b("", 3));
                        }
                        else
                        {
                            attributes.Add(reader.Name, reader.Value);
                        }
                    }
                    if (!string.IsNullOrEmpty(style))
                    {
                        LoadPairs(ref attributes, style);
                    }
                    reader.MoveToElement();
                }
                if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.CDATA)
                {
                    ConfigNode textNode = new ConfigNode(PdfNamedAction.b("", 3), attributes, (ConfigNode)stack.Peek(), ((ConfigNode)stack.Peek()).iqx.Count);
                    textNode.iqz = reader.Value;
                    if (reader.Name != null && !reader.Name.Equals(PdfNamedAction.b("", 3)) && (ConfigNode)stack.Peek() != null)
                    {
                        ((ConfigNode)stack.Peek()).iqx.Add(((ConfigNode)stack.Peek()).iqx.Count, textNode);
                    }
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    ConfigNode child;
                    if (reader.Name == PdfNamedAction.b("", 3))
                    {
                        child = new SvgClipPathElement(reader.LocalName, attributes, (ConfigNode)stack.Peek());
                    }
                    else
                    {
                        child = new ConfigNode(reader.LocalName, attributes, (ConfigNode)stack.Peek(), ((ConfigNode)stack.Peek()).iqx.Count);
                    }
                    ((ConfigNode)stack.Peek()).iqx.Add(((ConfigNode)stack.Peek()).iqx.Count, child);
                    if (!reader.IsEmptyElement)
                    {
                        stack.Push(child);
                    }
                }
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == ((ConfigNode)stack.Peek()).iqy)
                {
                    stack.Pop();
                }
            }
        }
        catch (Exception)
        {
        }
        return result;
    }
}
#endif

internal class ContentBuilder
{
	private ContentWriter3 writer;

	public ContentBuilder(ContentWriter3 writer)
	{
		this.writer = writer;
	}

	public ContentBuilder Append(string text)
	{
		writer.aoje(text);
		return this;
	}

	public ContentBuilder AppendFormat(string format, params object[] args)
	{
		writer.aojf(format, args);
		return this;
	}

	public ContentBuilder AppendLine()
	{
		writer.aojf(true);
		Append(PdfNamedAction.b("", 16));
		return this;
	}

	public ContentWriter3 Finish()
	{
		Append(PdfNamedAction.b("", 13));
		return writer;
	}

	public ContentBuilder AppendElement(ArgbColor color)
	{
		writer.aoje(PdfNamedAction.b("", 7)).
			aojf(color).
			aoje(PdfNamedAction.b("", 7));
		return this;
	}

	public ContentBuilder AppendBlock(ArgbColor color)
	{
		writer.aoje(PdfNamedAction.b("", 14)).
			aojf(color).
			aoje(PdfNamedAction.b("", 14));
		return this;
	}

	public ContentBuilder AppendAttribute(string text)
	{
		writer.aoje(PdfNamedAction.b("", 17)).
			aoje(PdfNamedAction.b("", 17)).
			aoje(PdfNamedAction.b("", 17));
		return this;
	}

	public ContentBuilder AppendNumber(float number)
	{
		writer.aoje(PdfNamedAction.b("", 11)).
			aojf(number).
			aoje(PdfNamedAction.b("", 11));
		return this;
	}

	public ContentBuilder AppendValue(string text)
	{
		writer.aoje(PdfNamedAction.b("", 13)).
			aoje(text).
			aoje(PdfNamedAction.b("", 13));
		return this;
	}

	public ContentBuilder AppendRaw(string text)
	{
		writer.aoje(PdfNamedAction.b("", 18)).
			aoje(text).
			aoje(PdfNamedAction.b("", 18));
		return this;
	}

	public ContentBuilder AppendQuoted(string text)
	{
		writer.aoje(PdfNamedAction.b("", 5)).
			aoje(text).
			aoje(PdfNamedAction.b("", 5));
		return this;
	}
}

internal class HexRange
{
	private int start;

	private int end;

	public virtual bool Contains(string text)
	{
		if (text.Length == 1)
		{
			return Contains(text[0]);
		}
		return false;
	}

	public virtual bool Contains(int code)
	{
		if (code >= start)
		{
			return code <= end;
		}
		return false;
	}

	public HexRange(string range)
	{
		if (!range.StartsWith(PdfNamedAction.b("", 7)) || range.Length <= 2)
		{
			start = -1;
			end = -1;
			return;
		}
		range = range.Substring(2);
		int dash = range.IndexOf('-');
		string low;
		string high;
		if (dash == -1)
		{
			low = range;
			high = range;
			if (range.IndexOf('?') != -1)
			{
				low = low.Replace('?', '0');
				high = high.Replace('?', 'F');
			}
		}
		else
		{
			low = range.Substring(0, dash);
			high = range.Substring(dash + 1);
		}
		try
		{
			start = Convert.ToInt32(low, 16);
			end = Convert.ToInt32(high, 16);
		}
		catch (Exception)
		{
			start = -1;
			end = -1;
		}
	}
}

#if LANVODEX_024_UNNAMED_INTERFACES // RuleSet: a kerning-like rule list over RangeFilter, named by no compiled file (024 CssFactory, not built, names a CSS RuleSet of another sense)
internal class RuleSet
{
	internal RangeFilter[] rules;

	internal RuleSet(RangeFilter[] rules)
	{
		this.rules = rules;
	}

	internal virtual float GetValue(int firstCode, int secondCode, string firstText, string secondText)
	{
		for (int index = 0; index < rules.Length; index++)
		{
			if (rules[index].Matches(firstCode, firstText) && rules[index].__n5feceb66ffc86f38d952786c(secondCode, secondText))
			{
				return rules[index].__n5feceb66ffc86f38d952786c();
			}
		}
		return 0f;
	}
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class ScaledBitmapSource : ColorSpace2
{
	private double primaryScale;

	private double secondaryScale;

	private ColorSpace2 parent;

	private System.Drawing.Rectangle bounds;

	private float[] scaleFactors;

	public ScaledBitmapSource(object source, System.Drawing.Rectangle area, ColorModel2 colorModel, double secondary, double primary, double[] factors)
	{
		SetSecondaryScale(secondary);
		SetPrimaryScale(primary);
		SetBounds(area);
		SetScaleFactors(factors);
	}

	public object CreateTag()
	{
		return new object();
	}

	public void SetTag(object tag)
	{
	}

	public System.Drawing.Rectangle GetBounds()
	{
		return bounds;
	}

	public System.Drawing.Rectangle GetBoundsCopy()
	{
		return GetBounds();
	}

	public void SetBounds(System.Drawing.Rectangle area)
	{
		bounds = area;
	}

	public ColorSpace2 GetParent()
	{
		return parent;
	}

	public void SetParent(ColorSpace2 value)
	{
		parent = value;
	}

	public double GetPrimaryScale()
	{
		return primaryScale;
	}

	public void SetPrimaryScale(double value)
	{
		primaryScale = value;
	}

	public System.Drawing.Image RenderScaled()
	{
		System.Drawing.RectangleF rect = GetBounds();
		System.Drawing.RectangleF.Intersect(rect, GetBounds());
		System.Drawing.RectangleF rectangleF = rect;
		if (rectangleF.Width == 0f || rectangleF.Height == 0f)
		{
			return null;
		}
		System.Drawing.Image image = new System.Drawing.Bitmap(bounds.Width, bounds.Height);
		double m11 = 1d;
		double m12 = 1d;
		double m21 = 1d;
		double m22 = 1d;
		double num = Math.Sqrt(m11 * m11 + m22 * m22);
		double num2 = Math.Sqrt(m12 * m12 + m21 * m21);
		if (num == 0d || num2 == 0d)
		{
			return null;
		}
		if (scaleFactors != null)
		{
			if (scaleFactors[0] > 0f && num > 1f / scaleFactors[0])
			{
				num = 1f / scaleFactors[0];
			}
			if (scaleFactors[1] > 0f && num2 > 1f / scaleFactors[1])
			{
				num2 = 1f / scaleFactors[1];
			}
		}
		System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
		matrix.Scale((float)num, (float)num2);
		System.Drawing.PointF[] points = new System.Drawing.PointF[2]
		{
			new System.Drawing.PointF(rectangleF.X, rectangleF.Y),
			new System.Drawing.PointF(rectangleF.X + rectangleF.Width, rectangleF.Y + rectangleF.Height)
		};
		matrix.TransformPoints(points);
		rectangleF.X = points[0].X;
		rectangleF.Y = points[0].Y;
		rectangleF.Width = rectangleF.X + points[1].X;
		rectangleF.Height = rectangleF.Y + points[1].Y;
		rect.X = (float)((double)rect.X - 2.0 / num);
		rect.Y = (float)((double)rect.Y - 2.0 / num2);
		rect.Width = (float)((double)rect.Width + 4.0 / num);
		rect.Height = (float)((double)rect.Height + 4.0 / num2);
		return image;
	}

	public double GetSecondaryScale()
	{
		return secondaryScale;
	}

	public void SetSecondaryScale(double value)
	{
		secondaryScale = value;
	}

	public double[] GetScaleFactors()
	{
		if (scaleFactors == null)
		{
			return null;
		}
		return new double[2]
		{
			scaleFactors[0],
			scaleFactors[1]
		};
	}

	public void SetScaleFactors(double[] factors)
	{
		if (factors == null)
		{
			scaleFactors = null;
			return;
		}
		if (scaleFactors == null)
		{
			scaleFactors = new float[2];
		}
		scaleFactors[0] = (float)factors[0];
		scaleFactors[1] = (float)factors[1];
	}
}
#endif

// 015 FenteRa.cs holds the same ColorChannel (same fields, constructor, channels); that copy is built.
#if LANVODEX_024_COLORCHANNEL_COPY
internal sealed class ColorChannel
{
	public const int AlphaIndex = 3;

	public const int BlueIndex = 2;

	public const int GreenIndex = 1;

	public const int RedIndex = 0;

	public const string RedLabel = "Red";

	public const string GreenLabel = "Green";

	public const string BlueLabel = "Blue";

	public const string AlphaLabel = "Alpha";

	private string name;

	private int index;

	public static readonly ColorChannel BlueChannel;

	public static readonly ColorChannel GreenChannel;

	public static readonly ColorChannel RedChannel;

	public static readonly ColorChannel AlphaChannel;

	public ColorChannel(int index, string name)
	{
		this.name = name;
		this.index = index;
	}

	public override string ToString()
	{
		return name;
	}

	public int GetIndex()
	{
		return index;
	}

	static ColorChannel()
	{
		BlueChannel = new ColorChannel(2, PdfNamedAction.b("", 16));
		GreenChannel = new ColorChannel(1, PdfNamedAction.b("", 16));
		RedChannel = new ColorChannel(0, PdfNamedAction.b("", 16));
		AlphaChannel = new ColorChannel(3, PdfNamedAction.b("", 16));
	}
}
#endif

#if LANVODEX_024_FONT_KIND_COPY // ObjectDescriptor: a font-format kind (key, label, category) on 024's key base KeyedItem (= 015 NamedItem, RenamedTypes.Front.cs; the built kinds are 015 NamedActionKeys/TrueTypeActions/NamedEntry); named by nothing built
internal class ObjectDescriptor : KeyedItem
{
	[SpecialName]
	public override string Key()
	{
		return PdfNamedAction.b("", 12);
	}

	[SpecialName]
	public string Label()
	{
		return PdfNamedAction.b("", 8);
	}

	[SpecialName]
	public string Category()
	{
		return PdfNamedAction.b("", 19);
	}

	[SpecialName]
	public string Kind()
	{
		return PdfNamedAction.b("", 1);
	}

	[SpecialName]
	public string Summary()
	{
		return PdfNamedAction.b("", 17);
	}
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // SizedDataSource: the font-program length view (IEncoding, as 024 PageStreamAdapter), named by no compiled file; its DataProvider accessor __n349c41201b62db851192665c is held nowhere
internal class SizedDataSource : IEncoding
{
	protected DataProvider provider;

	internal SizedDataSource(DataProvider provider)
	{
		this.provider = provider;
	}

	[SpecialName]
	public virtual long Length()
	{
		return provider.__n349c41201b62db851192665c().ahap().ufe.Length;
	}
}
#endif
