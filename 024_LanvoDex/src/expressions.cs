/*
 * Gathers several small pieces of a document and drawing engine. An operator pops one stack value,
 * converts it to double and pushes its exponential. A list-style view reads three CSS properties
 * from a computed style, and a font table writes its raw program bytes when it holds a value. The
 * render context builds one set of metafile helpers around a shared graphics source and data
 * source, passing itself to most of them so they reach one another through its properties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

internal class ExpOperator : OperatorBase, IOperator
{
	/// <summary>
	/// Consumes one stack entry and pushes one result, so stack depth is unchanged; for example 0
	/// becomes 1 and 1 becomes about 2.718. An empty stack makes Pop throw.
	/// </summary>
	public override void evaluate(Stack<object> stack) {
		double value = to_double(stack.Pop());
		stack.Push(Math.Exp(value));
	}

	/// <summary>
	/// Forwards to the public override so both call paths run the same code.
	/// </summary>
	void IOperator.evaluate(Stack<object> stack) {
		evaluate(stack);
	}
}
internal class ListStyleProperties : StylePropertiesBase
{
	internal ListStyleProperties(ComputedStyle style) : base(style)
	{
	}
	/// <summary>
	/// Each property falls back to the value type's Default when the style has no entry, then
	/// resolves it; position and type are further mapped to model enums.
	/// </summary>
	public ListMarkerImage MarkerImage => get_value<ListStyleImageValue>(LanvoDex.General.Paper.Css.Model.PropertyType.ListStyleImage, ListStyleImageValue.Default).Resolve();
	public LanvoDex.General.Paper.Css.Model.ListStylePosition MarkerPosition => get_value<ListStylePositionValue>(LanvoDex.General.Paper.Css.Model.PropertyType.ListStylePosition, ListStylePositionValue.Default).Resolve().ToModel();
	public LanvoDex.General.Paper.Css.Model.ListStyleType MarkerType => get_value<ListStyleTypeValue>(LanvoDex.General.Paper.Css.Model.PropertyType.ListStyleType, ListStyleTypeValue.Default).Resolve().ToModel();
}
internal class WordMLNamespaces
{
	internal const string drawingMLnamespace = "http://schemas.microsoft.com/office/word/2003/wordml";
	internal const string transformNamespace = "http://www.w3.org/1999/XSL/Transform";
	internal const string auxHintNamespace = "http://schemas.microsoft.com/office/word/2003/auxHint";
	internal const string xslNamespace = "http://www.w3.org/1999/XSL/Format";
}
internal class FpgmTable : FontTable
{
	public new const string key = "fpgm";
	public const string EmbeddedPrefix = "fpgm";
	internal byte[] script;
	public FpgmTable(FontFileReader reader) : base(reader)
	{
	}
	public FpgmTable(FontFile font, uint offset, uint length, uint checkSum) : base(font, offset, length, checkSum)
	{
	}
	/// <summary>
	/// With a value present, the output is rebuilt from script alone, which is empty if script is
	/// null; otherwise the base class produces the bytes.
	/// </summary>
	internal override void WriteTableBytes(out byte[] tableContentBinary, out uint index, out uint checksum) {
		if (has_value()) {
			using (var memoryStream = new MemoryStream()) {
				// The using block disposes only the memory stream, after WriteTableInternal
				// returns.
				FontBinaryWriter binaryWriter = new FontBinaryWriter(memoryStream, true);
				if (script != null) {
					binaryWriter.WriteBytes(script);
				}
				WriteTableInternal(binaryWriter, memoryStream, out tableContentBinary, out index, out checksum);
			}
		} else {
			base.WriteTableBytes(out tableContentBinary, out index, out checksum);
		}
	}
}
internal class MetafileRenderContext
{
	private readonly RecordParser _parser;
	private readonly ImageDataSource _renderState;
	private readonly ViewportHandler _viewport;
	private readonly GraphicsSource _graphicsProvider;
	private readonly ClipRegionHandler _clipHandler;
	private readonly BrushFactory _brushHandler;
	private readonly PathGeometry _pathBuilder;
	private readonly GeometryRenderer _pathRenderer;
	private readonly FontResolver _fontHandler;
	private readonly PenFactory _penHandler;
	private bool _isCompleted;
	/// <summary>
	/// The path renderer needs the path builder created just before it. Helpers given this in their
	/// constructors would see null for any context field assigned after them, such as Parser or
	/// FontHandler.
	/// </summary>
	public MetafileRenderContext(GraphicsSource graphicsSource, SizeF size, ImageDataSource dataSource)
	{
		_graphicsProvider = graphicsSource;
		_renderState = dataSource;
		_pathBuilder = new PathGeometry(graphicsSource.GetGraphics());
		_pathRenderer = new GeometryRenderer(_pathBuilder);
		_clipHandler = new ClipRegionHandler(this);
		_brushHandler = new BrushFactory(this);
		_viewport = new ViewportHandler(this, size);
		_parser = new RecordParser(this);
		_fontHandler = new FontResolver(this);
		_penHandler = new PenFactory();
		// Completion starts from the data source's flag but lives here afterwards; the IsCompleted
		// setter does not write back to the data source.
		_isCompleted = dataSource.Completed;
	}
	public bool IsCompleted
	{
		get
		{
			return _isCompleted;
		}
		set
		{
			_isCompleted = value;
		}
	}
	public RecordParser Parser
	{
		get
		{
			return _parser;
		}
	}
	public ImageDataSource RenderState
	{
		get
		{
			return _renderState;
		}
	}
	public FontResolver FontHandler
	{
		get
		{
			return _fontHandler;
		}
	}
	public ViewportHandler Viewport
	{
		get
		{
			return _viewport;
		}
	}
	public GeometryRenderer PathRenderer
	{
		get
		{
			return _pathRenderer;
		}
	}
	public PathGeometry PathBuilder
	{
		get
		{
			return _pathBuilder;
		}
	}
	public ClipRegionHandler ClipHandler
	{
		get
		{
			return _clipHandler;
		}
	}
	public BrushFactory BrushHandler
	{
		get
		{
			return _brushHandler;
		}
	}
	/// <summary>
	/// Read through RenderState on each access, so it follows the data source's current record
	/// state.
	/// </summary>
	public RecordStateValue RecordState
	{
		get
		{
			return RenderState.RecordState;
		}
	}
	public GraphicsSource GraphicsProvider
	{
		get
		{
			return _graphicsProvider;
		}
	}
	public PenFactory PenHandler
	{
		get
		{
			return _penHandler;
		}
	}

	/// <summary>
	/// Flags warnings on the data source without logging a message.
	/// </summary>
	public void SkipRecord(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType recordType)
	{
		UnsupportedRecords.Add(recordType);
		RenderState.HasWarnings = true;
	}

	/// <summary>
	/// Both warning methods log a layout warning from the metafile source and set HasWarnings, so
	/// callers need no separate flag update.
	/// </summary>
	public void ReportWarning(string message) {
		RecordState.LogWarning(LanvoDex.General.Paper.Base.WarningTypeCore.Layout, LanvoDex.General.Paper.Base.WarningSourceCore.Metafile, message);
		RenderState.HasWarnings = true;
	}

	public void ReportWarningDetail(string message, string detail) {
		RecordState.LogWarning(LanvoDex.General.Paper.Base.WarningTypeCore.Layout, LanvoDex.General.Paper.Base.WarningSourceCore.Metafile, message, (object)detail);
		RenderState.HasWarnings = true;
	}

	/// <summary>
	/// Does nothing, so calling it for each record has no effect.
	/// </summary>
	public void OnRecordStart(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType recordType) {
	}
}
