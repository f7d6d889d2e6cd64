/*
 * Reads a chart drawing part's XML into ChartUserShape objects and adds them to the part's shape
 * list. LoadThemePart brackets the load between Enter and Leave on the context's parts, wraps the
 * loaded document in a DmlElementReader and hands it to ReadUserShapes, which turns each child of
 * the root into one shape. Each shape's anchor type comes from its element name. Its children are
 * dispatched through a lazily built code table to the point, frame, shape and group readers. The
 * text bodies of shapes and frames receive a cached set of default run properties.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ColorMaps;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Utilities;
using LanvoDex.General.Paper.Drawing.Rendering.Geometry.Layout;
using LanvoDex.General.Paper.Drawing.Xml;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Texts
{
	internal class ThemeBuilder : DmlPartReader
	{
		public ThemeBuilder(ReaderContext A_0) : base(A_0)
		{
		}

		private ShapeReaders GetShapeReaders()
		{
			// Created on first use and then reused for every shape this builder reads, all sharing
			// the same context.
			if (this.shapeReaders == null)
			{
				this.shapeReaders = new ShapeReaders(this.Context());
			}
			return this.shapeReaders;
		}

		private RunProperties GetDefaultRunProperties()
		{
			// Built once per builder, so the theme is resolved only on the first call.
			if (this.defaultRunProperties == null)
			{
				this.defaultRunProperties = new RunProperties();
				this.defaultRunProperties.LatinFont(new DefaultChartSettings());
				this.defaultRunProperties.LatinFont().SetTypeface(this.Context().Theme().Resolve(ThemeFont.MinorAscii));
				// When the theme gives no minor font typeface (null or empty), a fixed fallback
				// typeface is set instead.
				if (!CommonUtils.IsNotNullOrEmpty(this.defaultRunProperties.LatinFont().Typeface()))
				{
					this.defaultRunProperties.LatinFont().SetTypeface(PdfNamedAction.DecryptString("Ý#", 19));
				}
				this.defaultRunProperties.Fill(new StyleWrapper(this.Context().Theme().Resolve(ThemeColor.Text1)));
			}
			return this.defaultRunProperties;
		}

		internal void LoadThemePart(ChartDrawingPart A_0, string A_1)
		{
			// LoadXml runs while this part's path is entered. Leave is reached whether or not a
			// document came back, so a missing document only yields no shapes.
			this.Context().Parts().Enter(A_0.PartPath());
			XmlDocument xmlDocument = this.Context().Parts().LoadXml(A_1);
			if (xmlDocument != null)
			{
				DmlElementReader reader = new DmlElementReader(XmlHelper.GetOuterXml(xmlDocument), null);
				this.SetElementReader(reader);
				this.ReadUserShapes(A_0);
			}
			this.Context().Parts().Leave();
		}

		private void ReadUserShapes(ChartDrawingPart A_0)
		{
			while (this.ElementReader.ReadChild(PdfNamedAction.DecryptString("Í4", 14)))
			{
				ChartUserShape chartUserShape = this.ReadUserShape();
				A_0.Shapes().Add(chartUserShape);
			}
		}

		private ChartUserShape ReadUserShape()
		{
			string text = this.ElementReader.LocalName();
			// The anchor type depends on this element's own name, which is read before its
			// children are visited.
			ChartUserShape chartUserShape = new ChartUserShape(ThemeBuilder.GetAnchorType(text));
			while (this.ElementReader.ReadChild(text))
			{
				string key = this.ElementReader.LocalName();
				if (key == null)
				{
					this.SkipElement();
					continue;
				}
				// The lookup table is static and built on the first call, then reused by every
				// later ReadUserShape.
				if (LookupTables.StringCodeTable85 == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
					dictionary.Add(PdfNamedAction.DecryptString("ÍÎ", 4), 0);
					dictionary.Add(PdfNamedAction.DecryptString("ÍÎ", 4), 1);
					dictionary.Add(PdfNamedAction.DecryptString("ÍÎ", 4), 2);
					dictionary.Add(PdfNamedAction.DecryptString("ÍÎ", 4), 3);
					dictionary.Add(PdfNamedAction.DecryptString("ÍÎ", 4), 4);
					dictionary.Add(PdfNamedAction.DecryptString("ÍÎ", 4), 5);
					dictionary.Add(PdfNamedAction.DecryptString("ÍÎ", 4), 6);
					dictionary.Add(PdfNamedAction.DecryptString("ÍÎ", 4), 7);
					LookupTables.StringCodeTable85 = dictionary;
				}
				int num;
				// Names not in the table are skipped whole.
				if (!LookupTables.StringCodeTable85.TryGetValue(key, out num))
				{
					this.SkipElement();
					continue;
				}
				switch (num)
				{
				case 0:
					chartUserShape.FromPosition(this.ReadPoint());
					break;
				// Codes 1 and 2 both set the end position, and codes 3 and 4 both read a graphic
				// frame.
				case 1:
				case 2:
					chartUserShape.ToPosition(this.ReadPoint());
					break;
				case 3:
				case 4:
					chartUserShape.Shape(this.ReadGraphicFrame());
					break;
				case 5:
					chartUserShape.Shape(this.ReadShape());
					break;
				case 6:
					chartUserShape.Shape(this.ReadGroupShape());
					break;
				case 7:
					// Extension children are handed to ReadExtension, and chartUserShape is not
					// passed to it.
					this.ReadExtension();
					break;
				default:
					this.SkipElement();
					break;
				}
			}
			return chartUserShape;
		}

		private PointF ReadPoint()
		{
			string text = this.ElementReader.LocalName();
			// Both coordinates default to 0. Each of two alternate child names fills one axis, and
			// values that fail to parse also become 0. For example, a point with only a first-axis
			// child holding 0.25 comes back as (0.25, 0).
			float num = 0f;
			float num2 = 0f;
			while (this.ElementReader.ReadChild(text))
			{
				string text2;
				if ((text2 = this.ElementReader.LocalName()) == null)
				{
					this.SkipElement();
				}
				else if (text2 == PdfNamedAction.DecryptString("Í#", 9) || text2 == PdfNamedAction.DecryptString("Ñ", 9))
				{
					num = (float)InvariantConvert.ParseDoubleOrZero(this.ElementReader.ReadValue());
				}
				else if (text2 == PdfNamedAction.DecryptString("»", 9) || text2 == PdfNamedAction.DecryptString("ÍÃ", 9))
				{
					num2 = (float)InvariantConvert.ParseDoubleOrZero(this.ElementReader.ReadValue());
				}
				else
				{
					this.SkipElement();
				}
			}
			return new PointF(num, num2);
		}

		private ParentedNode ReadGroupShape()
		{
			return this.GetShapeReaders().GroupShapeReader().Read(this.ElementReader);
		}

		private ParentedNode ReadShape()
		{
			ShapeElement shapeElement = this.GetShapeReaders().ReadShape(this.ElementReader);
			// Shape and frame text gets the default run properties, while group shapes are
			// returned as read, without this step.
			this.ApplyDefaultRunProperties(shapeElement.TextBody());
			return shapeElement;
		}

		private ParentedNode ReadGraphicFrame()
		{
			ArrangedElement arrangedElement = this.GetShapeReaders().FrameReader().Read(this.ElementReader);
			this.ApplyDefaultRunProperties(arrangedElement.get_Content());
			return arrangedElement;
		}

		private void ApplyDefaultRunProperties(LayoutOptions2 A_0)
		{
			// A null body, such as that of a shape without text, is left alone.
			if (A_0 != null)
			{
				foreach (ShapeContainer2 shapeContainer in A_0.Surface().Paragraphs())
				{
					// Each paragraph's default run properties receive the cached defaults through
					// CopyFrom.
					shapeContainer.TextFrame().DefaultRunProperties().CopyFrom(this.GetDefaultRunProperties());
				}
			}
		}

		private static DmlChartUserShapeAnchorType GetAnchorType(string A_0)
		{
			// One name gives Absolute, and any other name or null gives Relative.
			if (A_0 != null)
			{
				if (A_0 == PdfNamedAction.DecryptString("Í2", 2))
				{
					return DmlChartUserShapeAnchorType.Absolute;
				}
				if (A_0 == PdfNamedAction.DecryptString("ÍÑ", 2))
				{
					return DmlChartUserShapeAnchorType.Relative;
				}
			}
			return DmlChartUserShapeAnchorType.Relative;
		}

		private ShapeReaders shapeReaders;

		private RunProperties defaultRunProperties;
	}
}
