/*
 * Presents the borders of a set of cell styles as one IBorders. The constructor finds the
 * enclosing CellStyle12 and fills the inner list with six CellBorder3 objects, one per line type.
 * The IBorders members do not use that list; they go through m_cellSheet instead. Each getter
 * reads the same property from every style's Borders and returns it only when all styles agree,
 * otherwise a neutral value. Each setter writes the value to every style in index order.
 */
using System;
using System.Reflection;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Class Borders.
/// </summary>
[DefaultMember("Item")]
internal class BordersCollection2 : CollectionExtended<object>, IBorders
{
	#region Constructor

	/// <summary>
	/// Initializes a new instance of the <see cref="BordersCollection2"/> class.
	/// </summary>
	/// <param name="application">Application object.</param>
	/// <param name="parent">Parent object.</param>
	internal BordersCollection2(IApplicationContext application, object parent)
		: base(application, parent)
	{
		// Runs before the borders are created, so a parent chain without a CellStyle12 stops
		// construction with no borders added.
		InitialiseParent( );

		// The inner list always holds these six borders in this order; the IBorders members below
		// never read it.
		InnerList.Add( new CellBorder3( application, this, BordersLineType.DiagonalDown ) );
		InnerList.Add( new CellBorder3( application, this, BordersLineType.DiagonalUp ) );
		InnerList.Add( new CellBorder3( application, this, BordersLineType.EdgeBottom ) );
		InnerList.Add( new CellBorder3( application, this, BordersLineType.EdgeLeft ) );
		InnerList.Add( new CellBorder3( application, this, BordersLineType.EdgeRight ) );
		InnerList.Add( new CellBorder3( application, this, BordersLineType.EdgeTop ) );
	}

	#endregion
	#region Private Methods
	private void InitialiseParent( )
	{
		// FindParent searches upward from the parent given to the base constructor; the cast
		// yields null if the match is not a CellStyle12.
		m_cellSheet = FindParent( typeof( CellStyle12 ) ) as CellStyle12;

		if ( m_cellSheet == null )
			throw new ArgumentOutOfRangeException( "parent", "parent" );
	}

	#endregion
	#region Properties
	/// <summary>
	/// Gets the borders object by index.
	/// </summary>
	public IBorders GetBorder(int index)
	{
		// Valid indexes run from 0 to GetCount() - 1, and each style supplies its own Borders
		// object.
		return m_cellSheet.GetStyle( index ).Borders;
	}

	/// <summary>
	/// Gets the count.
	/// </summary>
	/// <returns>The count.</returns>
	public int GetCount()
	{
		return m_cellSheet.GetCount( );
	}

	ExcelColors IBorders.KnownColor
	{
		get
		{
			// With no styles the result is ExcelColors.None; otherwise the first style's value is
			// returned only if every other style matches it, so colors A, A, B give None.
			int last = this.GetCount( );

			if ( last == 0 )
				return ExcelColors.None;

			ExcelColors first = this.GetBorder( 0 ).KnownColor;

			for ( int i = 1; i < last; i++ )
			{
				if ( first != this.GetBorder( i ).KnownColor )
					return ExcelColors.None;
			}

			return first;
		}
		set
		{
			// Assigns the value to each style's borders from index 0 upward; with a count of zero
			// nothing changes.
			int first = 0, last = this.GetCount( );

			while ( first < last )
			{
				this.GetBorder( first++ ).KnownColor = value;
			}
		}
	}
	System.Drawing.Color IBorders.Color
	{
		get
		{
			int last = this.GetCount( );

			// Transparent stands for both an empty set and mixed colors, so a caller cannot tell
			// the two apart.
			if ( last == 0 )
				return PresetColors.Transparent;

			System.Drawing.Color first = this.GetBorder( 0 ).Color;

			for ( int i = 1; i < last; i++ )
			{
				if ( first != this.GetBorder( i ).Color )
					return PresetColors.Transparent;
			}

			return first;
		}
		set
		{
			int first = 0, last = this.GetCount( );

			while ( first < last )
			{
				this.GetBorder( first++ ).Color = value;
			}
		}
	}

	int IBorders.Count
	{
		get
		{
			int last = this.GetCount( );

			// int.MinValue marks both an empty set and styles whose border counts differ.
			if ( last == 0 )
				return int.MinValue;

			int first = this.GetBorder( 0 ).Count;

			for ( int i = 1; i < last; i++ )
			{
				if ( first != this.GetBorder( i ).Count )
					return int.MinValue;
			}

			return first;
		}
	}

	IBorder IBorders.this[BordersLineType lineType]
	{
		get
		{
			return null;
		}
	}

	LineStyleType IBorders.LineStyle
	{
		get
		{
			// Same agreement rule as the other getters, with LineStyleType.None for an empty or
			// mixed set; Value below follows it too.
			int last = this.GetCount( );

			if ( last == 0 )
				return LineStyleType.None;

			LineStyleType first = this.GetBorder( 0 ).LineStyle;

			for ( int i = 1; i < last; i++ )
			{
				if ( first != this.GetBorder( i ).LineStyle )
					return LineStyleType.None;
			}

			return first;
		}
		set
		{
			int first = 0, last = this.GetCount( );

			while ( first < last )
			{
				this.GetBorder( first++ ).LineStyle = value;
			}
		}
	}

	LineStyleType IBorders.Value
	{
		get
		{
			int last = this.GetCount( );

			if ( last == 0 )
				return LineStyleType.None;

			LineStyleType first = this.GetBorder( 0 ).Value;

			for ( int i = 1; i < last; i++ )
			{
				if ( first != this.GetBorder( i ).Value )
					return LineStyleType.None;
			}

			return first;
		}
		set
		{
			int first = 0, last = this.GetCount( );

			while ( first < last )
			{
				this.GetBorder( first++ ).Value = value;
			}
		}
	}
	#endregion
	#region Fields

	/// <summary>
	/// Set once by InitialiseParent; every IBorders member reads through it.
	/// </summary>
	CellStyle12 m_cellSheet = null;
	#endregion
}
