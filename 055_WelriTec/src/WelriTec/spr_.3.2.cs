/*
 * Reads table formatting from an XML element into the table format of flt and into the layout and
 * tableInfo objects. The first method walks the element's attributes, maps each lower-cased name
 * to a case number through a lookup built once, and applies border width, colour, padding,
 * spacing, alignment and preferred width. It then joins one held attribute with the node's style
 * string and passes both to the second method. That method splits them into name/value pairs and
 * sets backgrounds, widths and borders, passing unknown names to layout. Smaller helpers parse one
 * border value, convert pixel text, map vertical alignment and strip spaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Core;

using System.Globalization;
using WelriTec.Fields;
using WelriTec.Fields.DocumentProperties;
using WelriTec.Fields.Shapes;
using WelriTec.Collections;

using WelriTec.Formatting;
using WelriTec.Fields.OMath;
using WelriTec.Interface;

namespace WelriTec
{
	internal partial class sprឺ : spr᠒, IDisposable
	{
		private void ᜀ(XmlNode node, sprឺ.gr tableInfo, sprឺ.gu layout)
		{
			// With no current table nothing is read, and layout and tableInfo stay unchanged.
			if (flt == null)
				return;

			RowFormat tableFormat = flt.TableFormat;
			// The case 4 attribute is only remembered here and applied after the loop, so it is
			// handled in the style pass and not in attribute order.
			XmlAttribute styleAttribute = null;
			IEnumerator enumerator = node.Attributes.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					XmlAttribute xmlAttribute = (XmlAttribute)enumerator.Current;
					string name = xmlAttribute.Name.ToLower();
					if (name == null)
						continue;

					// The name-to-case lookup is built on the first attribute of the first call
					// and then reused, so every later call skips construction; names missing from
					// it are ignored.
					if (mo.jes == null)
					{
						Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
						dictionary.Add(BookmarkStart.b("䈟儡刣义健大", 19), 0);
						dictionary.Add(BookmarkStart.b("䈟儡刣义健大", 19), 1);
						dictionary.Add(BookmarkStart.b("䈟儡刣义健大", 19), 2);
						dictionary.Add(BookmarkStart.b("䈟儡刣义健大", 19), 3);
						dictionary.Add(BookmarkStart.b("䈟儡刣义健大", 19), 4);
						dictionary.Add(BookmarkStart.b("䈟儡刣义健大", 19), 5);
						dictionary.Add(BookmarkStart.b("䈟儡刣义健大", 19), 6);
						dictionary.Add(BookmarkStart.b("䈟儡刣义健大", 19), 7);
						dictionary.Add(BookmarkStart.b("䈟儡刣义健大", 19), 8);
						dictionary.Add(BookmarkStart.b("䈟儡刣义健大", 19), 9);
						mo.jes = dictionary;
					}

					int index;
					if (!mo.jes.TryGetValue(name, out index))
						continue;

					switch (index)
					{
						case 0:
							layout.ᜁ = Convert.ToSingle(fmq(xmlAttribute.Value));
							// A width of zero means no border at all: width becomes -1, the style
							// None and the colour empty, overriding any colour set earlier.
							if (layout.ᜁ == 0f)
							{
								layout.ᜁ = -1f;
								layout.ᜂ = BorderStyle.None;
								layout.fol = Color.Empty;
							}
							break;
						case 1:
							layout.fol = sprᣁ.ᜀ(xmlAttribute.Value);
							break;
						case 2:
							tableFormat.Paddings.All = Convert.ToSingle(fmq(xmlAttribute.Value));
							break;
						case 3:
							tableFormat.CellSpacing = Convert.ToSingle(fmq(xmlAttribute.Value));
							break;
						case 4:
							styleAttribute = xmlAttribute;
							break;
						case 5:
							ᜀ(tableFormat, xmlAttribute.Value);
							break;
						// Two different attribute names share one case and both set the table
						// background colour.
						case 6:
						case 7:
							tableFormat.BackColor = sprᣁ.ᜀ(xmlAttribute.Value);
							break;
						case 8:
							{
								// The value is lower-cased before matching, and any value that
								// matches neither text falls back to Left alignment.
								string text = xmlAttribute.Value.ToLower();
								if (text == BookmarkStart.b("", 19))
								{
									flt.TableFormat.HorizontalAlignment = RowAlignment.Center;
								}
								else if (text == BookmarkStart.b("", 19))
								{
									flt.TableFormat.HorizontalAlignment = RowAlignment.Right;
								}
								else
								{
									flt.TableFormat.HorizontalAlignment = RowAlignment.Left;
								}
								break;
							}
						case 9:
							// The width takes three forms: an exact keyword turns on auto-resize
							// with an auto width of 0; a value containing a marker is a percentage
							// with the marker removed; anything else is converted to a length.
							if (xmlAttribute.Value.ToLower() == BookmarkStart.b("䊟刡义儣夥Ｉ", 19))
							{
								flt.TableFormat.IsAutoResized = true;
								flt.PreferredTableWidth.ᜀ(FtsWidth.Auto);
								flt.PreferredTableWidth.ᜀ(0f);
							}
							else if (xmlAttribute.Value.Contains(BookmarkStart.b("丟儡刣义健大", 19)))
							{
								flt.PreferredTableWidth.ᜀ(FtsWidth.Percentage);
								flt.PreferredTableWidth.ᜀ(Convert.ToSingle(xmlAttribute.Value.Replace(BookmarkStart.b("", 19), string.Empty)));
								flt.TableFormat.IsAutoResized = false;
							}
							else
							{
								// The converted length is kept in tableInfo and written multiplied
								// by 20 as a point width, so a converted 36 becomes 720.
								tableInfo.ᜄ = Convert.ToSingle(fmq(xmlAttribute.Value));
								flt.PreferredTableWidth.ᜀ(FtsWidth.Point);
								flt.PreferredTableWidth.ᜀ(Convert.ToSingle(fmq(xmlAttribute.Value)) * 20f);
								flt.TableFormat.IsAutoResized = false;
							}
							break;
					}
				}
			}
			finally
			{
				// Disposes the enumerator only when it implements IDisposable, the same cleanup
				// foreach performs, even if a conversion throws inside the loop.
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}

			// The style pass runs after all attributes, so style values can override attribute
			// values; layout receives the table format only after both passes.
			string style = fmi.ᜀ(node);
			ᜀ(styleAttribute, style, layout, tableInfo);
			layout.ᜀ(tableFormat);
		}

		/// <summary>
		/// Appends the held attribute's value to the node style only when the attribute's name
		/// matches, then returns early when the combined text is empty or only whitespace.
		/// </summary>
		private void ᜀ(XmlAttribute styleAttribute, string style, sprឺ.gu layout, sprឺ.gr tableInfo)
		{
			string text = style;
			if (styleAttribute != null && styleAttribute.Name.ToLower() == BookmarkStart.b("", 10))
			{
				text += styleAttribute.Value;
			}
			if (string.IsNullOrEmpty(text))
				return;
			text = text.Trim();
			if (text.Length == 0)
				return;

			RowFormat tableFormat = flt.TableFormat;
			// Splitting on both ';' and ':' gives alternating names and values, read two at a
			// time; for "a:b;" the array is [a, b, ""] and the odd trailing element is skipped.
			string[] array = text.Split(new char[] { ';', ':' });
			for (int i = 0; i < array.Length - 1; i += 2)
			{
				string name = array[i].ToLower().Trim();
				string value = array[i + 1].ToLower().Trim();
				if (value == BookmarkStart.b("", 10))
					continue;

				// Built once on first use like the attribute lookup; names not found are passed to
				// layout with their value rather than dropped.
				if (mo.jet == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
					dictionary.Add(BookmarkStart.b("䈟儡刣义健大", 10), 0);
					dictionary.Add(BookmarkStart.b("䀟儡刣义健大", 10), 1);
					dictionary.Add(BookmarkStart.b("借儡刣义健大", 10), 2);
					dictionary.Add(BookmarkStart.b("挟儡刣义健大", 10), 3);
					dictionary.Add(BookmarkStart.b("匟儡刣义健大", 10), 4);
					dictionary.Add(BookmarkStart.b("吟儡刣义健大", 10), 5);
					dictionary.Add(BookmarkStart.b("够儡刣义健大", 10), 6);
					dictionary.Add(BookmarkStart.b("ဟ儡刣义健大", 10), 7);
					dictionary.Add(BookmarkStart.b("弟儡刣义健大", 10), 8);
					dictionary.Add(BookmarkStart.b("域処勢僥", 10), 9);
					dictionary.Add(BookmarkStart.b("帟儡刣义健大", 10), 10);
					dictionary.Add(BookmarkStart.b("怟儡刣义健大", 10), 11);
					dictionary.Add(BookmarkStart.b("星儡刣义健大", 10), 12);
					dictionary.Add(BookmarkStart.b("猟儡刣义健大", 10), 13);
					dictionary.Add(BookmarkStart.b("渟儡刣义健大", 10), 14);
					mo.jet = dictionary;
				}

				int index;
				if (!mo.jet.TryGetValue(name, out index))
				{
					layout.ᜀ(name, value);
					continue;
				}

				switch (index)
				{
					case 0:
						ᜀ(tableFormat, value);
						break;
					case 1:
					case 2:
						tableFormat.BackColor = sprᣁ.ᜀ(value);
						break;
					case 3:
						// The percentage branch here sets only the width type and value and leaves
						// IsAutoResized as it was, unlike the attribute path.
						if (value.ToLower() == BookmarkStart.b("土ず弣別匧吩夫", 10))
						{
							flt.TableFormat.IsAutoResized = true;
							flt.PreferredTableWidth.ᜀ(FtsWidth.Auto);
							flt.PreferredTableWidth.ᜀ(0f);
						}
						else if (!value.Contains(BookmarkStart.b("", 10)))
						{
							float width = Convert.ToSingle(fmq(value));
							tableInfo.ᜄ = width;
							flt.PreferredTableWidth.ᜀ(FtsWidth.Point);
							flt.PreferredTableWidth.ᜀ(width * 20f);
							flt.TableFormat.IsAutoResized = false;
						}
						else
						{
							flt.PreferredTableWidth.ᜀ(FtsWidth.Percentage);
							flt.PreferredTableWidth.ᜀ(Convert.ToSingle(value.Replace(BookmarkStart.b("", 10), string.Empty)));
						}
						break;
					case 4:
						tableFormat.Borders.LineWidth = Convert.ToSingle(fmq(value));
						break;
					case 5:
						tableFormat.Borders.Color = sprᣁ.ᜀ(value);
						break;
					case 6:
						ᜀ(name, value, tableFormat.Borders.Bottom);
						break;
					case 7:
						ᜀ(name, value, tableFormat.Borders.Top);
						break;
					case 8:
						ᜀ(name, value, tableFormat.Borders.Left);
						break;
					case 9:
						ᜀ(name, value, tableFormat.Borders.Right);
						break;
					case 10:
						{
							// One token sets all four sides; two set top and bottom, then left and
							// right; three set top, then left and right, then bottom; four set
							// top, right, bottom, left. Any other count changes nothing.
							string[] array3 = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
							if (array3.Length == 1)
							{
								BorderStyle borderStyle = ᜅ(array3[0]);
								tableFormat.Borders.Left.BorderType = borderStyle;
								tableFormat.Borders.Bottom.BorderType = borderStyle;
								tableFormat.Borders.Right.BorderType = borderStyle;
								tableFormat.Borders.Top.BorderType = borderStyle;
							}
							else if (array3.Length == 2)
							{
								BorderStyle verticalStyle = ᜅ(array3[0]);
								tableFormat.Borders.Bottom.BorderType = verticalStyle;
								tableFormat.Borders.Top.BorderType = verticalStyle;
								BorderStyle horizontalStyle = ᜅ(array3[1]);
								tableFormat.Borders.Right.BorderType = horizontalStyle;
								tableFormat.Borders.Left.BorderType = horizontalStyle;
							}
							else if (array3.Length == 3)
							{
								tableFormat.Borders.Top.BorderType = ᜅ(array3[0]);
								BorderStyle horizontalStyle = ᜅ(array3[1]);
								tableFormat.Borders.Right.BorderType = horizontalStyle;
								tableFormat.Borders.Left.BorderType = horizontalStyle;
								tableFormat.Borders.Bottom.BorderType = ᜅ(array3[2]);
							}
							else if (array3.Length == 4)
							{
								tableFormat.Borders.Top.BorderType = ᜅ(array3[0]);
								tableFormat.Borders.Right.BorderType = ᜅ(array3[1]);
								tableFormat.Borders.Bottom.BorderType = ᜅ(array3[2]);
								tableFormat.Borders.Left.BorderType = ᜅ(array3[3]);
							}
							break;
						}
					case 11:
						// The same value is parsed once for each side, so every side gets the same
						// colour, width and style.
						ᜀ(name, value, tableFormat.Borders.Left);
						ᜀ(name, value, tableFormat.Borders.Right);
						ᜀ(name, value, tableFormat.Borders.Top);
						ᜀ(name, value, tableFormat.Borders.Bottom);
						break;
					case 12:
						if (value == BookmarkStart.b("", 10))
						{
							tableFormat.CellSpacing = -1f;
						}
						break;
					case 13:
						if (value == BookmarkStart.b("帟怡刣吥儦夨", 10))
						{
							tableFormat.Hidden = true;
						}
						break;
					case 14:
						ᜏ().ᜀ(sprᣁ.ᜀ(value));
						break;
					default:
						layout.ᜀ(name, value);
						break;
				}
			}
		}

		/// <summary>
		/// Tries each space-separated token in turn as a prefixed hex colour, a length, a known
		/// border style name, or finally a colour, so tokens may come in any order.
		/// </summary>
		private void ᜀ(string side, string value, Border border)
		{
			string[] styles = new string[10];
			styles[0] = BookmarkStart.b("䈟儡刣义健大", 6);
			styles[1] = BookmarkStart.b("䀟儡刣义健大", 6);
			styles[2] = BookmarkStart.b("借儡刣义健大", 6);
			styles[3] = BookmarkStart.b("挟儡刣义健大", 6);
			styles[4] = BookmarkStart.b("匟儡刣义健大", 6);
			styles[5] = BookmarkStart.b("吟儡刣义健大", 6);
			styles[6] = BookmarkStart.b("够儡刣义健大", 6);
			styles[7] = BookmarkStart.b("ဟ儡刣义健大", 6);
			styles[8] = BookmarkStart.b("弟儡刣义健大", 6);
			styles[9] = BookmarkStart.b("域処勢僥", 6);
			string[] array = value.Split(new char[] { ' ' });
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].StartsWith(BookmarkStart.b("㈟い", 6)))
				{
					array[i] = array[i].Replace(BookmarkStart.b("㈟い", 6), string.Empty);
					// After the prefix is removed, three pairs of hex digits give red, green and
					// blue, so "ff8000" yields 255, 128, 0; fewer than six characters makes
					// Substring throw.
					int num = int.Parse(array[i].Substring(0, 2), NumberStyles.AllowHexSpecifier);
					int num2 = int.Parse(array[i].Substring(2, 2), NumberStyles.AllowHexSpecifier);
					int num3 = int.Parse(array[i].Substring(4, 2), NumberStyles.AllowHexSpecifier);
					border.Color = Color.FromArgb(num, num2, num3);
					continue;
				}
				if (ᜇ(array[i]))
				{
					border.LineWidth = fmr(array[i]);
					continue;
				}
				// The flag field is set when the token equals any style name and is cleared only
				// after a match is applied, so a non-style token leaves it false and is read as a
				// colour.
				for (int j = 0; j < styles.Length; j++)
				{
					if (array[i] == styles[j])
					{
						ᜢ = true;
					}
				}
				if (!ᜢ)
				{
					border.Color = sprᣁ.ᜀ(array[i]);
				}
				else
				{
					border.BorderType = ᜅ(array[i]);
					ᜢ = false;
				}
			}
		}

		/// <summary>
		/// Removes a two-character suffix when present, parses the remaining number and converts it
		/// from pixels to points; text that is not a number makes Convert throw.
		/// </summary>
		private float ᜃ(string value)
		{
			if (value.EndsWith(BookmarkStart.b("帟妟", 14)))
			{
				value = value.Substring(0, value.Length - 2);
			}
			float num = Convert.ToSingle(value);
			return PointsConverter.FromPixel(num);
		}

		/// <summary>
		/// Matching uses the lower-cased value, and any text that matches none of the cases yields
		/// Top.
		/// </summary>
		private VerticalAlignment ᜂ(string value)
		{
			string text;
			if ((text = value.ToLower()) != null)
			{
				if (text == BookmarkStart.b("ਟ堣空夥娧へ", 4))
				{
					return VerticalAlignment.Top;
				}
				if (text == BookmarkStart.b("ਟ堣匣夥刧ふ嘩", 4) || text == BookmarkStart.b("ਟ堣", 4))
				{
					return VerticalAlignment.Middle;
				}
				if (text == BookmarkStart.b("ਟ堣地之倥", 4))
				{
					return VerticalAlignment.Bottom;
				}
			}
			return VerticalAlignment.Top;
		}

		/// <summary>
		/// Trims only the space character, not tabs or newlines; text made only of spaces returns
		/// empty, so "  ab " returns "ab".
		/// </summary>
		private string ᜁ(string text)
		{
			char[] chars = text.ToCharArray();
			int start = 0;
			while (start < chars.Length && chars[start] == ' ')
			{
				start++;
			}
			if (start == chars.Length)
			{
				return string.Empty;
			}
			// Reaching here means at least one non-space character exists, so the backward scan
			// stops before going below start.
			int end = chars.Length - 1;
			while (chars[end] == ' ')
			{
				end--;
			}
			return text.Substring(start, end - start + 1);
		}
	}
}
