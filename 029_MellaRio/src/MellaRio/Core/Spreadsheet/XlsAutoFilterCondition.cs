/*
 * Holds one auto filter condition: its data type, comparison operator and the value that type
 * carries (string, double, boolean or error byte). The DataType, String and Double setters scan
 * every filter in the owning collection; for each filter whose first or second condition matches,
 * they enable that filter and call SetOrCreateCondition with the filter's index. ReadFromRecord
 * and WriteToRecord move the same state to and from a DoperRecord in a fixed order: data type,
 * then any value, then comparison sign. The String setter matches on m_dataType, and the Double
 * setter matches on both m_dataType and m_conditionOperator, so set DataType and ConditionOperator
 * first.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using spr6177;

namespace MellaRio.Core.Spreadsheet
{
    /// <summary>
    /// Represents an auto filter condition.
    /// </summary>
	public class XlsAutoFilterCondition : IAutoFilterCondition
	{
		#region Fields

		private int m_columnIndex;
        
        private byte m_grbitChr;
        private byte m_grbitChr1;

        private FilterDataType m_dataType;
		private FilterConditionType m_conditionOperator;
		/// <summary>
		/// WriteToRecord writes this only when m_dataType is String; it stays null until the setter
		/// or ReadFromRecord assigns it.
		/// </summary>
		private string m_str = null;
		private byte m_checked;
		private bool m_boolean = false;
		private byte m_nYearW98 = 0;
		private byte m_errorCode = 0;
		private double m_double = 0.0;

		/// <summary>
		/// The collection every matching setter scans; it is given once by the constructor and is
		/// never replaced.
		/// </summary>
		private XlsAutoFiltersCollection m_autoFilters;
	    /// <summary>
	    /// Holds the filter most recently matched by a setter; each later match overwrites it.
	    /// </summary>
	    private XlsAutoFilter m_filter;
		#endregion
        
        #region Constructors
        /// <summary>
        /// autoFilters must not be null, because the DataType, String and Double setters read its
        /// Count and indexer.
        /// </summary>
        internal XlsAutoFilterCondition(XlsAutoFiltersCollection autoFilters)
		{
			m_autoFilters = autoFilters;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets data type of this condition.
		/// </summary>
		public FilterDataType DataType
		{
			get
			{
				return m_dataType;
			}
			set
			{
				// The value is stored before the scan, so each SetOrCreateCondition call gets the
				// new type. Blanks map to Equal and non-blanks to NotEqual, both with an empty
				// string. For example, if filter 2's second condition is MatchAllNonBlanks, the
				// call is SetOrCreateCondition(NotEqual, newType, "", 2). A filter holding both
				// kinds gets both calls, with NotEqual last.
				m_dataType = value;
                int i = 0;
                // Count is read once, before the loop starts.
                int iCount = m_autoFilters.Count;
                while (i < iCount)
				{
				    if (m_autoFilters[i].FirstCondition.DataType == FilterDataType.MatchAllBlanks || m_autoFilters[i].SecondCondition.DataType == FilterDataType.MatchAllBlanks)
                    {
                        m_filter = m_autoFilters[i];
                        m_filter.EnabledFilter();
                        m_filter.SetOrCreateCondition(FilterConditionType.Equal, m_dataType, string.Empty, i);
                    }
                    if (m_autoFilters[i].FirstCondition.DataType == FilterDataType.MatchAllNonBlanks || m_autoFilters[i].SecondCondition.DataType == FilterDataType.MatchAllNonBlanks)
                    {
                        m_filter = m_autoFilters[i];
                        m_filter.EnabledFilter();
                        m_filter.SetOrCreateCondition(FilterConditionType.NotEqual, m_dataType, string.Empty, i);
                    }
                    i++;
				}           
			}
		}

		/// <summary>
		/// Gets or sets filtering condition operator.
		/// </summary>
		public FilterConditionType ConditionOperator
		{
			get
			{
				return m_conditionOperator;
			}
			set
			{
				m_conditionOperator = value;
			}
		}

		/// <summary>
		/// Gets string filter condition.
		/// </summary>
		public string String
		{
			get
			{
				return m_str;
			}
			set
			{
                m_str = value;
				string strCondition = null;

				int i = 0;
        		int iCount = m_autoFilters.Count;

				while (i < iCount)
				{
                    strCondition = m_str;
					// A match needs string equality using the == operator and a data type equal to
					// this condition's current m_dataType. A null m_str matches only conditions
					// whose String is also null.
					if (m_autoFilters[i].FirstCondition.String == m_str && m_autoFilters[i].FirstCondition.DataType == m_dataType)
					{
					    m_filter = m_autoFilters[i];
					    m_filter.EnabledFilter();
					    m_filter.SetOrCreateCondition(FilterConditionType.Equal, m_autoFilters[i].FirstCondition.DataType, strCondition, i);
					}
					if (m_autoFilters[i].SecondCondition.String == m_str && m_autoFilters[i].SecondCondition.DataType == m_dataType)
					{
					    m_filter = m_autoFilters[i];
					    m_filter.EnabledFilter();
					    m_filter.SetOrCreateCondition(FilterConditionType.Equal, m_autoFilters[i].FirstCondition.DataType, strCondition, i);
					}
					i++;
				}
			}
		}

		/// <summary>
		/// Gets or sets boolean value.
		/// </summary>
		public bool Boolean
		{
			get
			{
				return m_boolean;
			}
			set
			{
				m_boolean = value;
			}
		}

		/// <summary>
		/// Gets or sets error code.
		/// </summary>
		public byte ErrorCode
		{
			get
			{
				return m_errorCode;
			}
			set
			{
				m_errorCode = value;
			}
		}


		/// <summary>
		/// Gets or sets floating point value.
		/// </summary>
		public double Double
		{
			get
			{
				return m_double;
			}
			set
			{
				m_double = value;
				// The double is boxed once, because SetOrCreateCondition takes the value as an
				// object.
				object objValue = m_double;

				FilterConditionType operatorCondition;
				int i = 0;
				int iCount = m_autoFilters.Count;

				while (i < iCount)
				{
					// The comparison uses exact double equality, so 0.1 + 0.2 does not match 0.3.
					// Value, data type and operator must all match. The operator passed on is the
					// matched condition's own, which equals m_conditionOperator.
					if (m_autoFilters[i].FirstCondition.Double == m_double
						&& m_autoFilters[i].FirstCondition.DataType == m_dataType
						&& m_autoFilters[i].FirstCondition.ConditionOperator == m_conditionOperator)
					{
						operatorCondition = m_autoFilters[i].FirstCondition.ConditionOperator;
                        m_filter = (m_autoFilters[i]);
					    m_filter.EnabledFilter();
					    m_filter.SetOrCreateCondition(operatorCondition, m_autoFilters[i].FirstCondition.DataType, objValue, i);
					}
					if (m_autoFilters[i].SecondCondition.Double == m_double
						&& m_autoFilters[i].SecondCondition.DataType == m_dataType
						&& m_autoFilters[i].SecondCondition.ConditionOperator == m_conditionOperator)
					{
						operatorCondition = m_autoFilters[i].SecondCondition.ConditionOperator;
                        m_filter = (m_autoFilters[i]);
					    m_filter.EnabledFilter();
					    m_filter.SetOrCreateCondition(operatorCondition, m_autoFilters[i].SecondCondition.DataType, objValue, i);
					}
					i++;
				}
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Parse rule condition 
		/// </summary>
		/// <param name="record"></param>
		internal void ReadFromRecord(DoperRecord record)
		{
			// The data type is read first, because it decides which value (if any) comes next in
			// the record.
			DoperRecord.DOPERDataType dataType = record.ReadDataType();
			switch (dataType)
			{
				case DoperRecord.DOPERDataType.String:
					m_dataType = FilterDataType.String;
					m_str = record.ReadDOPECellText();
					break;
				case DoperRecord.DOPERDataType.Number:
					m_dataType = FilterDataType.FloatingPoint;
					m_double = record.ReadDouble();
					break;
				case DoperRecord.DOPERDataType.FilterNotUsed:
					m_dataType = FilterDataType.NotUsed;
					break;
				case DoperRecord.DOPERDataType.MatchNonBlanks:
					m_dataType = FilterDataType.MatchAllNonBlanks;
					break;
				case DoperRecord.DOPERDataType.RKNumber:
					m_dataType = FilterDataType.FloatingPoint;
					// Both Number and RKNumber become FloatingPoint, so WriteToRecord always
					// writes such a value back as Number.
					m_double = RkRecord.DecodeRk(record.ReadInt32());
					break;
				case DoperRecord.DOPERDataType.MatchBlanks:
					m_dataType = FilterDataType.MatchAllBlanks;
					break;
				case DoperRecord.DOPERDataType.BoolOrError:
                    // Booleans and error codes share one DOPER tag, and IsErrorData tells them
                    // apart.
                    if (!record.IsErrorData())       
                    {
                        m_dataType = FilterDataType.Boolean;
                        m_boolean = record.ReadBoolean();
                    }
                    else
                    {
                        m_dataType = FilterDataType.ErrorCode;
                        m_errorCode = record.ReadByte();
                    }
					break;
				default:
					// On an unknown tag the method throws before reading the comparison sign, so
					// m_conditionOperator keeps its earlier value.
					throw new ArgumentOutOfRangeException("DOPERDataType");
			}
			// The comparison sign is read last and cast by number, so the FilterConditionType and
			// DOPERComparisonSign values must line up.
			m_conditionOperator = (FilterConditionType)record.ReadComparisonSign();
		}

		/// <summary>
		/// Mirrors ReadFromRecord's order: data type tag, then the value for String, FloatingPoint,
		/// ErrorCode and Boolean, then the comparison sign. NotUsed and both blank types write only
		/// the tag.
		/// </summary>
		internal void WriteToRecord(DoperRecord record)
		{
			switch (m_dataType)
			{
				case FilterDataType.String:
					record.Write(DoperRecord.DOPERDataType.String);
					record.Write(m_str);
					break;
				case FilterDataType.FloatingPoint:
					record.Write(DoperRecord.DOPERDataType.Number);
					record.Write(m_double);
					break;
				case FilterDataType.NotUsed:
					record.Write(DoperRecord.DOPERDataType.FilterNotUsed);
					break;
				case FilterDataType.MatchAllNonBlanks:
					record.Write(DoperRecord.DOPERDataType.MatchNonBlanks);
					break;
				case FilterDataType.MatchAllBlanks:
					record.Write(DoperRecord.DOPERDataType.MatchBlanks);
					break;
				case FilterDataType.ErrorCode:
				    record.Write(DoperRecord.DOPERDataType.BoolOrError);
				    record.WriteByte(m_errorCode);
					break;
                case FilterDataType.Boolean:
                    record.Write(DoperRecord.DOPERDataType.BoolOrError);
				    record.Write(m_boolean);
					break;
				default:
					throw new ArgumentOutOfRangeException("DataType");
			}
			// The cast is numeric, the reverse of the one in ReadFromRecord.
			record.Write((DoperRecord.DOPERComparisonSign)m_conditionOperator);
		}

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares the same m_autoFilters and
        /// m_filter references as the original.
        /// </summary>
        public XlsAutoFilterCondition Clone(object parent)
        {
            return (XlsAutoFilterCondition)MemberwiseClone();
        }
		#endregion

	}
}
