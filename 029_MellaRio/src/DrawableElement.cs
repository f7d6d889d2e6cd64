using System.Drawing;

/// <summary>
/// Base class of the elements that are able to paint themselves onto a shape group
/// at a given point.
/// </summary>
internal abstract class DrawableElement
{
	#region Local storage

	public float OffsetX = 0;

	public float OffsetY = 0;

	#endregion

	#region Functions

	/// <summary>
	/// This function paints the drawable onto the render context specified.
	/// </summary>
	/// <param name="rc">the render context drawables will paint on</param>
	/// <param name="point">define the basic point where drawing operation started</param>
	public abstract void Draw(ref ShapeGroup rc, PointF point);
	#endregion
}
