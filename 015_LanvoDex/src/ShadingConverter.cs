/*
 * Converts a shading dictionary into WPF gradient brushes by sampling its functions through
 * GetColor at evenly spaced parameter values to make gradient stops. Axial shadings become linear
 * gradients along the coordinate axis, and radial shadings become radial gradients between two
 * circles; the domain defaults to 0 through 1. The Create methods return the brush and apply the
 * shading matrix when one is given. The Draw methods instead fill the current clip area, trimmed
 * to the page and mapped into shading space, through the graphics target. Every y value is negated
 * so that the upward PDF axis fits the brush's downward one.
 */
using System;
using System.Windows.Media;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;
using System.Windows;

internal partial class ShadingConverter{
/// <summary>
/// The target supplies the clip, the media box and the current transformation, and the Draw methods
/// fill through it.
/// </summary>
private GraphicsTarget target;
private PdfNumber shadingType;
private PdfDictionary shadingDictionary;
/// <summary>
/// Holds the parameter range as two numbers; when it is null every method uses 0 through 1.
/// </summary>
private PdfArray domain;
private PdfArray extend;
/// <summary>
/// Read by position: x0, y0, x1, y1 on the axial path, and x0, y0, r0, x1, y1, r1 on the radial
/// path.
/// </summary>
private PdfArray coordinates;
private LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace;
private IFlagHolder colorSpaceObject;
/// <summary>
/// The number of functions picks the color branch in GetColor: one, three or four.
/// </summary>
private LanvoDex.General.Render.Function.PDFFunction[] functions;
private IFlagHolder backgroundColor;
private IFlagHolder boundingBox;
/// <summary>
/// Caps the radial step count; the loop runs from 0 to step inclusive, so a radial brush gets at
/// most 1025 stops.
/// </summary>
private const int MaxRadialSteps = 1024;
internal ShadingConverter(GraphicsTarget graphicsTarget, PdfDictionary dictionary, LanvoDex.General.Render.ColorSpace.PDFColorSpace space){
target=graphicsTarget;
shadingDictionary=dictionary;
colorSpace=space;
// Runs after the three fields are assigned, so Initialize can use any of them.
Initialize();
 }
/// <summary>
/// Evaluates the functions at the input and packs the result as an opaque color. With one function,
/// its whole output goes through the color space; with three, the first output of each forms the
/// components; with four, the outputs are taken as C, M, Y, K and converted without the color
/// space. Any other count, including zero, gives opaque white.
/// </summary>
private Color GetColor(float[] input, LanvoDex.General.Render.Function.PDFFunction[] functionList, LanvoDex.General.Render.ColorSpace.PDFColorSpace space){
float[] rgb;
if(functionList.Length==1){
float[] values=functionList[0].Calculate(input);
float[] converted=space.ToRGB(values);
// Components are scaled by 255 and truncated, so 0.5 becomes 127; index 2 of the converted array
// feeds red and index 0 feeds blue.
return Color.FromArgb(255,(byte)(converted[2]*255),(byte)(converted[1]*255),(byte)(converted[0]*255));
}else if(functionList.Length==3){
float first=functionList[0].Calculate(input)[0];
float second=functionList[1].Calculate(input)[0];
float third=functionList[2].Calculate(input)[0];
rgb=space.ToRGB(new float[]{first,second,third});
return Color.FromArgb(255,(byte)(rgb[2]*255),(byte)(rgb[1]*255),
(byte)(rgb[0]*255));
}else if(functionList.Length==4){
float C=functionList[0].Calculate(input)[0];
float M=functionList[1].Calculate(input)[0];
float Y=functionList[2].Calculate(input)[0];
float K=functionList[3].Calculate(input)[0];
double r;
double g;
double b;
// CMYKtoRGB's outputs are cast to byte with no scaling, unlike the other branches.
ImageUtils.CMYKtoRGB(C, M,Y,K, out r, out g, out b);
return Color.FromArgb(255,(byte)r,(byte)g,(byte)b);

}
return Color.FromArgb(255,255,255,255);
}
/// <summary>
/// Projects (x, y) onto the axis from (x0, y0) to (x1, y1) as a fraction s of its length, then maps
/// s into t0..t1, giving t0 before the start and t1 past the end. For the axis (0,0)-(10,0) and the
/// point (5,3), s = 50/100 = 0.5, which is the midpoint of t0..t1.
/// </summary>
private float GetAxisValue(float x0, float y0, float x1, float y1, float t0, float t1, float x, float y){
float value;
value = ((x1 - x0) * (x - x0) + (y1 - y0) * (y - y0)) /
((x1 - x0) * (x1 - x0) + (y1 - y0) * (y1 - y0));
if(value<0){
value=t0;
 }else if(value>=0&&value<=1){
value=t0+(t1-t0)*value;
}
else{
// A zero-length axis makes s NaN, which fails both comparisons above and lands here, returning t1.
value=t1;
}
return value;
}
/// <summary>
/// Closed-form inverse of a 2D affine matrix, with each term divided by the determinant M11*M22 -
/// M12*M21. For a scale of 2 in x with offset 10, the determinant is 2 and the result has M11 = 0.5
/// and OffsetX = -5, so 2x + 10 maps back to x.
/// </summary>
private Matrix Invert(Matrix matrix){
return new Matrix(matrix.M22 / (matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21), -matrix.M12 / (matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21), -matrix.M21 / (matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21), matrix.M11 / (matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21), (matrix.M21 * matrix.OffsetY - matrix.M22 * matrix.OffsetX) / (matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21), (matrix.M12 * matrix.OffsetX - matrix.M11 * matrix.OffsetY) / (matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21));
}
/// <summary>
/// Builds a linear gradient in absolute units along the axis and returns it without drawing. It
/// returns null for a zero-length axis or when the clip is not a PathGeometry.
/// </summary>
private Brush CreateAxialBrush(IFlagHolder matrixObject){
 float x0 = (coordinates[0] as PdfNumber).FloatValue();
 float y0 = (coordinates[1] as PdfNumber).FloatValue();
 float x1 = (coordinates[2] as PdfNumber).FloatValue();
 float y1 = (coordinates[3] as PdfNumber).FloatValue();
			if (x0 == x1 && y0 == y1)
			{
				return null;
			}
			float t0 = 0f;
			float t1 = 1f;
			if (domain != null)
			{
				t0 = (domain[0] as PdfNumber).FloatValue();
				t1 = (domain[1] as PdfNumber).FloatValue();
			}
			GetColor(new float[] { t0 }, functions, colorSpace);
			GetColor(new float[] { t1 }, functions, colorSpace);
			// Samples 51 stops evenly: with t0 = 0 and t1 = 1, stop 25 gets t = 0.5 and offset
			// 0.5.
			int step = 50;
			LinearGradientBrush axialShading = new LinearGradientBrush();
			axialShading.MappingMode = BrushMappingMode.Absolute;
			
			// Negating y flips the upward PDF axis into the brush space, matching the page
			// rectangle that the Draw methods place at negative y.
			axialShading.StartPoint = new Point(x0, -y0);
			axialShading.EndPoint = new Point(x1, -y1);
			for (int i = 0; i <= step; i++)
			{
				float t = t0 + i * (t1 - t0) / step;
				GradientStop stop = new GradientStop();
				stop.Color = GetColor(new float[] { t }, functions, colorSpace);
				stop.Offset = i * 1f / step * 1f;
				axialShading.GradientStops.Add(stop);
			}
			
			PathGeometry clip = target.GetClip() as PathGeometry;
			if (clip == null)
			{
				return null;
			}
			System.Windows.Rect bounds = clip.Bounds;

			Rect rect = new Rect(0, -target.GetMediaBox().Height, target.GetMediaBox().Width,target.GetMediaBox().Height);
			bounds.Intersect(rect);
			Matrix worldMatrix= target.GetCurrentTransformation();
			bounds.Transform(Invert(worldMatrix));
			
			PdfArray matrix = matrixObject as PdfArray;
			// A Matrix entry with at least six numbers becomes the brush transform, with f negated
			// for the same y flip as the points.
			if (matrix != null && matrix.Count() >= 6)
			{
				float a = (matrix[0] as PdfNumber).FloatValue();
				float b = (matrix[1] as PdfNumber).FloatValue();
				float c = (matrix[2] as PdfNumber).FloatValue();
				float d = (matrix[3] as PdfNumber).FloatValue();
				float e = (matrix[4] as PdfNumber).FloatValue();
				float f = (matrix[5] as PdfNumber).FloatValue();
				axialShading.Transform = new MatrixTransform(a, b, c, d, e, -f);
			}
			return axialShading;
 	}
/// <summary>
/// Builds the same 51-stop linear gradient as CreateAxialBrush, then fills the clip area with it
/// instead of returning it.
/// </summary>
private void DrawAxialShading()
 {
 float x0 = (coordinates[0] as PdfNumber).FloatValue();
 float y0 = (coordinates[1] as PdfNumber).FloatValue();
 float x1 = (coordinates[2] as PdfNumber).FloatValue();
 float y1 = (coordinates[3] as PdfNumber).FloatValue();
			float t0 = 0f;
			float t1 = 1f;
			if (domain != null)
			{
				t0 = (domain[0] as PdfNumber).FloatValue();
				t1 = (domain[1] as PdfNumber).FloatValue();
			}
			GetColor(new float[] { t0 }, functions, colorSpace);
			GetColor(new float[] { t1 }, functions, colorSpace);
			int step = 50;
			Color[] colors = new Color[step + 1];
			float[] colorStops = new float[step + 1];
			for (int i = 0; i <= step; i++)
			{
				float t = t0 + i * (t1 - t0) / step;
				colors[i] = GetColor(new float[] { t }, functions, colorSpace);
				colorStops[i] = i * 1f / step;
			}
			LinearGradientBrush axialShading = new LinearGradientBrush();
			axialShading.MappingMode = BrushMappingMode.Absolute;
			axialShading.StartPoint = new Point(x0, -y0);
			axialShading.EndPoint = new Point(x1, -y1);
			for (int i = 0; i <= step; i++)
			{
				float t = t0 + i * (t1 - t0) / step;
				GradientStop stop = new GradientStop();
				stop.Color = GetColor(new float[] { t }, functions, colorSpace);
				stop.Offset = i * 1f / step * 1f;
				axialShading.GradientStops.Add(stop);
			}
			// Without a PathGeometry clip, nothing is drawn.
			PathGeometry clip = target.GetClip() as PathGeometry;
			if (clip == null)
			{
				return;
			}
			Rect bounds = clip.Bounds;
			// The page spans y from -height to 0 in this flipped space, so the intersection trims
			// the clip bounds to the page.
			Rect rect = new Rect(0, -target.GetMediaBox().Height, target.GetMediaBox().Width, target.GetMediaBox().Height);
			bounds.Intersect(rect);
			Matrix worldMatrix = target.GetCurrentTransformation();
			// Mapping through the inverse transformation puts the area in the same space as the
			// gradient coordinates.
			bounds.Transform(Invert(worldMatrix));
			target.FillRectangle(axialShading, bounds);
  }
/// <summary>
/// Returns start when the start radius is 0 and end when the end radius is 0. Otherwise it returns
/// end - (end - start) / (endRadius - startRadius); for start 0, end 10 and radii 2 and 4, that is
/// 10 - 10/2 = 5.
/// </summary>
private float GetFocalValue(float start, float end, float startRadius, float endRadius){
float value = 0f;
if (startRadius == 0f){
value = start;
}
else if (endRadius == 0f){
value = end;
}
else{
value = end - (end - start) / (endRadius - startRadius);
}
return value;
}
/// <summary>
/// Builds a radial gradient from the two circles and returns it without drawing. It returns null
/// when neither radius is positive, when the domain is empty, or when the clip is not a
/// PathGeometry.
/// </summary>
private Brush CreateRadialBrush(IFlagHolder matrixObject){
			float t0 = 0f;
			float t1 = 1f;
			if (domain != null)
			{
				t0 = (domain[0] as PdfNumber).FloatValue();
				t1 = (domain[1] as PdfNumber).FloatValue();
			}
			float x0 = (coordinates[0] as PdfNumber).FloatValue();
			float y0 = (coordinates[1] as PdfNumber).FloatValue();
			float r0 = (coordinates[2] as PdfNumber).FloatValue();
			float x1 = (coordinates[3] as PdfNumber).FloatValue();
			float y1 = (coordinates[4] as PdfNumber).FloatValue();
			float r1 = (coordinates[5] as PdfNumber).FloatValue();
			if (!(r0 > 0f) && !(r1 > 0f))
			{
				return null;
			}
			// An empty domain would also make the offset below divide by zero.
			if (t1 == t0)
			{
				return null;
			}
			RadialGradientBrush radialShading = new RadialGradientBrush();
			// The larger circle becomes the brush's center and radius, and the other circle's
			// center becomes its gradient origin; the smaller radius is not used. Equal radii take
			// the else branch.
			if (r1 > r0)
			{
				radialShading.GradientOrigin = new Point(x0, -y0);
				radialShading.Center = new Point(x1, -y1);
				radialShading.RadiusX = r1;
				radialShading.RadiusY = r1;
			}
			else
			{
				radialShading.GradientOrigin = new Point(x1, -y1);
				radialShading.Center = new Point(x0, -y0);
				radialShading.RadiusX = r0;
				radialShading.RadiusY = r0;
			}
			radialShading.MappingMode = BrushMappingMode.Absolute;
			// The step count is the larger coordinate span, truncated and clamped to
			// 50..MaxRadialSteps. Spans of 300 and -20 give 300 steps and 301 stops, while two
			// negative spans give 50.
			int step = (int)Math.Max(x1 - x0, y1 - y0);
			step = Math.Max(step, 50);
			step = Math.Min(step, MaxRadialSteps);
			for (int i = 0; i <= step; i++)
			{
				float t = t0 + i * (t1 - t0) / step;
				// The offset runs from 0 at the gradient origin to 1 at the brush edge, so the
				// domain is walked in reverse when the start circle is the larger one.
				float offset = r1 > r0 ? (t - t0) / (t1 - t0) : (t1 - t) / (t1 - t0);
				Color color = GetColor(new float[] { t }, functions, colorSpace);
				GradientStop stop = new GradientStop();
				stop.Color = color;
				stop.Offset = offset;
				radialShading.GradientStops.Add(stop);
			}
			PathGeometry clip = target.GetClip() as PathGeometry;
			if (clip == null)
			{
				return null;
			}
			Rect bounds = clip.Bounds;
			Rect rect = new Rect(0, -target.GetMediaBox().Height, target.GetMediaBox().Width, target.GetMediaBox().Height);
			bounds.Intersect(rect);
			Matrix worldMatrix = target.GetCurrentTransformation();
			bounds.Transform(Invert(worldMatrix));
			PdfArray matrix = matrixObject as PdfArray;
			// As in the axial brush, a six-number matrix becomes the transform with f negated.
			if (matrix != null && matrix.Count() >= 6)
			{
				float a = (matrix[0] as PdfNumber).FloatValue();
				float b = (matrix[1] as PdfNumber).FloatValue();
				float c = (matrix[2] as PdfNumber).FloatValue();
				float d = (matrix[3] as PdfNumber).FloatValue();
				float e = (matrix[4] as PdfNumber).FloatValue();
				float f = (matrix[5] as PdfNumber).FloatValue();
				radialShading.Transform = new MatrixTransform(a, b, c, d, e, -f);
			}
			return radialShading;
}
/// <summary>
/// Repeats the radial brush construction, then fills the clip bounds, trimmed to the page and
/// mapped through the inverse transformation, instead of returning the brush.
/// </summary>
private void DrawRadialShading(){
			float t0 = 0f;
			float t1 = 1f;
			if (domain != null)
			{
				t0 = (domain[0] as PdfNumber).FloatValue();
				t1 = (domain[1] as PdfNumber).FloatValue();
			}
			float x0 = (coordinates[0] as PdfNumber).FloatValue();
			float y0 = (coordinates[1] as PdfNumber).FloatValue();
			float r0 = (coordinates[2] as PdfNumber).FloatValue();
			float x1 = (coordinates[3] as PdfNumber).FloatValue();
			float y1 = (coordinates[4] as PdfNumber).FloatValue();
			float r1 = (coordinates[5] as PdfNumber).FloatValue();
			// Neither circle has a positive radius, so there is nothing to draw.
			if (!(r0 > 0f) && !(r1 > 0f))
			{
				return;
			}
			if (t1 == t0)
			{
				return;
			}
			RadialGradientBrush radialShading = new RadialGradientBrush();
			if (r1 > r0)
			{
				radialShading.GradientOrigin = new Point(x0, -y0);
				radialShading.Center = new Point(x1, -y1);
				radialShading.RadiusX = r1;
				radialShading.RadiusY = r1;
			}
			else
			{
				radialShading.GradientOrigin = new Point(x1, -y1);
				radialShading.Center = new Point(x0, -y0);
				radialShading.RadiusX = r0;
				radialShading.RadiusY = r0;
			}
			radialShading.MappingMode = BrushMappingMode.Absolute;
			int step = (int)Math.Max(x1 - x0, y1 - y0);
			step = Math.Max(step, 50);
			step = Math.Min(step, MaxRadialSteps);
			for (int i = 0; i <= step; i++)
			{
				float t = t0 + i * (t1 - t0) / step;
				float offset = r1 > r0 ? (t - t0) / (t1 - t0) : (t1 - t) / (t1 - t0);
				Color color = GetColor(new float[] { t }, functions, colorSpace);
				GradientStop stop = new GradientStop();
				stop.Color = color;
				stop.Offset = offset;
				radialShading.GradientStops.Add(stop);
			}
			PathGeometry clip = target.GetClip() as PathGeometry;
			if (clip == null)
			{
				return;
			}
			Rect bounds = clip.Bounds;
			Rect rect = new Rect(0, -target.GetMediaBox().Height, target.GetMediaBox().Width, target.GetMediaBox().Height);
			bounds.Intersect(rect);
			Matrix worldMatrix = target.GetCurrentTransformation();
			bounds.Transform(Invert(worldMatrix));
			target.FillRectangle(radialShading, bounds);
}
private void Finish(){
}
}
