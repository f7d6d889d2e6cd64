using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Text.RegularExpressions;

internal class MetafilePlaybackState {
	private readonly ObjectTable2 options;

	private readonly MetafileRenderer renderer;

	private RenderContext currentState;

	private readonly Stack states = new Stack();

	private PointF position = PointF.Empty;

	public MetafilePlaybackState(MetafileImage reader, MetafileRenderer renderer, bool useDefaults) {
		options = new ObjectTable2(useDefaults);
		if (useDefaults) {
			Options.InitializeDefaults();
		} else {
			Options.PadTo(reader.GetRecordCount());
		}
		currentState = new RenderContext(Options, reader, useDefaults);
		this.renderer = renderer;
	}

	public PointF Position {
		get { return position; }
		set { position = value; }
	}

	public RenderContext CurrentState {
		get { return currentState; }
	}

	public ObjectTable2 Options {
		get { return options; }
	}

	public void PushState() {
		states.Push(currentState);
		currentState = currentState.Clone();
	}

	public void PopState() {
		currentState = (RenderContext)states.Pop();
	}

	public void DrawSegment(PointF point, bool resetAntiAlias) {
		Position = point;
		if (resetAntiAlias) {
			renderer.SetAntiAlias(false);
		}
	}

	public void MoveTo(PointF point) {
		renderer.MoveTo(point);
		Position = point;
	}
}
#if LANVODEX_062_UNNAMED_LAYOUTSLOT // LayoutSlot: named by no other compiled file (the saved-state stack 062 ObjectStack.cs that held it is out); calls clip.CloneClip(), which no ClipRegion has
internal class LayoutSlot {
	private readonly ClipRegion parent;

	private readonly WorldTransform layer;

	private readonly int index;

	public LayoutSlot(ClipRegion clip, WorldTransform transform, int index) {
		if (clip != null) {
			parent = clip.CloneClip();
		}
		if (transform != null) {
			layer = transform.Clone();
		}
		this.index = index;
	}

	public int Index {
		get { return index; }
	}

	public WorldTransform Layer {
		get { return layer; }
	}

	public ClipRegion Parent {
		get { return parent; }
	}
}
#endif
internal class MetafileStringReader : RecordReader2 {
	internal static StringCollection ReadStrings(byte[] data) {
		return new MetafileStringReader(data).Collect();
	}

	private StringCollection Collect() {
		strings = new StringCollection();
		TryLoad(default(SizeF), false);
		return strings;
	}

	protected override void EndPlayback() {
		if (Records.RecordType() != LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfGdiComment) {
			return;
		}
		int length = Input.ReadInt32();
		string text = Encoding.Unicode.GetString(Input.ReadBytes(length));
		strings.Add(text.Substring(0, text.Length - 1));
	}

	protected override void BeginPlayback() {
	}

	protected override DocumentNode BuildResult() {
		return null;
	}

	private StringCollection strings;

	private MetafileStringReader(byte[] data)
	: base(new MetafileImage(data), new DefaultRecordSink())
	{
	}
}
#if LANVODEX_062_TRANSFORMPAIR // out (LanvoDex.Graphics.props): a transform pair nothing compiled names (its user 024 TransformStack is outside the build)
internal class TransformPair {
	public Matrix2D Local {
		get { return local; }
		set { local = value; }
	}

	public Matrix2D World {
		get { return world; }
		set { world = value; }
	}

	public Matrix2D GetCombined() {
		Matrix2D combined = local.Clone();
		combined.Multiply(world, MatrixOrder.Append);
		return combined;
	}

	private Matrix2D world;

	private Matrix2D local;

	public TransformPair(Matrix2D local, Matrix2D world) {
		this.local = local;
		this.world = world;
	}
}
#endif
internal class PageMargins {
	private int bottom = 45720;

	private int left = 91440;

	private int right = 91440;

	private int top = 45720;

	public PageMargins() {
	}

	public PageMargins(int left, int top, int right, int bottom) {
		this.bottom = bottom;
		this.left = left;
		this.right = right;
		this.top = top;
	}

	public int Top {
		get { return top; }
		set { top = value; }
	}

	public int Bottom {
		get { return bottom; }
		set { bottom = value; }
	}

	public int Left {
		get { return left; }
		set { left = value; }
	}

	public int Right {
		get { return right; }
		set { right = value; }
	}

	public RectangleF Inset(RectangleF bounds) {
		return RectangleF.FromLTRB(
			bounds.Left + Left,
			bounds.Top + Top,
			bounds.Right - Right,
			bounds.Bottom - Bottom);
	}

	public bool Equals(PageMargins other) {
		if (object.ReferenceEquals(null, other)) {
			return false;
		}
		if (object.ReferenceEquals(this, other)) {
			return true;
		}
		if (other.bottom != bottom || other.left != left || other.right != right) {
			return false;
		}
		return other.top == top;
	}

	public override bool Equals(object obj) {
		if (object.ReferenceEquals(null, obj)) {
			return false;
		}
		if (object.ReferenceEquals(this, obj)) {
			return true;
		}
		if (obj.GetType() != typeof(PageMargins)) {
			return false;
		}
		return Equals((PageMargins)obj);
	}

	public override int GetHashCode() {
		int hash = bottom;
		hash = hash * 397 ^ left;
		hash = hash * 397 ^ right;
		hash = hash * 397 ^ top;
		return hash;
	}
}
#if LANVODEX_062_SHAPECONTAINER2_COPY // ShapeContainer2: 015 ChartSection a second time (TextFrame/PictureFrame/Placement/ApplyPlacement = Properties/Layout/Owner/Attach); the name is an alias of ChartSection (RenamedTypes.ShapeFill.cs)
internal class ShapeContainer2 {
	private RunProperties pictureFrame;

	private ParagraphSettings textFrame;

	private RecordRegistry placement;

	public ArrayList Children {
		get { return children; }
	}

	public ParagraphSettings TextFrame {
		get {
			if (textFrame == null) {
				textFrame = new ParagraphSettings();
			}
			return textFrame;
		}
	}

	public RunProperties PictureFrame {
		get {
			if (pictureFrame == null) {
				pictureFrame = new RunProperties();
			}
			return pictureFrame;
		}
	}

	public RecordRegistry Placement {
		get { return placement; }
	}

	public void AddChild(IAttributeSource child) {
		child.Attributes(this);
		children.Add(child);
	}

	internal void ApplyPlacement(RecordRegistry registry) {
		placement = registry;
		TextFrame.BindSource(registry.Brushes());
		TextFrame.Tabs.AddFontResolver(this, registry.Brushes());
		PictureFrame.AddFontResolver(this, registry.Brushes());
	}

	private readonly ArrayList children = new ArrayList();
}
#endif
internal abstract class HierarchyResourceHolder {
	private IHierarchy resource;

	public IHierarchy Resource {
		get { return resource; }
		set { resource = value; }
	}

	protected HierarchyResourceHolder() {
	}
}
#if LANVODEX_062_UNNAMED_DECLS // AbsoluteOperation: named by no compiled file; the guide formula's abs step is built as 015 AbsoluteValueConverter (IScaleConverter.Convert), and IUnaryOperation is held nowhere
internal class AbsoluteOperation : IUnaryOperation {
	public double Apply(double value) {
		if (!(value < 0.0)) {
			return value;
		}
		return -1.0 * value;
	}
}
#endif
// The two-operand step of this calculator under the name of 015 BinaryExpression.cs (the ValueExpression pair base the
// compiled ExpressionRange/RatioExpression/MultiplyExpression/SumExpression derive from); no compiled file names this one.
#if LANVODEX_062_CALC_BINARYEXPRESSION_COPY
internal class BinaryExpression : ActionBase2 {
	public string LeftOperand {
		get { return left; }
	}

	public string RightOperand {
		get { return right; }
	}

	public double Evaluate(EvaluationContext context) {
		return operation.Apply(OperandParser.Parse(LeftOperand, context), OperandParser.Parse(RightOperand, context));
	}

	private readonly IBinaryOperation operation;

	private readonly string left;

	private readonly string right;

	public BinaryExpression(string[] parts, IBinaryOperation operation) {
		int num = 2;
		if (parts.Length < 3)
		{
			throw new ArgumentOutOfRangeException(
				LanvoDex.Actions.PdfNamedAction.DecryptString("", num),
				LanvoDex.Actions.PdfNamedAction.DecryptString("", num));
		}
		left = parts[1];
		right = parts[2];
		this.operation = operation;
	}
}
#endif
internal class OperandParser {
	public static double Parse(string text, EvaluationContext context) {
		double value = InvariantConvert.TryParseDoubleInvariant(text);
		if (double.IsNaN(value))
		{
			return context.GetValue(text);
		}
		return value;
	}

	public OperandParser()
	{
	}
}
internal class GrayscaleEffect : EffectRendererBase, IDmlEffect {
	public GrayscaleEffect(ThemeResolver theme)
	: base(theme)
	{
	}

	public override void Apply(ImageExporter exporter, LanvoDex.General.Paper.Base.FileFormat format, IColorMapper context) {
		exporter.Image.MergeTarget(GetMatrix());
	}

	LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectOrder IDmlEffect.Order {
		get { return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectOrder.GrayScaleEffect; }
	}

	protected override SolidBrush2 ApplyEffect(SolidBrush2 brush, IColorMapper context) {
		return new SolidBrush2(ColorTransformMatrix.TransformColor(brush.CreateDefault, GetMatrix()));
	}

	private ColorTransformMatrix GetMatrix() {
		return ColorMatrixFactory.GetGrayscaleMatrix();
	}
}
internal class AlphaEffect : EffectRendererBase {
	public AlphaEffect(ThemeResolver theme)
	: base(theme)
	{
	}

	public ScaledValue Order {
		get { return amount; }
	}

	public ScaledValue Amount {
		set { amount = value; }
	}

	private ScaledValue amount = new ScaledValue(0.0);
}
internal class Percentage {
	private static readonly Regex pattern;

	private readonly string text;

	private double value;

	public Percentage(double value) {
		int num = 0;
		text = InvariantConvert.FormatDoubleWithSixPattern(value * 100.0) + LanvoDex.Actions.PdfNamedAction.DecryptString("", num);
		this.value = value;
	}

	public Percentage(string source) {
		string candidate = source ?? string.Empty;
		text = pattern.IsMatch(candidate) ? candidate : string.Empty;
		value = 0.0;
		ParseText();
	}

	public double Value {
		get { return value; }
	}

	public string Text {
		get { return text; }
	}

	public bool Equals(Percentage other) {
		if (object.ReferenceEquals(null, other)) {
			return false;
		}
		if (object.ReferenceEquals(this, other)) {
			return true;
		}
		if (!object.Equals(other.text, text)) {
			return false;
		}
		return other.value.Equals(value);
	}

	public override bool Equals(object obj) {
		if (object.ReferenceEquals(null, obj)) {
			return false;
		}
		if (object.ReferenceEquals(this, obj)) {
			return true;
		}
		if (obj.GetType() != typeof(Percentage)) {
			return false;
		}
		return Equals((Percentage)obj);
	}

	public override int GetHashCode() {
		int hash = text != null ? text.GetHashCode() : 0;
		return hash * 397 ^ value.GetHashCode();
	}

	private void ParseText() {
		if (Text.Length == 0) {
			value = 0.0;
			return;
		}
		string arg = Text.Substring(0, Text.Length - 1);
		double num = InvariantConvert.ParseDoubleOrZero(arg);
		value = num / 100.0;
	}

	static Percentage()
	{
		int num = 11;
		pattern = new Regex(
			LanvoDex.Actions.PdfNamedAction.DecryptString("", num),
			RegexOptions.Compiled);
	}
}
