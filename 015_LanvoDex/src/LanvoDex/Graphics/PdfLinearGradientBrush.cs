/*
 * Builds a PDF linear gradient brush from two colors and either two points, a rectangle with a
 * mode, or a rectangle with an angle. Each constructor first chains to the private two-color
 * constructor, which sets up a two-stop color blend and the sampled function. It then works out
 * the start and end points and writes them into the shading through SetCoordinates. The Blend,
 * InterpolationColors and LinearColors setters share the linearColors, colorBlend and blend
 * fields, and each ends with ResetFunction so the function always matches the current colors.
 */
using System;
using System.Drawing;
using LanvoDex.Exceptions;
namespace LanvoDex.Graphics
{
	public class PdfLinearGradientBrush : PdfGradientBrush
	{
		/// <summary>
		/// Holds the two end colors, or null after InterpolationColors is assigned; Blend depends
		/// on it being set.
		/// </summary>
		private PdfRGBColor[] linearColors;
		/// <summary>
		/// Drives the sampled function: either built from blend and linearColors, or supplied
		/// directly through InterpolationColors.
		/// </summary>
		private PdfColorBlend colorBlend;
		private PdfBlend blend;
		/// <summary>
		/// Gradient axis ends in page coordinates; kept so Clone can rewrite them into a fresh
		/// shading.
		/// </summary>
		private System.Drawing.PointF startPoint;
		private System.Drawing.PointF endPoint;
		/// <summary>
		/// Stays empty for the two-point constructor, so GetCornerPoint and Rectangle only mean
		/// something for the rectangle-based constructors.
		/// </summary>
		private System.Drawing.RectangleF rectangle;
		public PdfBlend Blend
		{
			get
			{
				return this.blend;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("畆攈刊暌爎樐氒鈔隖蔘鴚鼜ꁞꑠ식ퟢ颤赦˨෪☬㬮湰紲耴舶琸琺琼琦瑂瑄瑆瑈瑊瑌靎靐青靔靖", 5));
				}
				// A blend needs the two linear colors to expand; after InterpolationColors has
				// cleared them, setting Blend fails until LinearColors is set again.
				if (this.linearColors == null)
				{
					throw new System.NotSupportedException(LanvoDex.Actions.PdfNamedAction.DecryptString("畆攈刊暌爎樐氒鈔隖蔘鴚鼜ꁞꑠ식ퟢ颤赦˨෪☬㬮湰紲耴舶ëß", 5));
				}
				this.blend = value;
				this.colorBlend = this.blend.BuildColorBlend(this.linearColors, base.ColorSpace);
				this.ResetFunction();
			}
		}
		public PdfColorBlend InterpolationColors
		{
			get
			{
				return this.colorBlend;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("瑊瑌靎靐青靔靖絆絎絖絒絔紾紨紪紬紮", 14));
				}
				// Explicit interpolation colors replace both the blend and the linear colors, so
				// later reads of Blend and LinearColors return null.
				this.blend = null;
				this.linearColors = null;
				this.colorBlend = value;
				this.ResetFunction();
			}
		}
		public PdfRGBColor[] LinearColors
		{
			get
			{
				return this.linearColors;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("絆絎絖絒絔紾紨紪紬紮細紲紴紶紸", 19));
				}
				// Only value[0] and value[1] are used; extra entries are ignored, and shorter
				// arrays are rejected.
				if (value.Length < 2)
				{
					throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("絆絎絖絒絔紾紨紪紬紮細紲紴紶紸", 19), LanvoDex.Actions.PdfNamedAction.DecryptString("絆絎絖絒絔紾紨紪紬紮細紲紴紶紸", 19));
				}
				if (this.linearColors == null)
				{
					this.linearColors = new PdfRGBColor[]
					{
						value[0],
						value[1]
					};
				}
				else
				{
					this.linearColors[0] = value[0];
					this.linearColors[1] = value[1];
				}
				// An existing blend is reapplied to the new end colors; without one, the brush
				// falls back to a plain two-stop blend at positions 0 and 1.
				if (this.blend != null)
				{
					this.colorBlend = this.blend.BuildColorBlend(this.linearColors, base.ColorSpace);
				}
				else
				{
					this.colorBlend = new PdfColorBlend(2)
					{
						Colors = this.linearColors,
						Positions = new float[]
						{
							0f,
							1f
						}
					};
				}
				this.ResetFunction();
			}
		}
		/// <summary>
		/// Regenerates the shading function from colorBlend in the current color space; every
		/// color-changing setter calls it last.
		/// </summary>
		internal override void ResetFunction()
		{
			base.Function = this.colorBlend.CreateSampledFunction(base.ColorSpace);
		}
		public System.Drawing.RectangleF Rectangle
		{
			get
			{
				return this.rectangle;
			}
		}
		/// <summary>
		/// Reads two flags from a two-entry array in the shading; if the array is absent, the
		/// result is None.
		/// </summary>
		public PdfExtend Extend
		{
			get
			{
				PdfExtend pdfExtend = PdfExtend.None;
				PdfArray array = base.Shading.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("絆絎", 5)) as PdfArray;
				if (array != null)
				{
					PdfActionState start = array.GetAt(0) as PdfActionState;
					PdfActionState end = array.GetAt(1) as PdfActionState;
					if (start.Enabled)
					{
						pdfExtend |= PdfExtend.Start;
					}
					if (end.Enabled)
					{
						pdfExtend |= PdfExtend.End;
					}
				}
				return pdfExtend;
			}
			set
			{
				PdfArray array = base.Shading.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("絸絺絿綁綃綅綇綉", 3)) as PdfArray;
				// The array is created on first assignment with both flags off, then updated in
				// place on later assignments.
				if (array == null)
				{
					array = new PdfArray();
					PdfActionState start = new PdfActionState(false);
					PdfActionState end = new PdfActionState(false);
					array.Add(start);
					array.Add(end);
					base.Shading.SetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("絸絺絿綁綃綅綇綉", 3), array);
				}
				PdfActionState startState = array.GetAt(0) as PdfActionState;
				PdfActionState endState = array.GetAt(1) as PdfActionState;
				// Bit 1 of the value controls the start flag and bit 2 the end flag, so a value of
				// 3 turns both on.
				startState.Enabled = ((int)value & 1) > 0;
				endState.Enabled = ((int)value & 2) > 0;
			}
		}
		private static System.Drawing.PointF Add(System.Drawing.PointF first, System.Drawing.PointF second)
		{
			float x = first.X + second.X;
			float y = first.Y + second.Y;
			return new System.Drawing.PointF(x, y);
		}
		private static System.Drawing.PointF Subtract(System.Drawing.PointF first, System.Drawing.PointF second)
		{
			float x = first.X - second.X;
			float y = first.Y - second.Y;
			return new System.Drawing.PointF(x, y);
		}
		private static float Dot(System.Drawing.PointF first, System.Drawing.PointF second)
		{
			return first.X * second.X + first.Y * second.Y;
		}
		private static System.Drawing.PointF Scale(System.Drawing.PointF point, float factor)
		{
			point.X *= factor;
			point.Y *= factor;
			return point;
		}
		/// <summary>
		/// Picks the rectangle corner in the quadrant the angle points into, using the Y-down
		/// convention, for example 45 gives (Right, Bottom). Exact multiples of 90 are handled by
		/// the caller. Angles between 270 and 360 give (Right, Top). Any other value, including a
		/// negative remainder such as -45, reaches the throw.
		/// </summary>
		private System.Drawing.PointF GetCornerPoint(float angle)
		{
			System.Drawing.PointF empty = System.Drawing.PointF.Empty;
			if (angle > 0f && angle < 90f)
			{
				empty = new System.Drawing.PointF(this.rectangle.Right, this.rectangle.Bottom);
			}
			else
			{
				if (angle > 90f && angle < 180f)
				{
					empty = new System.Drawing.PointF(this.rectangle.Left, this.rectangle.Bottom);
				}
				else
				{
					if (angle > 180f && angle < 270f)
					{
						empty = new System.Drawing.PointF(this.rectangle.Left, this.rectangle.Top);
					}
					else
					{
						if (angle <= 270f)
						{
							throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.DecryptString("絸絺絿綁綃綅綇綉綋綍綏綑締綕綗絰絲絺綁綃綅綇綉綋綍", 11));
						}
						empty = new System.Drawing.PointF(this.rectangle.Right, this.rectangle.Top);
					}
				}
			}
			return empty;
		}
		/// <summary>
		/// Shared setup for all public constructors: two colors at positions 0 and 1. The same
		/// array serves as linearColors and as the blend colors.
		/// </summary>
		private PdfLinearGradientBrush(PdfRGBColor color1, PdfRGBColor color2) : base(new PdfResourceMap())
		{
			this.linearColors = new PdfRGBColor[]
			{
				color1,
				color2
			};
			this.colorBlend = new PdfColorBlend(2);
			this.colorBlend.Positions = new float[]
			{
				0f,
				1f
			};
			this.colorBlend.Colors = this.linearColors;
			this.Initialize();
		}
		public PdfLinearGradientBrush(System.Drawing.PointF point1, System.Drawing.PointF point2, PdfRGBColor color1, PdfRGBColor color2) : this(color1, color2)
		{
			this.startPoint = point1;
			this.endPoint = point2;
			this.SetCoordinates(this.startPoint, this.endPoint);
		}
		/// <summary>
		/// Vertical and Horizontal run along the left and top edges. The diagonal modes run corner
		/// to corner.
		/// </summary>
		public PdfLinearGradientBrush(System.Drawing.RectangleF rect, PdfRGBColor color1, PdfRGBColor color2, PdfLinearGradientMode mode) : this(color1, color2)
		{
			this.rectangle = rect;
			switch (mode)
			{
			case PdfLinearGradientMode.Vertical:
				this.startPoint = new System.Drawing.PointF(rect.Left, rect.Top);
				this.endPoint = new System.Drawing.PointF(rect.Left, rect.Bottom);
				break;
			case PdfLinearGradientMode.ForwardDiagonal:
				this.startPoint = new System.Drawing.PointF(rect.Left, rect.Top);
				this.endPoint = new System.Drawing.PointF(rect.Right, rect.Bottom);
				break;
			case PdfLinearGradientMode.BackwardDiagonal:
				this.startPoint = new System.Drawing.PointF(rect.Right, rect.Top);
				this.endPoint = new System.Drawing.PointF(rect.Left, rect.Bottom);
				break;
			case PdfLinearGradientMode.Horizontal:
				this.startPoint = new System.Drawing.PointF(rect.Left, rect.Top);
				this.endPoint = new System.Drawing.PointF(rect.Right, rect.Top);
				break;
			default:
				throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("絸絺絿綁綃綅綇綉綋綍綏綑締綕綗", 3) + mode, LanvoDex.Actions.PdfNamedAction.DecryptString("絸絺絿綁綃綅綇綉綋綍綏綑締綕綗", 3));
			}
			this.SetCoordinates(this.startPoint, this.endPoint);
		}
		public PdfLinearGradientBrush(System.Drawing.RectangleF rect, PdfRGBColor color1, PdfRGBColor color2, float angle) : this(color1, color2)
		{
			this.rectangle = rect;
			// The C# remainder keeps the sign, so 405 becomes 45, but -45 stays -45.
			angle %= 360f;
			if (angle == 0f)
			{
				this.startPoint = new System.Drawing.PointF(rect.Left, rect.Top);
				this.endPoint = new System.Drawing.PointF(rect.Right, rect.Top);
			}
			else
			{
				if (angle == 90f)
				{
					this.startPoint = new System.Drawing.PointF(rect.Left, rect.Top);
					this.endPoint = new System.Drawing.PointF(rect.Left, rect.Bottom);
				}
				else
				{
					if (angle == 180f)
					{
						this.endPoint = new System.Drawing.PointF(rect.Left, rect.Top);
						this.startPoint = new System.Drawing.PointF(rect.Right, rect.Top);
					}
					else
					{
						if (angle == 270f)
						{
							this.endPoint = new System.Drawing.PointF(rect.Left, rect.Top);
							this.startPoint = new System.Drawing.PointF(rect.Left, rect.Bottom);
						}
						else
						{
							// Converts degrees to radians. The tangent is only reached for angles
							// other than 90 and 270, where it would blow up.
							double num = 0.017453292519943295;
							double num2 = (double)angle * num;
							double num3 = System.Math.Tan(num2);
							float num4 = this.rectangle.Left + (this.rectangle.Right - this.rectangle.Left) / 2f;
							float num5 = this.rectangle.Top + (this.rectangle.Bottom - this.rectangle.Top) / 2f;
							System.Drawing.PointF pointF = new System.Drawing.PointF(num4, num5);
							// Projects a point from the centre along the angle, using half the
							// width as the x reach and tan times x for y. Subtracting the centre
							// gives the direction vector pointF2.
							num4 = this.rectangle.Width / 2f * (float)System.Math.Cos(num2);
							num5 = (float)(num3 * (double)num4);
							num4 += pointF.X;
							num5 += pointF.Y;
							System.Drawing.PointF edgePoint = new System.Drawing.PointF(num4, num5);
							System.Drawing.PointF pointF2 = LanvoDex.Graphics.PdfLinearGradientBrush.Subtract(edgePoint, pointF);
							System.Drawing.PointF cornerPoint = this.GetCornerPoint(angle);
							// Projects the centre-to-corner vector onto the direction so the
							// gradient spans the whole rectangle. For rect (0,0,100,50) at 45:
							// centre (50,25), direction (35.36,35.36), corner (100,50). That gives
							// num6 = 75*35.36/2500 ≈ 1.06, start (87.5,62.5) and end (12.5,-12.5).
							float num6 = LanvoDex.Graphics.PdfLinearGradientBrush.Dot(LanvoDex.Graphics.PdfLinearGradientBrush.Subtract(cornerPoint, pointF), pointF2) / LanvoDex.Graphics.PdfLinearGradientBrush.Dot(pointF2, pointF2);
							this.startPoint = LanvoDex.Graphics.PdfLinearGradientBrush.Add(pointF, LanvoDex.Graphics.PdfLinearGradientBrush.Scale(pointF2, num6));
							this.endPoint = LanvoDex.Graphics.PdfLinearGradientBrush.Add(pointF, LanvoDex.Graphics.PdfLinearGradientBrush.Scale(pointF2, -num6));
						}
					}
				}
			}
			this.SetCoordinates(this.startPoint, this.endPoint);
		}
		/// <summary>
		/// Writes [x0 y0 x1 y1] into the shading. Each Y goes through PdfCanvas.ConvertY, while X
		/// values are stored unchanged.
		/// </summary>
		private void SetCoordinates(System.Drawing.PointF start, System.Drawing.PointF end)
		{
			PdfArray array = new PdfArray();
			array.Add(new PdfNumber(start.X));
			array.Add(new PdfNumber(PdfCanvas.ConvertY(start.Y)));
			array.Add(new PdfNumber(end.X));
			array.Add(new PdfNumber(PdfCanvas.ConvertY(end.Y)));
			base.Shading.SetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("絸絺絿綁綃綅綇", 17), array);
		}
		/// <summary>
		/// Sets the color space, builds the first function from colorBlend and stores the number 2
		/// in the shading. Clone calls it again after swapping in a new shading.
		/// </summary>
		private void Initialize()
		{
			base.ColorSpace = this.ColorSpace;
			base.Function = this.colorBlend.CreateSampledFunction(this.ColorSpace);
			base.Shading.SetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("絸絺絿綁綃綅綇綉綋綍綏綑締綕", 3), new PdfNumber(2));
		}
		public override PdfBrush Clone()
		{
			// A memberwise copy shares the pattern dictionary, shading, matrix and arrays with the
			// source. The next steps replace each of them so the two brushes can be changed
			// independently.
			PdfLinearGradientBrush pdfLinearGradientBrush = base.MemberwiseClone() as PdfLinearGradientBrush;
			pdfLinearGradientBrush.SetPatternDictionary(new PdfResourceMap(base.PatternDictionary));
			pdfLinearGradientBrush.Shading = new PdfResourceMap();
			pdfLinearGradientBrush.Initialize();
			pdfLinearGradientBrush.SetCoordinates(pdfLinearGradientBrush.startPoint, pdfLinearGradientBrush.endPoint);
			if (base.Matrix != null)
			{
				pdfLinearGradientBrush.Matrix = base.Matrix.Duplicate();
			}
			// The linear colors are copied before Blend is set, because the Blend setter requires
			// them and rebuilds colorBlend from them.
			if (this.linearColors != null)
			{
				pdfLinearGradientBrush.linearColors = (this.linearColors.Clone() as PdfRGBColor[]);
			}
			if (this.Blend != null)
			{
				pdfLinearGradientBrush.Blend = this.Blend.Clone();
			}
			else if (this.InterpolationColors != null)
			{
				pdfLinearGradientBrush.InterpolationColors = this.InterpolationColors.DeepCopy();
			}
			// Extend is copied last because the fresh shading created above does not have the
			// source's extend array.
			pdfLinearGradientBrush.Extend = this.Extend;
			base.CloneBackgroundValue(pdfLinearGradientBrush);
			base.CloneAntiAliasingValue(pdfLinearGradientBrush);
			return pdfLinearGradientBrush;
		}
	}
}
