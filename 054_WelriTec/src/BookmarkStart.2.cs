/*
 * Converts a few drawing values to and from XML, merges and clips sets of polygons, finds part
 * streams inside nested compound-file storages, wraps an embedded stream as a package part, and
 * checks a format key read from a stream against a fixed table. The types share no state with each
 * other. GraphicsXmlSerializer keeps the XmlReader or XmlWriter passed to its public method in a
 * field, and its private helpers work on that field. So WriteValue or ReadValue must run before
 * any helper. PolygonCollection relies on PolygonClipper for union and difference and on CurveMath
 * for bounds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using BookmarkStart = WelriTec.BookmarkStart;
using BorderStyle = WelriTec.Documents.BorderStyle;

internal class GraphicsXmlSerializer
{
	private System.Xml.XmlReader reader;

	private System.Xml.XmlWriter writer;

	/// <summary>
	/// Tests Matrix first, then Color, then Font. Any other type returns false without writing
	/// anything, so the caller can handle that value itself.
	/// </summary>
	public bool WriteValue(System.Xml.XmlWriter A_0, string A_1, object A_2)
	{
		writer = A_0;
		if (A_2 is Matrix)
		{
			SerializeMatrix(A_1, A_2 as Matrix);
		}
		else if (!(A_2 is Color))
		{
			if (!(A_2 is Font))
			{
				return false;
			}
			SerializeFont(A_1, (Font)A_2);
		}
		else
		{
			SerializeColor(A_1, (Color)A_2);
		}
		return true;
	}

	/// <summary>
	/// Matches the exact type with Equals, so a subclass is not recognised. An unsupported type
	/// returns null and leaves the reader where it was.
	/// </summary>
	public object ReadValue(System.Xml.XmlReader A_0, Type A_1)
	{
		reader = A_0;
		if (A_1.Equals(typeof(Matrix)))
		{
			return DeserializeMatrix();
		}
		if (A_1.Equals(typeof(Color)))
		{
			return DeserializeColor();
		}
		if (A_1.Equals(typeof(Font)))
		{
			return DeserializeFont();
		}
		return null;
	}

	private void SerializeMatrix(string A_0, Matrix A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 12));
		}
		if (A_0.Length == 0)
		{
			throw new ArgumentException(BookmarkStart.b("", 12));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 12));
		}
		writer.WriteStartElement(A_0);
		// Elements holds the six affine values: the four linear ones and then the two offsets.
		// DeserializeMatrix passes them back to the Matrix constructor in the same order, so a
		// matrix survives a round trip.
		float[] elements = A_1.Elements;
		writer.WriteAttributeString(BookmarkStart.b("", 12), System.Xml.XmlConvert.ToString(elements[0]));
		writer.WriteAttributeString(BookmarkStart.b("", 12), System.Xml.XmlConvert.ToString(elements[1]));
		writer.WriteAttributeString(BookmarkStart.b("", 12), System.Xml.XmlConvert.ToString(elements[2]));
		writer.WriteAttributeString(BookmarkStart.b("", 12), System.Xml.XmlConvert.ToString(elements[3]));
		writer.WriteAttributeString(BookmarkStart.b("", 12), System.Xml.XmlConvert.ToString(elements[4]));
		writer.WriteAttributeString(BookmarkStart.b("", 12), System.Xml.XmlConvert.ToString(elements[5]));
		writer.WriteEndElement();
	}

	private void SerializeColor(string A_0, Color A_1)
	{
		writer.WriteStartElement(A_0);
		writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
		// ToArgb packs alpha, red, green and blue into one int, for example opaque red is -65536.
		// Only these channels are stored, so a named colour reads back as an unnamed Color with
		// the same value.
		writer.WriteAttributeString(BookmarkStart.b("", 13), System.Xml.XmlConvert.ToString(A_1.ToArgb()));
		writer.WriteEndElement();
	}

	private void SerializeFont(string A_0, Font A_1)
	{
		writer.WriteStartElement(A_0);
		writer.WriteAttributeString(BookmarkStart.b("", 2), BookmarkStart.b("", 2));
		writer.WriteAttributeString(BookmarkStart.b("", 2), A_1.Name);
		System.Xml.XmlWriter xmlWriter = writer;
		string localName = BookmarkStart.b("", 2);
		// SizeInPoints converts the size from whatever unit the font uses, so a pixel-sized font
		// is written as its size in points.
		float sizeInPoints = A_1.SizeInPoints;
		xmlWriter.WriteAttributeString(localName, sizeInPoints.ToString());
		writer.WriteEndElement();
	}

	/// <summary>
	/// Reads the name and size attributes while the reader is still on the element, then advances
	/// it. The font is built through FontFactory at the parsed size.
	/// </summary>
	private Font DeserializeFont()
	{
		string attribute = reader.GetAttribute(BookmarkStart.b("", 12));
		string attribute2 = reader.GetAttribute(BookmarkStart.b("", 12));
		reader.GetAttribute(BookmarkStart.b("", 12));
		// Read moves past the current element so the next ReadValue call starts at the following
		// node. This assumes the reader was positioned on this element when the call began.
		reader.Read();
		return FontFactory.CreateFont(attribute, float.Parse(attribute2));
	}

	private Color DeserializeColor()
	{
		string attribute = reader.GetAttribute(BookmarkStart.b("", 18));
		reader.Read();
		// FromArgb rebuilds all four channels from the one packed int that SerializeColor wrote.
		return Color.FromArgb(int.Parse(attribute));
	}

	private Matrix DeserializeMatrix()
	{
		string attribute = reader.GetAttribute(BookmarkStart.b("", 13));
		float fAttribute = System.Xml.XmlConvert.ToSingle(attribute);
		attribute = reader.GetAttribute(BookmarkStart.b("", 13));
		float fAttribute2 = System.Xml.XmlConvert.ToSingle(attribute);
		attribute = reader.GetAttribute(BookmarkStart.b("", 13));
		float fAttribute3 = System.Xml.XmlConvert.ToSingle(attribute);
		attribute = reader.GetAttribute(BookmarkStart.b("", 13));
		float fAttribute4 = System.Xml.XmlConvert.ToSingle(attribute);
		attribute = reader.GetAttribute(BookmarkStart.b("", 13));
		float value = System.Xml.XmlConvert.ToSingle(attribute);
		attribute = reader.GetAttribute(BookmarkStart.b("", 13));
		float a_ = System.Xml.XmlConvert.ToSingle(attribute);
		// Arguments are in the order m11, m12, m21, m22, dx, dy, matching the order in which
		// SerializeMatrix writes them.
		Matrix result = new Matrix(fAttribute, fAttribute2, fAttribute3, fAttribute4, value, a_);
		reader.Read();
		return result;
	}
}

/// <summary>
/// Holds polygons in an untyped ArrayList and casts each item back to Polygon when read.
/// </summary>
internal class PolygonCollection
{
	private readonly ArrayList native_list;

	internal PolygonCollection(Polygon A_0)
		: this()
	{
		native_list.Add(A_0);
	}

	internal PolygonCollection(Polygon A_0, Polygon A_1)
		: this()
	{
		native_list.Add(A_0);
		native_list.Add(A_1);
	}

	internal PolygonCollection(PolygonCollection A_0)
		: this()
	{
		// AddRange copies the references, so both collections share the same Polygon objects.
		native_list.AddRange(A_0.native_list);
	}

	internal PolygonCollection()
	{
		native_list = new ArrayList();
	}

	/// <summary>
	/// Loops over a clone because native_list changes inside the loop. If a member's union with the
	/// incoming polygon is exactly one polygon, both are removed and the result becomes the new
	/// incoming polygon. Example: list [A, B] and C overlaps both, so A with C gives AC and the
	/// list is [B, AC]; B with AC gives ABC and the list is [ABC]. The first Remove of A_0 finds
	/// nothing, which ArrayList ignores.
	/// </summary>
	internal void UpdateItem(Polygon A_0)
	{
		ArrayList arrayList = (ArrayList)native_list.Clone();
		bool flag = false;
		for (int i = 0; i < arrayList.Count; i++)
		{
			Polygon polygon = (Polygon)arrayList[i];
			PolygonCollection union = PolygonClipper.Union(polygon, A_0);
			if (union.Count != 1)
			{
				continue;
			}
			flag = true;
			native_list.Remove(polygon);
			native_list.Remove(A_0);
			A_0 = union[0];
			native_list.Add(A_0);
		}
		// No member merged, so the polygon is added unchanged.
		if (!flag)
		{
			native_list.Add(A_0);
		}
	}

	internal void Merge(PolygonCollection A_0)
	{
		// Folds each polygon of the other collection in through UpdateItem and leaves that
		// collection itself unchanged.
		foreach (Polygon item in A_0.native_list)
		{
			UpdateItem(item);
		}
	}

	internal void Add(Polygon A_0)
	{
		native_list.Add(A_0);
	}

	internal void SetFlagOnAll(bool A_0)
	{
		for (int i = 0; i < Count; i++)
		{
			((Polygon)native_list[i]).SetFlag(A_0);
		}
	}

	/// <summary>
	/// Hands the same transform to every polygon's Accept.
	/// </summary>
	internal void Accept(TransformMatrix A_0)
	{
		foreach (Polygon item in native_list)
		{
			item.Accept(A_0);
		}
	}

	internal Polygon[] ToArray()
	{
		return (Polygon[])native_list.ToArray(typeof(Polygon));
	}

	/// <summary>
	/// Collects the points of every polygon and bounds them all at once. With no polygons or no
	/// points the result is RectangleF.Empty.
	/// </summary>
	internal RectangleF GetBounds()
	{
		ArrayList arrayList = new ArrayList();
		int num2 = 0;
		while (num2 < Count)
		{
			arrayList.AddRange(this[num2].GetPoints());
			num2++;
		}
		if (arrayList.Count == 0)
		{
			return RectangleF.Empty;
		}
		return CurveMath.GetBounds((PointF[])arrayList.ToArray(typeof(PointF)));
	}

	/// <summary>
	/// Replaces each member with PolygonClipper.Difference, taking the given polygon first and the
	/// member second. Results with no points are dropped, so Count can shrink. The new list is
	/// built apart and swapped in at the end, so indexing stays valid inside the loop.
	/// </summary>
	internal void UpdateAll(Polygon A_0)
	{
		ArrayList arrayList = new ArrayList(native_list.Count);
		for (int i = 0; i < Count; i++)
		{
			Polygon polygon = PolygonClipper.Difference(A_0, this[i]);
			if (polygon.GetPointCount() != 0)
			{
				arrayList.Add(polygon);
			}
		}
		native_list.Clear();
		native_list.AddRange(arrayList);
	}

	internal int Count
	{
		get
		{
			return native_list.Count;
		}
	}

	internal Polygon this[int A_0]
	{
		get
		{
			if (A_0 < 0 || A_0 >= Count)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 0));
			}
			return (Polygon)native_list[A_0];
		}
	}
}

internal class PartStreamResolver : ContentSource
{
	private const char Separator = '/';

	private readonly CompoundFileReader reader;

	internal PartStreamResolver(CompoundFileReader A_0)
	{
		reader = A_0;
	}

	public Stream GetPartStream(ListEntry2 A_0)
	{
		// Drops the first character of the name. For example "/a/b/c" becomes "a/b/c", which opens
		// folder a, then folder b, then stream c. The test is IndexOf greater than zero, so "a//b"
		// opens folder a and then asks for a stream named "/b".
		string text = A_0.ShortName.Substring(1);
		EmbeddedStorage storage = reader.RootStorage;
		while (true)
		{
			if (text.IndexOf('/') > 0)
			{
				int num = text.IndexOf('/');
				storage = storage.GetFolder(text.Substring(0, num));
				text = text.Substring(num + 1);
				continue;
			}
			break;
		}
		return storage.GetStreamRequired(text);
	}
}

/// <summary>
/// The two-argument constructor leaves contentType null and identifier Guid.Empty.
/// </summary>
internal class EmbeddedFile2 : PackagePart
{
	private readonly string contentType;

	private readonly Guid identifier;

	private readonly Stream data;

	private readonly string location;

	internal EmbeddedFile2(Stream A_0, string A_1)
	{
		data = A_0;
		location = A_1;
	}

	internal EmbeddedFile2(Stream A_0, string A_1, string A_2, Guid A_3)
	{
		data = A_0;
		location = A_1;
		contentType = A_2;
		identifier = A_3;
	}

	internal override string GetContentType(string A_0)
	{
		return location;
	}

	/// <summary>
	/// Ignores its argument and normalises the stored location.
	/// </summary>
	internal override string ResolvePath(string A_0)
	{
		return PathNormalizer.Normalize(location);
	}

	internal override void WriteContent(Stream A_0, string A_1)
	{
		// For the locations matched here the stream is copied from its current position. For every
		// other location Position is reset to zero first, so the whole stream is written even
		// after an earlier read, which requires a seekable stream.
		if (location == BookmarkStart.b("", 2) || location == BookmarkStart.b("", 2) || location == BookmarkStart.b("", 2) || location == BookmarkStart.b("", 2))
		{
			StreamCopier.Copy(data, A_0);
			return;
		}
		data.Position = 0L;
		CommonHelper.CopyStream(data, A_0);
	}

	internal string ContentType
	{
		get
		{
			return contentType;
		}
	}

	internal Guid Identifier
	{
		get
		{
			return identifier;
		}
	}

	internal Stream Data
	{
		get
		{
			return data;
		}
	}

	internal string Location
	{
		get
		{
			return location;
		}
	}
}

internal class FormatCheckingReader : FormatReader
{
	private static readonly Hashtable valueMap;

	/// <summary>
	/// Runs once before first use. Hashtable.Add throws on a duplicate key, so every key added here
	/// must be distinct.
	/// </summary>
	static FormatCheckingReader()
	{
		valueMap = new Hashtable();
		valueMap.Add(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		valueMap.Add(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		valueMap.Add(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		valueMap.Add(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		valueMap.Add(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		valueMap.Add(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		valueMap.Add(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		valueMap.Add(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		valueMap.Add(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
	}

	internal FormatCheckingReader(Stream A_0)
		: base(A_0)
	{
	}

	protected override BorderStyle ReadBorderStyle()
	{
		return BorderStyleMapper.FromCode(ReadStyleCode());
	}

	internal override bool IsKnownFormat
	{
		get
		{
			// A key missing from the table yields null, so the check is then true only when
			// GetFormatValue also returns null.
			return (string)valueMap[GetFormatKey()] == GetFormatValue();
		}
	}
}
