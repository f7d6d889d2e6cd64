using System;
using System.Drawing;

internal class ScaledImageRenderer : RgbColor {
	private double zoomFactor;
	private double rotation;
	private RgbColor source;
	private System.Drawing.Rectangle bounds;

	private float[] scales;

	public ScaledImageRenderer(object context, System.Drawing.Rectangle area, IColorMath colorMath, double rotationAngle, double zoom, double[] scaleValues) {

		SetRotation(rotationAngle);
		SetZoomFactor(zoom);
		SetBounds(area);
		SetScales(scaleValues);
	}

	public object CreateState() {
		return new object();
	}

	public void SetContext(object context) {
	}

	public System.Drawing.Rectangle GetBounds() {
		return bounds;
	}

	public System.Drawing.Rectangle GetBoundsCopy() {
		return GetBounds();
	}

	public void SetBounds(System.Drawing.Rectangle area) {
		bounds = area;
	}

	public RgbColor GetSource() {
		return source;
	}

	public void SetSource(RgbColor value) {
		source = value;
	}

	public double GetZoomFactor() {
		return zoomFactor;
	}

	public void SetZoomFactor(double value) {
		zoomFactor = value;
	}

	public System.Drawing.Image RenderImage() {
		double scaleX, scaleY;
		RectangleF area;
		RectangleF target;
		System.Drawing.Image bitmap;
		double m11;
		double m12;
		double m21;
		double m22;
		System.Drawing.Drawing2D.Matrix transform;
		PointF[] corners = null;

		area = (System.Drawing.RectangleF)GetBounds();
		target = area;
		if (target.Width == 0 || target.Height == 0) {
			return null;
		}
		m11 = 1;
		m12 = 1;
		m21 = 1;
		m22 = 1;
		scaleX = Math.Sqrt(m11 * m11 + m22 * m22);
		scaleY = Math.Sqrt(m12 * m12 + m21 * m21);
		if (scaleX == 0 || scaleY == 0) {
			return null;
		}
		if (scales != null) {
			if (scales[0] > 0 && scaleX > 1 / scales[0]) {
				scaleX = 1 / scales[0];
			}
			if (scales[1] > 0 && scaleY > 1 / scales[1]) {
				scaleY = 1 / scales[1];
			}
		}
		bitmap = new System.Drawing.Bitmap(bounds.Width, bounds.Height);
		transform = new System.Drawing.Drawing2D.Matrix();
		transform.Scale((float)scaleX, (float)scaleY);
		corners = new PointF[] { new System.Drawing.PointF(target.X, target.Y), new System.Drawing.PointF(target.X + target.Width, target.Y + target.Height) };

		transform.TransformPoints(corners);
		target.X = corners[0].X;
		target.Y = corners[0].Y;
		target.Width = target.X + corners[1].X;
		target.Height = target.Y + corners[1].Y;
		area.X = (float)(area.X - 2 / scaleX);
		area.Y = (float)(area.Y - 2 / scaleY);
		area.Width = (float)(area.Width + 4 / scaleX);
		area.Height = (float)(area.Height + 4 / scaleY);
		return bitmap;
	}

	public double GetRotation() {
		return rotation;
	}

	public void SetRotation(double value) {
		rotation = value;
	}

	public double[] GetScales() {
		if (scales != null) {
			return new double[] { scales[0], scales[1] };
		}
		return null;
	}

	public void SetScales(double[] value) {
		if (value == null) {
			scales = null;
			return;
		}
		if (scales == null) {
			scales = new float[2];
		}
		scales[0] = (float)value[0];
		scales[1] = (float)value[1];
	}
}
internal sealed class ColorChannel {
	public const int AlphaIndex = 3;
	public const int BlueIndex = 2;
	public const int GreenIndex = 1;
	public const int RedIndex = 0;
	public const string RedName = "Red";
	public const string GreenName = "Green";
	public const string BlueName = "Blue";
	public const string AlphaName = "Alpha";
	private string name;
	private int index;

	public static readonly ColorChannel BlueChannel;
	public static readonly ColorChannel GreenChannel;
	public static readonly ColorChannel RedChannel;
	public static readonly ColorChannel AlphaChannel;

	public ColorChannel(int index, string name) {
		this.name = name;
		this.index = index;
	}

	public override string ToString() {
		return name;
	}

	public int GetIndex() {
		return index;
	}

	static ColorChannel() {
		int num = 18;
		BlueChannel = new ColorChannel(2, LanvoDex.Actions.PdfNamedAction.b("", num));
		GreenChannel = new ColorChannel(1, LanvoDex.Actions.PdfNamedAction.b("", num));
		RedChannel = new ColorChannel(0, LanvoDex.Actions.PdfNamedAction.b("", num));
		AlphaChannel = new ColorChannel(3, LanvoDex.Actions.PdfNamedAction.b("", num));
	}
}
internal class NamedActionKeys : NamedItem {
	public override string Name {
		get {
			int num = 12;
			return LanvoDex.Actions.PdfNamedAction.b("", num);
		}
	}

	public string GetFirstKey() {
		int num = 14;
		return LanvoDex.Actions.PdfNamedAction.b("", num);
	}

	public string GetSecondKey() {
		int num = 9;
		return LanvoDex.Actions.PdfNamedAction.b("", num);
	}

	public string GetThirdKey() {
		int num = 3;
		return LanvoDex.Actions.PdfNamedAction.b("", num);
	}

	public string GetFourthKey() {
		int num = 11;
		return LanvoDex.Actions.PdfNamedAction.b("", num);
	}
}
internal class StreamLengthReader : FontEncoding2 {
	protected DocumentFont wrapped;

	internal StreamLengthReader(DocumentFont font) {
		wrapped = font;
	}

	public virtual long GetTableSize() {
		return wrapped.FontData().GetStreamSource().Entries.Length;
	}
}
internal class LinearSegment : IRangeChecker {
	private double baseStart;

	private double baseLength;

	private double currentStart;

	private double currentLength;

	private double offset;

	public LinearSegment(double start, double length) {
		baseStart = start;
		baseLength = length;
		currentStart = start;
		currentLength = length;
	}

	public double GetBaseStart() {
		return baseStart;
	}

	public double GetBaseLength() {
		return baseLength;
	}

	public double GetCurrentStart() {
		return currentStart;
	}

	public void SetCurrentStart(double value) {
		currentStart = value;
	}

	public double GetOffset() {
		return offset;
	}

	public void SetOffset(double value) {
		offset = value;
	}

	public double GetCurrentLength() {
		return currentLength;
	}

	public void SetCurrentLength(double value) {
		currentLength = value;
	}

	public bool IsInRange(double value) {
		if (value >= baseStart - SolverSettings.GetInstance().GetDamping() && value <= baseStart + baseLength + SolverSettings.GetInstance().GetDamping()) {
			return true;
		}
		if (!(value <= baseStart + SolverSettings.GetInstance().GetDamping())) {
			return false;
		}
		return value >= baseStart + baseLength - SolverSettings.GetInstance().GetDamping();
	}

	public double Identity(double value) {
		double num = value + offset;
		if (currentLength > 0) {
			if (num > currentStart + currentLength) {
				num = currentStart + currentLength - SolverSettings.GetInstance().GetEpsilon();
				return num;
			}
			if (num < currentStart) {
				num = currentStart + SolverSettings.GetInstance().GetEpsilon();
			}
			return num;
		}
		if (num < currentStart + currentLength) {
			num = currentStart + currentLength + SolverSettings.GetInstance().GetEpsilon();
		}
		if (num > currentStart) {
			num = currentStart - SolverSettings.GetInstance().GetEpsilon();
		}
		return num;
	}
}
internal class SecondaryLinearSegment : IRangeChecker {
	private double baseStart;

	private double currentStart;

	private double currentLength;

	private double offset;

	private double baseLength;

	public SecondaryLinearSegment(double start, double length) {
		baseStart = start;
		baseLength = length;
		currentStart = start;
		currentLength = length;
	}

	public double GetBaseStart() {
		return baseStart;
	}

	public double GetBaseLength() {
		return baseLength;
	}

	public double GetCurrentStart() {
		return currentStart;
	}

	public void SetCurrentStart(double value) {
		currentStart = value;
	}

	public double GetOffset() {
		return offset;
	}

	public void SetOffset(double value) {
		offset = value;
	}

	public double GetCurrentLength() {
		return currentLength;
	}

	public void SetCurrentLength(double value) {
		currentLength = value;
	}

	public bool IsInRange(double value) {
		if (value >= baseStart - SolverSettings.GetInstance().GetDamping() && value <= baseStart + baseLength + SolverSettings.GetInstance().GetDamping()) {
			return true;
		}
		if (!(value <= baseStart + SolverSettings.GetInstance().GetDamping())) {
			return false;
		}
		return value >= baseStart + baseLength - SolverSettings.GetInstance().GetDamping();
	}

	public double Identity(double value) {
		double num = value + offset;
		if (currentLength > 0) {
			if (num > currentStart + currentLength) {
				num = currentStart + currentLength - SolverSettings.GetInstance().GetEpsilon();
				return num;
			}
			if (num < currentStart) {
				num = currentStart + SolverSettings.GetInstance().GetEpsilon();
			}
			return num;
		}
		if (num < currentStart + currentLength) {
			num = currentStart + currentLength + SolverSettings.GetInstance().GetEpsilon();
		}
		if (num > currentStart) {
			num = currentStart - SolverSettings.GetInstance().GetEpsilon();
		}
		return num;
	}
}
internal partial class Type1FontData {
	private NameList glyphSet;

	private FontMetrics3 encodingMap;

	private string fontName;

	[Obsolete("please use Type1Font.Encoding instead")]
	private NamedActionTable2 legacyEncoding;

	private int ascent;

	private int descent;

	private NumericArrayHolder transformMatrix;

	private CoefficientSet hintTable;

	private int flags;

#if LANVODEX_015_UNNAMED_COPIES // the Type 1 /Metrics entry: FontDictionary held nowhere in this sense; nothing built reads or writes it
	private FontDictionary dictionary;
#endif

	private double weight;

	private PrivateDictionary privateDict;

	private CharsetTable streamSource;

	private byte[] rawData;

	public Type1FontData() {
		glyphSet = new NameList();
		encodingMap = new FontMetrics3();
		legacyEncoding = new NamedActionTable2();
		transformMatrix = new NumericArrayHolder();
		hintTable = new CoefficientSet();
#if LANVODEX_015_UNNAMED_COPIES // the Type 1 /Metrics entry: FontDictionary held nowhere in this sense; nothing built reads or writes it
		dictionary = new FontDictionary();
#endif
		privateDict = new PrivateDictionary();
		streamSource = new CharsetTable();
		NumericArrayHolder matrix = transformMatrix;
		double[] d = new double[] { 1, 0, 0, 1, 0, 0 };
		matrix.Values = d;
		CoefficientSet coefficients = hintTable;
		double[] dArray = new double[] { 0, 0, 0, 0 };
		coefficients.Coefficients = dArray;
	}

	public byte[] GetRawData() {
		return rawData;
	}

	public void SetRawData(byte[] value) {
		rawData = value;
	}

	public NameList GetGlyphSet() {
		return glyphSet;
	}

	public void SetGlyphSet(NameList value) {
		glyphSet = value;
	}

	public FontMetrics3 GetEncodingMap() {
		return encodingMap;
	}

	public void SetEncodingMap(FontMetrics3 value) {
		encodingMap = value;
	}

	public string GetFontName() {
		return fontName;
	}

	public void SetFontName(string value) {
		fontName = value;
	}

	public NamedActionTable2 GetLegacyEncoding() {
		return legacyEncoding;
	}

	public void SetLegacyEncoding(NamedActionTable2 value) {
		legacyEncoding = value;
	}

	public int GetAscent() {
		return ascent;
	}

	public void SetAscent(int value) {
		ascent = value;
	}

	public int GetDescent() {
		return descent;
	}

	public void SetDescent(int value) {
		descent = value;
	}

	public NumericArrayHolder GetTransformMatrix() {
		return transformMatrix;
	}

	public void SetTransformMatrix(NumericArrayHolder value) {
		transformMatrix = value;
	}

	public CoefficientSet GetHintTable() {
		return hintTable;
	}

	public void SetHintTable(CoefficientSet value) {
		hintTable = value;
	}

	public int GetFlags() {
		return flags;
	}

	public void SetFlags(int value) {
		flags = value;
	}

#if LANVODEX_015_UNNAMED_COPIES // the Type 1 /Metrics entry: FontDictionary held nowhere in this sense; nothing built reads or writes it
	public FontDictionary GetDictionary() {
		return dictionary;
	}

	public void SetDictionary(FontDictionary value) {
		dictionary = value;
	}
#endif

	public double GetWeight() {
		return weight;
	}

	public void SetWeight(double value) {
		weight = value;
	}

	public PrivateDictionary GetPrivateDict() {
		return privateDict;
	}

	public void SetPrivateDict(PrivateDictionary value) {
		privateDict = value;
	}

	public CharsetTable GetStreamSource() {
		return streamSource;
	}

	public void SetStreamSource(CharsetTable value) {
		streamSource = value;
	}
}
#if LANVODEX_015_UNNAMED_COPIES // AsciiTextWriter: named by no compiled file, on members held nowhere
internal class AsciiTextWriter : SourcedNode, IByteWriter {
	private string text;

	private System.Text.StringBuilder buffer;

	public AsciiTextWriter(FontContext context, SourcedNode parent)
	  : base(context, parent) {
		int num = 3;
		StartMarkers = new byte[][] { System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", num))};
		EndMarkers = new byte[][] { System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", num)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", num)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", num))};
		SetChildren(new PatternNode[0]);
	}

	public string GetText() {
		return text;
	}

	public void SetText(string value) {
		text = value;
	}

	public override void Begin() {
		text = null;
		buffer = new System.Text.StringBuilder();
		base.Reset();
	}

	protected override void AppendByte(int position) {
		buffer.Append(System.Text.Encoding.ASCII.GetString(new byte[] { Data[position]}));
		base.AdvancePosition(position);
	}

	public override void WriteObject(object value) {
		base.__n5feceb66ffc86f38d952786c(value);
	}

	protected override void Finish() {
		text = buffer.ToString();
		base.NotifyOwner();
	}
}
#endif
