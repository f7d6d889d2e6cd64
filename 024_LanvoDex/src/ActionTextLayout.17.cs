/*
 * Turns drawing-style attributes and shape entries from an ActionDictionary into style settings
 * and Bezier-based paths. ApplyStyle matches one attribute name against a shared lookup table and
 * updates either the LineStyle fields or the fill mode of the ActionInfo. It then derives a scale
 * factor from path segments held in the dictionary. ScaleEntries multiplies selected numeric
 * entries by the width or height of a rectangle. BuildPath and BuildOutline read centre and radius
 * entries and convert the curve lists that BezierMath returns into AnnotationPath segments.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

internal partial class ActionTextLayout
{
	private void ApplyStyle(string name, string value, ActionInfo info, ActionDictionary dictionary, SizeF size, LineStyle style, RenderContext3 context)
	{
		// Any exception raised in here, such as a number that fails to parse, ends the method
		// silently, and fields already assigned keep their new values.
		try
		{
			// The fill mode is reset to Winding on every call before any lookup, so it only
			// differs when case 2 below picks another mode.
			info.hxf(FillMode.Winding);
			if (name != null)
			{
				// The table is built once on first use and kept in OperatorTable.aprl for later
				// calls; its 11 names map to the indices 0 through 10 and are matched with the
				// default ordinal comparison.
				if (OperatorTable.aprl == null)
				{
					OperatorTable.aprl = new Dictionary<string, int>(11)
					{
						{
							PdfNamedAction.b("", 6),
							0
						},
						{
							PdfNamedAction.b("", 6),
							1
						},
						{
							PdfNamedAction.b("", 6),
							2
						},
						{
							PdfNamedAction.b("", 6),
							3
						},
						{
							PdfNamedAction.b("", 6),
							4
						},
						{
							PdfNamedAction.b("", 6),
							5
						},
						{
							PdfNamedAction.b("", 6),
							6
						},
						{
							PdfNamedAction.b("", 6),
							7
						},
						{
							PdfNamedAction.b("", 6),
							8
						},
						{
							PdfNamedAction.b("", 6),
							9
						},
						{
							PdfNamedAction.b("", 6),
							10
						}
					};
				}
				int index;
				// A name missing from the table changes no style field, but the scale step below
				// still runs.
				if (OperatorTable.aprl.TryGetValue(name, out index))
				{
					switch (index)
					{
					case 0:
						if (value != PdfNamedAction.b("", 6))
						{
							ParseBrushElement(info, dictionary, value, size, context);
						}
						break;
					case 1:
						// Invariant culture means "1.5" yields 1.5f, while "1,5" throws and is
						// absorbed by the catch.
						style.xjr = (float)Convert.ToDecimal(value, CultureInfo.InvariantCulture);
						break;
					case 2:
						// Depending on the value, the mode becomes Winding or Alternate; any other
						// value keeps the Winding set at the start.
						if (value == PdfNamedAction.b("", 6))
						{
							info.hxf(FillMode.Winding);
						}
						else if (value == PdfNamedAction.b("", 6))
						{
							info.hxf(FillMode.Alternate);
						}
						break;
					case 4:
						// When the flag is cleared, xjj keeps whatever colour it held before.
						if (value != PdfNamedAction.b("", 6))
						{
							style.xjk = true;
							style.xjj = ArgbColor.ydj(ParseColor(value));
						}
						else
						{
							style.xjk = false;
						}
						break;
					case 5:
						style.xjn = ParseLengths(value, info, size);
						break;
					case 6:
						// Math.Truncate drops the fraction, so a parsed 2.7 is stored as 2.
						style.xjo = (float)Math.Truncate(ParseLength(value, "", dictionary));
						break;
					case 7:
						style.xjl = ClassifyToken(value);
						break;
					case 8:
						style.xjm = ClassifyName(value);
						break;
					case 9:
						style.xjq = ParseLength(value, "", dictionary);
						break;
					case 10:
						style.xjp = ParseLength(value, PdfNamedAction.b("", 6), dictionary);
						break;
					}
				}
			}
			// This runs whether or not name was null, so a call with a null name still refreshes
			// xjs.
			if (dictionary.hoh.ContainsKey(PdfNamedAction.b("", 6)) && dictionary.hoh[PdfNamedAction.b("", 6)].ToString().Contains(PdfNamedAction.b("", 6)))
			{
				Hashtable segments = ParsePathSegments(dictionary.hoh[PdfNamedAction.b("", 6)].ToString(), size);
				float scale = 1f;
				// Segments are read by integer key from Count-1 down to 0, and each matching
				// segment multiplies the smaller of its first two values into scale. For example,
				// pairs (2, 3) and (0.5, 4) contribute 2 and 0.5, so scale ends at 1.
				for (int i = segments.Count - 1; i >= 0; i--)
				{
					NamedValues namedValues = (NamedValues)segments[i];
					string segmentName = namedValues.Name;
					float[] values = namedValues.Values;
					if (segmentName == PdfNamedAction.b("", 6))
					{
						float factor = values[0];
						if (values[1] < factor)
						{
							factor = values[1];
						}
						if (scale != 1f)
						{
							scale *= factor;
						}
						else
						{
							scale = factor;
						}
					}
				}
				// If no segment matches, xjs is set to 1.
				style.xjs = scale;
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Replaces the dictionary's entries with only those whose keys appear in the two lists, each
	/// value multiplied by bounds.Width or bounds.Height. For example, a value of "0.5" with a
	/// width of 200 becomes 100.
	/// </summary>
	private void ScaleEntries(ref ActionDictionary dictionary, RectangleF bounds)
	{
		ArrayList widthKeys = new ArrayList(new string[4]
		{
			PdfNamedAction.b("", 17),
			PdfNamedAction.b("", 17),
			PdfNamedAction.b("", 17),
			PdfNamedAction.b("", 17)
		});
		ArrayList heightKeys = new ArrayList(new string[3]
		{
			PdfNamedAction.b("", 17),
			PdfNamedAction.b("", 17),
			PdfNamedAction.b("", 17)
		});
		Hashtable scaled = new Hashtable();
		foreach (DictionaryEntry item in dictionary.hoh)
		{
			// A key that appeared in both lists would be multiplied by both the width and the
			// height.
			if (widthKeys.Contains(item.Key.ToString()) || heightKeys.Contains(item.Key.ToString()))
			{
				// There is no catch here, so a non-numeric value throws to the caller before hoh
				// is replaced, leaving the original entries in place.
				float value = (float)Convert.ToDecimal(item.Value.ToString(), CultureInfo.InvariantCulture);
				if (widthKeys.Contains(item.Key.ToString()))
				{
					value *= bounds.Width;
				}
				if (heightKeys.Contains(item.Key.ToString()))
				{
					value *= bounds.Height;
				}
				scaled.Add(item.Key.ToString(), value);
			}
		}
		// Entries whose keys are in neither list are dropped.
		dictionary.hoh = scaled;
	}

	/// <summary>
	/// Collects a centre and a radius from three entries, which default to 0 when absent, and turns
	/// each curve from BezierMath.hqv into a CurveSegment. The flag argument is not read.
	/// </summary>
	private AnnotationPath BuildPath(ActionDictionary dictionary, bool flag, SizeF size)
	{
		AnnotationPath result = default(AnnotationPath);
		float centerX = 0f;
		float centerY = 0f;
		float radius = 0f;
		foreach (DictionaryEntry item in dictionary.hoh)
		{
			string text = item.Key.ToString();
			if (text == PdfNamedAction.b("", 9))
			{
				centerX = ParseLength(dictionary.hoh[PdfNamedAction.b("", 9)].ToString(), PdfNamedAction.b("", 9), dictionary);
			}
			else if (text == PdfNamedAction.b("", 9))
			{
				// Only the vertical coordinate is passed through Difference together with
				// size.Height.
				centerY = Difference(ParseLength(dictionary.hoh[PdfNamedAction.b("", 9)].ToString(), PdfNamedAction.b("", 9), dictionary), size.Height);
			}
			else if (text == PdfNamedAction.b("", 9))
			{
				radius = ParseLength(dictionary.hoh[PdfNamedAction.b("", 9)].ToString(), PdfNamedAction.b("", 9), dictionary);
			}
		}
		// Each list element is read as a float array of at least eight values, taken as four point
		// pairs in order.
		ArrayList curves = BezierMath.hqv(radius, centerX, centerY);
		result = new AnnotationPath();
		int index = 0;
		while (index < curves.Count)
		{
			float[] array = (float[])curves[index];
			BezierCurve curve = default(BezierCurve);
			curve.anvk(new PointF(array[0], array[1]));
			curve.anvm(new PointF(array[2], array[3]));
			curve.anvj(new PointF(array[4], array[5]));
			curve.anvn(new PointF(array[6], array[7]));
			CurveSegment segment = new CurveSegment(curve);
			result.hww(segment);
			index++;
		}
		return result;
	}

	/// <summary>
	/// Calls hpf on the dictionary before reading four entries for the centre and the two radii,
	/// which default to 0, then builds the curves from the bounding box they define.
	/// </summary>
	private AnnotationPath BuildOutline(ActionDictionary dictionary, SizeF size)
	{
		AnnotationPath result = default(AnnotationPath);
		dictionary.hpf();
		float centerX = 0f;
		float centerY = 0f;
		float radiusX = 0f;
		float radiusY = 0f;
		foreach (DictionaryEntry item in dictionary.hoh)
		{
			string text = item.Key.ToString();
			if (text == PdfNamedAction.b("", 10))
			{
				centerX = ParseLength(dictionary.hoh[PdfNamedAction.b("", 10)].ToString(), PdfNamedAction.b("", 10), dictionary);
			}
			else if (text == PdfNamedAction.b("", 10))
			{
				radiusX = ParseLength(dictionary.hoh[PdfNamedAction.b("", 10)].ToString(), PdfNamedAction.b("", 10), dictionary);
			}
			else if (text == PdfNamedAction.b("", 10))
			{
				centerY = Difference(ParseLength(dictionary.hoh[PdfNamedAction.b("", 10)].ToString(), PdfNamedAction.b("", 10), dictionary), size.Height);
			}
			else if (text == PdfNamedAction.b("", 10))
			{
				radiusY = ParseLength(dictionary.hoh[PdfNamedAction.b("", 10)].ToString(), PdfNamedAction.b("", 10), dictionary);
			}
		}
		// The box is centred on the point: with centerX 50 and radiusX 20, left is 30 and the
		// width passed on is 40.
		float left = centerX - radiusX;
		float top = centerY - radiusY;
		ArrayList curves = BezierMath.hqu(left, top, radiusX * 2f, radiusY * 2f);
		result = new AnnotationPath();
		int index = 0;
		while (index < curves.Count)
		{
			float[] array = (float[])curves[index];
			BezierCurve curve = default(BezierCurve);
			curve.anvk(new PointF(array[0], array[1]));
			curve.anvm(new PointF(array[2], array[3]));
			curve.anvj(new PointF(array[4], array[5]));
			curve.anvn(new PointF(array[6], array[7]));
			CurveSegment segment = new CurveSegment(curve);
			result.hww(segment);
			index++;
		}
		return result;
	}
}
