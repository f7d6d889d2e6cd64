/*
 * Writes the styles part of an OpenDocument text package as XML through a writer obtained from the
 * shared OpenDocumentWriter. WriteBody emits namespaces, font declarations, office styles,
 * automatic page layouts and master pages, in that order. Each section that starts a new page, and
 * always the first section, gets a numbered page layout and one or two master pages that refer
 * back to it by the same index-based name. The OpenDocumentWriter's WritingStage is switched
 * before each pass because visiting headers and footers emits page content only in the master-page
 * stage. A table of the last non-empty header or footer per type lets later sections reuse earlier
 * content; it is cleared at the start of each pass.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Documents.Converters.OpenDocument.Output;
using WelriTec.Fields;
using WelriTec.Formatting;

namespace WelriTec.FormatWriters
{
	internal partial class OpenDocumentStylesStreamWriter
	{
		internal const double BACKGROUND_PAGE_MARGIN = 1.499;
		internal const double LINE_NUMBERING_FIRST_MARGIN_POINTS = 3;
		private const double LINE_NUMBERING_SECOND_MARGIN_POINTS = 2;
		private const double LINE_NUMBERING_THIRD_MARGIN_POINTS = 2;
		/// <summary>
		/// The four DEFAULT_* constants share one value, and BuildPageLayoutProperties uses the
		/// same literal as the starting page margin on every side.
		/// </summary>
		internal const double DEFAULT_TAB_STOP = 0.5901574803149606;
		internal const double DEFAULT_BACKGROUND_BORDER = 0.5901574803149606;
		private const double DEFAULT_TABLE_BORDER = 0.5901574803149606;
		private const double DEFAULT_CELL_PADDING = 0.5901574803149606;
		/// <summary>
		/// The single XML output for this part; every Write* method appends to it in call order, so
		/// the call sequence in WriteBody and WriteOfficeStyles fixes the element order in the
		/// output.
		/// </summary>
		private readonly XmlWriter m_xmlWriter;
		private readonly OpenDocumentWriter m_owriter;
		private readonly FontDeclarationsWriter m_fontDeclarationsWriter;
		private readonly PlainStyleConverter m_plainStyleWriter;
		private readonly HeadersFootersFormatConverter m_headersFootersWriter;
		private readonly OpenDocumentStyleHelper m_styleHelper;
		/// <summary>
		/// Maps a HeaderFooterType to the most recent header or footer with child elements seen in
		/// the current pass over the sections. Filled by GetHeaderFooter and cleared at the start
		/// of each pass.
		/// </summary>
		private readonly Hashtable m_headersFooters;

		/// <summary>
		/// Every helper converter is built on the same OpenDocumentWriter, so they all share its
		/// document, settings, writing stage and collected styles.
		/// </summary>
		internal OpenDocumentStylesStreamWriter ( OpenDocumentWriter owriter )
		{
			const int key = 6;
			m_headersFooters = new Hashtable ( );
			this.m_owriter = owriter;
			// The XML writer is created once here and reused by every later Write* call on this
			// instance.
			this.m_xmlWriter = owriter.CreateXmlWriter ( BookmarkStart.b ( "", key ) );
			this.m_fontDeclarationsWriter = new FontDeclarationsWriter ( owriter );
			this.m_plainStyleWriter = new PlainStyleConverter ( owriter );
			this.m_headersFootersWriter = new HeadersFootersFormatConverter ( owriter );
			this.m_styleHelper = new OpenDocumentStyleHelper ( owriter );
		}

		/// <summary>
		/// Entry point for the whole part. Namespaces must be registered before WriteStartDocument
		/// so they are available when the root element is written. Master pages come after the page
		/// layouts because each master page refers to a layout by the name BuildPageLayoutName
		/// produces.
		/// </summary>
		internal void WriteBody ( )
		{
			const int key = 7;
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.Namespaces.Add ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.WriteStartDocument ( );
			m_fontDeclarationsWriter.Write ( );
			WriteOfficeStyles ( );
			WritePageLayout ( );
			WriteMasterStyle ( );
			m_xmlWriter.WriteEndDocument ( );
		}

		#region Office styles

		/// <summary>
		/// Runs two passes. The first visits every section's headers and footers with the stage set
		/// to StrokeDashForHeadersFooters, which happens before WriteStrokeDashes and the other
		/// writers read their collections from m_owriter. The second writes the office-styles
		/// element with its children in a fixed order.
		/// </summary>
		private void WriteOfficeStyles ( )
		{
			const int key = 2;
			this.m_owriter.WritingStage = OpenDocumentWritingStage.StrokeDashForHeadersFooters;
			// Clearing the table makes header/footer reuse start fresh for this pass rather than
			// carry over from an earlier one.
			m_headersFooters.Clear ( );
			Section section = (Section)this.m_owriter.Document.FirstChild;
			while ( section != null )
			{
				WriteStylePageLayoutAndHeaderFooters ( section );
				section = (Section)section.NextSibling;
			}
			// The stage changes only after every section has been visited, so the header/footer
			// visit above never runs in the styles stage.
			this.m_owriter.WritingStage = OpenDocumentWritingStage.StylesStyles;
			m_xmlWriter.WriteStartElement ( BookmarkStart.b ( "", key ) );
			WriteMarkers ( );
			WriteStrokeDashes ( );
			WriteGradients ( );
			WritePreDefinedStyles ( );
			WriteNamedStyles ( );
			WriteListStyles ( );
			WriteNotesConfigurations ( );
			WriteLineNumberingConfiguration ( );
			m_xmlWriter.WriteEndElement ( BookmarkStart.b ( "", key ) );
		}

		/// <summary>
		/// Reads only the first section's attributes. Nothing is written unless attribute 2120 is
		/// set directly on that section; inherited values do not count.
		/// </summary>
		private void WriteLineNumberingConfiguration ( )
		{
			const int key = 10;
			SectionAttrCollection attributes = this.m_owriter.Document.Sections[0].SectPr;
			if (attributes.GetDirectAttr ( 2120 ) == null)
			{
				return;
			}
			m_xmlWriter.WriteStartElement ( BookmarkStart.b ( "", key ) );
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), attributes.LineNumberingStep );
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), OdfValueConverter.ValueToString ( (object)attributes.LineNumberingDistance ) );
			// The restart attribute is added only when 2110 is set directly and its value is
			// anything other than Continuous. An unset value and Continuous both leave it out.
			if (attributes.GetDirectAttr ( 2110 ) != null && (LineNumberingRestartMode)attributes.GetDirectAttr ( 2110 ) != LineNumberingRestartMode.Continuous)
			{
				m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			}
			m_xmlWriter.WriteEndElement ( BookmarkStart.b ( "", key ) );
		}

		/// <summary>
		/// Emits one element per entry in m_owriter.StrokeDashes, in list order. The three length
		/// values go through WriteDashLengthAttribute, so they may be rescaled while the other
		/// attributes are copied as they are.
		/// </summary>
		private void WriteStrokeDashes ( )
		{
			const int key = 16;
			for (int i = 0; i < this.m_owriter.StrokeDashes.Count; i++ )
			{
				StrokeDashStyle dash = (StrokeDashStyle)this.m_owriter.StrokeDashes[i];
				m_xmlWriter.WriteStartElement ( BookmarkStart.b ( "", key ) );
				m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), dash.Name );
				m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), dash.DisplayName );
				m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), dash.Style );
				m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), dash.Dots1 );
				WriteDashLengthAttribute ( BookmarkStart.b ( "", key ), dash.Dots1Length );
				m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), dash.Dots2 );
				WriteDashLengthAttribute ( BookmarkStart.b ( "", key ), dash.Dots2Length );
				WriteDashLengthAttribute ( BookmarkStart.b ( "", key ), dash.Distance );
				m_xmlWriter.WriteEndElement ( BookmarkStart.b ( "", key ) );
			}
		}

		/// <summary>
		/// With Settings.UseAbsoluteDashLengths on and a value ending in the expected suffix,
		/// strips the suffix, parses the number and divides by 10000 before formatting it into a
		/// template. For example, a number part of 25000 becomes 2.5. Replace removes every
		/// occurrence of the suffix, not only the trailing one. Empty values, values without the
		/// suffix, or the setting being off write the value unchanged.
		/// </summary>
		private void WriteDashLengthAttribute ( string attributeName, string value )
		{
			const int key = 11;
			if (this.m_owriter.Settings.UseAbsoluteDashLengths && StringHelper.HasValue ( value ) && value.EndsWith ( BookmarkStart.b ( "", key ) ))
			{
				double length = NumberHelper.Parse ( value.Replace ( BookmarkStart.b ( "", key ), string.Empty ) ) / 10000d;
				m_xmlWriter.WriteAttributeString ( attributeName, string.Format ( BookmarkStart.b ( "", key ), NumberHelper.Format ( length ) ) );
			}
			else
			{
				m_xmlWriter.WriteAttributeString ( attributeName, value );
			}
		}

		/// <summary>
		/// Writes each collected gradient as an empty element whose attributes come from
		/// alternating name/value pairs in the object array.
		/// </summary>
		private void WriteGradients ( )
		{
			const int key = 7;
			for (int i = 0; i < this.m_owriter.Gradients.Count; i++ )
			{
				GradientStyle gradient = (GradientStyle)this.m_owriter.Gradients[i];
				m_xmlWriter.WriteEmptyElement ( BookmarkStart.b ( "", key ), new object[]
				{
					BookmarkStart.b ( "", key ), gradient.Name,
					BookmarkStart.b ( "", key ), gradient.DisplayName,
					BookmarkStart.b ( "", key ), gradient.Style,
					BookmarkStart.b ( "", key ), gradient.CenterX,
					BookmarkStart.b ( "", key ), gradient.CenterY,
					BookmarkStart.b ( "", key ), gradient.StartColor,
					BookmarkStart.b ( "", key ), gradient.EndColor,
					BookmarkStart.b ( "", key ), gradient.StartIntensity,
					BookmarkStart.b ( "", key ), gradient.EndIntensity,
					BookmarkStart.b ( "", key ), gradient.Angle,
					BookmarkStart.b ( "", key ), gradient.Border
				} );
			}
		}

		/// <summary>
		/// Same pattern as WriteGradients: one empty element per marker, with its name, display
		/// name, view box and path data as attribute pairs.
		/// </summary>
		private void WriteMarkers ( )
		{
			const int key = 16;
			for (int i = 0; i < this.m_owriter.Markers.Count; i++ )
			{
				MarkerStyle marker = (MarkerStyle)this.m_owriter.Markers[i];
				m_xmlWriter.WriteEmptyElement ( BookmarkStart.b ( "", key ), new object[]
				{
					BookmarkStart.b ( "", key ), marker.Name,
					BookmarkStart.b ( "", key ), marker.DisplayName,
					BookmarkStart.b ( "", key ), marker.ViewBox,
					BookmarkStart.b ( "", key ), marker.PathData
				} );
			}
		}

		/// <summary>
		/// Footnote configuration is written before endnote configuration, and both are always
		/// written.
		/// </summary>
		private void WriteNotesConfigurations ( )
		{
			WriteNotesConfiguration ( false );
			WriteNotesConfiguration ( true );
		}

		/// <summary>
		/// Picks endnote or footnote options from the document and writes them as one configuration
		/// element. The same flag also chooses the class value and the reference and text style
		/// identifiers.
		/// </summary>
		private void WriteNotesConfiguration ( bool endnotes )
		{
			const int key = 16;
			FootEndnoteOptions options = endnotes ? this.m_owriter.Document.EndnoteOptions : this.m_owriter.Document.FootnoteOptions;
			m_xmlWriter.WriteStartElement ( BookmarkStart.b ( "", key ) );
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), endnotes ? BookmarkStart.b ( "", key ) : BookmarkStart.b ( "", key ) );
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), OdfEnumConverter.ToOdfValue ( options.NumberFormat ) );
			// The start offset is the start number minus one and is written only for a positive
			// StartNumber. For example, StartNumber 1 writes "0" and StartNumber 3 writes "2"; 0
			// or negative writes nothing.
			if (options.StartNumber > 0)
			{
				m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), (options.StartNumber - 1).ToString ( ) );
			}
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), OdfEnumConverter.ToOdfValue ( options.Position ) );
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), OdfEnumConverter.ToOdfValue ( options.RestartRule ) );
			WriteStyleNameAttribute ( BookmarkStart.b ( "", key ), endnotes ? StyleIdentifier.EndnoteReference : StyleIdentifier.FootnoteReference );
			WriteStyleNameAttribute ( BookmarkStart.b ( "", key ), endnotes ? StyleIdentifier.EndnoteText : StyleIdentifier.FootnoteText );
			m_xmlWriter.WriteEndElement ( BookmarkStart.b ( "", key ) );
		}

		#endregion

		#region Master style

		/// <summary>
		/// Writes the master-styles container. The header/footer table is cleared so header and
		/// footer reuse in this pass starts again from the first section.
		/// </summary>
		private void WriteMasterStyle ( )
		{
			const int key = 0;
			m_xmlWriter.WriteStartElement ( BookmarkStart.b ( "", key ) );
			m_headersFooters.Clear ( );
			Section section = (Section)this.m_owriter.Document.FirstChild;

			while ( section != null )
			{
				WriteMasterPage ( section );
				section = (Section)section.NextSibling;
			}
			// The extra master page uses the last section with a fixed name. It still goes through
			// the same new-page check, so it is skipped when the last section neither starts a new
			// page nor is the first section.
			if (this.m_owriter.NeedsLastMasterPage)
			{
				WriteMasterPage ( this.m_owriter.Document.LastSection, BookmarkStart.b ( "", key ) );
			}
			m_xmlWriter.WriteEndElement ( BookmarkStart.b ( "", key ) );
		}

		private void WriteMasterPage ( Section section )
		{
			WriteMasterPage ( section, null );
		}

		/// <summary>
		/// Sections that do not start a new page and are not the first section are skipped,
		/// matching the rule WritePageLayout uses, so every master page written has a page layout
		/// of the same name.
		/// </summary>
		private void WriteMasterPage ( Section section, string masterPageName )
		{
			const int key = 8;
			if (section.BreakCode != SectionBreakType.NewPage && section.PreviousSibling != null)
			{
				return;
			}

			this.m_owriter.WritingStage = OpenDocumentWritingStage.StylesMasterPage;

			bool hasFirstPageHeaderFooter = section.PageSetup.DifferentFirstPageHeaderFooter;

			// An explicit name overrides the helper's generated one. The follow-on name is
			// formatted from the zero-based section index, while page layout names use index + 1.
			string name = masterPageName != null ? masterPageName : OpenDocumentStyleHelper.GetMasterPageName ( this.m_owriter, section );
			string followingName = string.Format ( BookmarkStart.b ( "", key ), this.m_owriter.Document.Sections.IndexOf ( section ) );

			// With a different first page, two master pages are written. The first uses the
			// section's name, the first-page headers and footers, and points to the follow-on name
			// as its next style. The second is the main page under the follow-on name. Without a
			// different first page, only the main page is written, under the section's name.
			if (hasFirstPageHeaderFooter)
			{
				WriteMasterStyle ( section, name, followingName, false );
			}
			WriteMasterStyle ( section, hasFirstPageHeaderFooter ? followingName : name, null, true );
		}

		/// <summary>
		/// The layout name comes from BuildPageLayoutName, so it must match the name
		/// WriteStylePageLayout gave the section's layout in the automatic-styles pass.
		/// </summary>
		private void WriteMasterStyle ( Section section, string name, string nextStyleName, bool mainHeaderFooter )
		{
			const int key = 12;
			this.m_xmlWriter.WriteStartElement ( BookmarkStart.b ( "", key ) );

			this.m_xmlWriter.WriteStyleName ( name );
			this.m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BuildPageLayoutName ( section ) );
			this.m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), nextStyleName );

			// For one fixed name the header/footer content is left out. For any other name, the
			// section's headers and footers are visited and written, because the stage is now
			// StylesMasterPage.
			if (name != BookmarkStart.b ( "", key ))
			{
				this.WriteStylePageLayout ( section, mainHeaderFooter );
			}

			m_xmlWriter.WriteEndElement ( BookmarkStart.b ( "", key ) );
		}

		#endregion

		#region Page layout

		/// <summary>
		/// Sets the automatic-styles stage and calls m_owriter.WriteStyles both before and after
		/// the layout element, so styles are emitted on both sides of the page layouts.
		/// </summary>
		private void WritePageLayout ( )
		{
			const int key = 0;
			this.m_owriter.WritingStage = OpenDocumentWritingStage.StylesAutomaticStyles;
			this.m_owriter.WriteStyles ( );
			m_headersFooters.Clear ( );
			m_xmlWriter.WriteStartElement ( BookmarkStart.b ( "", key ) );
			Section section = (Section)this.m_owriter.Document.FirstChild;
			while ( section != null )
			{
				// Only a section that starts a new page, or the first section, gets a layout. That
				// same test in WriteMasterPage keeps the layout names and master pages in step.
				if (section.BreakCode == SectionBreakType.NewPage ||
					section.PreviousSibling == null )
				{
					WriteStylePageLayout ( section );
					// Visits headers and footers in the automatic-styles stage. No header/footer
					// elements are written here, but the visit still runs, and the reuse table
					// fills in as sections are walked.
					WriteStylePageLayoutAndHeaderFooters ( section );
				}
				section = (Section)section.NextSibling;
			}
			m_xmlWriter.WriteEndElement ( BookmarkStart.b ( "", key ) );
			this.m_owriter.WriteStyles ( );
		}

		/// <summary>
		/// Writes one page layout with its page properties, followed by header style and footer
		/// style children, in that order.
		/// </summary>
		private void WriteStylePageLayout ( Section section )
		{
			string pagelayoutname = BuildPageLayoutName ( section );
			m_xmlWriter.WriteStartElement ( "style:page-layout" );
			m_xmlWriter.WriteAttributeString ( "style:name", pagelayoutname );
			WritePageLayoutPageLayoutProperties ( section );
			WritePageLayoutHeaderFooterStyle ( section, true );
			WritePageLayoutHeaderFooterStyle ( section, false );
			m_xmlWriter.WriteEndElement ( "style:page-layout" );
		}

		/// <summary>
		/// Names are built from the one-based section index, so the first section's layout uses 1
		/// in the template. A section not found in Document.Sections would give 0.
		/// </summary>
		private string BuildPageLayoutName ( Section section )
		{
			const int key = 4;
			return string.Format ( BookmarkStart.b ( "", key ), this.m_owriter.Document.Sections.IndexOf ( section ) + 1 );
		}

		/// <summary>
		/// Columns are written only when the prepared layout has more than one column. A background
		/// image is added when the document has a background shape and the view is set to display
		/// it.
		/// </summary>
		private void WritePageLayoutPageLayoutProperties ( Section section )
		{
			const int key = 16;
			m_xmlWriter.WriteStartElement ( "style:page-layout-properties" );
			WritePageLayoutAttributes ( section );
			OpenDocumentColumnsConverter columnsConverter = new OpenDocumentColumnsConverter ( this.m_owriter );
			SectionColumnsLayout columnsLayout = columnsConverter.Prepare ( section, (WordAttrCollection)section.SectPr );
			if (columnsLayout.Columns.Count > 1)
			{
				columnsConverter.Write ( );
			}
			if (this.m_owriter.Document.BackgroundShape != null && this.m_owriter.Document.ViewSetup.DisplayBackgroundShape)
			{
				OpenDocumentShapeConverter shape = new OpenDocumentShapeConverter ( this.m_owriter );
				shape.WriteImage ( BookmarkStart.b ( "", key ), this.m_owriter.Document.BackgroundShape );
			}
			m_xmlWriter.WriteEndElement ( "style:page-layout-properties" );
		}

		/// <summary>
		/// Attribute values come from BuildPageLayoutProperties; null properties stay at whatever
		/// that method left them.
		/// </summary>
		private void WritePageLayoutAttributes ( Section section )
		{
			const int key = 3;
			PageLayoutProperties properties = BuildPageLayoutProperties ( section );
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), properties.PrintOrientation );
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), properties.PageWidth );
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), properties.PageHeight );
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), properties.WritingMode );
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), properties.NumberFormat );
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), properties.GridMode );
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), properties.GridLines );

			Color color = this.m_owriter.Document.Background.Color;
			// The page background color is written only when it is not empty and either the
			// background shape is displayed or the view is web layout.
			if (!color.IsEmpty &&
				(this.m_owriter.Document.ViewSetup.DisplayBackgroundShape || this.m_owriter.Document.ViewSetup.DocumentViewType == DocumentViewType.WebLayout))
			{
				// Rebuilding the color from its ARGB value passes only the numeric color to
				// ColorToString, without any known-color or name identity.
				m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), OdfValueConverter.ColorToString ( Color.FromArgb ( color.ToArgb ( ) ) ) );
			}
			properties.Borders.Write ( m_xmlWriter );
		}

		/// <summary>
		/// Works on a clone of the section attributes, starting with a fixed margin on all four
		/// sides. Each non-null attribute it recognises by key overwrites one part of the result,
		/// and keys it does not recognise are ignored. The writing mode is then chosen from the
		/// text orientation and flow, missing header and footer distances are filled from the
		/// section, borders are adjusted, and the grid line count is worked out.
		/// </summary>
		private PageLayoutProperties BuildPageLayoutProperties ( Section section )
		{
			const int key = 9;
			WordAttrCollection attributes = (WordAttrCollection)section.SectPr.Clone ( );
			PageLayoutProperties properties = new PageLayoutProperties ( );
			properties.Borders.Right.Margin = 0.5901574803149606;
			properties.Borders.Left.Margin = 0.5901574803149606;
			properties.Borders.Top.Margin = 0.5901574803149606;
			properties.Borders.Bottom.Margin = 0.5901574803149606;

			// Right-to-left sets an initial writing mode, but the orientation and flow checks
			// after the loop can replace it.
			if (section.TextDirection == TextDirection.RightToLeft)
			{
				properties.WritingMode = BookmarkStart.b ( "", key );
			}

			for (int i = 0; i < attributes.Count; i++ )
			{
				int attributeKey = attributes.GetKeyAt ( i );
				object value = attributes.GetValueAt ( i );
				if (value == null)
				{
					continue;
				}
				switch (attributeKey)
				{
					case 1990:
						properties.Borders.Top.Border = (value as Borders).Top;
						properties.Borders.Bottom.Border = (value as Borders).Bottom;
						properties.Borders.Left.Border = (value as Borders).Left;
						properties.Borders.Right.Border = (value as Borders).Right;
						break;
					case 2000:
						// Each margin is multiplied by 20 before being passed to TwipsToValue. For
						// example, 72 becomes 1440.
						MarginsF margins = (MarginsF)value;
						properties.Borders.Top.Margin = OdfValueConverter.TwipsToValue ( (float)margins.Top * 20f );
						properties.Borders.Bottom.Margin = OdfValueConverter.TwipsToValue ( (float)margins.Bottom * 20f );
						properties.Borders.Left.Margin = OdfValueConverter.TwipsToValue ( (float)margins.Left * 20f );
						properties.Borders.Right.Margin = OdfValueConverter.TwipsToValue ( (float)margins.Right * 20f );
						break;
					case 2010:
						// Arabic numbering is the case left unset, so the number-format attribute
						// is written only for other page number styles.
						if ((PageNumberStyle)value != PageNumberStyle.Arabic)
						{
							properties.NumberFormat = OdfEnumConverter.ToOdfValue ( (PageNumberStyle)value );
						}
						break;
					case 2170:
						// The value stored here is a raw per-line figure; after the loop,
						// CalculateGridLines replaces it with a line count.
						properties.GridLines = value.ToString ( );
						break;
					case 2210:
						properties.PrintOrientation = OdfEnumConverter.ToOdfValue ( (PageOrientation)value );
						break;
					case 2240:
						properties.Borders.MeasureFromPageEdge = (PageBorderOffsetFrom)value == PageBorderOffsetFrom.PageEdge;
						break;
					case 2260:
						properties.PageWidth = OdfValueConverter.ValueToString ( value );
						break;
					case 2270:
						properties.PageHeight = OdfValueConverter.ValueToString ( value );
						break;
					case 2320:
						properties.Borders.Top.Distance = OdfValueConverter.ConvertLength ( (double)(float)value );
						break;
					case 2330:
						properties.Borders.Bottom.EdgeDistance = OdfValueConverter.ConvertLength ( (double)(float)value );
						break;
					case 2430:
						string gridType = value.ToString ( );
						if (gridType == BookmarkStart.b ( "", key ))
						{
							properties.GridMode = BookmarkStart.b ( "", key );
						}
						else if (gridType == BookmarkStart.b ( "", key ))
						{
							properties.GridMode = BookmarkStart.b ( "", key );
						}
						break;
					case 2440:
						// Any orientation other than Downward maps to one mode string, and
						// Downward maps to the other.
						if ((WelriTec.Fields.Shape.TextOrientation)value != WelriTec.Fields.Shape.TextOrientation.Downward)
						{
							properties.TextOrientationMode = BookmarkStart.b ( "", key );
						}
						else
						{
							properties.TextOrientationMode = BookmarkStart.b ( "", key );
						}
						break;
					case 2450:
						properties.TextFlowMode = (bool)value ? BookmarkStart.b ( "", key ) : BookmarkStart.b ( "", key );
						break;
				}
			}

			// The writing mode comes from the first matching case: a particular orientation and
			// flow together, then orientation alone, then flow alone, then any other orientation
			// or flow that was set. When neither was set, the earlier value, possibly from
			// right-to-left, is kept.
			if (properties.TextOrientationMode == BookmarkStart.b ( "", key ) && properties.TextFlowMode == BookmarkStart.b ( "", key ))
			{
				properties.WritingMode = BookmarkStart.b ( "", key );
			}
			else if (properties.TextOrientationMode == BookmarkStart.b ( "", key ))
			{
				properties.WritingMode = BookmarkStart.b ( "", key );
			}
			else if (properties.TextFlowMode == BookmarkStart.b ( "", key ))
			{
				properties.WritingMode = BookmarkStart.b ( "", key );
			}
			else if (properties.TextFlowMode != null || properties.TextOrientationMode != null)
			{
				properties.WritingMode = BookmarkStart.b ( "", key );
			}

			// A missing (NaN) distance falls back to the section's HeaderDistance, converted the
			// same way as the attribute value.
			if (double.IsNaN ( properties.Borders.Top.Distance ))
			{
				properties.Borders.Top.Distance = OdfValueConverter.ConvertLength ( (double)(float)section.SectPr.HeaderDistance );
			}
			if (double.IsNaN ( properties.Borders.Bottom.Distance ))
			{
				properties.Borders.Bottom.EdgeDistance = OdfValueConverter.ConvertLength ( (double)(float)section.SectPr.FooterDistance );
			}
			properties.Borders.Adjust ( true, true );

			// Runs only when the section had a grid-lines attribute. It needs the borders already
			// adjusted, because it subtracts their padding and widths.
			if (properties.GridLines != null)
			{
				properties.GridLines = CalculateGridLines ( section.SectPr, properties );
			}
			return properties;
		}

		/// <summary>
		/// Starts from the section's body height, subtracts the top and bottom padding and border
		/// widths that are set, then divides by the per-line figure and truncates. For example, a
		/// body of 648 minus 10 and 10 leaves 628, and 628 / 18 = 34.9 gives "34".
		/// </summary>
		private static string CalculateGridLines ( SectionAttrCollection attributes, PageLayoutProperties properties )
		{
			double height = attributes.GetBodyHeight ( );
			if (properties.Borders.Top.Padding != null)
			{
				height -= OdfValueConverter.ParseLength ( properties.Borders.Top.Padding );
			}
			if (properties.Borders.Top.BorderWidth != null)
			{
				height -= OdfValueConverter.ParseLength ( properties.Borders.Top.BorderWidth );
			}
			if (properties.Borders.Bottom.Padding != null)
			{
				height -= OdfValueConverter.ParseLength ( properties.Borders.Bottom.Padding );
			}
			if (properties.Borders.Bottom.BorderWidth != null)
			{
				height -= OdfValueConverter.ParseLength ( properties.Borders.Bottom.BorderWidth );
			}
			int lines = (int)(height / double.Parse ( properties.GridLines ));
			return lines.ToString ( );
		}

		/// <summary>
		/// Writes a header or footer style whose height attribute is the margin minus the header or
		/// footer distance. For example, a top margin of 72 and a header distance of 36 gives 36.
		/// </summary>
		private void WritePageLayoutHeaderFooterStyle ( Section section, bool header )
		{
			const int key = 12;
			string elementName = header ? "style:header-style" : "style:footer-style";

			m_xmlWriter.WriteStartElement ( elementName );
			m_xmlWriter.WriteStartElement ( "style:header-footer-properties" );

			if (header)
			{
				string headerHeight = OdfValueConverter.ValueToString ( (object)(section.SectPr.GetMargins ( ).Top - section.SectPr.HeaderDistance) );
				m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), headerHeight );
			}
			else
			{
				string footerHeight = OdfValueConverter.ValueToString ( (object)(section.SectPr.GetMargins ( ).Bottom - section.SectPr.FooterDistance) );
				m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), footerHeight );
			}
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );

			this.m_xmlWriter.WriteEndElement ( "style:header-footer-properties" );
			this.m_xmlWriter.WriteEndElement ( elementName );
		}

		/// <summary>
		/// With a different first page, the first-page pair is visited before the main pair. This
		/// mirrors the order WriteMasterPage uses.
		/// </summary>
		private void WriteStylePageLayoutAndHeaderFooters ( Section section )
		{
			if (section.PageSetup.DifferentFirstPageHeaderFooter)
			{
				this.WriteStylePageLayout ( section, false );
			}
			this.WriteStylePageLayout ( section, true );
		}

		/// <summary>
		/// The main visit uses the odd-page types and the first-page visit uses the first-page
		/// types. Even-page headers and footers are added for either visit when the section sets
		/// different odd and even pages.
		/// </summary>
		private void WriteStylePageLayout ( Section section, bool mainHeaderFooter )
		{
			const int key = 2;
			this.WriteStylePageLayout ( section, mainHeaderFooter ? HeaderFooterType.HeaderOdd : HeaderFooterType.HeaderFirstPage, BookmarkStart.b ( "", key ) );
			this.WriteStylePageLayout ( section, mainHeaderFooter ? HeaderFooterType.FooterOdd : HeaderFooterType.FooterFirstPage, BookmarkStart.b ( "", key ) );

			if (section.PageSetup.DifferentOddAndEvenPagesHeaderFooter == true )
			{
				this.WriteStylePageLayout ( section, HeaderFooterType.HeaderEven, BookmarkStart.b ( "", key ) );
				this.WriteStylePageLayout ( section, HeaderFooterType.FooterEven, BookmarkStart.b ( "", key ) );
			}
		}

		/// <summary>
		/// The visit through Accept always runs when a header or footer is found, but the wrapping
		/// element is written only in the master-page stage. In the other stages the visit happens
		/// without that wrapper.
		/// </summary>
		private void WriteStylePageLayout ( Section section, HeaderFooterType headerFooterType, string elementName )
		{
			HeaderFooter hf = GetHeaderFooter ( section, headerFooterType );
			bool writeElement = hf != null && this.m_owriter.WritingStage == OpenDocumentWritingStage.StylesMasterPage;
			if (writeElement)
			{
				m_xmlWriter.WriteStartElement ( elementName );
			}
			if (hf != null )
			{
				hf.Accept ( m_owriter );
			}
			if (writeElement)
			{
				m_xmlWriter.WriteEndElement ( );
			}
		}

		/// <summary>
		/// A header or footer with child elements is stored as the latest of its type and returned.
		/// An empty or missing one is replaced by the latest stored one of the requested type,
		/// which may be null. For example, a second section with an empty odd header reuses the
		/// first section's odd header.
		/// </summary>
		private HeaderFooter GetHeaderFooter ( Section section, HeaderFooterType headerFooterType )
		{
			HeaderFooter hf = section.HeadersFooters[headerFooterType];
			if (hf != null && hf.HasChildElements)
			{
				m_headersFooters[hf.Type] = hf;
			}
			else
			{
				hf = (HeaderFooter)m_headersFooters[headerFooterType];
			}
			return hf;
		}

		#endregion

		#region Default styles

		/// <summary>
		/// Writes the document default style first, then four fixed default styles, each a style
		/// element holding one properties element.
		/// </summary>
		private void WritePreDefinedStyles ( )
		{
			WriteDefaultStyle ( );
			WriteDefaultCellPaddingStyle ( );
			WriteDefaultBorderStyle ( );
			WriteDefaultTableBorderStyle ( );
			WriteDefaultBackgroundStyle ( );
		}

		/// <summary>
		/// Paragraph and character defaults are written only when the document has them, and both
		/// are written against the default paragraph style.
		/// </summary>
		private void WriteDefaultStyle ( )
		{
			const int key = 11;
			this.m_styleHelper.WriteStyleStart ( BookmarkStart.b ( "", key ) );
			if (this.m_owriter.Document.DefParaFormat != null )
			{
				this.m_headersFootersWriter.WriteListFormat ( (ParagraphStyle)this.m_owriter.Document.Styles.DefaultParaStyle, this.m_owriter.Document.DefParaFormat, true );
			}
			if (this.m_owriter.Document.DefCharFormat != null )
			{
				this.m_plainStyleWriter.WriteCharacterFormatting ( (IRunAttrSource)this.m_owriter.Document.Styles.DefaultParaStyle, this.m_owriter.Document.DefCharFormat, true );
			}
			this.m_xmlWriter.WriteEndElement ( BookmarkStart.b ( "", key ) );
		}

		private void WriteDefaultCellPaddingStyle ( )
		{
			const int key = 5;
			this.m_styleHelper.WriteStyleStart ( BookmarkStart.b ( "", key ) );
				this.m_xmlWriter.WriteStartElement ( BookmarkStart.b ( "", key ) );
					this.m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
					this.m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
					this.m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
					this.m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
				this.m_xmlWriter.WriteEndElement ( BookmarkStart.b ( "", key ) );
			this.m_xmlWriter.WriteEndElement ( BookmarkStart.b ( "", key ) );
		}

		private void WriteDefaultBorderStyle ( )
		{
			const int key = 5;
			this.m_styleHelper.WriteStyleStart ( BookmarkStart.b ( "", key ) );
				this.m_xmlWriter.WriteStartElement ( BookmarkStart.b ( "", key ) );
					this.m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
				this.m_xmlWriter.WriteEndElement ( BookmarkStart.b ( "", key ) );
			this.m_xmlWriter.WriteEndElement ( BookmarkStart.b ( "", key ) );
		}

		private void WriteDefaultTableBorderStyle ( )
		{
			const int key = 16;
			this.m_styleHelper.WriteStyleStart ( BookmarkStart.b ( "", key ) );
				this.m_xmlWriter.WriteStartElement ( BookmarkStart.b ( "", key ) );
					this.m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
					this.m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
					this.m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
				this.m_xmlWriter.WriteEndElement ( BookmarkStart.b ( "", key ) );
			this.m_xmlWriter.WriteEndElement ( BookmarkStart.b ( "", key ) );
		}

		private void WriteDefaultBackgroundStyle ( )
		{
			const int key = 6;
			this.m_styleHelper.WriteStyleStart ( BookmarkStart.b ( "", key ) );
				this.m_xmlWriter.WriteStartElement ( BookmarkStart.b ( "", key ) );
					this.m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
					this.m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
					this.m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
					this.m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
				this.m_xmlWriter.WriteEndElement ( BookmarkStart.b ( "", key ) );
			this.m_xmlWriter.WriteEndElement ( BookmarkStart.b ( "", key ) );
		}

		#endregion

		#region List styles

		/// <summary>
		/// Writes one list style element for each entry in Document.ListStyles, in enumeration
		/// order.
		/// </summary>
		private void WriteListStyles ( )
		{
			foreach (ListStyle list in this.m_owriter.Document.ListStyles)
			{
				WriteListStyle ( list );
			}
		}

		/// <summary>
		/// The generated name for a list is stored in m_owriter.m_hashOfListStyleNames the first
		/// time its Name is seen, and any later lookup by that Name returns the same generated
		/// name. Two list styles with the same Name therefore share one generated name.
		/// </summary>
		private void WriteListStyle ( ListStyle list )
		{
			const int key = 7;
			string styleName = null;

			if(m_owriter.m_hashOfListStyleNames.ContainsKey(list.Name) == false)
			{
				styleName = list.Name;
				string cloneStyle = m_styleHelper.GenerateUniqueName();
				m_owriter.m_hashOfListStyleNames.Add(styleName, cloneStyle);
				styleName = cloneStyle;
			}
			else
			{
				styleName = (string)m_owriter.m_hashOfListStyleNames[list.Name];
			}

			m_xmlWriter.WriteStartElement ( BookmarkStart.b ( "", key ) );
			m_xmlWriter.WriteStyleName ( styleName );
			WriteListLevels ( list );
			m_xmlWriter.WriteEndElement ( BookmarkStart.b ( "", key ) );
		}

		/// <summary>
		/// The level index passed on is the position in Levels, and WriteListLevel writes it as the
		/// one-based level.
		/// </summary>
		private void WriteListLevels ( ListStyle list )
		{
			for (int i = 0; i < list.Levels.Count; i++ )
			{
				WriteListLevel ( list.Levels[i], list.Levels[i].LevelNumber, i );
			}
		}

		/// <summary>
		/// Picks one of three element kinds: picture bullet, character bullet, or numbered. Prefix,
		/// suffix and display-levels are written only for the last two. Every kind then gets the
		/// level, the character formatting and, when needed, position properties before the element
		/// is closed.
		/// </summary>
		private void WriteListLevel ( ListLevel levelFormat, int levelNumber, int levelIndex )
		{
			const int key = 2;

			string elementName;
			if (levelFormat.HasPictureBullet)
			{
				elementName = BookmarkStart.b ( "", key );
				m_xmlWriter.WriteStartElement ( elementName );
				OpenDocumentShapeConverter shape = new OpenDocumentShapeConverter ( this.m_owriter );
				shape.WriteImage ( elementName, (ShapeObject)levelFormat.PicBullet );
			}
			else
			{
				if (levelFormat.PatternType == ListPatternType.Bullet)
				{
					elementName = BookmarkStart.b ( "", key );
					string bulletChar = m_xmlWriter.CheckChar ( levelFormat.BulletCharacter );
					m_xmlWriter.WriteStartElement ( elementName );

					// Only the first character of the checked bullet is used. An empty result
					// falls back to a fixed bullet value.
					if (StringHelper.HasValue ( bulletChar ))
						m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), bulletChar.Substring ( 0, 1 ) );
					else
						m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
				}
				else
				{
					elementName = BookmarkStart.b ( "", key );
					m_xmlWriter.WriteStartElement ( elementName );
					string numberFormat = OdfEnumConverter.ToOdfValue ( levelFormat.PatternType );
					// A null converter result is written as an empty string so the required
					// attribute is always present.
					m_xmlWriter.WriteRequiredAttribute ( BookmarkStart.b ( "", key ), numberFormat != null ? numberFormat : string.Empty );
					// The start value is left out for StartAt 1 or less.
					if (levelFormat.StartAt > 1)
					{
						m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), levelFormat.StartAt.ToString ( ) );
					}
				}

				// The length difference equals the number of occurrences of the searched text
				// times its length. For example, a one-character marker that appears three times
				// gives 3. Values above 1 write display-levels instead of the prefix.
				int displayLevels = levelFormat.LevelText.Length - levelFormat.LevelText.Replace ( BookmarkStart.b ( "", key ), string.Empty ).Length;
				if (displayLevels > 1)
				{
					m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), displayLevels );
				}
				else
				{
					m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), levelFormat.NumberPrefix );
				}
				m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), levelFormat.NumberSufix );
			}

			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), levelIndex + 1 );
			bool hasListCharacterFormat = this.m_plainStyleWriter.WriteCharacterFormatting ( (IRunAttrSource)null, levelFormat.CharacterFormat );

			// Position properties are written when there is any offset, any alignment other than
			// Left, or a picture bullet, since the picture bullet's size is written inside that
			// element.
			if (levelFormat.TextPosition != 0f || levelFormat.NumberPosition != 0f ||
				levelFormat.NumberAlignment != ListNumberAlignment.Left || levelFormat.HasPictureBullet)
			{
				WriteListLevelPosition ( levelFormat );
			}
			// The text properties are closed only if character formatting was written, and never
			// for a picture bullet.
			if (hasListCharacterFormat && !levelFormat.HasPictureBullet)
			{
				this.m_plainStyleWriter.CloseTextProperties ( false );
			}
			m_xmlWriter.WriteEndElement ( elementName );
		}

		/// <summary>
		/// When the alignment is not Right, writes TextPosition + NumberPosition and
		/// -NumberPosition; for example, 18 and 36 give 54 and -36. When it is Right, writes
		/// TextPosition and TextPosition - NumberPosition; the same values give 18 and -18.
		/// </summary>
		private void WriteListLevelPosition ( ListLevel level )
		{
			const int key = 16;
			m_xmlWriter.WriteStartElement ( BookmarkStart.b ( "", key ) );
			if (level.NumberAlignment != ListNumberAlignment.Right)
			{
				m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), OdfValueConverter.PointsToString ( (double)(level.TextPosition + level.NumberPosition) ) );
				m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), OdfValueConverter.PointsToString ( (double)(0f - level.NumberPosition) ) );
			}
			else
			{
				m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), OdfValueConverter.PointsToString ( (double)level.TextPosition ) );
				m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), OdfValueConverter.PointsToString ( (double)(level.TextPosition - level.NumberPosition) ) );
			}
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), OdfEnumConverter.ToOdfValue ( level.NumberAlignment ) );
			WritePictureBulletSize ( level );
			m_xmlWriter.WriteEndElement ( BookmarkStart.b ( "", key ) );
		}

		/// <summary>
		/// Does nothing unless the level has a picture bullet. A picture taller than the font size
		/// is scaled down to the font size with its aspect ratio kept. For example, a 30 x 24
		/// picture at font size 12 becomes 15 x 12, while a shorter picture keeps its size.
		/// </summary>
		private void WritePictureBulletSize ( ListLevel level )
		{
			const int key = 15;
			if (!level.HasPictureBullet)
			{
				return;
			}
			double fontSize = level.CharacterFormat.FontSize;
			SizeF size = level.PicBullet.Size;
			double height = size.Height;
			size = level.PicBullet.Size;
			double width = size.Width;
			if (fontSize < height)
			{
				width *= fontSize / height;
				height = fontSize;
			}
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), OdfValueConverter.PointsToString ( width ) );
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), OdfValueConverter.PointsToString ( height ) );
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
			m_xmlWriter.WriteAttributeString ( BookmarkStart.b ( "", key ), BookmarkStart.b ( "", key ) );
		}

		#endregion
	}
}
