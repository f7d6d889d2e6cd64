/*
 * Turns brush, pen and path requests into content-stream output for the canvas. ApplyBrush and
 * ApplyPen map a color object's type to a PdfColorSpace. Each then lets the brush or pen write its
 * own changes by comparing it against the last applied one, which is kept in the brush and pen
 * fields. ApplyColorSpace and ResetBlendState share the colorSpaceApplied flag, so whichever runs
 * first writes its names and the other then writes nothing while the flag stays set.
 * CreateArcBeziers splits arcs into cubic Bezier segments, DrawArcSegments writes them, and
 * PaintPath chooses the path-ending writer call from which of pen and brush are present.
 */
using LanvoDex.Actions;
using LanvoDex.ColorSpace;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Represents a canvas on which to draw.
    /// </summary>
	public sealed partial class PdfCanvas
	{
		private void ApplyBrush(PdfBrush brush, bool monitorChanges)
		{
			if (brush == null)
			{
				return;
			}
			bool isColorSpaceColor = false;
			bool isKnownColor = false;
			// The clone is what gets adjusted, compared and stored, while the type checks below
			// still read the caller's brush.
			PdfBrush pdfBrush = brush.Clone();
			PdfGradientBrush pdfGradientBrush = pdfBrush as PdfGradientBrush;
			// A gradient brush gets the canvas transform composed into it: its own matrix is
			// multiplied by a duplicate of Matrix, and if it has no matrix the duplicate is used
			// alone.
			if (pdfGradientBrush != null)
			{
				Transform2 matrix = pdfGradientBrush.Matrix;
				Transform2 matrix2 = Matrix.Duplicate();
				if (matrix != null)
				{
					matrix.Multiply(matrix2);
					matrix2 = matrix;
				}
				pdfGradientBrush.Matrix = matrix2;
			}
			PdfSolidBrush pdfSolidBrush = brush as PdfSolidBrush;
			// Brushes that are not solid, or solid ones with no Colorspaces object, skip the
			// color-space mapping and compare with the current ColorSpace unchanged.
			if (pdfSolidBrush == null || pdfSolidBrush.Colorspaces == null)
			{
				if (pdfBrush.MonitorChanges(this.brush, contentStream, resourceProvider, monitorChanges, ColorSpace))
				{
					this.brush = pdfBrush;
				}
				return;
			}
			// Only the first matching type applies; if Colorspaces matches none of these,
			// ColorSpace keeps its previous value and the plain single-flag comparison below is
			// used.
			if (pdfSolidBrush.Colorspaces is PdfKnownColor)
			{
				isKnownColor = true;
				ColorSpace = PdfColorSpace.GrayScale;
			}
			else if (pdfSolidBrush.Colorspaces is PdfCalGrayColor)
			{
				ColorSpace = PdfColorSpace.GrayScale;
			}
			else if (pdfSolidBrush.Colorspaces is PdfCalRGBColor)
			{
				ColorSpace = PdfColorSpace.RGB;
			}
			else if (pdfSolidBrush.Colorspaces is PdfICCColor)
			{
				isColorSpaceColor = true;
				PdfICCColor pdfICCColor = pdfSolidBrush.Colorspaces as PdfICCColor;
				// For ICC colors the alternate space decides: Lab and CalRGB map to RGB, CalGray
				// to GrayScale, device spaces by their type name, and a missing alternate to RGB.
				if (pdfICCColor.ColorSpaces.AlternateColorSpace != null)
				{
					if (pdfICCColor.ColorSpaces.AlternateColorSpace is PdfLabColorSpace)
					{
						ColorSpace = PdfColorSpace.RGB;
					}
					else if (pdfICCColor.ColorSpaces.AlternateColorSpace is PdfCalRGBColorSpace)
					{
						ColorSpace = PdfColorSpace.RGB;
					}
					else if (pdfICCColor.ColorSpaces.AlternateColorSpace is PdfCalGrayColorSpace)
					{
						ColorSpace = PdfColorSpace.GrayScale;
					}
					else
                    {
                        if (pdfICCColor.ColorSpaces.AlternateColorSpace is PdfDeviceColorSpace)
                        {
                            PdfDeviceColorSpace pdfDeviceColorSpace = pdfICCColor.ColorSpaces.AlternateColorSpace as PdfDeviceColorSpace;
                            string text = pdfDeviceColorSpace.DeviceColorSpaceType.ToString();
                            // A device type name other than these three leaves ColorSpace as it
                            // was.
                            switch (text)
                            {
                                case "DeviceGray":
                                    ColorSpace = PdfColorSpace.GrayScale;
                                    break;
                                case "DeviceRGB":
                                    ColorSpace = PdfColorSpace.RGB;
                                    break;
                                case "DeviceCMYK":
                                    ColorSpace = PdfColorSpace.CMYK;
                                    break;
                            }
                        }
					}
				}
				else
				{
					ColorSpace = PdfColorSpace.RGB;
				}
			}
			else if (pdfSolidBrush.Colorspaces is PdfSeparationColor)
			{
				isColorSpaceColor = true;
				ColorSpace = PdfColorSpace.GrayScale;
			}
			bool changed;
			// The extra true arguments differ by color kind: ICC and separation colors pass two,
			// known colors three, and all others one.
			if (isColorSpaceColor)
			{
				changed = pdfBrush.MonitorChanges(this.brush, contentStream, resourceProvider, monitorChanges, ColorSpace, true, true);
			}
			else if (isKnownColor)
			{
				changed = pdfBrush.MonitorChanges(this.brush, contentStream, resourceProvider, monitorChanges, ColorSpace, true, true, true);
			}
			else
			{
				changed = pdfBrush.MonitorChanges(this.brush, contentStream, resourceProvider, monitorChanges, ColorSpace, true);
			}
			// The stored brush only moves forward when MonitorChanges reports a change, so the
			// next call compares against what was last written.
			if (changed)
			{
				this.brush = pdfBrush;
			}
		}

		private void ResetBlendState()
		{
			// Once colorSpaceApplied is set, further calls here and in ApplyColorSpace write
			// nothing while the flag stays set.
			if (colorSpaceApplied)
			{
				return;
			}
			// The same name is written twice, once with true and once with false as the second
			// argument.
			contentStream.WriteStringAsName(PdfNamedAction.DecryptString("", 1), true);
			contentStream.WriteStringAsName(PdfNamedAction.DecryptString("", 1), false);
			colorSpaceApplied = true;
		}

		private void ApplyColorSpace(PdfColorSpace colorSpace)
		{
			ColorSpace = colorSpace;
			// The resource provider delegate is invoked before anything is written.
			resourceProvider();
			if (!colorSpaceApplied)
			{
				// GrayScale writes the base name alone; every other space appends the enum
				// member's name, so RGB writes the base name followed by "RGB".
				if (this.colorSpace == PdfColorSpace.GrayScale)
				{
					contentStream.WriteStringAsName(PdfNamedAction.DecryptString("", 7), true);
					contentStream.WriteStringAsName(PdfNamedAction.DecryptString("", 7), false);
					colorSpaceApplied = true;
					return;
				}
				contentStream.WriteStringAsName(PdfNamedAction.DecryptString("", 7) + this.colorSpace.ToString(), true);
				contentStream.WriteStringAsName(PdfNamedAction.DecryptString("", 7) + this.colorSpace.ToString(), false);
				colorSpaceApplied = true;
			}
		}

		private void ApplyPen(PdfPen pen, bool monitorChanges)
		{
			if (pen == null)
			{
				return;
			}
			bool isColorSpaceColor = false;
			bool isKnownColor = false;
			// This mapping from color type to ColorSpace matches the one in ApplyBrush.
			if (pen.Colorspaces is PdfKnownColor)
			{
				isKnownColor = true;
				ColorSpace = PdfColorSpace.GrayScale;
			}
			else if (pen.Colorspaces is PdfCalGrayColor)
			{
				ColorSpace = PdfColorSpace.GrayScale;
			}
			else if (pen.Colorspaces is PdfCalRGBColor)
			{
				ColorSpace = PdfColorSpace.RGB;
			}
			else if (pen.Colorspaces is PdfICCColor)
			{
				isColorSpaceColor = true;
				PdfICCColor pdfICCColor = pen.Colorspaces as PdfICCColor;
				if (pdfICCColor.ColorSpaces.AlternateColorSpace != null)
				{
					if (pdfICCColor.ColorSpaces.AlternateColorSpace is PdfLabColorSpace)
					{
						ColorSpace = PdfColorSpace.RGB;
					}
					else if (pdfICCColor.ColorSpaces.AlternateColorSpace is PdfCalRGBColorSpace)
					{
						ColorSpace = PdfColorSpace.RGB;
					}
					else if (pdfICCColor.ColorSpaces.AlternateColorSpace is PdfCalGrayColorSpace)
					{
						ColorSpace = PdfColorSpace.GrayScale;
					}
					else if (pdfICCColor.ColorSpaces.AlternateColorSpace is PdfDeviceColorSpace)
					{
						PdfDeviceColorSpace pdfDeviceColorSpace = pdfICCColor.ColorSpaces.AlternateColorSpace as PdfDeviceColorSpace;
						string text = pdfDeviceColorSpace.DeviceColorSpaceType.ToString();
						switch (text)
						{
						case "DeviceGray":
							ColorSpace = PdfColorSpace.GrayScale;
							break;
						case "DeviceRGB":
							ColorSpace = PdfColorSpace.RGB;
							break;
						case "DeviceCMYK":
							ColorSpace = PdfColorSpace.CMYK;
							break;
						}
					}
				}
				else
				{
					ColorSpace = PdfColorSpace.RGB;
				}
			}
			else if (pen.Colorspaces is PdfSeparationColor)
			{
				isColorSpaceColor = true;
				ColorSpace = PdfColorSpace.GrayScale;
			}
			bool changed;
			// Unlike ApplyBrush, known colors and ICC or separation colors share one call with a
			// single extra true, and each call also receives a duplicate of the canvas Matrix.
			if (isColorSpaceColor || isKnownColor)
			{
				changed = pen.MonitorChanges(this.pen, contentStream, resourceProvider, monitorChanges, ColorSpace, Matrix.Duplicate(), true);
			}
			else
			{
				changed = pen.MonitorChanges(this.pen, contentStream, resourceProvider, monitorChanges, ColorSpace, Matrix.Duplicate());
			}
			if (changed)
			{
				// A clone is stored as the reference for the next comparison.
				this.pen = pen.Clone();
			}
		}

		private void DrawPathWithPen(PdfPen pen, PdfBrush brush, bool needClosing)
		{
			// Always paints with the nonzero winding rule.
			PaintPath(pen, brush, PdfFillMode.Winding, needClosing);
		}

		private void ApplyPenBounds(PdfPen pen, float x1, float y1, float x2, float y2)
		{
		}

		private void PaintPath(PdfPen pen, PdfBrush brush, PdfFillMode fillMode, bool needClosing)
		{
			bool hasPen = pen != null;
			bool hasBrush = brush != null;
			// Only Alternate selects even-odd filling; the flag is passed to the writer in every
			// branch that has a brush, while the pen-only branch ignores it.
			bool isOddEven = fillMode == PdfFillMode.Alternate;
			if (hasPen && hasBrush)
			{
				if (needClosing)
				{
					StreamWriter.SetFlatness(isOddEven);
				}
				else
				{
					StreamWriter.SetNonStrokeFlag(isOddEven);
				}
			}
			else if (!hasPen && !hasBrush)
			{
				// With neither pen nor brush the path is ended without painting.
				StreamWriter.EndOperator();
			}
			else if (hasPen)
			{
				if (needClosing)
				{
					StreamWriter.ClosePath();
				}
				else
				{
					StreamWriter.SaveState();
				}
			}
			else
			{
				if (needClosing)
				{
					StreamWriter.SetMiterLimit(isOddEven);
				}
				else
				{
					StreamWriter.SetStrokeAdjust(isOddEven);
				}
			}
		}

		internal static System.Collections.Generic.List<float[]> CreateArcBeziers(float x1, float y1, float x2, float y2, float startAngle, float sweepAngle)
		{
			// Normalizes the box so that x1 is the left edge and y1 is not below y2, whichever
			// corners the caller passed.
			if (x1 > x2)
			{
				float temp = x1;
				x1 = x2;
				x2 = temp;
			}
			if (y2 > y1)
			{
				float temp = y1;
				y1 = y2;
				y2 = temp;
			}
			float segmentAngle;
			int segmentCount;
			// Sweeps longer than 90 degrees are split into equal segments of at most 90 degrees
			// each; 270 gives 3 segments of 90, and 100 gives ceil(1.11) = 2 segments of 50.
			if (System.Math.Abs(sweepAngle) <= 90f)
			{
				segmentAngle = sweepAngle;
				segmentCount = 1;
			}
			else
			{
				segmentCount = (int)System.Math.Ceiling(System.Math.Abs(sweepAngle) / 90f);
				segmentAngle = sweepAngle / segmentCount;
			}

            float centerX = (x1 + x2) * 0.5f;
			float centerY = (y1 + y2) * 0.5f;
			float radiusX = (x2 - x1) * 0.5f;
			float radiusY = (y2 - y1) * 0.5f;
			// halfAngle is half the segment angle in radians; for a 90 degree segment it is pi/4.
			float halfAngle = (float)(segmentAngle * 3.1415926535897931 / 360.0);
			// kappa is the control-point distance as a fraction of the radius. For a 90 degree
			// segment, (1 - cos(pi/4)) / sin(pi/4) = 0.4142, and 4/3 of that gives about 0.5523.
			// The absolute value removes the sign, which the branch below restores.
			float kappa = (float)System.Math.Abs(4.0 / 3.0 * (1.0 - System.Math.Cos(halfAngle)) / System.Math.Sin(halfAngle));
			List<float[]> list = new List<float[]>();
			for (int i = 0; i < segmentCount; i++)
			{
				float angle1 = (float)((startAngle + i * segmentAngle) * 3.1415926535897931 / 180.0);
				float angle2 = (float)((startAngle + (i + 1) * segmentAngle) * 3.1415926535897931 / 180.0);
				float cos1 = (float)System.Math.Cos(angle1);
				float cos2 = (float)System.Math.Cos(angle2);
				float sin1 = (float)System.Math.Sin(angle1);
				float sin2 = (float)System.Math.Sin(angle2);
				// Each entry holds eight values: start point, first control point, second control
				// point and end point. The control points lie along the tangent, which points the
				// other way for negative sweeps, so the kappa signs flip.
				if (segmentAngle > 0f)
				{
					list.Add(new float[8]
					{
						centerX + radiusX * cos1,
						centerY - radiusY * sin1,
						centerX + radiusX * (cos1 - kappa * sin1),
						centerY - radiusY * (sin1 + kappa * cos1),
						centerX + radiusX * (cos2 + kappa * sin2),
						centerY - radiusY * (sin2 - kappa * cos2),
						centerX + radiusX * cos2,
						centerY - radiusY * sin2
					});
				}
				else
                {
					list.Add(new float[8]
					{
						centerX + radiusX * cos1,
						centerY - radiusY * sin1,
						centerX + radiusX * (cos1 + kappa * sin1),
						centerY - radiusY * (sin1 - kappa * cos1),
						centerX + radiusX * (cos2 - kappa * sin2),
						centerY - radiusY * (sin2 + kappa * cos2),
						centerX + radiusX * cos2,
						centerY - radiusY * sin2
					});
				}
			}
			return list;
		}

		private void DrawArcSegments(float x1, float y1, float x2, float y2, float startAngle, float sweepAngle)
		{
			List<float[]> list = CreateArcBeziers(x1, y1, x2, y2, startAngle, sweepAngle);
			// Each segment ends where the next starts, so only the first start point is written
			// before the curves.
			if (list.Count != 0)
			{
				float[] array = list[0];
				contentStream.WriteOffsetPair(array[0], array[1]);
				for (int j = 0; j < list.Count; j++)
				{
					float[] array2 = list[j];
					contentStream.CurveTo(array2[2], array2[3], array2[4], array2[5], array2[6], array2[7]);
				}
			}
		}

		private void ProcessPath(PdfPath path)
		{
			PointF[] pathPoints = path.PathPoints;
			byte[] pathTypes = path.PathTypes;
			WritePathPoints(pathPoints, pathTypes);
		}

		/// <summary>
		/// Advances index past the two control points and requires the low four bits of each
		/// point's type byte to equal 3, throwing ArgumentException otherwise. Index is left on the
		/// second control point.
		/// </summary>
		private void ReadBezierPoints(PointF[] points, byte[] types, ref int index, out PointF controlPoint1, out PointF controlPoint2)
		{
			index++;
			if ((types[index] & 0xF) != 3)
			{
				throw new ArgumentException(PdfNamedAction.DecryptString("", 2));
			}
			controlPoint1 = points[index];
			index++;
			if ((types[index] & 0xF) != 3)
			{
				throw new ArgumentException(PdfNamedAction.DecryptString("", 2));
			}
			controlPoint2 = points[index];
		}
	}
}
