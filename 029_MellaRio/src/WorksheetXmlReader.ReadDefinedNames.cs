/*
 * Reads parts of a workbook's XML into the shared aprt object: defined names, the styleSheet part
 * and the shared string table. ReadCellStyles walks the styleSheet children in document order. The
 * font, fill and border lists it builds are passed to the cellStyleXfs and cellXfs readers, and
 * styleXfIndexes is passed on to cellXfs and cellStyles, so those sections only get filled lists
 * when they appear later in the part. The dxfs section is stored in apsd, which ReadPivotStyles
 * indexes by pivotDxfId when tableStyles is read afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parsing;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Expects the reader on a definedNames element and otherwise returns without moving it. Each
	/// child is stored as name, value and scope in three parallel lists, and those lists are then
	/// used to update existing non-local names.
	/// </summary>
	public void ReadDefinedNames( XmlReader reader )
	{
		if ( reader == null )
			throw new ArgumentNullException ( FastStrings.reader );

		if ( reader.NodeType != XmlNodeType.Element || reader.LocalName != FastStrings.definedNames )
			return;

		// An empty element has no children, so the reader is only moved past it.
		if ( reader.IsEmptyElement )
		{
			reader.Read ();
			return;
		}

		reader.Read ();

		List<string> names = new List<string> ();
		List<string> values = new List<string> ();
		List<string> scopes = new List<string> ();

		while ( reader.NodeType != XmlNodeType.EndElement )
		{
			if ( reader.NodeType == XmlNodeType.Element )
			{
				// ReadDefinedName returns the name, value and scope at indexes 0, 1 and 2.
				string[] definedName = ReadDefinedName ( reader );
				names.Add ( definedName[0] );
				values.Add ( definedName[1] );
				scopes.Add ( definedName[2] );
			}

			reader.Read ();
		}

		foreach ( XlsName name in aprt.InnerNamesColection )
		{
			// IndexOf returns the first match, so if a name appears twice only its first entry is
			// used. For example, with names ["A","B"], the name "B" gives index 1 and so values[1]
			// and scopes[1].
			int index = names.IndexOf ( name.Name );

			if ( name.IsLocal || index < 0 )
				continue;

			// The formula is parsed again only when the text differs and the scope is the same.
			if ( name.Value != values[index] && name.Scope == scopes[index] )
				name.Record.Formula = apru.ParseFormulaString ( values[index] );
		}

		// Steps past the closing definedNames tag.
		reader.Read ();
	}

	/// <summary>
	/// Skips to the first element, which must be styleSheet. Returns the cellXfs index list, or
	/// null if there is no cellXfs section. The dxfs section is also copied into styles for the
	/// caller.
	/// </summary>
	public List<int> ReadCellStyles( XmlReader reader, ref Stream styles )
	{
		if ( reader == null )
			throw new ArgumentNullException ( FastStrings.reader );

		while ( reader.NodeType != XmlNodeType.Element )
			reader.Read ();

		if ( reader.LocalName != FastStrings.styleSheet )
			throw new XmlException ( "Unexpected element: " + reader.Name );

		List<int> fontIndexes = null;
		List<XlsBordersCollection> bordersCache = null;
		List<XlsFill> fillCache = null;
		List<int> styleXfIndexes = null;
		List<int> xfIndexes = null;

		reader.Read ();

		while ( reader.NodeType != XmlNodeType.EndElement )
		{
			// Set to false where the handler has already moved the reader on, so that the next
			// node is not skipped.
			bool needRead = true;

			if ( reader.NodeType == XmlNodeType.Element )
			{
				switch ( reader.LocalName )
				{
					case FastStrings.numFmts:
						ReadNumberFormats ( reader );
						break;

					case FastStrings.fonts:
						fontIndexes = ReadIndexList ( reader );
						break;

					case FastStrings.fills:
						fillCache = ReadFills ( reader );
						break;

					case FastStrings.borders:
						bordersCache = ParseBorders ( reader );
						break;

					case FastStrings.cellStyleXfs:
						styleXfIndexes = ReadFormatIndexes ( reader, fontIndexes, fillCache, bordersCache, FastStrings.cellStyleXfs );
						break;

					case FastStrings.cellXfs:
						xfIndexes = ReadFormatIndexesWithParent ( reader, fontIndexes, fillCache, bordersCache,
																  styleXfIndexes, FastStrings.cellXfs );
						break;

					case FastStrings.cellStyles:
						ReadStyles ( reader, styleXfIndexes );
						break;

					case FastStrings.dxfs:
						{
							// WriteNode copies the whole dxfs element into the memory stream and
							// moves the source reader past it.
							styles = new MemoryStream ();
							StreamWriter sw = new StreamWriter ( styles );
							XmlWriter bw = UtilityMethods.CreateWriter ( sw );

							bw.WriteNode ( reader, false );
							bw.Flush ();

							styles.Position = 0;
							XmlReader dxfsReader = UtilityMethods.CreateReader ( styles );

							// A new reader can start before the root element, so one Read moves it
							// onto dxfs.
							if ( dxfsReader.LocalName != FastStrings.dxfs )
								dxfsReader.Read ();

							aprt.DxfCollection = apsd = ReadEntries ( dxfsReader );
							styles.Flush ();
							needRead = false;
						}
						break;

					case FastStrings.tableStyles:
						ReadDefaultStyleNames ( reader );
						break;

					case FastStrings.colors:
						ReadPaletteSection ( reader );
						break;

					case "extLst":
						ReadDataHolder ( reader );
						needRead = false;
						break;

					default:
						// Any child element not handled above stops the load.
						throw new NotImplementedException ( reader.LocalName );
				}
			}

			if ( needRead )
				reader.Read ();
		}

		// If no styles were read, a default set is created. A Normal style is then ensured, and
		// its own format is attached so that its index becomes DefaultXFIndex.
		if ( aprt.InnerStyles.Count == 0 )
		{
			List<StyleRecord2> records = new List<StyleRecord2> ();
			aprt.InitializeStyles ( false, records, null );
		}

		if ( !aprt.InnerStyles.Contains ( "Normal" ) )
			aprt.InnerStyles.CreateBuiltInStyle ( "Normal" );

		AddtionalFormatWrapper normalStyle = (AddtionalFormatWrapper)aprt.InnerStyles["Normal"];
		ExtendedFormat2 format = normalStyle.Wrapped.GetOwnFormat ();
		format = aprt.InnerExtFormats.AttachItem ( format );
		aprt.DefaultXFIndex = format.GetExtendedIndex ();

		return xfIndexes;
	}

	/// <summary>
	/// Stores the default table and pivot style names from the attributes, then reads each
	/// tableStyle child. On an empty element it returns with the reader still on it.
	/// </summary>
	private void ReadDefaultStyleNames( XmlReader reader )
	{
		if ( reader == null )
			throw new ArgumentNullException ( FastStrings.reader );

		if ( reader.LocalName != FastStrings.tableStyles )
			throw new XmlException ();

		if ( reader.MoveToAttribute ( "defaultTableStyle" ) )
			aprt.DefaultTableStyleName = reader.Value;

		if ( reader.MoveToAttribute ( "defaultPivotStyle" ) )
			aprt.DefaultPivotStyleName = reader.Value;

		reader.MoveToElement ();

		if ( reader.IsEmptyElement )
			return;

		reader.Read ();

		// The check for None also ends the loop at the end of the input.
		while ( reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None )
		{
			if ( reader.LocalName == FastStrings.tableStyle )
				ReadPivotStyles ( reader );

			reader.Read ();
		}
	}

	private void ReadPivotStyles( XmlReader reader )
	{
		if ( reader == null )
			throw new ArgumentNullException ( FastStrings.reader );

		// A table style without a name attribute throws.
		if ( !reader.MoveToAttribute ( FastStrings.name ) )
			throw new XmlException ( FastStrings.name );

		aprt.CustomTableStyles.Add ( reader.Value, new PivotTableStyle ( reader.Value ) );
		PivotTableStyle style = aprt.CustomTableStyles[reader.Value];
		reader.MoveToElement ();

		if ( reader.IsEmptyElement )
			return;

		reader.Read ();

		while ( reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None )
		{
			if ( reader.LocalName == FastStrings.tableStyleElement )
			{
				if ( !reader.MoveToAttribute ( FastStrings.type ) )
					throw new XmlException ( FastStrings.tableStyleElement );

				// The type is parsed ignoring case, and Enum.Parse throws on an unknown name.
				PivotTableElement normalStyleElement = (PivotTableElement)Enum.Parse ( typeof ( PivotTableElement ), reader.Value, true );
				style.Styles.Add ( normalStyleElement, new PivotStyle ( aprt.AppImplementation, aprt, aprt.CreateFont () ) );

				if ( reader.MoveToAttribute ( FastStrings.pivotDxfId ) )
				{
					// pivotDxfId indexes apsd, so dxfs must already have been read; int.Parse
					// throws on text that is not a number.
					int pivotDxfId = int.Parse ( reader.Value );
					CellStyle6 dxfStyle = apsd[pivotDxfId];

					PivotStyle pivotstyle = style.Styles[normalStyleElement];
					pivotstyle.DxfId = pivotDxfId;
					pivotstyle.Font = new FontWrapper ( dxfStyle.Font () );
					pivotstyle.Fill = dxfStyle.Fill ();
					pivotstyle.Borders = dxfStyle.Borders ();
				}
			}

			reader.Read ();
		}
	}

	private void ReadDataHolder( XmlReader reader )
	{
		if ( reader == null )
			throw new ArgumentNullException ( FastStrings.reader );

		if ( reader.LocalName != "extLst" )
			throw new XmlException ();

		// The whole extLst element is kept as a stream.
		Stream data = ShapeParser.ReadNodeAsStream ( reader );
		aprt.DataHolder.AddExtensionData ( data );
	}

	/// <summary>
	/// The sst element must be the first element, and an empty one returns null. Otherwise the node
	/// is copied into aprt.SSTStream and read again from position 0.
	/// </summary>
	public Dictionary<int, int> ReadSharedStringIndexes( XmlReader reader )
	{
		if ( reader == null )
			throw new ArgumentNullException ( FastStrings.reader );

		while ( reader.NodeType != XmlNodeType.Element )
			reader.Read ();

		if ( reader.LocalName != FastStrings.sst )
			throw new XmlException ( FastStrings.sst );

		if ( reader.IsEmptyElement )
			return null;

		aprt.SSTStream = ShapeParser.ReadNodeAsStream ( reader );

		aprt.SSTStream.Position = 0;
		XmlReader r = UtilityMethods.CreateReader ( aprt.SSTStream );
		r.Read ();

		int idx = 0;

		Dictionary<int, int> holders = new Dictionary<int, int> ();
		SSTDictionary dic = aprt.InnerSST;

		while ( r.NodeType != XmlNodeType.EndElement && r.NodeType != XmlNodeType.None )
		{
			if ( r.LocalName == FastStrings.si )
			{
				int index = ReadCellIndex ( r );

				// Only positions whose read index differs are recorded. For example, items read as
				// 0, 5, 2 give holders {1: 5}.
				if ( idx != index )
					holders[idx] = index;

				idx++;
			}

			r.Skip ();
		}

		// idx now holds the number of si items counted.
		dic.UpdateRefCounts ( idx );
		dic.SST = holders;

		return holders;
	}
}
