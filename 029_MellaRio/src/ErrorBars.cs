/*
 * Models one direction of a chart series' error bars, X or Y, and turns it into the chart record
 * stream and back. It is built either fresh or from a parsed record list (ParseRecords), and it
 * always binds to an enclosing XlsChartSerie. Settings live in an ErrorBarRecord, a ChartAIRecord
 * formula and optional plus/minus ranges. Serialize writes one child series block per emitted
 * side, two when Include is Both, each ending with the error bar record for that side.
 * CloneErrorBars copies the object onto another parent and deep-copies its border, record and
 * ranges.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;

#region class ErrorBars
/// <summary>
/// Implements Excel chart error bars.
/// </summary>
internal partial class ErrorBars : XlsObject, IChartErrorBars
{
	#region Constants
	/// <summary>
	/// ClearFormats uses these two values for NumberValue: 1 for X error bars and 10 for Y error
	/// bars.
	/// </summary>
	public const int DefaultValue = 1;
	public const int AlternateValue = 10;
	#endregion


	#region Fields
	#region Objects
	private XlsChartBorder m_border;
	private ErrorBarRecord m_errorBarRecord;
	private ChartShadow m_shadow;
	private ErrorBarIncludeType m_include;
	private XlsChartSerie m_parentSerie;
	private IXLSRange m_plusRange;
	private IXLSRange m_minusRange;
	private bool m_isYErrorBars = false;
	private ChartMarkerFormat2 m_markerFormat;
	private bool m_bIsCustomPlus = false;
	private Format3D m_3Dformat;
	/// <summary>
	/// The public and internal members reach these two arrays only through the pending values and
	/// pending tokens accessor pairs further down.
	/// </summary>
	private object[] m_oPlusRangeValues = null;
	private object[] m_oMinusRangeValues = null;
	/// <summary>
	/// ParseRecords replaces this with a parsed ChartAI record only when that record links to
	/// values, so it otherwise keeps this empty record.
	/// </summary>
	private ChartAIRecord m_formula = (ChartAIRecord)RecordFactory.CreateRecord( TBIFFRecord.ChartAI );
	#endregion

	#region Type
	private bool m_bParentSeries = false;
	private bool m_bMarkAsCategoryErrorBars;
	private string m_strSheetName = null;
	#endregion
	#endregion


	#region Methods
	#region Serialization
	#region Public
	/// <summary>
	/// Adds a series record whose values, categories and bubbles are all marked numeric, with the
	/// values count taken from value. SerializeChartSeries passes the cell count of the plus or
	/// minus range.
	/// </summary>
	public static void AddSeriesRecord( IList<IRecordStorage> seriesRecords, int value )
	{
		if ( seriesRecords == null )
			throw new ArgumentNullException( "seriesRecords" );

		SeriesRecord series = (SeriesRecord)RecordFactory.CreateRecord(
			TBIFFRecord.ChartSeries );
		series.SetValuesType( SeriesRecord.DataType.Numeric );
		series.SetCategoriesType( SeriesRecord.DataType.Numeric );
		series.SetBubblesType( SeriesRecord.DataType.Numeric );
		series.SetValuesCount( (ushort)value );

		seriesRecords.Add( series );
	}

	/// <summary>
	/// Appends the data format block of an error bar series, in this order: data format, Begin, 3D
	/// data format, border records, area, pie, marker format and End.
	/// </summary>
	public static void AddSeriesFormats( IList<IRecordStorage> seriesRecords,
		XlsChartBorder border, int seriesIndex, int errorBarIndex,
		ChartMarkerFormat2 markerFormatRecord )
	{
		ChartDataFormatRecord2 dataFmt;
		BiffRecordRaw record;

		if ( seriesRecords == null )
			throw new ArgumentNullException( "seriesRecords" );
		if ( border == null )
			throw new ArgumentNullException( "border" );

		dataFmt = (ChartDataFormatRecord2)RecordFactory.CreateRecord(
			TBIFFRecord.ChartDataFormat );
		// The point index is fixed at 65535, the largest ushort value, instead of an index taken
		// from the arguments. The error bar index fills the series index slot and the parent's
		// index fills the series number.
		dataFmt.SetPointIndex( 65535 );
		dataFmt.SetSeriesIndex( (ushort)errorBarIndex );
		dataFmt.SetSeriesNumber( (ushort)seriesIndex );
		seriesRecords.Add( dataFmt );

		record = RecordFactory.CreateRecord( TBIFFRecord.Begin );
		seriesRecords.Add( record );

		// Chart3DDataFormat
		record = RecordFactory.CreateRecord( TBIFFRecord.Chart3DDataFormat );
		seriesRecords.Add( record );
		border.Serialize( seriesRecords );
		// Chart area format
		record = RecordFactory.CreateRecord( TBIFFRecord.ChartAreaFormat );
		seriesRecords.Add( record );
		// Chart pie format
		record = RecordFactory.CreateRecord( TBIFFRecord.ChartPieFormat );
		seriesRecords.Add( record );

		// A parsed marker format record is reused when one exists, so its settings survive a round
		// trip. Otherwise a new default record is written.
		if ( markerFormatRecord == null )
		{
			record = RecordFactory.CreateRecord( TBIFFRecord.ChartMarkerFormat );
		}
		else
		{
			record = markerFormatRecord;
		}

		//MarkerFormat
		seriesRecords.Add( record );
		record = RecordFactory.CreateRecord( TBIFFRecord.End );
		seriesRecords.Add( record );
	}
	#endregion

	#region Internal
	/// <summary>
	/// Creates new error bars with a new border, error bar record and formula. For X bars
	/// NumberValue is set to 1, while Y bars keep the record's initial value. It throws
	/// NotSupportedException when the parent chain has no XlsChartSerie.
	/// </summary>
	internal ErrorBars( IApplicationContext parentRecord, object parent, bool isYErrorBars )
		: base( parentRecord, parent )
	{
		m_formula = (ChartAIRecord)RecordFactory.CreateRecord(
			TBIFFRecord.ChartAI );
		m_border = new MellaRio.Charts.ChartBorder( parentRecord,
			this );

		m_isYErrorBars = isYErrorBars;

		m_errorBarRecord = (ErrorBarRecord)RecordFactory.CreateRecord(
			TBIFFRecord.ChartSerAuxErrBar );

		if ( !isYErrorBars )
			( (IChartErrorBars)this ).NumberValue = 1;

		FindParentSerie();
	}

	/// <summary>
	/// Builds error bars from parsed records. FindParentSerie must run first because ParseRecords
	/// resolves worksheet ranges through m_parentSerie.
	/// </summary>
	internal ErrorBars( IApplicationContext parentRecord, object parent,
		IList recordsList )
		: base( parentRecord, parent )
	{
		if ( recordsList == null )
			throw new ArgumentNullException( "recordsList" );

		FindParentSerie();
		ParseRecords( recordsList );
	}

	private void FindParentSerie()
	{
		m_parentSerie = (XlsChartSerie)FindParent(
			typeof( XlsChartSerie ) );

		if ( m_parentSerie == null )
			throw new NotSupportedException( "Trendline can't exist without series." );
	}

	#endregion
	#endregion

	#region IChartErrorBars Members

	/// <summary>
	/// Gets the border of the error bars.
	/// </summary>
	IChartBorder IChartErrorBars.Border
	{
		get { return m_border; }
	}

	/// <summary>
	/// Setting the current value again returns early. While the workbook is loading, the check
	/// against Type is skipped so stored files load as they are.
	/// </summary>
	ErrorBarIncludeType IChartErrorBars.Include
	{
		get { return m_include; }
		set
		{
			if ( value == ( (IChartErrorBars)this ).Include )
				return;

			// CheckIncludeValue can clear the opposite range even when it then rejects the value.
			if ( !m_parentSerie.ParentBook.Loading &&
				!CheckIncludeValue( value ) )
				throw new NotSupportedException( "This value isn't supported with current Type" );

			m_include = value;
		}
	}

	bool IChartErrorBars.HasCap
	{
		get { return m_errorBarRecord.GetHasCap(); }
		set { m_errorBarRecord.SetHasCap( value ); }
	}

	ErrorBarType IChartErrorBars.Type
	{
		get { return m_errorBarRecord.GetBarType(); }
		set { m_errorBarRecord.SetBarType( value ); }
	}

	/// <summary>
	/// Negative values are rejected; zero is accepted.
	/// </summary>
	double IChartErrorBars.NumberValue
	{
		get { return m_errorBarRecord.GetNumberValue(); }
		set
		{
			if ( value < 0 )
				throw new ArgumentOutOfRangeException( "NumericValue" );

			m_errorBarRecord.SetNumberValue( value );
		}
	}

	internal bool IsSeriesLinked()
	{
		return m_bParentSeries;
	}

	internal void SetSeriesLinked( bool value )
	{
		m_bParentSeries = value;
	}

	internal bool IsFormatted()
	{
		return m_bMarkAsCategoryErrorBars;
	}

	internal void SetFormatted( bool value )
	{
		m_bMarkAsCategoryErrorBars = value;
	}

	/// <summary>
	/// Gets the range containing Error Bar values
	/// </summary>
	IXLSRange IChartErrorBars.PlusRange
	{
		get { return m_plusRange; }
		// Assigning a range forces Type to Custom. Include becomes Both if a minus range already
		// exists, otherwise Plus.
		set
		{
			if ( value == null )
				throw new ArgumentNullException( "value" );

			m_include = ( m_minusRange != null )
				? ErrorBarIncludeType.Both
				: ErrorBarIncludeType.Plus;
			m_errorBarRecord.SetBarType( ErrorBarType.Custom );
			m_plusRange = value;

			// Outside of loading, the range's tokens are copied into m_formula and the custom flag
			// is set, so GetFormula then reads from the ranges. While loading, the parsed formula
			// stays as it was.
			if ( !m_parentSerie.ParentBook.Loading )
			{
				m_formula.SetTokens( ( value as IRangeCopy ).GetNativePtg() );
				m_bIsCustomPlus = true;
			}
		}
	}

	/// <summary>
	/// Gets the range containing Error Bar values
	/// </summary>
	IXLSRange IChartErrorBars.MinusRange
	{
		get { return m_minusRange; }
		set
		{
			if ( value == null )
				throw new ArgumentNullException( "value" );

			// This mirrors PlusRange. Include becomes Both when a plus range exists, otherwise
			// Minus, and Type is forced to Custom.
			m_include = ( m_plusRange != null )
				? ErrorBarIncludeType.Both
				: ErrorBarIncludeType.Minus;
			m_errorBarRecord.SetBarType( ErrorBarType.Custom );
			m_minusRange = value;

			if ( !m_parentSerie.ParentBook.Loading )
			{
				m_formula.SetTokens( ( value as IRangeCopy ).GetNativePtg() );
				m_bIsCustomPlus = true;
			}
		}
	}

	IShadow IChartErrorBars.Shadow
	{
		get
		{
			if ( m_shadow == null )
				m_shadow = new ChartShadow( AppImplementation, this );

			return m_shadow;
		}
	}

	public bool HasShadow()
	{
		return m_shadow != null;
	}

	/// <summary>
	/// Passing true reads the Shadow property only so that its getter creates the shadow on demand.
	/// Passing false drops any existing shadow.
	/// </summary>
	internal void SetShadow( bool value )
	{
		if ( value )
		{
			IShadow shadow = ( (IChartErrorBars)this ).Shadow;
			return;
		}

		m_shadow = null;
	}

	IFormat3D IChartErrorBars.Chart3DOptions
	{
		get
		{
			if ( m_3Dformat == null )
				m_3Dformat = new Format3D(
					AppImplementation, this );
			return m_3Dformat;
		}
	}

	public bool HasChart3DOptions()
	{
		return m_3Dformat != null;
	}

	/// <summary>
	/// Passing true creates the 3D options on demand through the property getter, and passing false
	/// discards them.
	/// </summary>
	internal void SetChart3DOptions( bool value )
	{
		if ( value )
		{
			IFormat3D options = ( (IChartErrorBars)this ).Chart3DOptions;
			return;
		}

		m_3Dformat = null;
	}

	/// <summary>
	/// Resets to fixed bars with a default border and caps, sets NumberValue to 1 for X or 10 for
	/// Y, includes both sides and drops both ranges.
	/// </summary>
	public void ClearFormats()
	{
		( (IChartErrorBars)this ).Type = ErrorBarType.Fixed;
		( (IChartErrorBars)this ).Border.UseDefaultFormat = true;
		( (IChartErrorBars)this ).HasCap = true;
		( (IChartErrorBars)this ).NumberValue = m_isYErrorBars ? 10 : 1;
		m_include = ErrorBarIncludeType.Both;
		m_plusRange = null;
		m_minusRange = null;
	}

	/// <summary>
	/// Only the HasErrorBarsY or HasErrorBarsX flag of the parent series for this direction is
	/// changed here.
	/// </summary>
	public void Delete()
	{
		if ( m_isYErrorBars )
			m_parentSerie.HasErrorBarsY = false;
		else
			m_parentSerie.HasErrorBarsX = false;
	}

	#endregion

	#region Private
	#region Parsing
	/// <summary>
	/// Picks the border, marker format, values formula and error bar record out of the list, then
	/// works out direction and side from the record's bar value. Record types that are not handled
	/// are ignored.
	/// </summary>
	private void ParseRecords( IList recordsList )
	{
		IXLSRange range;

		if ( recordsList == null )
			throw new ArgumentNullException( "recordsList" );

		range = null;

		for ( int i = 0, n = recordsList.Count; i < n; i++ )
		{
			BiffRecordRaw record;


			record = (BiffRecordRaw)recordsList[i];

			switch ( record.TypeCode )
			{
				case TBIFFRecord.ChartLineFormat:
					m_border = new MellaRio.Charts.ChartBorder(
						ReservedHandle, this, (ChartBorderRecord)record );
					break;
				case TBIFFRecord.ChartMarkerFormat:
					m_markerFormat = (ChartMarkerFormat2)record;
					break;
				case TBIFFRecord.ChartAI:
					{
						ChartAIRecord ai = (ChartAIRecord)record;

						if ( ai.GetLinkIndex() == ChartAIRecord.LinkIndex.LinkToValues )
						{
							m_formula = ai;

							// A range is resolved only for worksheet references. Other reference
							// types keep the formula but leave both ranges null.
							if ( m_formula.GetReferenceType() == ChartAIRecord.ReferenceType.Worksheet )
								range = m_parentSerie.ResolveRange( m_formula );
						}
					}
					break;
				case TBIFFRecord.ChartSerAuxErrBar:
					m_errorBarRecord = (ErrorBarRecord)record;
					break;
			}
		}

		// For example, YDirectionPlus gives bPlus true and Y bars, so Include becomes Plus and any
		// resolved range becomes the plus range. XDirectionMinus gives X bars, Minus, and the
		// minus range.
		ErrorBarRecord.TErrorBarValue errValue = m_errorBarRecord.GetBarValue();
		bool bPlus = ( errValue == ErrorBarRecord.TErrorBarValue.XDirectionPlus
			|| errValue == ErrorBarRecord.TErrorBarValue.YDirectionPlus );
		m_isYErrorBars = ( errValue == ErrorBarRecord.TErrorBarValue.YDirectionMinus
			|| errValue == ErrorBarRecord.TErrorBarValue.YDirectionPlus );

		m_include = bPlus ? ErrorBarIncludeType.Plus : ErrorBarIncludeType.Minus;

		if ( range != null )
		{
			if ( bPlus )
				m_plusRange = range;
			else
				m_minusRange = range;
		}
	}

	#endregion

	#region Serialization
	/// <summary>
	/// A values count of 0 is raised to 1 before writing.
	/// </summary>
	public void Serialize( IList<IRecordStorage> seriesRecords )
	{
		bool bPlus;
		int seriesIndex;

		if ( seriesRecords == null )
			throw new ArgumentNullException( "seriesRecords" );

		if ( m_errorBarRecord.GetValuesCount() == 0 )
			m_errorBarRecord.SetValuesCount( 1 );

		seriesIndex = m_parentSerie.Index;

		if ( m_include == ErrorBarIncludeType.Both )
		{
			SerializeChartSeries( seriesRecords, m_isYErrorBars, true, seriesIndex );
			// SerializeChartSeries adds m_errorBarRecord to the list itself and then sets its bar
			// value. Cloning before the second side keeps the plus record already in the list from
			// being changed to minus.
			m_errorBarRecord = (ErrorBarRecord)m_errorBarRecord.Clone();
			SerializeChartSeries( seriesRecords, m_isYErrorBars, false, seriesIndex );
			return;
		}

		bPlus = ( m_include == ErrorBarIncludeType.Plus );
		SerializeChartSeries( seriesRecords, m_isYErrorBars, bPlus, seriesIndex );
	}

	/// <summary>
	/// Writes four ChartAI records: title, values, categories and bubbles. Each one starts as a
	/// clone of the previous one.
	/// </summary>
	private void SerializeAIRecords( IList<IRecordStorage> seriesRecords, bool isPositive )
	{
		ChartAIRecord ai;

		if ( seriesRecords == null )
			throw new ArgumentNullException( "seriesRecords" );

		ai = (ChartAIRecord)RecordFactory.CreateRecord( TBIFFRecord.ChartAI );
		ai.SetLinkIndex( ChartAIRecord.LinkIndex.LinkToTitleOrText );
		ai.SetReferenceType( ChartAIRecord.ReferenceType.EnteredDirectly );
		seriesRecords.Add( ai );

		ai = (ChartAIRecord)ai.Clone();
		ai.SetLinkIndex( ChartAIRecord.LinkIndex.LinkToValues );
		seriesRecords.Add( ai );

		// Custom Y bars carry the range formula on the values link; custom X bars carry it on the
		// categories link below.
		if ( ( (IChartErrorBars)this ).Type == ErrorBarType.Custom && m_isYErrorBars )
		{
			ai.SetReferenceType( ChartAIRecord.ReferenceType.Worksheet );
			ai.SetTokens( GetFormula( isPositive ) );
		}

		ai = (ChartAIRecord)ai.Clone();
		ai.SetLinkIndex( ChartAIRecord.LinkIndex.LinkToCategories );

		if ( ( (IChartErrorBars)this ).Type == ErrorBarType.Custom && !m_isYErrorBars )
		{
			ai.SetReferenceType( ChartAIRecord.ReferenceType.Worksheet );
			ai.SetTokens( GetFormula( isPositive ) );
		}
		else
		{
			ai.SetTokens( null );
			ai.SetReferenceType( ChartAIRecord.ReferenceType.EnteredDirectly );
		}

		seriesRecords.Add( ai );

		ai = (ChartAIRecord)ai.Clone();
		ai.SetLinkIndex( ChartAIRecord.LinkIndex.LinkToBubbles );
		ai.SetTokens( null );
		ai.SetReferenceType( ChartAIRecord.ReferenceType.EnteredDirectly );
		seriesRecords.Add( ai );
	}

	/// <summary>
	/// The written block is: series record, Begin, four AI records, data format block, parent link,
	/// error bar record with direction and side set, End.
	/// </summary>
	private void SerializeChartSeries( IList<IRecordStorage> serieRecords,
		bool isYErrorBars, bool isPositive, int seriesIndex )
	{
		int plusNumber, minusNumber;

		if ( serieRecords == null )
			throw new ArgumentNullException( "serieRecords" );

		//
		// Parent series with m_errorBarRecord record
		//
		minusNumber = GetRangeNumber( m_minusRange );
		plusNumber = GetRangeNumber( m_plusRange );
		AddSeriesRecord( serieRecords,
			isPositive ? plusNumber : minusNumber );

		BiffRecordRaw record = RecordFactory.CreateRecord( TBIFFRecord.Begin );
		serieRecords.Add( record );

		SerializeAIRecords( serieRecords, isPositive );

		// TrendErrorBarIndex is a counter on the parent series that advances once per written
		// block. With Include set to Both, two consecutive indexes are used.
		XlsChartSeries serie = m_parentSerie.ParentSeries;
		AddSeriesFormats( serieRecords, m_border,
			seriesIndex, serie.TrendErrorBarIndex, m_markerFormat );
		serie.TrendErrorBarIndex++;

		ChartSerParentRecord parent = (ChartSerParentRecord)RecordFactory.CreateRecord( TBIFFRecord.ChartSerParent );
		// The parent link stores the owning series index plus one, so series 0 is written as 1.
		parent.ParentIndex = (ushort)( seriesIndex + 1 );
		serieRecords.Add( parent );

		if ( isYErrorBars )
		{
			m_errorBarRecord.SetBarValue(
				isPositive ? ErrorBarRecord.TErrorBarValue.YDirectionPlus
				: ErrorBarRecord.TErrorBarValue.YDirectionMinus );
		}
		else
		{
			m_errorBarRecord.SetBarValue(
				isPositive ? ErrorBarRecord.TErrorBarValue.XDirectionPlus
				: ErrorBarRecord.TErrorBarValue.XDirectionMinus );
		}

		// Ser auxilary format
		serieRecords.Add( m_errorBarRecord );
		// End chart series
		record = RecordFactory.CreateRecord( TBIFFRecord.End );
		serieRecords.Add( record );
	}

	/// <summary>
	/// Gets formula expression of the plus or minus range.
	/// </summary>
	private Ptg[] GetFormula( bool isPositive )
	{
		// Without the custom flag, for example after loading, the stored formula tokens are
		// returned for both sides. Otherwise the requested side's range supplies the tokens, or
		// null when that range is missing.
		if ( !m_bIsCustomPlus )
			return m_formula.GetTokens();

		IXLSRange range = isPositive ? m_plusRange : m_minusRange;

		return ( range != null ) ? ( (IRangeCopy)range ).GetNativePtg() : null;
	}

	#endregion

	/// <summary>
	/// A range gives its cell count. Without a range, the result is 1 when the formula's first
	/// token is an IBoundsProvider, and 0 for no formula, no tokens or any other first token.
	/// </summary>
	private int GetRangeNumber( IXLSRange range )
	{
		if ( range != null )
			return ( range as ICombinedRange ).CellsCount;

		if ( m_formula == null )
			return 0;

		Ptg[] tokens = m_formula.GetTokens();

		if ( tokens == null || tokens.Length <= 0 )
			return 0;

		IBoundsProvider bounds = tokens[0] as IBoundsProvider;

		return ( bounds != null ) ? 1 : 0;
	}

	/// <summary>
	/// Types other than Custom accept any value. For Custom, Plus or Minus keeps only the matching
	/// range and needs it to exist, and Both needs both ranges.
	/// </summary>
	private bool CheckIncludeValue( ErrorBarIncludeType value )
	{
		if ( ( (IChartErrorBars)this ).Type != ErrorBarType.Custom )
			return true;

		if ( value == ErrorBarIncludeType.Plus )
		{
			m_minusRange = null;
			return m_plusRange != null;
		}

		if ( value == ErrorBarIncludeType.Minus )
		{
			m_plusRange = null;
			return m_minusRange != null;
		}

		if ( m_minusRange == null )
			return false;

		return m_plusRange != null;
	}
	#endregion

	public bool IsYDirection()
	{
		return m_isYErrorBars;
	}

	internal object[] GetPendingValues()
	{
		return m_oPlusRangeValues;
	}

	internal void SetPendingValues( object[] values )
	{
		m_oPlusRangeValues = values;
	}

	internal object[] GetPendingTokens()
	{
		return m_oMinusRangeValues;
	}

	internal void SetPendingTokens( object[] values )
	{
		m_oMinusRangeValues = values;
	}

	/// <summary>
	/// Marks the entries of flags that the formula tokens reference as names.
	/// </summary>
	public void FillTokenFlags( bool[] flags )
	{
		if ( m_formula != null )
			FormulaUtil.MarkNameReferences( m_formula.GetTokens(), flags );
	}

	/// <summary>
	/// Tokens are written back only when RemapNameIndexes reports that it changed them.
	/// </summary>
	public void ApplyTokenIndexes( int[] indexes )
	{
		if ( m_formula == null )
			return;

		Ptg[] tokens = m_formula.GetTokens();

		if ( FormulaUtil.RemapNameIndexes( tokens, indexes ) )
			m_formula.SetTokens( tokens );
	}

	/// <summary>
	/// Creates a copy of the error bars for the specified parent.
	/// </summary>
	public ErrorBars CloneErrorBars( object parent, Dictionary<string, string> dicoSheet )
	{
		if ( parent == null )
			throw new ArgumentNullException( "parent" );

		ErrorBars retValue = (ErrorBars)this.MemberwiseClone();
		retValue.SetParent( parent );

		retValue.FindParentSerie();
		XlsWorkbook workbook = retValue.m_parentSerie.ParentBook;

		// The border, error bar record and ranges are replaced with copies. The formula, marker
		// format, shadow and 3D format are still shared with the source object.
		retValue.m_border = m_border.Clone( retValue );

		if ( this.m_errorBarRecord != null )
		{
			retValue.m_errorBarRecord = (ErrorBarRecord)ArrayCloner.CloneObject( this.m_errorBarRecord );
		}
		if ( this.m_plusRange != null )
		{
			retValue.m_plusRange = ( (ICombinedRange)this.m_plusRange ).Clone( retValue, dicoSheet, workbook );
		}
		if ( this.m_minusRange != null )
		{
			retValue.m_minusRange = ( (ICombinedRange)this.m_minusRange ).Clone( retValue, dicoSheet, workbook );
		}

		return retValue;
	}
	#endregion
}

#endregion
