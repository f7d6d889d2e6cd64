/*
 * Measures shapes by rendering each one with layout settings inherited from its enclosing groups
 * and taking the size of its rotated bounds. GetLayoutSettings climbs from a shape to its parent,
 * then recursively combines each group's fit transform, scale and rotation with those of its
 * parent group, so nested groups accumulate; an object that is not a group yields default
 * settings.
 */
using System.Drawing;

internal class ShapeSizeCalculator : ILayoutOptions
{
	public System.Drawing.SizeF[] GetShapeSizes(ShapeObject[] shapes)
	{
		System.Drawing.SizeF[] array = new System.Drawing.SizeF[shapes.Length];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = GetShapeSize(shapes[i]);
		}
		return array;
	}

	private System.Drawing.SizeF GetShapeSize(ShapeObject shape)
	{
		LayoutSettings settings = GetLayoutSettings(shape);
		ShapeRenderer renderer = new ShapeRenderer(new PictureShape2((ShapeObject2)shape), settings, (RenderOptions)null);
		float rotation = ShapeLayout.GetRotation(shape);
		return ShapeLayout.ComputeShapeBounds(renderer, rotation).Size;
	}

	private LayoutSettings GetLayoutSettings(WelriTec.DocumentObject documentObject)
	{
		if (documentObject.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Shape)
		{
			return GetLayoutSettings(documentObject.ParentObject);
		}
		ShapeGroup3 group = ((documentObject.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup) ? ((ShapeGroup3)documentObject) : null);
		if (group == null)
		{
			return LayoutSettings.CreateDefault();
		}
		WelriTec.DocumentObject parentObject = group.ParentObject;
		LayoutSettings parentSettings = LayoutSettings.CreateDefault();
		// Only a parent that is itself a group contributes; otherwise the defaults stand in as the
		// outermost level.
		if (parentObject != null && parentObject.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup)
		{
			parentSettings = GetLayoutSettings(parentObject);
		}
		System.Drawing.SizeF sizeF = group.GetSize();
		TransformMatrix transform = ImageLayout.CreateFitTransform(group, sizeF, false);
		// Appending applies the group's own fit first and the parent's transform after it.
		transform.Multiply(parentSettings.GetTransform(), System.Drawing.Drawing2D.MatrixOrder.Append);
		TransformMatrix inverseTransform = ImageLayout.CreateFitTransform(group, sizeF, true);
		inverseTransform.Multiply(parentSettings.GetTransform(), System.Drawing.Drawing2D.MatrixOrder.Append);
		System.Drawing.SizeF sizeF2 = ImageLayout.OrientSize(group, parentSettings.GetScaleX(), parentSettings.GetScaleY());
		float width = sizeF2.Width;
		float height = sizeF2.Height;
		// Scale maps group coordinates to size, times the oriented parent scale: width 200 over
		// coordinate width 1000 with oriented width 1 gives 0.2.
		float scaleX = (float)(sizeF.Width / (double)group.GetCoordWidth()) * width;
		float scaleY = (float)(sizeF.Height / (double)group.GetCoordHeight()) * height;
		// Rotations add up along the chain of groups.
		float rotation = (float)((double)group.GetRotation() + parentSettings.GetRotation());
		return new LayoutSettings(transform, scaleX, scaleY, rotation);
	}
}
