/*
 * Parses a chart series from a package part by walking its child elements. Each element name is
 * mapped through a lazily built name-to-index table, and the index selects a handler that either
 * sets a property on a new ChartSeries or passes nested content to a ShapeCodec. Unrecognised
 * names are skipped, and the series is finalised with Complete after the last element.
 */
using System;
using System.Collections.Generic;

internal class SeriesCodec : ChartSerializerBase
				{
					private ShapeCodec shapeCodec;
					public SeriesCodec(ReaderContext context) : base(context)
					{
					}
					/// <summary>
					/// Created on first use, so parts that never need nested content do not build a
					/// ShapeCodec; it shares this reader's context.
					/// </summary>
					private ShapeCodec Codec
					{
						get
						{
							if(shapeCodec == null)
							{
								shapeCodec = new ShapeCodec(GetContext());
							}
							return shapeCodec;
						}
					}
					internal ChartSeries Parse(PackagePart part)
					{
						// Must run before the loop, which reads from ElementReader.
						BeginPart(part);
						ChartSeries series = new ChartSeries();
						while(ElementReader.MoveToNextElement(""))
						{
							string text = ElementReader.ReadElementName();
							// A null name means the element cannot be named, so it is skipped and
							// the loop moves on.
							if(text == null)
							{
								SkipUnknownElement();
								continue;
							}
							// The lookup table is built once, on the first element seen, and kept
							// in a shared static field so later parses reuse it.
							if(OperatorTable.SeriesKeys == null)
							{
								Dictionary<string, int> keys = new Dictionary<string, int>(21);
								keys.Add("rname", 0);
								keys.Add("rcount", 1);
								keys.Add("wopacity", 2);
								keys.Add("rresources", 3);
								keys.Add("wdefaultappearance", 4);
								keys.Add("wmaxlen", 5);
								keys.Add("tactions", 6);
								keys.Add("cactions", 7);
								keys.Add("routlines", 8);
								keys.Add("rinlineappearances", 9);
								keys.Add("woptions", 10);
								keys.Add("rname", 11);
								keys.Add("ractions", 12);
								keys.Add("routlines", 13);
								keys.Add("doptions", 14);
								keys.Add("rname", 15);
								keys.Add("rcolor", 16);
								keys.Add("rcolor", 17);
								keys.Add("rinlineappearance", 18);
								keys.Add("rcolor", 19);
								keys.Add("rstate", 20);
								OperatorTable.SeriesKeys = keys;
							}
							int index;
							if(!OperatorTable.SeriesKeys.TryGetValue(text, out index))
							{
								SkipUnknownElement();
								continue;
							}
							// Each index selects one handler; simple cases read a single
							// attribute, and the rest hand the whole element to the codec.
							switch (index)
							{
								case 0:
								{
									series.Set(ElementReader.ReadAttribute("K", 0));
									break;
								}
								case 1:
								{
									series.SetIndex(ElementReader.ReadAttribute("", 0));
									break;
								}
								case 2:
								{
									series.GetFormat().SetOption(ElementReader.ReadAttribute("", 0));
									break;
								}
								case 3:
								{
									series.GetFormat().SetOption(ElementReader.ReadAttribute("", true));
									break;
								}
								case 4:
								{
									series.GetFormat().SetStyle(ElementReader.ReadAttribute("", true));
									break;
								}
								case 5:
								{
									series.Set(ElementReader.ReadAttribute("", true));
									break;
								}
								case 6:
								{
									series.Set(ValueConverter.Convert(ElementReader.ReadAttribute("", "")));
									break;
								}
								// Both keys share one handler, which reads into the series line.
								case 7:
								case 8:
								{
									Codec.ReadInto(ElementReader, series.GetLine());
									break;
								}
								case 9:
								case 10:
								{
									Codec.ReadInto(ElementReader, series.GetMarker());
									break;
								}
								case 11:
								{
									Codec.ReadInto(ElementReader, series.GetFill());
									break;
								}
								case 12:
								{
									series.Set(Codec.ReadSeriesValues(ElementReader));
									break;
								}
								case 13:
								{
									Codec.ReadInto(ElementReader, series.GetFormat().GetBorder());
									break;
								}
								case 14:
								{
									series.Set(Codec.ReadTitle(ElementReader));
									break;
								}
								case 15:
								{
									series.GetPoints().AddRange(Codec.ReadPoints(ElementReader));
									break;
								}
								case 16:
								{
									series.GetFormat().SetStyle(Codec.ReadStyle(ElementReader));
									break;
								}
								case 17:
								{
									series.Set(Codec.ReadErrorBars(ElementReader));
									break;
								}
								case 18:
								{
									series.Set(Codec.ReadTrendline(ElementReader));
									break;
								}
								case 19:
								{
									Codec.ReadEffects(ElementReader, series.GetFormat().GetEffects());
									break;
								}
								// This known element is consumed with SkipElement rather than
								// SkipUnknownElement, so its content is ignored.
								case 20:
								{
									SkipElement();
									break;
								}
								default:
								{
									SkipUnknownElement();
									break;
								}
							}
						}
						// Complete runs only after every child element has been applied.
						series.Complete();
						return series;
					}
				}
