/*
 * Represents one run of encoded text as a glyph node: raw code bytes, their characters and keys, a
 * width table keyed by code, and text state taken from the context's filter. GetChild decodes one
 * code, looks up its metrics and scales them when applyTextState is set. RunEnumerator walks
 * indices through GetChild until the bytes run out, and EndPoint and OffsetY sum over that walk. A
 * laid-out node is built lazily through RenderObjectFactory and cached. Most explicit IGlyphNode
 * members forward to public members with different names.
 */
using System;
using System.Collections;
using LanvoDex.General.Render.ViewLayer.Entities;

internal class TextRun : IGlyphNode
{
	private readonly RenderLayer context;
	private readonly string text;
	private readonly byte[] data;
	private readonly Hashtable widths;
	private readonly double spacing;
	private readonly double emSize;
	private readonly FontFlags flags;
	private int bytesPerCode;
	private EquatableKey[] keys;
	private bool hidden;
	private bool applyTextState;
	private double rawHeight;
	private readonly FilterSettings textState;
	private AffineMatrix2 contextMatrix;
	private AffineMatrix2 matrix;
	private IGlyphNode layout;
	private IFontFace face;
	private FontRegistry fontRegistry;

public TextRun(RenderLayer context, string text, EquatableKey[] keys, byte[] data, int bytesPerCode, double emSize,
	Hashtable widths, double spacing, FontFlags flags, double rawHeight, AffineMatrix2 matrix, bool hidden,
	bool applyTextState, IFontFace face, FontRegistry fontRegistry)
{
	int num = 9;
	if (context == null)
	{
		throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", num));
	}
	if (data == null)
	{
		throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", num));
	}
	this.context = context;
	textState = (FilterSettings)context.Filter().Clone();
	contextMatrix = context.Compression().Clip();
	this.matrix = matrix;
	this.emSize = emSize;
	this.flags = flags;
	this.widths = widths;
	this.spacing = spacing;
	this.text = text;
	this.data = data;
	this.bytesPerCode = bytesPerCode;
	this.keys = keys;
	this.rawHeight = rawHeight;
	this.hidden = hidden;
	this.applyTextState = applyTextState;
	this.face = face;
	this.fontRegistry = fontRegistry;
}

public FontRegistry Opacity()
{
	return fontRegistry;
}

public IGlyphNode Flags()
{
	// Built on the first call and cached, so later calls return the same node.
	if (layout == null)
	{
		layout = RenderObjectFactory.LayoutGlyphs(context, face, text, keys, data, bytesPerCode, emSize, widths, flags, spacing, rawHeight, hidden, true, fontRegistry);
	}
	return layout;
}

/// <summary>
/// Forwarding below crosses names: for example, IGlyphNode.Depth returns bytesPerCode and
/// IGlyphNode.Opacity returns the horizontal scaling.
/// </summary>
IGlyphNode IGlyphNode.Parent()
{
	return this.Flags();
}

public string StartPoint()
{
	return text;
}

string IGlyphNode.Name()
{
	return this.StartPoint();
}

byte[] IGlyphNode.Data()
{
	return data;
}

EquatableKey[] IGlyphNode.Children()
{
	return keys;
}

int IGlyphNode.Depth()
{
	return bytesPerCode;
}

public IFontFace Height()
{
	return face;
}

IFontFace IGlyphNode.Owner()
{
	return this.Height();
}

public double Children()
{
	return textState.HorizontalScaling();
}

double IGlyphNode.Opacity()
{
	return this.Children();
}

public bool OffsetX()
{
	return hidden;
}

bool IGlyphNode.IsHidden()
{
	return this.OffsetX();
}

public Hashtable IsHidden()
{
	return widths;
}

Hashtable IGlyphNode.Properties()
{
	return this.IsHidden();
}

/// <summary>
/// Sums each glyph's metric X plus the spacing of the glyph before it. Through ICursor, Row is the
/// code and Y is the stored word spacing, so a space (code 32) adds both Y and X between glyphs but
/// only Y at the end. For example, advances of 500 and 300 with X of 2 and no spaces give 502, then
/// 302, for a total of 804. When the running amount is zero, the previous glyph's spacing is not
/// added.
/// </summary>
public double EndPoint()
{
	double total = 0.0;
	double pending = 0.0;
	ICursor previous = null;
	foreach (ICursor glyph in Owner())
	{
		if (pending > 0.0)
		{
			if (previous.Row() == 32)
			{
				pending += previous.Y() + previous.X();
			}
			else
			{
				pending += previous.X();
			}
			total += pending;
			pending = 0.0;
		}
		pending += glyph.Kind().X;
		previous = glyph;
	}
	if (previous != null)
	{
		if (previous.Row() == 32)
		{
			pending += previous.Y();
		}
		else
		{
			pending += previous.X();
		}
		total += pending;
	}
	return total;
}

double IGlyphNode.OffsetX()
{
	return this.EndPoint();
}

public double OffsetY()
{
	double total = 0.0;
	foreach (ICursor glyph in Owner())
	{
		total += glyph.Kind().Y;
	}
	return total;
}

public FontFlags Width()
{
	return flags;
}

FontFlags IGlyphNode.Flags()
{
	return this.Width();
}

public AffineMatrix2 Depth()
{
	return textState.LineMatrix();
}

AffineMatrix2 IGlyphNode.StartPoint()
{
	return this.Depth();
}

public AffineMatrix2 Offsets()
{
	return textState.Rise();
}

AffineMatrix2 IGlyphNode.EndPoint()
{
	return this.Offsets();
}

public double Properties()
{
	if (!applyTextState)
	{
		return spacing;
	}
	// With text state the result is (spacing + character spacing) × WordSpacing/100, so 0 + 1 at
	// 100 gives 1.
	double num = spacing;
	num += textState.CharacterSpacing();
	num *= textState.WordSpacing() / 100.0;
	return num;
}

double IGlyphNode.Width()
{
	return this.Properties();
}

public double Style()
{
	if (!applyTextState)
	{
		return rawHeight;
	}
	// Raw height is read in thousandths and then scaled: 700 with HorizontalScaling 12 and
	// WordSpacing 100 gives 8.4.
	double num = rawHeight;
	num = num / 1000.0 * textState.HorizontalScaling();
	num *= textState.WordSpacing() / 100.0;
	return num;
}

double IGlyphNode.Height()
{
	return this.Style();
}

public IGlyphSequence Owner()
{
	// A new sequence is returned on each call, so every enumeration restarts at index 0 and
	// rebuilds its cursors through GetChild.
	return new RunEnumerable(this);
}

IGlyphSequence IGlyphNode.Style()
{
	return this.Owner();
}

public ICursor GetChild(int index)
{
	int code = 0;
	// Codes are big-endian: with two bytes per code, bytes 0x01 0x02 give 258. An index past the
	// data leaves the code at 0.
	if (index * bytesPerCode < data.Length)
	{
		for (int i = 0; i < bytesPerCode; i++)
		{
			code = (data[i + index * bytesPerCode] << (8 * (bytesPerCode - i - 1))) | code;
		}
	}
	Vector4 metrics = Vector4.Zero;
	double charSpacing = textState.CharacterSpacing();
	double shift = textState.RenderingMode();
	// Metrics come from the width table by code, with W lowered by the RenderingMode value. An
	// unknown code keeps zero metrics.
	if (IsHidden().Contains(code))
	{
		metrics = (Vector4)IsHidden()[code];
		metrics = new Vector4(metrics.X, metrics.Y, metrics.Z, metrics.W - shift);
	}
	if (applyTextState)
	{
		charSpacing = textState.CharacterSpacing();
		// Only a single-byte space gets Leading added to its spacing. X and spacing are then both
		// scaled by WordSpacing/100, so a value of 150 widens them by half.
		if (StartPoint()[index] == ' ' && bytesPerCode == 1)
		{
			charSpacing += textState.Leading();
		}
		metrics.X = metrics.X * (textState.WordSpacing() / 100.0);
		charSpacing *= textState.WordSpacing() / 100.0;
	}
	// Both text and keys are indexed by the glyph index, so each must have at least as many
	// entries as there are codes.
	return new GlyphInfo(index, code, StartPoint()[index], keys[index], metrics, charSpacing, textState.Leading());
}

public override string ToString()
{
	return StartPoint();
}

internal class RunEnumerable : IGlyphSequence
{
	private IGlyphNode run;

	public RunEnumerable(IGlyphNode run)
	{
		this.run = run;
	}

	public IEnumerator GetEnumerator()
	{
		return new RunEnumerator(run);
	}
}

/// <summary>
/// Holds one glyph's values. Through ICursor, Current is the character, Position the key, Kind the
/// metrics, Y the stored word spacing, Row the code and Column the index.
/// </summary>
internal struct GlyphInfo : ICursor
{
	private char character;
	private EquatableKey key;
	private Vector4 metrics;
	private double spacing;
	private double wordSpacing;
	private int index;
	private int code;

	public GlyphInfo(int index, int code, char character, EquatableKey key, Vector4 metrics, double spacing, double wordSpacing)
	{
		this.character = character;
		this.key = key;
		this.metrics = metrics;
		this.spacing = spacing;
		this.index = index;
		this.code = code;
		this.wordSpacing = wordSpacing;
	}

	public char Position()
	{
		return character;
	}

	char ICursor.Current()
	{
		return this.Position();
	}

	public EquatableKey Kind()
	{
		return key;
	}

	EquatableKey ICursor.Position()
	{
		return this.Kind();
	}

	public Vector4 Column()
	{
		return metrics;
	}

	Vector4 ICursor.Kind()
	{
		return this.Column();
	}

	public double X()
	{
		return spacing;
	}

	public double Row()
	{
		return wordSpacing;
	}

	double ICursor.Y()
	{
		return this.Row();
	}

	public int Y()
	{
		return code;
	}

	int ICursor.Row()
	{
		return this.Y();
	}

	public int Current()
	{
		return index;
	}

	int ICursor.Column()
	{
		return this.Current();
	}
}

internal class RunEnumerator : IEnumerator
{
	private IGlyphNode run;
	private int index;
	private ICursor current;

	public RunEnumerator(IGlyphNode run)
	{
		this.run = run;
	}

	public bool MoveNext()
	{
		// Stops once index times bytes per code reaches the data length, so six bytes at two per
		// code give three glyphs.
		if (index * run.Depth() >= run.Data().Length)
		{
			return false;
		}
		current = run.GetChild(index);
		index++;
		return true;
	}

	public void Reset()
	{
		// Only the index is reset; Current keeps the last cursor until MoveNext runs again.
		index = 0;
	}

	object IEnumerator.Current
	{
		get
		{
			return current;
		}
	}
}
}
