/*
 * Wraps one formula token as a slice of a shared byte array, where the first byte is the token
 * code and the following bytes carry operands. Only token code 24 is interpreted: subtype 7 holds
 * a 16-bit row and an 8-bit column, and subtype 29 holds a 32-bit index used in pivot mode. Bind
 * turns the slice into a range or error token, AppendTo writes its text form, and IsSameAs
 * compares slices byte by byte.
 */
using System;
using System.Text;

internal class FormulaToken2 : NodeBase {
    private byte[] m_data;
    private int m_offset;
    private int m_length;

    public FormulaToken2 ( byte[] data, int offset, int length ) {
        m_data = data;
        m_offset = offset;
        m_length = length;
    }

    #region Properties
    public byte[] Data {
        get { return m_data; }
    }

    public int Offset {
        get { return m_offset; }
    }

    public override SlotKind DataType {
        get { return SlotKind.Extended; }
    }

    public override object Items {
        get { return null; }
    }

    public override byte TokenCode {
        get { return m_data[m_offset]; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Any other token code yields null rather than an error token. For subtype 7 the stored row is
    /// incremented: stored row 4 and column 2 bind to a range from row 5 to 65535 in column 2.
    /// Every other case, pivot included, returns an invalid-reference error.
    /// </summary>
    public override IRangeFormatter Bind ( FormulaEvaluationCell cell ) {
        byte tokenType = m_data[m_offset];
        if ( tokenType != 24 )
            return null;

        byte subType = m_data[m_offset + 1];
        if ( subType == 7 ) {
            int row = BitConverter.ToUInt16 ( m_data, m_offset + 2 ) + 1;
            int column = m_data[m_offset + 4] & 0xFF;
            return new AreaReferenceToken ( new CellRange3 ( null, row, column, 65535, column ) );
        }

        if ( subType == 29 && cell != null && cell.Mode == ChartAxisKind.Pivot ) {
            BitConverter.ToInt32 ( m_data, m_offset + 2 );
            cell.Table.GetPivotCache ();
        }

        return new ErrorToken ( ErrorValue2.InvalidReference );
    }

    /// <summary>
    /// Requires cell to be non-null for subtype 7, and uses the stored row without the +1 that Bind
    /// applies. Only string values are appended; anything else, and every unhandled case, appends
    /// an empty string, which leaves builder unchanged.
    /// </summary>
    public override void AppendTo ( StringBuilder builder, FormulaEvaluationCell cell ) {
        byte tokenType = m_data[m_offset];
        if ( tokenType != 24 )
            return;

        byte subType = m_data[m_offset + 1];
        if ( subType == 7 ) {
            Cell source = cell.Range.Worksheet.GetCell ( BitConverter.ToUInt16 ( m_data, m_offset + 2 ), m_data[m_offset + 4] & 0xFF );
            if ( source != null ) {
                object value = source.ComputedValue;
                if ( value is string ) {
                    builder.Append ( (string)value );
                    return;
                }
            }
        } else if ( subType == 29 && cell != null && cell.Mode == ChartAxisKind.Pivot ) {
            int index = BitConverter.ToInt32 ( m_data, m_offset + 2 );
            // The pivot index is handed to whichever holder cell.Tag is; a Tag of any other type
            // falls through to the empty append.
            if ( cell.Tag is FormulaCell4 ) {
                ( (FormulaCell4)cell.Tag ).AppendReference ( builder, index, cell.IsSpecialFormat );
                return;
            }
            if ( cell.Tag is PivotCache2 ) {
                ( (PivotCache2)cell.Tag ).AppendSheetName ( builder, index );
                return;
            }
        }

        builder.Append ( "" );
    }

    /// <summary>
    /// The kind is checked before the cast, so only extended tokens are compared. The same buffer
    /// and offset return true at once; otherwise the m_length bytes are compared one by one.
    /// </summary>
    public override bool IsSameAs ( IRangeFormatter other ) {
        if ( other.DataType() != SlotKind.Extended )
            return false;

        FormulaToken2 token = (FormulaToken2)other;
        if ( m_length != token.m_length )
            return false;

        if ( m_data == token.m_data && m_offset == token.m_offset )
            return true;

        for ( int i = 0; i < m_length; i++ ) {
            if ( m_data[m_offset + i] != token.m_data[token.m_offset + i] )
                return false;
        }

        return true;
    }
    #endregion
}
