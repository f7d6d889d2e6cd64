/*
 * Holds border settings (enabled, hidden, rotation and a color value). Write passes them to the
 * processor's AddBorder, with Rotation converted by ByteConverter.ToInt, and the style reports
 * Blur as its effect order.
 */
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class ShapeStyle : ContextBase, IEffectOrder
{
	private bool _enabled;

	private double _rotation;

	private bool _hidden;

	private ColorValue2 _transform;

	public ShapeStyle(IThemeResolver resolver)
		: base(resolver)
	{
	}

	public override void Write(ImageProcessor processor, FileFormat format, IColorFilter filter)
	{
		processor.AddBorder(ByteConverter.ToInt(Rotation), Enabled, Hidden, Transform);
	}

	public bool Enabled
	{
		get
		{
			return _enabled;
		}
		set
		{
			_enabled = value;
		}
	}

	public double Rotation
	{
		get
		{
			return _rotation;
		}
		set
		{
			_rotation = value;
		}
	}

	public bool Hidden
	{
		get
		{
			return _hidden;
		}
		set
		{
			_hidden = value;
		}
	}

	internal ColorValue2 Transform
	{
		get
		{
			return _transform;
		}
		set
		{
			_transform = value;
		}
	}

	DmlEffectOrder IEffectOrder.Order
	{
		get
		{
			// The order is fixed at Blur whatever the property values are.
			return DmlEffectOrder.Blur;
		}
	}
}
