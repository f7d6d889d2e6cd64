/*
 * Defines the abstract drawing contract a renderer must implement: filling and stroking boxes and
 * filling shapes on either a Canvas or a Surface, plus a current transform that can be translated,
 * scaled, replaced, read back or reset.
 */
using System.Drawing;

internal abstract class RenderBase
{
	public abstract void DrawBox(Canvas canvas, float x, float y, float width, float height);

	public abstract void DrawShape(Canvas canvas, Brush brush);

	public abstract void StrokeBox(Canvas canvas, float x, float y, float width, float height);

	public abstract void DrawShape(Surface surface, Brush brush);

	public abstract void DrawBox(Surface surface, float x, float y, float width, float height);

	public abstract void Translate(float dx, float dy);

	public abstract void Reset();

	public abstract void SetTransform(TransformMatrix matrix);

	public abstract void Scale(float factor);

	public abstract TransformMatrix GetTransform();

	public abstract void Move(float x, float y);

	public abstract void Resize(float width, float height);
}
