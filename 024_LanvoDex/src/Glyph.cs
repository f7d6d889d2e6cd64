/*
 * Holds one glyph's name, text, code, metrics, start and end points, font and text state, plus a
 * path and bounds that are cleared whenever the matrix or offset changes. The full constructor
 * records a placed glyph with its item list; the short one builds a glyph from a name and width
 * alone and can derive the code from the name.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

internal class Glyph
{
	internal PointF startPoint;

	internal PointF endPoint;

	internal string text;

	public string Name;

	internal PointF offset = new PointF(0f, 0f);

	internal TextStateInfo textState;

	internal TextStateInfo renderState;

	public string FontName;

	internal FontInfo font;

	internal GlyphShape shape;

	internal ArrayList items;

	internal string mappedValue;

	internal float width;

	internal GraphicsPath path = null;

	internal RectangleF bounds = default(RectangleF);

	internal float height;

	internal int code;

	internal Matrix matrix;

	public Glyph(string name, IList items, string mappedValue, string text, PointF startPoint, PointF endPoint, float width, float height, int code, TextStateInfo textState, string fontName, FontInfo font)
	{
		Name = name;
		this.text = text;
		this.startPoint = startPoint;
		this.endPoint = endPoint;
		this.width = width;
		this.height = height;
		this.code = code;
		this.textState = textState;
		FontName = fontName;
		this.font = font;
		// Copies the entries into a new ArrayList, so later changes to the caller's list do not
		// alter this glyph's items.
		this.items = new ArrayList(items);
		this.mappedValue = mappedValue;
		// The render state always starts as a fresh TextStateInfo, separate from the text state
		// passed in.
		renderState = new TextStateInfo();
	}

	/// <summary>
	/// Leaves items, mappedValue, textState and renderState null and text empty; code stays 0
	/// unless the name test below matches.
	/// </summary>
	public Glyph(string name, float width, string fontName)
	{
		int num = 1;
		Name = name;
		text = "";
		this.width = width;
		if (name.StartsWith(LanvoDex.Actions.PdfNamedAction.DecodeString("", num)))
		{
			// After both strings are removed, whatever remains must be hexadecimal, so a remainder
			// of "A1" gives code 161; any other remainder makes int.Parse throw FormatException.
			code = int.Parse(name.Replace(LanvoDex.Actions.PdfNamedAction.DecodeString("", num), "").Replace(LanvoDex.Actions.PdfNamedAction.DecodeString("", num), ""), NumberStyles.AllowHexSpecifier);
		}
		FontName = fontName;
		font = null;
	}

	public virtual string GetName()
	{
		return Name;
	}

	public virtual ArrayList GetItems()
	{
		return items;
	}

	public virtual string GetMappedValue()
	{
		return mappedValue;
	}

	public virtual int GetCode()
	{
		return code;
	}

	public GlyphShape GetShape(float x, float y)
	{
		return null;
	}

	public virtual Matrix GetMatrix()
	{
		return matrix;
	}

	/// <summary>
	/// Assigning a matrix drops any path and bounds held for the previous placement.
	/// </summary>
	public virtual void SetMatrix(Matrix value)
	{
		matrix = value;
		path = null;
		bounds = default(RectangleF);
	}

	public virtual PointF GetOffset()
	{
		return offset;
	}

	public virtual void SetOffset(PointF value)
	{
		// Copies the coordinates into the glyph's own PointF, then drops the path and bounds just
		// as SetMatrix does.
		offset.X = value.X;
		offset.Y = value.Y;
		path = null;
		bounds = default(RectangleF);
	}

	public virtual string GetText()
	{
		return text;
	}

	public virtual PointF GetStartPoint()
	{
		return startPoint;
	}

	public virtual PointF GetEndPoint()
	{
		return endPoint;
	}

	public virtual float GetWidth()
	{
		return width;
	}

	public virtual float GetHeight()
	{
		return height;
	}
}
