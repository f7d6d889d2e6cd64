/*
 * Replaces a node with a rasterized image of it for the blur effect, unless quality mode is low.
 * It measures the node's bounds, renders the node onto a bitmap canvas, saves it as PNG through
 * the image renderer built in the constructor, and wraps the bytes in a new node centred on the
 * original bounds. Locked, scale and offset are read and written straight through to that
 * renderer.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;

internal partial class BlurEffect : EffectBase
{

	#region Constructors

	internal BlurEffect(LayoutContext2 gc)
		: this(gc, PsUnits.Emu)
	{
	}

	internal BlurEffect(LayoutContext2 gc, PsUnits units)
		: base(gc, units)
	{
		_renderer = new ImageRenderer(gc.ContextContainer);
		_renderer.IsInherited = false;
	}

	#endregion

	#region Properties

	public override TreeNode Process(TreeNode node)
	{
		if (SettingsProvider.Options.QualityMode == QualityModeEnum.Low)
		{
			return node;
		}
		return CreateInstance(node);
	}

	private TreeNode CreateInstance(TreeNode node)
	{
		RectangleF bounds = GetMeasurer().GetBounds(node);
		// A node with zero width or height has nothing to rasterize and is returned unchanged.
		if (AngleMath.IsZero(bounds.Width) || AngleMath.IsZero(bounds.Height))
		{
			return node;
		}

		byte[] data;
		using (BitmapCanvas canvas = new BitmapCanvas(RenderSource(node)))
		{
			FadeImageEncoder encoder = new FadeImageEncoder(canvas);
			_renderer.Save(encoder, LanvoDex.General.Paper.Base.FileFormat.Png, null);
			// The bytes are taken before the using block disposes the canvas.
			data = encoder.ToArray();
		}

		ImageData image = BitmapFactory.Load(data);
		// Pixel sizes are divided by the unit scale to return to node units.
		SizeF size = new SizeF((float)image.Width / GetUnitScale(), (float)image.Height / GetUnitScale());
		// Centres the image on the bounds, e.g. an image 20 units wider than the bounds starts 10
		// units further left.
		float x = bounds.X - (size.Width - bounds.Width) / 2f;
		float y = bounds.Y - (size.Height - bounds.Height) / 2f;

		TreeNode result = new TreeNode();
		result.Add(new ElementSource(new PointF(x, y), size, data));
		return result;
	}

	public override bool IsEnabled
	{
		get { return true; }
	}

	public override DmlShapeEffectType EffectKind
	{
		get { return DmlShapeEffectType.Blur; }
	}

	internal bool IsLocked
	{
		get
		{
			return _renderer.IsLocked;
		}
	}

	internal void SetLocked(bool value)
	{
		_renderer.IsLocked = value;
	}

	internal double Scale
	{
		get
		{
			return _renderer.Scale;
		}
	}

	internal void SetScale(double value)
	{
		_renderer.Scale = value;
	}

	internal ColorSample Offset
	{
		get
		{
			return _renderer.Offset;
		}
	}

	internal void SetOffset(ColorSample value)
	{
		_renderer.Offset = value;
	}

	#endregion
	
}
