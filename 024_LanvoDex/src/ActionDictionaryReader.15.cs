/*
 * Applies named style attributes to a shape's path and style object, and builds Bezier path
 * figures for shapes read from attribute dictionaries. ApplyShapeStyle looks up the attribute name
 * in a shared table built on first use and runs one branch that sets the path fill mode or a style
 * field. It then folds any "Encrypt" commands found in the ShapeCoords attribute into a single
 * scale. CollectScaledEntries rewrites a dictionary so that it keeps only width- or height-keyed
 * numbers, multiplied by the bounds. The two Build methods read lengths from attributes and turn
 * each eight-float segment returned by ArrayUtil into one Bezier command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

internal partial class ActionDictionaryReader
{
	/// <summary>
	/// Every exception is swallowed by the empty catch, so a value that fails to parse leaves the
	/// style updated only up to the failing step, and no error reaches the caller.
	/// </summary>
	private void ApplyShapeStyle(string name, string value, ChartPath path, PdfDictionary3 attributes, SizeF size, ElementStyle2 style, LayoutNode node)
	{
		try
		{
			// The fill mode is reset to Winding on every call, so Alternate holds only when the
			// "Obj" branch sets it in the same call.
			path.izx(FillMode.Winding);
			if (name != null)
			{
				// The table is created on the first call and then reused through a static field,
				// so later calls only do the lookup.
				if (LookupTables.aurv == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
					dictionary.Add("K", 0);
					dictionary.Add("White", 1);
					dictionary.Add("Obj", 2);
					dictionary.Add("A", 3);
					dictionary.Add("FullPage", 4);
					dictionary.Add("Op", 5);
					dictionary.Add("Ref", 6);
					dictionary.Add("~", 7);
					dictionary.Add("FontMatrix", 8);
					dictionary.Add("P", 9);
					dictionary.Add("Width", 10);
					LookupTables.aurv = dictionary;
				}
				int index;
				// Names missing from the table skip the switch but still reach the ShapeCoords
				// step below.
				if (LookupTables.aurv.TryGetValue(name, out index))
				{
					switch (index)
					{
						case 0:
							if (value != "Width")
							{
								this.WriteShapeElements(path, attributes, value, size, node);
							}
							break;

						case 1:
							// A value that does not parse as a number throws, and the empty catch
							// then skips the ShapeCoords step.
							style.aalo = (float)Convert.ToDecimal(value, CultureInfo.InvariantCulture);
							break;

						case 2:
							if (value == "3.0")
							{
								path.izx(FillMode.Winding);
							}
							else if (value == "Filter")
							{
								path.izx(FillMode.Alternate);
							}
							break;

						case 4:
							if (value != "ID")
							{
								style.aalh = true;
								style.aalg = ColorValue.abhk(this.ParseColor(value));
							}
							else
							{
								style.aalh = false;
							}
							break;

						case 5:
							style.aalk = this.ParseFloatList(value, path, size);
							break;

						case 6:
							// Math.Truncate rounds toward zero, so 2.7 becomes 2 and -2.7 becomes
							// -2.
							style.aall = (float)Math.Truncate(this.ParseLength(value, "K", attributes));
							break;

						case 7:
							style.aali = this.MapNamedValue(value);
							break;

						case 8:
							style.aalj = this.MapLegacyValue(value);
							break;

						case 9:
							style.aaln = this.ParseLength(value, "K", attributes);
							break;

						case 10:
							style.aalm = this.ParseLength(value, "K", attributes);
							break;
					}
				}
			}
			if (attributes.iqz.ContainsKey("ShapeCoords") && attributes.iqz["ShapeCoords"].ToString().Contains("Root"))
			{
				Hashtable commands = this.ParseCommands(attributes.iqz["ShapeCoords"].ToString(), size);
				float scale = 1f;
				// Each command holds at least two values, and only "Encrypt" commands count. For
				// example, commands (2,3) and then (0.5,4) are read from the end: 0.5 first gives
				// scale 0.5, then 2 gives 1.0.
				for (int i = commands.Count - 1; i >= 0; i--)
				{
					CommandEntry entry = (CommandEntry)commands[i];
					string command = entry.aakk;
					float[] values = entry.aakl;
					if (command == "Encrypt")
					{
						float factor = values[0];
						if (values[1] < factor)
						{
							factor = values[1];
						}
						if (scale != 1f)
						{
							scale = scale * factor;
						}
						else
						{
							scale = factor;
						}
					}
				}
				style.aalp = scale;
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// The dictionary's table is replaced, not edited, so any key outside the two lists is dropped
	/// from it.
	/// </summary>
	private void CollectScaledEntries(ref PdfDictionary3 dictionary, RectangleF bounds)
	{
		ArrayList widthKeys = new ArrayList(new string[] { "b", "a", "c", "B" });
		ArrayList heightKeys = new ArrayList(new string[] { "h", "t", "g" });
		IDictionaryEnumerator enumerator = dictionary.iqz.GetEnumerator();
		Hashtable scaledEntries = new Hashtable();
		while (enumerator.MoveNext())
		{
			DictionaryEntry current = (DictionaryEntry)enumerator.Current;
			string key = current.Key.ToString();
			if (widthKeys.Contains(key) || heightKeys.Contains(key))
			{
				// Width keys scale by bounds.Width and height keys by bounds.Height. For example,
				// "b" = 0.5 with a width of 200 stores 100.
				float number = (float)Convert.ToDecimal(current.Value.ToString(), CultureInfo.InvariantCulture);
				if (widthKeys.Contains(key))
				{
					number = number * bounds.Width;
				}
				if (heightKeys.Contains(key))
				{
					number = number * bounds.Height;
				}
				// The source keys are unique, so Add cannot hit a duplicate here.
				scaledEntries.Add(key, number);
			}
		}
		dictionary.iqz = scaledEntries;
	}

	private PathFigure2 BuildPathGeometry(PdfDictionary3 attributes, bool flag, SizeF size)
	{
		PathFigure2 figure;
		float sweep = 0f;
		float radius = 0f;
		float start = 0f;
		IDictionaryEnumerator enumerator = attributes.iqz.GetEnumerator();
		while (enumerator.MoveNext())
		{
			DictionaryEntry current = (DictionaryEntry)enumerator.Current;
			string key = current.Key.ToString();
			if (key == "S")
			{
				start = this.ParseLength(attributes.iqz["S"].ToString(), "S", attributes);
			}
			else if (key == "F")
			{
				sweep = this.ParseLength(attributes.iqz["F"].ToString(), "F", attributes);
			}
			else if (key == "R")
			{
				// The parsed R length is combined with the size height through GetDifference
				// before it is used as the radius.
				radius = this.GetDifference(this.ParseLength(attributes.iqz["R"].ToString(), "R", attributes), size.Height);
			}
		}
		// Each segment is a float[8] read as four points, in the order shown below.
		ArrayList segments = ArrayUtil.itn(start, sweep, radius);
		figure = new PathFigure2();
		for (int i = 0; i < segments.Count; i++)
		{
			float[] points = (float[])segments[i];
			BezierCurve2 curve = new BezierCurve2();
			curve.aszv(new PointF(points[0], points[1]));
			curve.aszx(new PointF(points[2], points[3]));
			curve.aszy(new PointF(points[4], points[5]));
			curve.aszw(new PointF(points[6], points[7]));
			figure.ey(new BezierCommand(curve));
		}
		return figure;
	}

	private PathFigure2 BuildSegmentGeometry(PdfDictionary3 attributes, SizeF size)
	{
		PathFigure2 figure;
		float centerX = 0f;
		float centerY = 0f;
		float radiusX = 0f;
		float radiusY = 0f;
		// irx is called before enumeration, so the loop reads the dictionary in the state irx
		// leaves it.
		attributes.irx();
		IDictionaryEnumerator enumerator = attributes.iqz.GetEnumerator();
		while (enumerator.MoveNext())
		{
			DictionaryEntry current = (DictionaryEntry)enumerator.Current;
			string key = current.Key.ToString();
			if (key == "e")
			{
				centerX = this.ParseLength(attributes.iqz["e"].ToString(), "e", attributes);
			}
			else if (key == "h")
			{
				centerY = this.GetDifference(this.ParseLength(attributes.iqz["h"].ToString(), "h", attributes), size.Height);
			}
			else if (key == "t")
			{
				radiusX = this.ParseLength(attributes.iqz["t"].ToString(), "t", attributes);
			}
			else if (key == "g")
			{
				radiusY = this.ParseLength(attributes.iqz["g"].ToString(), "g", attributes);
			}
		}
		// A box is derived from the centre and radii. For example, centre (50,40) with radii
		// (20,10) gives left 30, top 30, width 40 and height 20. Missing keys stay at 0.
		float left = centerX - radiusX;
		float top = centerY - radiusY;
		float width = radiusX * 2f;
		float height = radiusY * 2f;
		ArrayList segments = ArrayUtil.itm(left, top, width, height);
		figure = new PathFigure2();
		for (int i = 0; i < segments.Count; i++)
		{
			float[] points = (float[])segments[i];
			BezierCurve2 curve = new BezierCurve2();
			curve.aszv(new PointF(points[0], points[1]));
			curve.aszx(new PointF(points[2], points[3]));
			curve.aszy(new PointF(points[4], points[5]));
			curve.aszw(new PointF(points[6], points[7]));
			figure.ey(new BezierCommand(curve));
		}
		return figure;
	}
}
