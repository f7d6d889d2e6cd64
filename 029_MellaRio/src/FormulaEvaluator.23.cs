/*
 * Evaluates a set of built-in formula functions by reading a node's operand list through pdj,
 * evaluating each operand recursively with Evaluate against the current cell, and reducing the
 * results to a double, a string or an ErrorValue2. A wrong operand count throws RecordException
 * with error code 5 and a message built from the workbook and the cell address. An unusable
 * operand value is returned as an ErrorValue2 instead of being thrown. Dates become serial numbers
 * through DateConverter.asia using the book model's xga setting, and arrays are measured through
 * JaggedArrayZalnenor or Array.Length.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;
#pragma warning disable 109
#pragma warning disable 162
#pragma warning disable 218
#pragma warning disable 219
#pragma warning disable 414
#pragma warning disable 429
#pragma warning disable 675
internal partial class FormulaEvaluator
    {
        /// <summary>
        /// Needs 1 to 255 operands and folds them into one double. Null results add nothing;
        /// Boolean, DateTime and String results add 1; a Double adds its own value only when the
        /// operand's first pdh byte is in the listed set, and otherwise adds 1; arrays add the leaf
        /// count; any other type adds nothing. For example, results true, "x" and 4.5 (first byte
        /// 36) give 1 + 1 + 4.5 = 6.5.
        /// </summary>
        private object SumOperands ( FormulaNode2 node, Cell3 cell )
        {
            // The null test comes first so Count is never read on a null list; the message reads
            // from cell, so cell must be non-null whenever this throws.
            if ( node . pdj ( ) == null || node . pdj ( ) . Count == 0 || node . pdj ( ) . Count > 255 )
            {
                throw new RecordException(( ErrorCode )( 5 ), RecordTableEnumerator . b ( "", 10 ) + cell . Workbook2 ( ) . aead ( ) . jsx ( ) + RecordTableEnumerator . b ( "", 10 ) + cell . Address ( ));
            }

            double total = 0d;
            for ( int index = 0; index < node . pdj ( ) . Count; index ++ )
            {
                FormulaNode2 operand = (FormulaNode2)( node . pdj ( ) [ index ] ) ;
                object value = Evaluate ( operand, cell ) ;
                if ( value == null )
                {
                    continue;
                }

                // Arrays and other reference types report TypeCode.Object and so fall through to
                // the default branch.
                TypeCode typeCode = Type . GetTypeCode ( value . GetType ( ) ) ;
                switch ( typeCode )
                {
                    case TypeCode.Boolean:
                    case TypeCode.DateTime:
                    case TypeCode.String:
                        total ++;
                        break;
                    case TypeCode.Double:
                        // A Double whose operand has no pdh bytes counts as 1, not as its value.
                        if ( operand . pdh ( ) == null || operand . pdh ( ) . Length <= 0 )
                        {
                            total ++;
                            break;
                        }

                        // Only the first pdh byte decides whether the number itself is added.
                        switch ( operand . pdh ( ) [ 0 ] )
                        {
                            case 24:
                            case 35:
                            case 36:
                            case 37:
                            case 44:
                            case 45:
                            case 58:
                            case 59:
                            case 67:
                            case 68:
                            case 69:
                            case 76:
                            case 77:
                            case 90:
                            case 91:
                            case 99:
                            case 100:
                            case 101:
                            case 108:
                            case 109:
                            case 122:
                            case 123:
                                total += (double)value;
                                break;
                            default:
                                total ++;
                                break;
                        }
                        break;
                    default:
                        if ( value is Array )
                        {
                            total += JaggedArrayZalnenor . CountLeafElements ( value ) ;
                        }
                        break;
                }
            }

            // An operand list whose results are all null returns 0.
            return total;
        }
        
        
        /// <summary>
        /// Reads only the first operand. Null and the empty string give 1, an array gives its
        /// CountElements result, and a non-empty string or any other scalar gives 0. For example,
        /// "" gives 1, "a" gives 0 and 3.0 gives 0.
        /// </summary>
        private object EvaluateLogical ( FormulaNode2 node, Cell3 cell )
        {
            FormulaNode2 operand = (FormulaNode2)( node . pdj ( ) [ 0 ] ) ;
            object value = Evaluate ( operand, cell ) ;
            if ( value == null )
            {
                return 1d;
            }

            if ( value is Array )
            {
                double count = JaggedArrayZalnenor . CountElements ( value ) ;
                return count;
            }

            if ( !( value is string ) )
            {
                return 0d;
            }

            if ( ( (string)( value ) ) . Length != 0 )
            {
                return 0d;
            }

            return 1d;
        }
        
        
        /// <summary>
        /// Appends each operand's text in order and skips null results. The first ErrorValue2 is
        /// returned at once, which discards the text built so far and leaves later operands
        /// unevaluated.
        /// </summary>
        private object ConcatenateText ( FormulaNode2 node, Cell3 cell )
        {
            StringBuilder builder = new StringBuilder ( );
            for ( int index = 0; index < node . pdj ( ) . Count; index ++ )
            {
                FormulaNode2 operand = (FormulaNode2)( node . pdj ( ) [ index ] ) ;
                object value = Evaluate ( operand, cell ) ;
                if ( value == null )
                {
                    continue;
                }

                if ( value is ErrorValue2 )
                {
                    return value;
                }

                TypeCode typeCode = Type . GetTypeCode ( value . GetType ( ) ) ;
                if ( typeCode == TypeCode.Boolean )
                {
                    if ( !( (bool)( value ) ) )
                    {
                        // Both Boolean branches append a fixed string from
                        // RecordTableEnumerator.b.
                        builder . Append ( RecordTableEnumerator . b ( "", 15 ) ) ;
                    }
                    else
                    {
                        builder . Append ( RecordTableEnumerator . b ( "", 15 ) ) ;
                    }
                }
                else if ( typeCode == TypeCode.DateTime )
                {
                    // A date is written as its serial number, not as formatted date text.
                    double serial = DateConverter . asia ( (DateTime)( value ), Context . BookModel ( ) . xga ( ) ) ;
                    // StringBuilder.Append(double) formats the number with the current culture.
                    builder . Append ( serial ) ;
                }
                else
                {
                    builder . Append ( value . ToString ( ) ) ;
                }
            }

            return builder . ToString ( );
        }
        
        
        /// <summary>
        /// Walks the chain of nodes reached through pdi, starting after node itself, and returns
        /// true at the first node whose pdg equals a fixed string. It returns false when the chain
        /// ends in null, so the walk stops only if the chain does end.
        /// </summary>
        private bool HasMatchingReference ( FormulaNode2 node )
        {
            FormulaNode2 current = node . pdi ( ) ;
            while ( current != null )
            {
                string name = current . pdg ( ) ;
                if ( name != null && name == RecordTableEnumerator . b ( "", 8 ) )
                {
                    return true;
                }

                current = current . pdi ( ) ;
            }

            return false;
        }
        
        
        /// <summary>
        /// Needs exactly one operand. Error results pass through, an array returns its Length (the
        /// total element count across all dimensions), a Double returns itself, and any other type
        /// gives ErrorValue2 8.
        /// </summary>
        private object EvaluateSingleArgument2 ( FormulaNode2 node, Cell3 cell )
        {
            if ( node . pdj ( ) == null || node . pdj ( ) . Count != 1 )
            {
                throw new RecordException(( ErrorCode )( 5 ), RecordTableEnumerator . b ( "", 14 ) + cell . Workbook2 ( ) . aead ( ) . jsx ( ) + RecordTableEnumerator . b ( "", 14 ) + cell . Address ( ));
            }

            FormulaNode2 operand = (FormulaNode2)( node . pdj ( ) [ 0 ] ) ;
            // The short-cut needs at least two pdh bytes: when the first byte is 30 or 31, the
            // result is 1 and the operand is never evaluated.
            if ( operand . pdh ( ) != null && operand . pdh ( ) . Length > 1 )
            {
                byte token = operand . pdh ( ) [ 0 ] ;
                if ( token == 30 || token == 31 )
                {
                    return 1d;
                }
            }

            object value = Evaluate ( operand, cell ) ;
            if ( value is ErrorValue2 )
            {
                return value;
            }

            if ( value is Array )
            {
                Array array = (Array)( value );
                return (double)( array . Length );
            }

            if ( Type . GetTypeCode ( value . GetType ( ) ) != TypeCode.Double )
            {
                return (ErrorValue2)( 8 );
            }

            return value;
        }
        
        
        /// <summary>
        /// With no operands, the result comes from the current cell: 1 when there is no cell,
        /// otherwise the 1-based row when pdg matches a fixed string, and the 1-based column
        /// otherwise. For example, a cell whose GetRow() is 4 yields 5.
        /// </summary>
        private object EvaluateOffset ( FormulaNode2 node, Cell3 cell )
        {
            if ( node . pdj ( ) == null || node . pdj ( ) . Count == 0 )
            {
                if ( cell == null )
                {
                    return 1d;
                }

                if ( node . pdg ( ) == RecordTableEnumerator . b ( "", 11 ) )
                {
                    return (double)( cell . GetRow ( ) + 1 );
                }

                return (double)( cell . GetColumn ( ) + 1 );
            }

            // More than one operand is rejected here, so from this point there is exactly one.
            if ( node . pdj ( ) . Count > 1 )
            {
                throw new RecordException(( ErrorCode )( 5 ), RecordTableEnumerator . b ( "", 11 ) + cell . Workbook2 ( ) . aead ( ) . jsx ( ) + RecordTableEnumerator . b ( "", 11 ) + cell . Address ( ));
            }

            FormulaNode2 operand = (FormulaNode2)( node . pdj ( ) [ 0 ] ) ;
            if ( operand . pdh ( ) != null )
            {
                byte token = operand . pdh ( ) [ 0 ] ;
                // Operands whose first pdh byte is 23, 29, 30 or 31 are rejected before
                // evaluation.
                if ( token == 23 || token == 29 || token == 30 || token == 31 )
                {
                    throw new RecordException(( ErrorCode )( 5 ), RecordTableEnumerator . b ( "", 11 ) + cell . Workbook2 ( ) . aead ( ) . jsx ( ) + RecordTableEnumerator . b ( "", 11 ) + cell . Address ( ));
                }
            }

            object value = Evaluate ( operand, cell ) ;
            if ( value is ErrorValue2 )
            {
                return value;
            }

            // Doubles, arrays and errors are returned unchanged; any other result becomes
            // ErrorValue2 8.
            if ( Type . GetTypeCode ( value . GetType ( ) ) == TypeCode.Double )
            {
                return value;
            }

            if ( value is Array )
            {
                return value;
            }

            return (ErrorValue2)( 8 );
        }
        
        
        /// <summary>
        /// Turns the first operand into a one-character string for character codes 1 to 255. Null,
        /// false, out-of-range codes and unsupported types give ErrorValue2, and errors pass
        /// through unchanged.
        /// </summary>
        private object EvaluateChar ( FormulaNode2 node, Cell3 cell )
        {
            FormulaNode2 operand = (FormulaNode2)( node . pdj ( ) [ 0 ] ) ;
            object value = Evaluate ( operand, cell ) ;
            if ( value == null )
            {
                return (ErrorValue2)( 8 );
            }

            if ( value is ErrorValue2 )
            {
                return value;
            }

            int code = 0;
            TypeCode typeCode = Type . GetTypeCode ( value . GetType ( ) ) ;
            if ( typeCode == TypeCode.Boolean )
            {
                if ( !( (bool)( value ) ) )
                {
                    return (ErrorValue2)( 8 );
                }

                // True maps to code 1, so a true Boolean yields the character with code 1.
                code = 1;
                return ( (char)( code ) ) . ToString ( );
            }

            switch ( typeCode )
            {
                case TypeCode.Double:
                    // The int cast truncates toward zero, so 65.9 becomes 65 and gives "A", while
                    // 0.5 becomes 0 and is rejected.
                    code = (int)( ValueConverter2 . ToDouble ( value ) ) ;
                    if ( code <= 0 || code > 255 )
                    {
                        return (ErrorValue2)( 8 );
                    }
                    return ( (char)( code ) ) . ToString ( );
                case TypeCode.DateTime:
                    // A date is turned into its serial number and that serial is used as the code.
                    code = (int)( DateConverter . asia ( (DateTime)( value ), Context . BookModel ( ) . xga ( ) ) ) ;
                    if ( code <= 0 || code > 255 )
                    {
                        return (ErrorValue2)( 8 );
                    }
                    return ( (char)( code ) ) . ToString ( );
                case TypeCode.String:
                    string text = (string)( value ) ;
                    // Text must pass TextHelper.ayjt before it is parsed.
                    if ( !TextHelper . ayjt ( text ) )
                    {
                        return (ErrorValue2)( 8 );
                    }

                    object result;
                    try
                    {
                        // double.Parse uses the current culture; any parse exception is caught
                        // below and reported as ErrorValue2 8.
                        code = (int)( double . Parse ( text ) ) ;
                        if ( code > 0 && code <= 255 )
                        {
                            return ( (char)( code ) ) . ToString ( );
                        }

                        result = (ErrorValue2)( 8 );
                    }
                    catch
                    {
                        result = (ErrorValue2)( 8 );
                    }

                    return result;
                default:
                    return (ErrorValue2)( 8 );
            }
        }
        
        
        /// <summary>
        /// Needs 2 to 255 operands. The first operand is a 1-based index choosing which later
        /// operand to evaluate and return, and only that operand is evaluated. For example, with
        /// three operands and an index of 2, the third operand (position 2) is evaluated; an index
        /// of 3 is rejected because it is not below Count.
        /// </summary>
        private object EvaluateArgumentAt ( FormulaNode2 node, Cell3 cell )
        {
            if ( node . pdj ( ) == null || node . pdj ( ) . Count < 2 || node . pdj ( ) . Count > 255 )
            {
                throw new RecordException(( ErrorCode )( 5 ), RecordTableEnumerator . b ( "", 10 ) + cell . Workbook2 ( ) . aead ( ) . jsx ( ) + RecordTableEnumerator . b ( "", 10 ) + cell . Address ( ));
            }

            object value = Evaluate ( (FormulaNode2)( node . pdj ( ) [ 0 ] ), cell ) ;
            if ( value == null )
            {
                return (ErrorValue2)( 8 );
            }

            value = CellValueHelpers . FormatCellText ( value, Context . BookModel ( ) . xga ( ) ) ;
            if ( value is ErrorValue2 )
            {
                return value;
            }

            if ( value is string )
            {
                return (ErrorValue2)( 8 );
            }

            // Truncation means 1.9 selects operand 1.
            int index = (int)( ValueConverter2 . ToDouble ( value ) ) ;
            if ( index <= 0 )
            {
                return (ErrorValue2)( 8 );
            }

            if ( index >= node . pdj ( ) . Count )
            {
                return (ErrorValue2)( 8 );
            }

            return Evaluate ( (FormulaNode2)( node . pdj ( ) [ index ] ), cell ) ;
        }
        
        
        /// <summary>
        /// Needs exactly two operands and rounds the first toward the next multiple of the second.
        /// For example, 7 and 3 give Ceiling(2.33) = 3, so 9; -7 and -3 give 3, so -9; and -7 and 3
        /// give -2, which is negative and returns ErrorValue2 5.
        /// </summary>
        private object EvaluateCeilingQuotient ( FormulaNode2 node, Cell3 cell )
        {
            if ( node . pdj ( ) . Count != 2 )
            {
                throw new RecordException(( ErrorCode )( 5 ), RecordTableEnumerator . b ( "", 8 ) + cell . Workbook2 ( ) . aead ( ) . jsx ( ) + RecordTableEnumerator . b ( "", 8 ) + cell . Address ( ));
            }

            object first = Evaluate ( (FormulaNode2)( node . pdj ( ) [ 0 ] ), cell ) ;
            if ( first == null )
            {
                // A null first result returns 0 before the second operand is evaluated.
                return 0d;
            }

            first = CellValueHelpers . FormatCellText ( first, Context . BookModel ( ) . xga ( ) ) ;
            if ( first is ErrorValue2 )
            {
                return first;
            }

            // FormatCellText must produce a boxed double here, because the direct cast accepts
            // nothing else.
            double number = (double)first;
            object second = Evaluate ( (FormulaNode2)( node . pdj ( ) [ 1 ] ), cell ) ;
            if ( second == null )
            {
                return 0d;
            }

            second = CellValueHelpers . FormatCellText ( second, Context . BookModel ( ) . xga ( ) ) ;
            if ( second is ErrorValue2 )
            {
                return second;
            }

            double significance = (double)second;
            // A zero in either value returns 0, which also keeps the division below from dividing
            // by zero.
            if ( number == 0d || significance == 0d )
            {
                return 0d;
            }

            double quotient = Math . Ceiling ( number / significance ) ;
            if ( quotient < 0d )
            {
                return (ErrorValue2)( 5 );
            }

            return quotient * significance;
        }
    }
#pragma warning restore 675
#pragma warning restore 429
#pragma warning restore 414
#pragma warning restore 219
#pragma warning restore 218
#pragma warning restore 162
#pragma warning restore 109
