/*
 * Holds an ordered list of path commands and turns them into figures on a ShapePath. ApplyFill
 * moves the context by the offset and scale, then feeds each command into the current figure. A
 * FlagApplier, or an AnchoredPoint once the figure has segments, closes the figure so the next
 * command starts a new one, and empty figures are dropped. CreateFillNode builds a new path,
 * attaches a stroke brush and a shaded brush as needed, and returns null when it attaches neither
 * or when anything throws.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class PathFill2
{
	public ArrayList Items()
	{
		return this.items;
	}

	public double Offset()
	{
		return this.offset;
	}

	public void Offset(double value)
	{
		this.offset = value;
	}

	public double Scale()
	{
		return this.scale;
	}

	public void Scale(double value)
	{
		this.scale = value;
	}

	public bool Visible()
	{
		return this.visible;
	}

	public void Visible(bool value)
	{
		this.visible = value;
	}

	public DmlPathFillMode FillMode()
	{
		return this.fillMode;
	}

	public void FillMode(DmlPathFillMode value)
	{
		this.fillMode = value;
	}

	internal void Render(ShapePath path, IShapeNode context)
	{
		if (this.FillMode() == DmlPathFillMode.None)
		{
			return;
		}
		this.ApplyFill(context, path);
	}

	internal void AddChild(ITableWriter child)
	{
		if (child == null)
		{
			return;
		}
		// Null commands are dropped, so Items holds only non-null writers.
		this.items.Add(child);
	}

	internal ShapePath CreateFillNode(IShapeNode context)
	{
		// A fill that is both hidden and in None mode returns null before any path is built.
		if (!this.Visible() && this.FillMode() == DmlPathFillMode.None)
		{
			return null;
		}
		ShapePath result;
		try
		{
			ShapePath path = new ShapePath();
			this.ApplyFill(context, path);
			if (this.Visible())
			{
				path.Options(context.Brush());
			}
			if (!context.IsVisible())
			{
				// The shaded brush is only added when the context reports it is not visible.
				path.Style(this.CreateShadedBrush(context, path));
			}
			if (path.Options() != null || path.Style() != null)
			{
				result = path;
			}
			else
			{
				result = null;
			}
		}
		catch (Exception)
		{
			// Any failure returns null, including the exception CreateColorTransform throws for an
			// unknown mode.
			result = null;
		}
		return result;
	}

	protected virtual void ApplyFill(IShapeNode context, ShapePath path)
	{
		context.Move(this.Offset(), this.Scale());
		PathFigure2 figure = null;
		foreach (object obj in this.Items())
		{
			ITableWriter writer = (ITableWriter)obj;
			if (figure == null)
			{
				figure = new PathFigure2();
			}
			writer.WriteTable(context, figure);
			// This check runs after the command has written, so the closing command's own segments
			// stay in the figure it ends.
			if (writer is FlagApplier || (writer is AnchoredPoint && figure.GetCount() > 0))
			{
				this.AddFigure(path, figure);
				figure = null;
			}
		}
		if (figure != null)
		{
			this.AddFigure(path, figure);
		}
	}

	/// <summary>
	/// Darken modes dim (shade) with 0.6 or 0.8, lighten modes tint with 0.6 or 0.8; the Less variants
	/// use 0.8. None and Norm give no transform, and any other value throws.
	/// </summary>
	private ColorModifier CreateColorTransform()
	{
		switch (this.FillMode())
		{
		case DmlPathFillMode.Darken:
			return new BrightnessFilter2(ScaledValue.FromValue(0.6));
		case DmlPathFillMode.DarkenLess:
			return new BrightnessFilter2(ScaledValue.FromValue(0.8));
		case DmlPathFillMode.Lighten:
			return new ScaleTransformer(ScaledValue.FromValue(0.6));
		case DmlPathFillMode.LightenLess:
			return new ScaleTransformer(ScaledValue.FromValue(0.8));
		case DmlPathFillMode.None:
		case DmlPathFillMode.Norm:
			return null;
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	private PsBrush CreateShadedBrush(IShapeNode context, ShapePath path)
	{
		if (this.FillMode() == DmlPathFillMode.None)
		{
			return null;
		}
		ColorModifier transform = this.CreateColorTransform();
		// For Norm, the transform is null and Draw still receives the path.
		return context.Draw(transform, path);
	}

	private void AddFigure(ShapePath path, PathFigure2 figure)
	{
		if (figure.GetCount() > 0)
		{
			path.Add3(figure);
		}
	}

	private readonly ArrayList items = new ArrayList();

	/// <summary>
	/// Offset and scale both default to -1 and are passed to Move as they are.
	/// </summary>
	private double scale = -1.0;

	private bool visible = true;

	private DmlPathFillMode fillMode;

	private double offset = -1.0;
}
