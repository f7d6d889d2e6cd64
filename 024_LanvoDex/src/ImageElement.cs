/*
 * Holds an element's bounds, its X and Y scale and a pair of scale factors, and builds an empty
 * bitmap the size of the bounds; the parent link is set only through SetParent, never by the
 * constructor.
 */
using System;
using System.Drawing;

internal class ImageElement : ColorNormalizer {
	private double scaleX;
	private double scaleY;
	private ColorNormalizer parent;
	private Rectangle bounds;
	private float[] scaleFactors;
	
	public ImageElement(Object obj,Rectangle rectangle,ColorTransformBase transform,double d,double d1,double[] ad) {
		// The argument order is crossed: d becomes the Y scale and d1 the X scale.
		SetScaleY(d);
		SetScaleX(d1);
		SetBounds(rectangle);
		SetScaleFactors(ad);
    }
	
	public Object CreateState() {
		return new Object();
	}

	public void SetValue(Object value) {
	}
	
	public Rectangle GetBounds() {
		return bounds;
	}

	public Rectangle GetBoundsCopy() {
		return GetBounds();
	}

	public void SetBounds(Rectangle rectangle) {
		bounds = rectangle;
	}

	public ColorNormalizer GetParent() {
		return parent;
	}

	public void SetParent(ColorNormalizer value) {
		parent = value;
	}

	public double GetScaleX() {
		return scaleX;
	}

	public void SetScaleX(double d) {
		scaleX = d;
	}
	
	public Image RenderImage() {
		RectangleF rectangle = GetBounds();
		// A zero width or height gives null instead of a bitmap.
		if(rectangle.Height==0f||rectangle.Width==0f){
			return null;
		}
		Image image = new Bitmap(bounds.Width, bounds.Height);
		return image;
	}

	public double GetScaleY() {
		return scaleY;
	}

	public void SetScaleY(double d) {
		scaleY = d;
	}
	
	public double[] GetScaleFactors() {
		if(scaleFactors==null) return null;
		// Returns a new array on each call, widened from the stored floats, so values keep only
		// float precision.
		return new double[] { scaleFactors[0], scaleFactors[1] };
	}

	public void SetScaleFactors(double[] ad) {
		if(ad==null){
			scaleFactors = null;
			return;
		}
		// Only ad[0] and ad[1] are read, and the float array is reused once it has been allocated.
		if(scaleFactors==null) scaleFactors=new float[2];
		scaleFactors[0]=(float)ad[0];
		scaleFactors[1]=(float)ad[1];
		
	}
}
