/*
 * Parses chart shape-property XML from a forward-only XmlReader into an existing chart format
 * object. ReadShapeFill walks the children of one element and maps each child name to a case
 * number through a static dictionary built on first use. Each case then hands the child to a
 * border, solid-fill, fill, gradient, picture, shadow, light-rig or bevel reader. ReadLightRig and
 * ParseLightingType turn the lighting child into an enum value. ReadShapeAttributes uses the same
 * name-to-index pattern to copy single attribute values into a LegendLayoutAttributes object.
 * ReadShapeFill and ReadLightRig finish with a Read that steps past the element they parsed.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartEffectParser
{
	/// <summary>
	/// The reader must sit on the expected start element and chartFormat must be non-null, or an
	/// exception is thrown. anchor is dereferenced without a check, so a null anchor raises
	/// NullReferenceException.
	/// </summary>
	internal static void ReadShapeFill(XmlReader reader, ChartFormatBase chartFormat, AnchorInfo anchor, RelationsCollection relations, bool ignoreFill)
	{
		XlsChartInterior interior;
		ChartColorContext chart;
		string roundLine,
		roundConer,
		widthLine,
		name;
		int sq;
		string bevelLabel;
		string material;
		int tr=18;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("",tr));
		}
		if (reader.LocalName != RecordTableEnumerator.b("",tr))
		{
			throw new XmlException(RecordTableEnumerator.b("",tr));
		}
		if (chartFormat == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("",tr));
		}
		interior = chartFormat.__nd4735e3a265e16eee03f5971();
		// 100000 is the default rate, so with no solid-fill child the transparency formula below
		// would give 0.
		int glassRate = 100000;
		if (interior != null)
		{
			// Resetting the interior before any child is read means an element with no fill child
			// leaves the interior unpatterned and on its default format.
			interior.Pattern = ExcelPatternType.None;
			interior.UseDefaultFormat = true;
		}
		// One color context is fetched here and shared by every child reader below.
		chart = anchor.aiuc();
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			// When this flag is set, the object later passed to ReadChartBorder is marked default
			// before any child can override it.
			if (chartFormat.__n5feceb66ffc86f38d952786c())
			{
				chartFormat.__n6b86b273ff34fce19d6b804e().UseDefaultFormat = true;
			}
			// Every branch must move the reader, by Skip or by a child reader, or this loop would
			// not progress toward the parent's end tag.
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				name = reader.LocalName;
				if (name == null)
				{
					reader.Skip();
					continue;
				}
				// The table is built once and cached in a static field. Later calls reuse it, and
				// its nine names map to cases 0 to 8.
				if (FunctionTable.ayvt == null)
				{
					Dictionary<string, int> dictionary= new Dictionary<string, int>(9);
					dictionary.Add(RecordTableEnumerator.b("",tr), 0);
					dictionary.Add(RecordTableEnumerator.b("",tr), 1);
					dictionary.Add(RecordTableEnumerator.b("",tr), 2);
					dictionary.Add(RecordTableEnumerator.b("",tr), 3);
					dictionary.Add(RecordTableEnumerator.b("",tr), 4);
					dictionary.Add(RecordTableEnumerator.b("",tr), 5);
					dictionary.Add(RecordTableEnumerator.b("",tr), 6);
					dictionary.Add(RecordTableEnumerator.b("",tr), 7);
					dictionary.Add(RecordTableEnumerator.b("",tr), 8);
					FunctionTable.ayvt = dictionary;
				}
				// Child names that are not in the table are skipped whole, subtree included.
				if (!FunctionTable.ayvt.TryGetValue(name, out sq))
				{
					reader.Skip();
					continue;
				}
				switch (sq)
				{
					case 0:
						ReadChartBorder(reader, chartFormat.__n6b86b273ff34fce19d6b804e(), chart);
						break;
					case 1:
						// ignoreFill suppresses only the fill children, cases 1 to 4. The border,
						// pattern reset, shadow and 3D children are still applied.
						if (ignoreFill)
						{
							reader.Skip();
						}
						else
						{
							ReadChartInteriorColor(reader, chartFormat.__nd4735e3a265e16eee03f5971(), chart, out glassRate);
							// The rate is scaled to a 0–1 fraction and inverted. For example, a
							// rate of 75000 gives 1 − 0.75 = 0.25 transparency.
							chartFormat.__n4e07408562bedb8b60ce05c1().Transparency = 1.0f - (float)glassRate / 100000f;
							if (chartFormat.__n4e07408562bedb8b60ce05c1() != null)
							{
								chartFormat.__n4e07408562bedb8b60ce05c1().FillType = ShapeFillType.SolidColor;
							}
						}
						break;
					case 2:
						if (ignoreFill)
						{
							reader.Skip();
						}
						else
						{
							ReadShapeFill(reader, (IShapeFill)chartFormat.__n4e07408562bedb8b60ce05c1(), chart);
						}
						break;
					case 3:
						if (ignoreFill)
						{
							reader.Skip();
						}
						else
						{
							GradientStops gradient = ReadGradientStops(reader, chart);
							ApplyGradientFill(gradient, chartFormat.__n4e07408562bedb8b60ce05c1());
							// The gradient stops are also kept on the fill object after being
							// applied, and the interior is taken off its default format.
							chartFormat.__n4e07408562bedb8b60ce05c1().PreservedGradient = gradient;
							chartFormat.__nd4735e3a265e16eee03f5971().UseDefaultFormat = false;
						}
						break;
					case 4:
						if (ignoreFill)
						{
							reader.Skip();
						}
						else
						{
							ReadShapeFill(reader, (IShapeFill)chartFormat.__n4e07408562bedb8b60ce05c1(), relations, anchor);
						}
						break;
					case 5:
						// This child only resets the pattern state and is then skipped without
						// reading its content.
						if (chartFormat.__n4e07408562bedb8b60ce05c1() != null)
						{
							chartFormat.__n4e07408562bedb8b60ce05c1().FillType = ShapeFillType.Pattern;
							chartFormat.__n4e07408562bedb8b60ce05c1().Pattern = default(GradientPatternType);
							chartFormat.__nd4735e3a265e16eee03f5971().Pattern = ExcelPatternType.None;
						}
						reader.Skip();
						break;
					case 6:
						ParseShadow(reader, chartFormat.__n4b227777d4dd1fc61c6f884f(), relations, anchor, chart);
						break;
					case 7:
						ReadLightRig(reader, chartFormat.__nef2d127de37b942baad06145(), relations, anchor);
						break;
					case 8:
						// The material string starts from a fixed default. ParseMaterialType runs
						// only when the attribute exists; otherwise MaterialType becomes None.
						material = RecordTableEnumerator.b("",tr);
						if (reader.MoveToAttribute(RecordTableEnumerator.b("",tr)))
						{
							material = reader.Value;
							chartFormat.__nef2d127de37b942baad06145().MaterialType = ParseMaterialType(material, reader);
						}
						else
						{
							chartFormat.__nef2d127de37b942baad06145().MaterialType = XLSXChartMaterialType.None;
						}
						// This returns from the attribute to the element so that IsEmptyElement
						// tests the element itself.
						reader.MoveToElement();
						if (!reader.IsEmptyElement)
						{
							reader.Read();
							while (reader.NodeType != XmlNodeType.EndElement)
							{
								if (reader.NodeType != XmlNodeType.Element)
								{
									reader.Skip();
									continue;
								}
								// All three bevel strings are reset for each child, so values from
								// a top bevel cannot leak into a bottom bevel.
								roundLine = RecordTableEnumerator.b("",tr);
								roundConer = RecordTableEnumerator.b("",tr);
								widthLine = RecordTableEnumerator.b("",tr);
								bevelLabel = reader.LocalName;
								if (bevelLabel == RecordTableEnumerator.b("",tr))
								{
									if (reader.MoveToAttribute(RecordTableEnumerator.b("",tr)))
									{
										roundLine = reader.Value;
									}
									if (reader.MoveToAttribute(RecordTableEnumerator.b("",tr)))
									{
										roundConer = reader.Value;
									}
									if (reader.MoveToAttribute(RecordTableEnumerator.b("",tr)))
									{
										widthLine = reader.Value;
									}
									// The three attribute strings, or their defaults when an
									// attribute is absent, are combined by ParseBevelType into the
									// top bevel type. The branch below does the same for the
									// bottom bevel.
									chartFormat.__nef2d127de37b942baad06145().BevelTopType = ParseBevelType(roundLine, roundConer, widthLine, reader);
								}
								else if (bevelLabel == RecordTableEnumerator.b("",tr))
								{
									if (reader.MoveToAttribute(RecordTableEnumerator.b("",tr)))
									{
										roundLine = reader.Value;
									}
									if (reader.MoveToAttribute(RecordTableEnumerator.b("",tr)))
									{
										roundConer = reader.Value;
									}
									if (reader.MoveToAttribute(RecordTableEnumerator.b("",tr)))
									{
										widthLine = reader.Value;
									}
									chartFormat.__nef2d127de37b942baad06145().BevelBottomType = ParseBevelType(roundLine, roundConer, widthLine, reader);
								}
								else
								{
									reader.Skip();
								}
							}
						}
						// This consumes either the empty 3D element or its end tag.
						reader.Read();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
		// This steps past the shape element itself, or past its end tag.
		reader.Read();
	}
	/// <summary>
	/// Scans the children for one recognised element and converts its attribute value through
	/// ParseLightingType. Any other child is skipped.
	/// </summary>
	private static void ReadLightRig(XmlReader reader, Format3D format, RelationsCollection relations, AnchorInfo anchor)
	{
		 int tr=13;
		string name;
		string localName;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("",tr));
		}
		if (reader.LocalName != RecordTableEnumerator.b("",tr))
		{
			throw new XmlException(RecordTableEnumerator.b("",tr));
		}
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					localName = reader.LocalName;
					if (localName != RecordTableEnumerator.b("",tr))
					{
						reader.Skip();
						continue;
					}
					reader.MoveToAttribute(RecordTableEnumerator.b("",tr));
					name = reader.Value;
					// A name that matches no table entry falls back to ThreePoint.
					format.LightingType = ParseLightingType(name);
				}
				else
				{
					reader.Skip();
				}
			}
		}
		reader.Read();
	}
	/// <summary>
	/// Copies one attribute value from each recognised child of a nested element into a single
	/// field of attributes.
	/// </summary>
	internal static void ReadShapeAttributes(XmlReader reader, LegendLayoutAttributes attributes, AnchorInfo anchor)
	{
		string name;
		int bevelName;
		 int tr=12;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("",tr));
		}
		if (reader.LocalName != RecordTableEnumerator.b("",tr))
		{
			throw new XmlException(RecordTableEnumerator.b("",tr));
		}
		if (!reader.IsEmptyElement)
		{
			ChartColorContext.appw(reader);
			// After ChartColorContext.appw runs, the reader must be on the expected child.
			// Otherwise the method returns without setting any field.
			if (reader.LocalName != RecordTableEnumerator.b("",tr))
			{
				return;
			}
			// For an empty child, the two Reads step past it and past the next node.
			if (reader.IsEmptyElement)
			{
				reader.Read();
				reader.Read();
				return;
			}
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				name = reader.LocalName;
				if (name == null)
				{
					reader.Skip();
					continue;
				}
				// This is a separate cached table with the same lazy build as in ReadShapeFill.
				if (FunctionTable.ayvu == null)
				{
					FunctionTable.ayvu = new Dictionary<string, int>(9)
					{
						{
							RecordTableEnumerator.b("",tr),
							0
						},
						{
							RecordTableEnumerator.b("",tr),
							1
						},
						{
							RecordTableEnumerator.b("",tr),
							2
						},
						{
							RecordTableEnumerator.b("",tr),
							3
						},
						{
							RecordTableEnumerator.b("",tr),
							4
						},
						{
							RecordTableEnumerator.b("",tr),
							5
						},
						{
							RecordTableEnumerator.b("",tr),
							6
						},
						{
							RecordTableEnumerator.b("",tr),
							7
						},
						{
							RecordTableEnumerator.b("",tr),
							8
						}
					};
				}
				if (!FunctionTable.ayvu.TryGetValue(name, out bevelName))
				{
					reader.Skip();
					continue;
				}
				// Cases appear out of order, but each index writes exactly one field: 0 atrj, 1
				// atro, 2 atrp, 3 atrq, 4 atrr, 5 atrm, 6 atrn, 7 atrk, 8 atrl.
				switch (bevelName)
				{
					case 3:
					{
						reader.MoveToAttribute(RecordTableEnumerator.b("",tr));
						attributes.atrq = reader.Value;
						reader.Skip();
						break;
					}
					case 7:
					{
						reader.MoveToAttribute(RecordTableEnumerator.b("",tr));
						attributes.atrk = reader.Value;
						reader.Skip();
						break;
					}
					case 1:
					{
						reader.MoveToAttribute(RecordTableEnumerator.b("",tr));
						attributes.atro = reader.Value;
						reader.Skip();
						break;
					}
					case 0:
					{
						reader.MoveToAttribute(RecordTableEnumerator.b("",tr));
						attributes.atrj = reader.Value;
						reader.Skip();
						break;
					}
					case 6:
					{
						reader.MoveToAttribute(RecordTableEnumerator.b("",tr));
						attributes.atrn = reader.Value;
						reader.Skip();
						break;
					}
					case 4:
					{
						reader.MoveToAttribute(RecordTableEnumerator.b("",tr));
						attributes.atrr = reader.Value;
						reader.Skip();
						break;
					}
					case 2:
					{
						reader.MoveToAttribute(RecordTableEnumerator.b("",tr));
						attributes.atrp = reader.Value;
						reader.Skip();
						break;
					}
					case 5:
					{
						reader.MoveToAttribute(RecordTableEnumerator.b("",tr));
						attributes.atrm = reader.Value;
						reader.Skip();
						break;
					}
					case 8:
					{
						reader.MoveToAttribute(RecordTableEnumerator.b("",tr));
						attributes.atrl = reader.Value;
						reader.Skip();
						break;
					}
					default:
					{
						reader.Skip();
						break;
					}
				}
			}
			ChartColorContext.appw(reader);
		}
		ChartColorContext.appw(reader);
	}
	/// <summary>
	/// Compares the name with the first entry of each row of ChartXmlHelper.awqy and casts the
	/// matching row index to the enum. For example, a match in row 2 yields
	/// (XLSXChartLightingType)2, so the row order must follow the enum's values. With no match the
	/// result is ThreePoint, and a null name throws NullReferenceException.
	/// </summary>
	internal static XLSXChartLightingType ParseLightingType(string lightingName)
	{
		XLSXChartLightingType result = XLSXChartLightingType.ThreePoint;
		for (int i = 0; i < ChartXmlHelper.awqy.GetLength(0); i++)
		{
			if (lightingName.Equals(ChartXmlHelper.awqy[i][0]))
			{
				result = (XLSXChartLightingType)i;
				break;
			}
		}
		return result;
	}
}
