/*
 * Turns dictionary-based shape descriptions into ChartPath objects, styles those paths with pens
 * and brushes, and converts length strings with unit suffixes into float values. BuildBox follows
 * references from one dictionary into nodeCache and dispatches each child by its ire tag to a
 * geometry builder. ApplyStyle gathers attribute values into an ElementStyle2 through
 * ApplyShapeStyle and then turns that style into a brush change and a pen. ConvertToPoints backs
 * ParseLength and ParseFloatList and caches the results it computes in keywordIndex, keyed by the
 * raw input string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex;
using LanvoDex.Actions;

internal partial class ActionDictionaryReader
{
	/// <summary>
	/// Builds a path for each reference listed in one attribute of A_1, but each found definition
	/// starts a new ChartPath, so only the last resolvable reference decides the result.
	/// </summary>
	internal ChartPath BuildBox(SizeF A_0, PdfDictionary3 A_1)
	{
		ChartPath aSequentialPage = null;
		// Child tags in this list are rescaled to the layout rectangle before dispatch, but only
		// when the definition carries the flag attribute checked below.
		ArrayList arrayList = new ArrayList(new string[]
		{
			PdfNamedAction.b("", 9),
			PdfNamedAction.b("", 9),
			PdfNamedAction.b("", 9),
			PdfNamedAction.b("", 9),
			PdfNamedAction.b("", 9)
		});
		if (A_1.iqz.ContainsKey(PdfNamedAction.b("", 9)))
		{
			string[] array = A_1.iqz[PdfNamedAction.b("", 9)].ToString().Split(new string[]
			{
				PdfNamedAction.b("", 9)
			}, StringSplitOptions.RemoveEmptyEntries);
			string[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				string text = array2[i];
				string key = this.NormalizeFontKey(text);
				// References that do not resolve to a cached node are skipped silently.
				if (!nodeCache.ContainsKey(key))
				{
					continue;
				}
				PdfDictionary3 definition = (PdfDictionary3)nodeCache[key];
				bool flag = false;
				if (definition.iqz.ContainsKey(PdfNamedAction.b("", 9)) && definition.iqz[PdfNamedAction.b("", 9)].ToString() == PdfNamedAction.b("", 9))
				{
					flag = true;
				}
				RectangleF rectangleF = RectangleF.Empty;
				if (flag)
				{
					rectangleF = this.ComputeLayoutSize(A_1, A_0);
				}
				// Child entries are visited in the enumeration order of definition.ird, and later
				// children append to or replace this path.
				aSequentialPage = new ChartPath();
				IDictionaryEnumerator enumerator = definition.ird.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
						PdfDictionary3 child = (PdfDictionary3)dictionaryEntry.Value;
						// CollectScaledEntries takes child by ref, so the dispatch below sees
						// whatever node it leaves behind.
						if (flag && arrayList.Contains(child.ire))
						{
							this.CollectScaledEntries(ref child, rectangleF);
						}
						string text2 = child.ire;
						// Children with no tag contribute nothing.
						if (text2 == null)
						{
							continue;
						}
						if (text2 == PdfNamedAction.b("", 9))
						{
							aSequentialPage.__n454f63ac30c8322997ef025e((ChartElement)this.BuildPathGeometry(child, true, A_0));
						}
						else if (text2 == PdfNamedAction.b("", 9))
						{
							aSequentialPage.__n454f63ac30c8322997ef025e((ChartElement)this.BuildSegmentGeometry(child, A_0));
						}
						else if (text2 == PdfNamedAction.b("", 9))
						{
							// Unlike the appending branches, this branch and the next replace the
							// whole path built so far with the returned one.
							aSequentialPage = this.BuildPath(child, A_0, true);
						}
						else if (text2 == PdfNamedAction.b("", 9))
						{
							aSequentialPage = this.BuildElementGroup(child, A_0, true);
						}
						else if (text2 == PdfNamedAction.b("", 9))
						{
							aSequentialPage.__n454f63ac30c8322997ef025e((ChartElement)this.CreateBorderPath(child, A_0, true));
						}
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
		}
		// A path for which izn() returns 0 is treated the same as no path.
		if (aSequentialPage == null || aSequentialPage.izn() == 0)
		{
			return null;
		}
		return aSequentialPage;
	}

	/// <summary>
	/// Any exception inside is swallowed, so a failure part-way leaves A_0 with whatever styling
	/// was applied before it.
	/// </summary>
	internal void ApplyStyle(ChartPath A_0, PdfDictionary3 A_1, SizeF A_2, LayoutNode A_3)
	{
		try
		{
			ElementStyle2 aStyle = new ElementStyle2();
			if (A_1.iqz.ContainsKey(PdfNamedAction.b("", 14)))
			{
				string text = A_1.iqz[PdfNamedAction.b("", 14)].ToString();
				string[] array = text.Split(new string[]
				{
					PdfNamedAction.b("", 14),
					PdfNamedAction.b("", 14),
					PdfNamedAction.b("", 14),
					PdfNamedAction.b("", 14)
				}, StringSplitOptions.RemoveEmptyEntries);
				string[] array2 = array;
				for (int num = 0; num < array2.Length; num++)
				{
					string text2 = array2[num];
					// Each piece must hold a ':'; a piece without one throws on index 1, and the
					// outer catch then abandons all remaining styling.
					string text3 = text2.Split(new char[]
					{
						':'
					})[0].Trim();
					this.ApplyShapeStyle(text3, text2.Split(new char[]
					{
						':'
					})[1].Trim(), A_0, A_1, A_2, aStyle, A_3);
				}
			}
			// After the combined attribute, every attribute of A_1, including the combined one
			// itself, is passed to ApplyShapeStyle in enumeration order.
			IDictionaryEnumerator enumerator = A_1.iqz.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
					this.ApplyShapeStyle(dictionaryEntry.Key.ToString().Trim(), dictionaryEntry.Value.ToString().Trim(), A_0, A_1, A_2, aStyle, A_3);
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			// A factor of exactly 0 removes the brush; any other factor scales the first colour
			// component of an existing BrushHandle, e.g. 200 × 0.5 gives 100.
			if (aStyle.aalo == 0f)
			{
				A_0.izx((Brush2)null);
			}
			else
			{
				object brush = A_0.izy();
				if (brush is BrushHandle)
				{
					BrushHandle brushHandle = (BrushHandle)brush;
					brushHandle.abbd(new ColorValue((int)(brushHandle.abbd().abhh() * aStyle.aalo), brushHandle.abbd().abhi(), brushHandle.abbd().abhj(), brushHandle.abbd().abhk()));
				}
			}
			if (aStyle.aalh)
			{
				ColorValue strokeColor = aStyle.aalg;
				// A stroke factor of 0 means the stroke colour is used unscaled rather than
				// zeroed.
				if (aStyle.aaln != 0f)
				{
					strokeColor = new ColorValue((int)(aStyle.aalg.abhh() * aStyle.aaln), aStyle.aalg.abhi(), aStyle.aalg.abhj(), aStyle.aalg.abhk());
				}
				// Width uses the absolute value of aalp, so a negative scale still yields a
				// positive width, e.g. 2 × |-1.5| = 3.
				Pen2 aPen = new Pen2(strokeColor, aStyle.aalm * Math.Abs(aStyle.aalp));
				if (aStyle.aalk.Length > 1)
				{
					aPen.yzi(aStyle.aalk);
				}
				if (aStyle.aall != -1f)
				{
					aPen.yzq(aStyle.aall);
				}
				if (aStyle.aali != -1)
				{
					// Values 2 and 3 pick Round and Triangle dash caps, and every other value
					// picks Flat.
					switch (aStyle.aali)
					{
					case 2:
						aPen.yzf(DashCap.Round);
						break;
					case 3:
						aPen.yzf(DashCap.Triangle);
						break;
					default:
						aPen.yzf(DashCap.Flat);
						break;
					}
					// The same number is also cast straight to LineCap, where 0, 1, 2 and 3 are
					// Flat, Square, Round and Triangle.
					aPen.yzf((LineCap)aStyle.aali);
					aPen.yzi((LineCap)aStyle.aali);
				}
				if (aStyle.aalj != -1)
				{
					// Join values other than 0, 1 and 2 leave the pen's join unchanged.
					switch (aStyle.aalj)
					{
					case 0:
						aPen.yzf(LineJoin.Miter);
						break;
					case 1:
						aPen.yzf(LineJoin.Round);
						break;
					case 2:
						aPen.yzf(LineJoin.Bevel);
						break;
					}
				}
				A_0.izx(aPen);
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Each token is parsed with an empty box name and no dictionary, so percentage tokens get no
	/// box scaling.
	/// </summary>
	internal float[] ParseFloatList(string A_0, ChartPath A_1, SizeF A_2)
	{
		string[] array = A_0.Split(new string[]
		{
			PdfNamedAction.b("", 3),
			PdfNamedAction.b("", 3)
		}, StringSplitOptions.RemoveEmptyEntries);
		// A lone token equal to this marker yields an empty array instead of being parsed.
		if (array.Length == 1 && array[0] == PdfNamedAction.b("", 3))
		{
			return new float[0];
		}
		float[] array2 = new float[array.Length];
		for (int num = 0; num < array.Length; num++)
		{
			array2[num] = (float)Convert.ToDecimal(this.ParseLength(array[num], "", null));
		}
		return array2;
	}

	/// <summary>
	/// Passing SizeF.Empty makes ConvertToPoints fall back to defaultWidth and defaultHeight.
	/// </summary>
	internal float ParseLength(string A_0, string A_1, PdfDictionary3 A_2)
	{
		return this.ConvertToPoints(A_0, A_1, A_2, SizeF.Empty);
	}

	internal float ConvertToPoints(string A_0, string A_1, PdfDictionary3 A_2, SizeF A_3)
	{
		CultureInfo cultureInfo = new CultureInfo(PdfNamedAction.b("", 19));
		try
		{
			// A cached value is returned before any suffix or box handling.
			if (keywordIndex.ContainsKey(A_0))
			{
				return (float)this.keywordIndex[A_0];
			}
			string text = string.Empty;
			string text3 = A_0;
			// If the last two characters, with dots trimmed, do not parse as a number, they are
			// taken as a unit suffix, e.g. "12ab" splits into "12" and "ab".
			if (A_0.Length >= 3)
			{
				string text2 = A_0.Substring(A_0.Length - 2, 2);
				float parsed;
				if (!float.TryParse(text2.Trim(new char[]
				{
					'.'
				}), out parsed))
				{
					text = A_0.Substring(A_0.Length - 2, 2);
					text3 = A_0.Substring(0, A_0.Length - 2);
				}
			}
			if (A_0.EndsWith(PdfNamedAction.b("", 19)))
			{
				text = A_0.Substring(A_0.Length - 1, 1);
				text3 = A_0.Substring(0, A_0.Length - 1);
			}
			float num = 0f;
			// The suffix table is built once, on first use, and shared through LookupTables.
			if (LookupTables.aurw == null)
			{
				LookupTables.aurw = new Dictionary<string, int>(10)
				{
					{
						"",
						0
					},
					{
						PdfNamedAction.b("", 19),
						1
					},
					{
						PdfNamedAction.b("", 19),
						2
					},
					{
						PdfNamedAction.b("", 19),
						3
					},
					{
						PdfNamedAction.b("", 19),
						4
					},
					{
						PdfNamedAction.b("", 19),
						5
					},
					{
						PdfNamedAction.b("", 19),
						6
					},
					{
						PdfNamedAction.b("", 19),
						7
					},
					{
						PdfNamedAction.b("", 19),
						8
					},
					{
						PdfNamedAction.b("", 19),
						9
					}
				};
			}
			int num5;
			// A suffix missing from the table maps to -1, so the default branch parses the whole
			// input as a number.
			if (!LookupTables.aurw.TryGetValue(text, out num5))
			{
				num5 = -1;
			}
			switch (num5)
			{
			case 0:
				num = (float)Convert.ToDecimal(text3, cultureInfo) * 0.75f;
				keywordIndex.Add(A_0, num);
				break;
			case 1:
				num = (float)Convert.ToDecimal(text3, cultureInfo);
				keywordIndex.Add(A_0, num);
				break;
			case 2:
			{
				float num4 = 1f;
				// The recursive call passes the very box name this guard excludes, so the lookup
				// of the scale attribute recurses at most one level.
				if (A_1 != PdfNamedAction.b("", 19) && A_2 != null && A_2.iqz.Contains(PdfNamedAction.b("", 19)))
				{
					num4 = this.ParseLength(A_2.iqz[PdfNamedAction.b("", 19)].ToString(), PdfNamedAction.b("", 19), A_2);
				}
				num = (float)Convert.ToDecimal(text3, cultureInfo) * num4;
				keywordIndex.Add(A_0, num);
				break;
			}
			case 3:
				num = (float)Convert.ToDecimal(text3, cultureInfo) / 4.30554f;
				keywordIndex.Add(A_0, num);
				break;
			// This is the only branch that does not store its result in keywordIndex, so it is
			// recomputed on every call.
			case 4:
				num = (float)Convert.ToDecimal(text3, cultureInfo);
				break;
			case 5:
				num = (float)Convert.ToDecimal(text3, cultureInfo) * 0.75f;
				keywordIndex.Add(A_0, num);
				break;
			case 6:
				// The worked pattern for each case is number times factor, e.g. "2" with this
				// case's suffix gives 2 × 72 = 144.
				num = (float)Convert.ToDecimal(text3, cultureInfo) * 72f;
				keywordIndex.Add(A_0, num);
				break;
			case 7:
				num = (float)Convert.ToDecimal(text3, cultureInfo) * 28.346f;
				keywordIndex.Add(A_0, num);
				break;
			case 8:
				num = (float)Convert.ToDecimal(text3, cultureInfo) * 2.8346f;
				keywordIndex.Add(A_0, num);
				break;
			case 9:
				num = (float)Convert.ToDecimal(text3, cultureInfo) * 12f;
				keywordIndex.Add(A_0, num);
				break;
			default:
				num = (float)Convert.ToDecimal(A_0, cultureInfo);
				keywordIndex.Add(A_0, num);
				break;
			}
			SizeF sizeF;
			// An empty size means no reference box was supplied, so the instance defaults are
			// used.
			if (A_3.IsEmpty)
			{
				sizeF = new SizeF(this.defaultWidth, this.defaultHeight);
			}
			else
			{
				sizeF = A_3;
			}
			SizeF sizeF2 = sizeF;
			if (A_0.EndsWith(PdfNamedAction.b("", 19)))
			{
				if (percentWidthBoxes.Contains(A_1))
				{
					num *= sizeF2.Width / 100f;
				}
				if (percentHeightBoxes.Contains(A_1))
				{
					num *= sizeF2.Height / 100f;
				}
				if (percentDiagonalBoxes.Contains(A_1))
				{
					// The diagonal reference is the box diagonal divided by √2, e.g. a 300 × 400
					// box gives 500 / 1.4142 ≈ 353.55, so 10 becomes about 35.36.
					num *= (float)(Math.Sqrt((double)(sizeF2.Width * sizeF2.Width + sizeF2.Height * sizeF2.Height)) / Math.Sqrt(2.0)) / 100f;
				}
			}
			return num;
		}
		catch (Exception)
		{
			// Unparsable input yields 0 and is not cached, so it is parsed again on the next call.
			return 0f;
		}
	}
}
