/*
 * Produces the styles output for a converted document: namespace declarations, the body writer's
 * output, then common styles, automatic styles (page layouts) and master pages, in that fixed
 * order through one shared element writer. The section list is walked three times. Before each
 * walk the converter's writing stage is set and the header/footer cache is cleared.
 * WriteHeaderFooter wraps header and footer content in an element only during the master-page
 * stage. In the earlier walks it still calls Accept on the converter, so that content is visited
 * under whichever stage is current. Inside each walk, a section without its own header or footer
 * content falls back to the last one of that type seen in the same walk.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Documents.Converters.OpenDocument.Output;
using WelriTec.Documents;

internal partial class OpenDocumentStylesWriter
{
	#region	Constants
	internal	const	double	LineSpacingFactor	=	1.499;
	internal	const	double	ColumnSpacingFactor	=	3.0;
	private	const double DEF_PAGE_HEIGHT = 2.0;
	private	const double DEF_PAGE_WIDTH = 2.0;
	/// <summary>
	/// Default spacing applied to all four page-border sides in BuildPageLayout before a margins
	/// attribute, if present, replaces it.
	/// </summary>
	internal const double PageMarginInches = 0.5901574803149606;
	internal const double PageMarginBottomInches = 0.5901574803149606;
	private const double DEF_BORDERS_SIZE = 0.5901574803149606;
	private const double DEF_BORDERS_DISTANCE = 0.5901574803149606;
	#endregion

	/// <summary>
	/// The single writer all methods emit through, so every WriteStartElement must be matched by a
	/// WriteEndElement in the same method or its callees.
	/// </summary>
	private readonly ElementWriter	writer;
	private readonly OpenDocumentConverter	doc;
	private readonly BodyWriter	bodyWriter;
	private readonly RunPropertiesWriter	runWriter;
	private readonly BookmarkWriter	bookmarkWriter;
	private readonly OpenDocumentContentWriter	contentWriter;
	/// <summary>
	/// Maps a HeaderFooterType to the last HeaderFooter with child elements seen in the current
	/// section walk. It is cleared at the start of each walk so one walk's fallbacks never reach
	/// the next.
	/// </summary>
	private readonly Hashtable	headerFooterCache;

	/// <summary>
	/// Every helper writer is built on the same converter, so they share its state and its output
	/// writer.
	/// </summary>
	internal OpenDocumentStylesWriter( OpenDocumentConverter converter )
	{
		int	key	=	10;
		headerFooterCache	=	new	Hashtable();
		doc	=	converter;
		writer	=	converter.GetWriter( BookmarkStart.b( "", key ) );
		bodyWriter	=	new	BodyWriter( doc );
		runWriter	=	new	RunPropertiesWriter( doc );
		bookmarkWriter	=	new	BookmarkWriter( doc );
		contentWriter	=	new	OpenDocumentContentWriter( doc );
	}

	/// <summary>
	/// Namespaces are registered before the document start is written. The calls after it fix the
	/// order of the output blocks: body-writer output, common styles, automatic styles, master
	/// styles.
	/// </summary>
	internal void WriteDocument()
	{
		int	key	=	15;
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.GetNamespaces().AddNamespace( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.WriteDocumentStart();
		bodyWriter.Write();
		WriteStyles();
		WriteAutomaticStyles();
		WriteMasterStyles();
		writer.WriteDocumentEnd();
	}

	/// <summary>
	/// This first walk over sections runs in the StrokeDashForHeadersFooters stage, so headers and
	/// footers are visited without wrapping elements. Only after that is the common-styles element
	/// opened and its child blocks written in a fixed order.
	/// </summary>
	private void WriteStyles()
	{
		int	key	=	1;
		doc.SetStage( OpenDocumentWritingStage.StrokeDashForHeadersFooters );
		headerFooterCache.Clear();
		// The loop casts each child to Section and follows NextSibling until null. A document with
		// no children skips the walk.
		Section	currSection	=	(Section)doc.GetDocument().FirstChild;
		while (	currSection	!=	null	)
		{
			WriteHeadersFooters( currSection );
			currSection	=	(Section)currSection.NextSibling;
		}
		doc.SetStage( OpenDocumentWritingStage.StylesStyles );
		writer.WriteStartElement( BookmarkStart.b( "", key ) );
		WriteArrows();
		WriteValueRecords();
		WriteDocumentInfos();
		WriteDefaultStyles();
		WriteNamedStyles();
		WriteListStyles();
		WriteNoteConfigurations();
		WriteLineNumbering();
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
	}

	/// <summary>
	/// Line numbering is read only from the first section's format. Nothing is written when
	/// property 2120 is unset.
	/// </summary>
	private void WriteLineNumbering()
	{
		int	key	=	0;
		SectionFormat	format	=	doc.GetDocument().Sections[0].SectPr;
		if (	format.GetPropertyValue( 2120 )	==	null	)	return;
		writer.WriteStartElement( BookmarkStart.b( "", key ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.WriteIntAttribute( BookmarkStart.b( "", key ), format.GetLineNumberingStep() );
		// The line-numbering distance is converted from twips to points before it is written.
		writer.WriteAttribute( BookmarkStart.b( "", key ), DocumentFormatHelper.FormatTwipsAsPoints( (object)format.GetLineNumberingDistance() ) );
		// The restart attribute is added only when property 2110 is present and is not Continuous.
		// An absent value is treated like Continuous.
		object	restartMode	=	format.GetPropertyValue( 2110 );
		if (	restartMode	!=	null	&&	(LineNumberingRestartMode)restartMode	!=	LineNumberingRestartMode.Continuous	)
			writer.WriteAttribute( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
	}

	/// <summary>
	/// Writes one element per value record with eight attributes. The tertiary, quinary and senary
	/// values go through WriteLengthAttribute, so they may be rescaled, while the rest are written
	/// as they are.
	/// </summary>
	private void WriteValueRecords()
	{
		int	key	=	4;
		for (	int	index	=	0;	index	<	doc.GetValueRecords().GetCount();	index++	)
		{
			ValueRecord	record	=	(ValueRecord)doc.GetValueRecords().GetItem( index );
			writer.WriteStartElement( BookmarkStart.b( "", key ) );
			writer.WriteAttribute( BookmarkStart.b( "", key ), record.Title() );
			writer.WriteAttribute( BookmarkStart.b( "", key ), record.Caption() );
			writer.WriteAttribute( BookmarkStart.b( "", key ), record.GetPrimary() );
			writer.WriteAttribute( BookmarkStart.b( "", key ), record.GetSecondary() );
			WriteLengthAttribute( BookmarkStart.b( "", key ), record.GetTertiary() );
			writer.WriteAttribute( BookmarkStart.b( "", key ), record.GetQuaternary() );
			WriteLengthAttribute( BookmarkStart.b( "", key ), record.GetQuinary() );
			WriteLengthAttribute( BookmarkStart.b( "", key ), record.GetSenary() );
			writer.WriteEndElement( BookmarkStart.b( "", key ) );
		}
	}

	/// <summary>
	/// When the settings use scaled values and the value is non-empty and ends with the suffix, the
	/// suffix is removed and the number is divided by 10000. For example, a value of 25000 followed
	/// by the suffix becomes 2.5, which is formatted invariantly back into the pattern. Any other
	/// value, including null or empty, is written unchanged.
	/// </summary>
	private void WriteLengthAttribute( string name, string value )
	{
		int	key	=	19;
		if (	doc.GetSettings().UsesScaledValues()	&&	CommonHelper.IsNotNullOrEmpty( value )	&&	value.EndsWith( BookmarkStart.b( "", key ) )	)
		{
			double	number	=	InvariantNumberConverter.ParseDoubleOrZero( value.Replace( BookmarkStart.b( "", key ), "" ) )	/	10000d;
			writer.WriteAttribute( name, string.Format( BookmarkStart.b( "", key ), (object)InvariantNumberConverter.FormatDoubleInvariant( number ) ) );
			return;
		}
		writer.WriteAttribute( name, value );
	}

	/// <summary>
	/// Writes one empty element per document-info record. Its attributes are passed as an array of
	/// alternating names and values: eleven pairs, from title and caption through status.
	/// </summary>
	private void WriteDocumentInfos()
	{
		int	key	=	14;
		for (	int	index	=	0;	index	<	doc.GetDocumentInfos().GetCount();	index++	)
		{
			DocumentInfoRecord	info	=	(DocumentInfoRecord)doc.GetDocumentInfos().GetItem( index );
			writer.WriteEmptyElement( BookmarkStart.b( "", key ), new object[]
			{
				BookmarkStart.b( "", key ), info.Title(),
				BookmarkStart.b( "", key ), info.Caption(),
				BookmarkStart.b( "", key ), info.GetTitle(),
				BookmarkStart.b( "", key ), info.GetAuthor(),
				BookmarkStart.b( "", key ), info.GetSubject(),
				BookmarkStart.b( "", key ), info.GetKeywords(),
				BookmarkStart.b( "", key ), info.GetComments(),
				BookmarkStart.b( "", key ), info.GetFirstBookmark(),
				BookmarkStart.b( "", key ), info.GetLastBookmark(),
				BookmarkStart.b( "", key ), info.GetCategory(),
				BookmarkStart.b( "", key ), info.GetStatus()
			} );
		}
	}

	/// <summary>
	/// Writes one empty element per arrow, with four name/value pairs: title, caption, view box and
	/// path data.
	/// </summary>
	private void WriteArrows()
	{
		int	key	=	3;
		for (	int	index	=	0;	index	<	doc.GetArrows().GetCount();	index++	)
		{
			ArrowInfo	arrow	=	(ArrowInfo)doc.GetArrows().GetItem( index );
			writer.WriteEmptyElement( BookmarkStart.b( "", key ), new object[]
			{
				BookmarkStart.b( "", key ), arrow.Title(),
				BookmarkStart.b( "", key ), arrow.Caption(),
				BookmarkStart.b( "", key ), arrow.GetViewBox(),
				BookmarkStart.b( "", key ), arrow.GetPathData()
			} );
		}
	}

	private void WriteNoteConfigurations()
	{
		// Footnote configuration is always written before endnote configuration.
		WriteNoteConfiguration( false );
		WriteNoteConfiguration( true );
	}

	private void WriteNoteConfiguration( bool isEndnote )
	{
		int	key	=	9;
		// The isEndnote flag selects both the options source and, further down, the reference and
		// text style identifiers, so the two configurations differ only in these inputs.
		FootEndnoteOptions	options	=	isEndnote	?	doc.GetDocument().EndnoteOptions	:	doc.GetDocument().FootnoteOptions;
		writer.WriteStartElement( BookmarkStart.b( "", key ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), isEndnote ? BookmarkStart.b( "", key ) : BookmarkStart.b( "", key ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), ValueConverter2.ToOdfValue( options.NumberFormat ) );
		// The stored start number is written minus one. A start number of 1 is written as "0", and
		// a zero or negative start number omits the attribute.
		if (	options.StartNumber	>	0	)
			writer.WriteAttribute( BookmarkStart.b( "", key ), ( options.StartNumber - 1 ).ToString() );
		writer.WriteAttribute( BookmarkStart.b( "", key ), ValueConverter2.ToOdfValue( options.Position ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), ValueConverter2.ToOdfValue( options.RestartRule ) );
		WriteStyleNameAttribute( BookmarkStart.b( "", key ), isEndnote ? StyleIdentifier.EndnoteReference : StyleIdentifier.FootnoteReference );
		WriteStyleNameAttribute( BookmarkStart.b( "", key ), isEndnote ? StyleIdentifier.EndnoteText : StyleIdentifier.FootnoteText );
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
	}

	#region	WriteListStyles()

	private void WriteListStyles()
	{
		// Writes one list element per document list style, in collection order.
		foreach (	ListStyle list	in	doc.GetDocument().ListStyles	)	WriteListElement(	list	);
	}

	private	void WriteListElement( ListStyle	plist )
	{
		int	key	=	0;
		string	pattern;
		writer.WriteStartElement( BookmarkStart.b( "", key ) );
		// A list style name already in the converter's ListStyleNames reuses its recorded id. A
		// new name takes the next id from the content writer and is recorded, so later lookups of
		// that name get the same id. A repeated name gets the first name's id.
		if (	doc.ListStyleNames.ContainsKey( plist.Name )	)	pattern	=	(string)doc.ListStyleNames[	plist.Name	];
		else
		{
			pattern	=	contentWriter.NextListId();
			doc.ListStyleNames.Add(	plist.Name, pattern	);
		}
		writer.WriteNameAttribute( pattern );
		WriteLevelsInList(	plist	);
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
	}

	/// <summary>
	/// Levels are written in collection order. The zero-based position is passed on, and
	/// WriteListLevel writes it plus one as the level attribute.
	/// </summary>
	private	void WriteLevelsInList(	ListStyle	plist )
	{
		int	index	=	0;
		while (	index < plist.Levels.Count	)
		{
			ListLevel	plevel	=	plist.Levels[index];
			WriteListLevel( plevel, plevel.LevelNumber, index );
			++index;
		}
	}

	/// <summary>
	/// Each level is written as one of three element kinds: picture bullet, character bullet, or
	/// numbered. The picture branch skips the prefix, suffix and count attributes, and its image is
	/// written by ImageWriter.
	/// </summary>
	private	void WriteListLevel( ListLevel plevel, int plevelnum, int pindex )
	{
		int	key	=	15;
		string	cmd;
		if (	plevel.HasPictureBullet	)
		{
			cmd	=	BookmarkStart.b( "", key );
			writer.WriteStartElement( cmd );
			ImageWriter	imageWriter	=	new	ImageWriter( doc );
			imageWriter.WriteShape( cmd, (ShapeObject)plevel.PicBullet );
		}
		else
		{
			if (	plevel.PatternType	==	ListPatternType.Bullet	)
			{
				cmd	=	BookmarkStart.b( "", key );
				// Only the first character of the encoded bullet text is written. Null or empty
				// text falls back to a fixed string.
				string	txtVal	=	writer.EncodeText( plevel.BulletCharacter );
				writer.WriteStartElement( cmd );
				writer.WriteAttribute( BookmarkStart.b( "", key ), CommonHelper.IsNotNullOrEmpty( txtVal ) ? txtVal.Substring( 0, 1 ) : BookmarkStart.b( "", key ) );
			}
			else
			{
				cmd	=	BookmarkStart.b( "", key );
				writer.WriteStartElement( cmd );
				string	numFormat	=	ValueConverter2.ToOdfValue( plevel.PatternType );
				writer.WriteOptionalAttribute( BookmarkStart.b( "", key ), numFormat ?? "" );
				// A start value of 1 or less leaves the attribute out.
				if (	plevel.StartAt	>	1	)	writer.WriteAttribute( BookmarkStart.b( "", key ), plevel.StartAt.ToString() );
			}
			// Counts how often the marker occurs in LevelText from the drop in length when it is
			// removed. For a one-character marker, a 7-character text that shrinks to 5 gives s =
			// 2.
			int	s	=	plevel.LevelText.Length	-	plevel.LevelText.Replace( BookmarkStart.b( "", key ), "" ).Length;
			// With more than one marker the count is written. Otherwise the number prefix is
			// written instead. The suffix follows in both cases.
			if (	s	>	1	)	writer.WriteIntAttribute( BookmarkStart.b( "", key ), s );
			else	writer.WriteAttribute( BookmarkStart.b( "", key ), plevel.NumberPrefix );
			writer.WriteAttribute( BookmarkStart.b( "", key ), plevel.NumberSufix );
		}
		writer.WriteIntAttribute( BookmarkStart.b( "", key ), pindex + 1 );
		// Whether the level has run attributes is decided before the alignment child is written,
		// but the run attributes themselves are written after it.
		bool	hasRunAttributes	=	runWriter.HasRunAttributes( (IRunAttrSource)null, plevel.CharacterFormat );
		// The alignment child is written only when a position is non-zero, the alignment is not
		// Left, or there is a picture bullet. A picture bullet always needs it because its image
		// size is written there.
		if (	plevel.TextPosition	!=	0f	||	plevel.NumberPosition	!=	0f	||	plevel.NumberAlignment	!=	ListNumberAlignment.Left	||	plevel.HasPictureBullet	)
			WriteLevelAlignment( plevel );
		// Picture bullets never get run attributes, even when the character format has some.
		if (	hasRunAttributes	&&	!plevel.HasPictureBullet	)
			runWriter.WriteAttributeSet( false );
		writer.WriteEndElement( cmd );
	}

	/// <summary>
	/// Both length attributes are derived from TextPosition and NumberPosition, given in points and
	/// written in inches.
	/// </summary>
	private void WriteLevelAlignment( ListLevel	plevel )
	{
		int	key	=	2;
		writer.WriteStartElement( BookmarkStart.b( "", key ) );
		// For right alignment the values are TextPosition and TextPosition − NumberPosition.
		if ( plevel.NumberAlignment	==	ListNumberAlignment.Right	)
		{
			writer.WriteAttribute( BookmarkStart.b( "", key ), DocumentFormatHelper.FormatPointsAsInches( (double)plevel.TextPosition ) );
			writer.WriteAttribute( BookmarkStart.b( "", key ), DocumentFormatHelper.FormatPointsAsInches( (double)( plevel.TextPosition - plevel.NumberPosition ) ) );
		}
		else
		{
			// For any other alignment the values are TextPosition + NumberPosition and
			// −NumberPosition. With TextPosition 36 and NumberPosition −18, both come to 18 pt,
			// which is 0.25 in.
			writer.WriteAttribute( BookmarkStart.b( "", key ), DocumentFormatHelper.FormatPointsAsInches( (double)( plevel.TextPosition + plevel.NumberPosition ) ) );
			writer.WriteAttribute( BookmarkStart.b( "", key ), DocumentFormatHelper.FormatPointsAsInches( (double)( 0f - plevel.NumberPosition ) ) );
		}
		writer.WriteAttribute( BookmarkStart.b( "", key ), ValueConverter2.ToOdfValue( plevel.NumberAlignment ) );
		WriteLineElementFormat( plevel );
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
	}

	/// <summary>
	/// Adds image-size attributes only for picture bullets. A bullet image taller than the level's
	/// font size is scaled down to that height with its aspect ratio kept.
	/// </summary>
	private void WriteLineElementFormat( ListLevel	plevel )
	{
		int	key	=	10;
		if (	!plevel.HasPictureBullet	)	return;
		double	pointSize = plevel.CharacterFormat.FontSize;
		double	height 		= plevel.PicBullet.Size.Height;
		double	width			=	plevel.PicBullet.Size.Width;
		// With a 12 pt font and a 48×24 pt image (width×height), width becomes 48·12/24 = 24 and
		// height becomes 12. An image no taller than the font is left at its own size.
		if ( pointSize < height )
		{
			width *= pointSize / height;
			height =  pointSize;
		}
		writer.WriteAttribute( BookmarkStart.b( "", key ), DocumentFormatHelper.FormatPointsAsInches( width ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), DocumentFormatHelper.FormatPointsAsInches( height ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
	}

	#endregion

	private void WriteDefaultStyles()
	{
		// Default styles are always written in this order: paragraph, graphic, table, table row,
		// table cell.
		WriteDefaultParagraphStyle();
		WriteGraphicDefaultStyle();
		WriteTableDefaultStyle();
		WriteTableRowDefaultStyle();
		WriteTableCellDefaultStyle();
	}

	private void WriteDefaultParagraphStyle()
	{
		int	key	=	11;
		// WriteTextValue opens the style element that the final WriteEndElement in this method
		// closes.
		contentWriter.WriteTextValue( BookmarkStart.b( "", key ) );
		// Default paragraph and character formats are applied to the default paragraph style only
		// when they are non-null. The boolean passed to each call is set to true.
		if (	doc.GetDocument().DefParaFormat	!=	null	)
			bookmarkWriter.ApplyAttributesCore( (DocumentElement)doc.GetDocument().Styles.DefaultParaStyle, (FormatBase)doc.GetDocument().DefParaFormat, true );
		if (	doc.GetDocument().DefCharFormat	!=	null	)
			runWriter.WriteRunAttributes( (IRunAttrSource)doc.GetDocument().Styles.DefaultParaStyle, doc.GetDocument().DefCharFormat, true );
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
	}

	private void WriteGraphicDefaultStyle()
	{
		int	key	=	2;
		// As in the other default-style methods, WriteTextValue opens the outer element. That is
		// why two end-element calls follow the single inner start element.
		contentWriter.WriteTextValue( BookmarkStart.b( "", key ) );
		writer.WriteStartElement( BookmarkStart.b( "", key ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
	}

	private void WriteTableDefaultStyle()
	{
		int	key	=	6;
		contentWriter.WriteTextValue( BookmarkStart.b( "", key ) );
		writer.WriteStartElement( BookmarkStart.b( "", key ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
	}

	private void WriteTableRowDefaultStyle()
	{
		int	key	=	4;
		contentWriter.WriteTextValue( BookmarkStart.b( "", key ) );
		writer.WriteStartElement( BookmarkStart.b( "", key ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
	}

	private void WriteTableCellDefaultStyle()
	{
		int	key	=	16;
		contentWriter.WriteTextValue( BookmarkStart.b( "", key ) );
		writer.WriteStartElement( BookmarkStart.b( "", key ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
	}

	/// <summary>
	/// This second walk over sections runs in the StylesAutomaticStyles stage. Section data is
	/// reset before and after it, so state gathered here does not reach the master-page walk.
	/// </summary>
	private void WriteAutomaticStyles()
	{
		int	key	=	4;
		doc.SetStage( OpenDocumentWritingStage.StylesAutomaticStyles );
		doc.ResetSectionData();
		headerFooterCache.Clear();
		writer.WriteStartElement( BookmarkStart.b( "", key ) );
		Section	currSection	=	(Section)doc.GetDocument().FirstChild;
		while (	currSection	!=	null	)
		{
			// A page layout is written only for the first section and for sections that break to a
			// new page. WriteMasterPage uses the same test, so every master page finds a layout
			// with the matching index-based name.
			if (	currSection.BreakCode	==	SectionBreakType.NewPage	||	currSection.PreviousSibling	==	null	)
			{
				WritePageLayout( currSection );
				WriteHeadersFooters( currSection );
			}
			currSection	=	(Section)currSection.NextSibling;
		}
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
		doc.ResetSectionData();
	}

	private void WriteHeadersFooters( Section psect )
	{
		// The first-page set is visited only when the section has a different first-page
		// header/footer. The primary set is always visited.
		if (	psect.PageSetup.DifferentFirstPageHeaderFooter	)
			WriteHeaderFooterSet( psect, false );
		WriteHeaderFooterSet( psect, true );
	}

	/// <summary>
	/// The layout name comes from GetPageLayoutName, so it matches the name the master page refers
	/// to. The properties come first, then the header style and the footer style.
	/// </summary>
	private void WritePageLayout( Section psect )
	{
		int	key	=	3;
		writer.WriteStartElement( BookmarkStart.b( "", key ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), GetPageLayoutName( psect ) );
		WritePageLayoutProperties( psect );
		WriteHeaderFooterStyle( psect, true );
		WriteHeaderFooterStyle( psect, false );
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
	}

	private void WriteMasterPage( Section psect, string pname )
	{
		int	key	=	17;
		// Sections that neither start a new page nor come first in the document get no master
		// page.
		if (	psect.BreakCode	!=	SectionBreakType.NewPage	&&	psect.PreviousSibling	!=	null	)	return;
		doc.SetStage( OpenDocumentWritingStage.StylesMasterPage );
		bool	differentFirstPage	=	psect.PageSetup.DifferentFirstPageHeaderFooter;
		// A name passed in, as for the final master page, overrides the section's own name.
		string	masterName	=	pname ?? OpenDocumentContentWriter.GetSectionName( doc, psect );
		string	firstPageName	=	string.Format( BookmarkStart.b( "", key ), (object)doc.GetDocument().Sections.IndexOf( psect ) );
		// With a different first page, the element named after the section carries the first-page
		// headers and footers, and its next style points to an index-based second element. That
		// second element carries the primary headers and footers. Without a different first page,
		// a single primary element takes the section name.
		if (	differentFirstPage	)
			WriteMasterPageElement( psect, masterName, firstPageName, false );
		WriteMasterPageElement( psect, differentFirstPage ? firstPageName : masterName, (string)null, true );
	}

	private void WriteMasterPageElement( Section psect, string pname, string pnextStyle, bool pprimary )
	{
		int	key	=	3;
		writer.WriteStartElement( BookmarkStart.b( "", key ) );
		writer.WriteNameAttribute( pname );
		writer.WriteAttribute( BookmarkStart.b( "", key ), GetPageLayoutName( psect ) );
		writer.WriteAttribute( BookmarkStart.b( "", key ), pnextStyle );
		// Header and footer content is written into the master page unless the page name equals a
		// fixed string.
		if (	pname	!=	BookmarkStart.b( "", key )	)
			WriteHeaderFooterSet( psect, pprimary );
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
	}

	/// <summary>
	/// The header or footer height is the page margin minus the header or footer distance, in
	/// twips, written as points. A top margin of 1440 and a header distance of 720 give 720 twips,
	/// which is 36 pt.
	/// </summary>
	private void WriteHeaderFooterStyle( Section psect, bool pheader )
	{
		int	key	=	6;
		string	element	=	pheader ? BookmarkStart.b( "", key ) : BookmarkStart.b( "", key );
		writer.WriteStartElement( element );
		writer.WriteStartElement( BookmarkStart.b( "", key ) );
		if (	pheader	)
		{
			string	height	=	DocumentFormatHelper.FormatTwipsAsPoints( (object)( psect.SectPr.GetPageMargins().Top - psect.SectPr.GetHeaderDistance() ) );
			writer.WriteAttribute( BookmarkStart.b( "", key ), height );
		}
		else
		{
			string	height	=	DocumentFormatHelper.FormatTwipsAsPoints( (object)( psect.SectPr.GetPageMargins().Bottom - psect.SectPr.GetFooterDistance() ) );
			writer.WriteAttribute( BookmarkStart.b( "", key ), height );
		}
		writer.WriteAttribute( BookmarkStart.b( "", key ), BookmarkStart.b( "", key ) );
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
		writer.WriteEndElement( element );
	}

	/// <summary>
	/// This third walk writes master pages in the StylesMasterPage stage, which WriteMasterPage
	/// sets. That stage is what lets WriteHeaderFooter emit wrapping elements.
	/// </summary>
	private void WriteMasterStyles()
	{
		int	key	=	7;
		writer.WriteStartElement( BookmarkStart.b( "", key ) );
		headerFooterCache.Clear();
		Section	currSection	=	(Section)doc.GetDocument().FirstChild;
		while (	currSection	!=	null	)
		{
			WriteMasterPage( currSection );
			currSection	=	(Section)currSection.NextSibling;
		}
		// When the converter asks for it, one more master page is written for the last section
		// under a fixed name rather than the section's own name.
		if (	doc.NeedsFinalMasterPage()	)
			WriteMasterPage( doc.GetDocument().LastSection, BookmarkStart.b( "", key ) );
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
	}

	private void WriteMasterPage( Section psect )
	{
		WriteMasterPage( psect, (string)null );
	}

	/// <summary>
	/// The primary set uses the odd-page header and footer, and the other set uses the first-page
	/// ones. Even-page variants are added whenever the section has different odd and even headers
	/// and footers.
	/// </summary>
	private void WriteHeaderFooterSet( Section psect, bool pprimary )
	{
		int	key	=	14;
		WriteHeaderFooter( psect, pprimary ? HeaderFooterType.HeaderOdd : HeaderFooterType.HeaderFirstPage, BookmarkStart.b( "", key ) );
		WriteHeaderFooter( psect, pprimary ? HeaderFooterType.FooterOdd : HeaderFooterType.FooterFirstPage, BookmarkStart.b( "", key ) );
		if (	psect.PageSetup.DifferentOddAndEvenPagesHeaderFooter	)
		{
			WriteHeaderFooter( psect, HeaderFooterType.HeaderEven, BookmarkStart.b( "", key ) );
			WriteHeaderFooter( psect, HeaderFooterType.FooterEven, BookmarkStart.b( "", key ) );
		}
	}

	/// <summary>
	/// Nothing happens when no header or footer is found. When one is found, the converter always
	/// visits its content, but the wrapping element is written only in the master-page stage.
	/// </summary>
	private void WriteHeaderFooter( Section psect, HeaderFooterType ptype, string pelement )
	{
		HeaderFooter	headerFooter	=	GetHeaderFooter( psect, ptype );
		bool	writeElement	=	headerFooter	!=	null	&&	doc.GetStage()	==	OpenDocumentWritingStage.StylesMasterPage;
		if (	writeElement	)	writer.WriteStartElement( pelement );
		if (	headerFooter	!=	null	)	headerFooter.Accept( doc );
		if (	writeElement	)	writer.WriteEndElement();
	}

	/// <summary>
	/// A section's own header or footer is used, and cached under its Type, only when it has child
	/// elements. Otherwise the cached one from an earlier section in the same walk is returned, or
	/// null. If section 1 has a HeaderOdd with content and section 2's is empty, section 2 gets
	/// section 1's.
	/// </summary>
	private HeaderFooter GetHeaderFooter( Section psect, HeaderFooterType ptype )
	{
		HeaderFooter	headerFooter	=	psect.HeadersFooters[ptype];
		if (	headerFooter	!=	null	&&	headerFooter.HasChildElements	)
		{
			headerFooterCache[headerFooter.Type]	=	headerFooter;
			return	headerFooter;
		}
		return	(HeaderFooter)headerFooterCache[ptype];
	}

	private string GetPageLayoutName( Section psect )
	{
		int	key	=	4;
		// The name is built from the section's one-based position in the document, so the first
		// section gets 1.
		return	string.Format( BookmarkStart.b( "", key ), (object)( doc.GetDocument().Sections.IndexOf( psect ) + 1 ) );
	}

	private void WritePageLayoutProperties( Section psect )
	{
		int	key	=	2;
		writer.WriteStartElement( BookmarkStart.b( "", key ) );
		WritePageLayoutAttributes( psect );
		// Column output is written only when the section has more than one column.
		SectionColumnsWriter	columnsWriter	=	new	SectionColumnsWriter( doc );
		BackgroundShapeInfo	columnState	=	columnsWriter.ReadColumnState( psect, (WordAttrCollection)psect.SectPr );
		if (	columnState.Columns.Count	>	1	)
			columnsWriter.WriteColumns();
		// A background image is written only when the document has a background shape and its view
		// setup displays it.
		if (	doc.GetDocument().BackgroundShape	!=	null	&&	doc.GetDocument().ViewSetup.DisplayBackgroundShape	)
		{
			ImageWriter	imageWriter	=	new	ImageWriter( doc );
			imageWriter.WriteShape( BookmarkStart.b( "", key ), doc.GetDocument().BackgroundShape );
		}
		writer.WriteEndElement( BookmarkStart.b( "", key ) );
	}

	private void WritePageLayoutAttributes( Section psect )
	{
		int	key	=	11;
		PageLayoutInfo	layout	=	BuildPageLayout( psect );
		writer.WriteAttribute( BookmarkStart.b( "", key ), layout.PrintOrientation );
		writer.WriteAttribute( BookmarkStart.b( "", key ), layout.PageWidth );
		writer.WriteAttribute( BookmarkStart.b( "", key ), layout.PageHeight );
		writer.WriteAttribute( BookmarkStart.b( "", key ), layout.WritingMode );
		writer.WriteAttribute( BookmarkStart.b( "", key ), layout.NumberFormat );
		writer.WriteAttribute( BookmarkStart.b( "", key ), layout.LayoutGridMode );
		writer.WriteAttribute( BookmarkStart.b( "", key ), layout.GridLines );
		// The background colour is written only when it is set and either background shapes are
		// displayed or the view is web layout. FromArgb(ToArgb) passes only the colour's ARGB
		// value to the hex formatter.
		Color	background	=	doc.GetDocument().Background.Color;
		if (	!background.IsEmpty	&&	( doc.GetDocument().ViewSetup.DisplayBackgroundShape	||	doc.GetDocument().ViewSetup.DocumentViewType	==	DocumentViewType.WebLayout )	)
		{
			Color	color	=	doc.GetDocument().Background.Color;
			writer.WriteAttribute( BookmarkStart.b( "", key ), DocumentFormatHelper.FormatColorHex( Color.FromArgb( color.ToArgb() ) ) );
		}
		// Borders are written last, after every other page attribute.
		layout.Borders.WriteTo( writer );
	}

	/// <summary>
	/// Builds the page layout from a clone of the section's properties. Defaults are set first: the
	/// margin constant for all border spacings, and a right-to-left writing mode when the text
	/// direction asks for it. Each non-null attribute then overrides its own field by key. After
	/// the loop the writing mode is derived, missing distances are filled in, the borders are
	/// normalized, and finally the grid-line count is computed.
	/// </summary>
	private PageLayoutInfo BuildPageLayout( Section psect )
	{
		int	key	=	18;
		WordAttrCollection	attrs	=	(WordAttrCollection)(object)psect.SectPr.Clone();
		PageLayoutInfo	layout	=	new	PageLayoutInfo();
		layout.Borders.Right.Spacing	=	PageMarginInches;
		layout.Borders.Left.Spacing	=	PageMarginInches;
		layout.Borders.Top.Spacing	=	PageMarginInches;
		layout.Borders.Bottom.Spacing	=	PageMarginInches;
		if (	psect.TextDirection	==	TextDirection.RightToLeft	)
			layout.WritingMode	=	BookmarkStart.b( "", key );
		for (	int	index	=	0;	index	<	attrs.Count;	index++	)
		{
			int	attrKey	=	attrs.GetKeyAt( index );
			object	value	=	attrs.GetValueAt( index );
			if (	value	==	null	)	continue;
			switch (	attrKey	)
			{
				case	1990:
					layout.Borders.Top.Border	=	( value as Borders ).Top;
					layout.Borders.Bottom.Border	=	( value as Borders ).Bottom;
					layout.Borders.Left.Border	=	( value as Borders ).Left;
					layout.Borders.Right.Border	=	( value as Borders ).Right;
					break;
				case	2000:
					MarginsF	margins	=	(MarginsF)value;
					// Margin values are multiplied by 20 to get twips before conversion to inches.
					// A margin of 72 becomes 1440 twips, which is 1 inch.
					layout.Borders.Top.Spacing	=	DocumentFormatHelper.ConvertTwipsToInches( margins.Top * 20f );
					layout.Borders.Bottom.Spacing	=	DocumentFormatHelper.ConvertTwipsToInches( margins.Bottom * 20f );
					layout.Borders.Left.Spacing	=	DocumentFormatHelper.ConvertTwipsToInches( margins.Left * 20f );
					layout.Borders.Right.Spacing	=	DocumentFormatHelper.ConvertTwipsToInches( margins.Right * 20f );
					break;
				case	2010:
					PageNumberStyle	numberStyle	=	(PageNumberStyle)value;
					// Arabic page numbering is the default, so it leaves NumberFormat unset.
					if (	numberStyle	!=	PageNumberStyle.Arabic	)
						layout.NumberFormat	=	ValueConverter2.ToOdfValue( numberStyle );
					break;
				case	2170:
					layout.GridLines	=	value.ToString();
					break;
				case	2210:
					layout.PrintOrientation	=	ValueConverter2.ToOdfValue( (PageOrientation)value );
					break;
				case	2240:
					layout.Borders.OffsetFromPageEdge	=	(PageBorderOffsetFrom)value	==	PageBorderOffsetFrom.PageEdge;
					break;
				case	2260:
					layout.PageWidth	=	DocumentFormatHelper.FormatTwipsAsPoints( value );
					break;
				case	2270:
					layout.PageHeight	=	DocumentFormatHelper.FormatTwipsAsPoints( value );
					break;
				case	2320:
					layout.Borders.Top.InnerDistance	=	DocumentFormatHelper.ConvertPointsToInches( (double)(float)value );
					break;
				case	2330:
					layout.Borders.Bottom.OuterDistance	=	DocumentFormatHelper.ConvertPointsToInches( (double)(float)value );
					break;
				case	2430:
					string	gridMode	=	value.ToString();
					if (	gridMode	==	BookmarkStart.b( "", key )	)
						layout.LayoutGridMode	=	BookmarkStart.b( "", key );
					else if (	gridMode	==	BookmarkStart.b( "", key )	)
						layout.LayoutGridMode	=	BookmarkStart.b( "", key );
					break;
				case	2440:
					if (	(WelriTec.Fields.Shape.TextOrientation)value	==	WelriTec.Fields.Shape.TextOrientation.Downward	)
						layout.TextOrientation	=	BookmarkStart.b( "", key );
					else
						layout.TextOrientation	=	BookmarkStart.b( "", key );
					break;
				case	2450:
					layout.GridDirection	=	(bool)value ? BookmarkStart.b( "", key ) : BookmarkStart.b( "", key );
					break;
			}
		}
		// Text orientation and grid direction, when either is set, decide the writing mode and
		// replace the right-to-left value set earlier. The combination of both is checked first,
		// then each on its own, then either being non-null.
		if (	layout.TextOrientation	==	BookmarkStart.b( "", key )	&&	layout.GridDirection	==	BookmarkStart.b( "", key )	)
			layout.WritingMode	=	BookmarkStart.b( "", key );
		else if (	layout.TextOrientation	==	BookmarkStart.b( "", key )	)
			layout.WritingMode	=	BookmarkStart.b( "", key );
		else if (	layout.GridDirection	==	BookmarkStart.b( "", key )	)
			layout.WritingMode	=	BookmarkStart.b( "", key );
		else if (	layout.GridDirection	!=	null	||	layout.TextOrientation	!=	null	)
			layout.WritingMode	=	BookmarkStart.b( "", key );
		// Header and footer distances from the section properties fill in any distance still NaN
		// after the attribute loop.
		if (	double.IsNaN( layout.Borders.Top.InnerDistance )	)
			layout.Borders.Top.InnerDistance	=	DocumentFormatHelper.ConvertPointsToInches( (double)(float)psect.SectPr.GetHeaderDistance() );
		if (	double.IsNaN( layout.Borders.Bottom.InnerDistance )	)
			layout.Borders.Bottom.OuterDistance	=	DocumentFormatHelper.ConvertPointsToInches( (double)(float)psect.SectPr.GetFooterDistance() );
		layout.Borders.Normalize( true, true );
		// GridLines holds the raw attribute value until here. ComputeGridLineCount uses it as a
		// divisor and replaces it with a line count.
		if (	layout.GridLines	!=	null	)
			layout.GridLines	=	ComputeGridLineCount( psect.SectPr, layout );
		return	layout;
	}

	/// <summary>
	/// Subtracts the top and bottom border widths and paddings that are present from the page
	/// height. The rest is divided by the grid value and truncated toward zero. With a height of
	/// 11, borders and paddings totalling 1, and a grid value of 0.25, the result is "40".
	/// </summary>
	private static string ComputeGridLineCount( SectionFormat pformat, PageLayoutInfo playout )
	{
		double	height	=	pformat.GetPageHeight();
		if (	playout.Borders.Top.Width	!=	null	)	height	-=	DocumentFormatHelper.ParseMeasurementToInches( playout.Borders.Top.Width );
		if (	playout.Borders.Top.Padding	!=	null	)	height	-=	DocumentFormatHelper.ParseMeasurementToInches( playout.Borders.Top.Padding );
		if (	playout.Borders.Bottom.Width	!=	null	)	height	-=	DocumentFormatHelper.ParseMeasurementToInches( playout.Borders.Bottom.Width );
		if (	playout.Borders.Bottom.Padding	!=	null	)	height	-=	DocumentFormatHelper.ParseMeasurementToInches( playout.Borders.Bottom.Padding );
		int	lines	=	(int)( height / double.Parse( playout.GridLines ) );
		return	lines.ToString();
	}
}
