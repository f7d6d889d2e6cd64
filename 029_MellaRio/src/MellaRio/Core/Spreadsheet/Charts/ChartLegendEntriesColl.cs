/*
 * Keeps a sparse, lazily filled map from legend position to legend entry for the chart found among
 * the object's parents. Count is not the number of stored entries but is derived from the chart.
 * For chart types whose format name appears in XlsChart.ChartTypeNames it is the first series'
 * point count; otherwise it is the series count plus all series' trend lines. Entries come into
 * being when read through the indexer or added, and Remove and UpdateEntries renumber keys so they
 * stay aligned with positions. Range checks are skipped while the chart is loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Charts;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public class ChartLegendEntriesColl : XlsObject, IChartLegendEntries
    {
        #region Field

        bool[] m_arrGetGroupAllColumns;
        Int64[] m_arrGetGroupMaxLength;
        string[] m_arrGetGroupNames;
        int[] m_arrGetGroupColumns;
        int m_iGroupColumnIndex;

        /// <summary>
        /// Holds only the entries created so far, keyed by legend position, so keys can have gaps
        /// below Count.
        /// </summary>
        Dictionary<int, XlsChartLegendEntry> _entries = new Dictionary<int, XlsChartLegendEntry>();

        XlsChart _chart;
        #endregion

        #region Constructor

        /// <summary>
        /// InitObject must run here because Count, Add and Remove all read _chart and fail without
        /// it.
        /// </summary>
        internal ChartLegendEntriesColl(IApplicationContext application, object parent)
            : base(application, parent) {
            InitObject();
        }
        #endregion

        #region Propeties

        public int Count
        {
            get {
                XlsChartSeries series = _chart.Series;
                
                string strType = XlsChartFormat.GetType(_chart.ChartType);
                // bValid is true when the type is not listed. For a listed type each point of
                // series 0 is one legend entry.
                bool bValid = Array.IndexOf<string>(XlsChart.ChartTypeNames, strType) == -1;

                if ( !bValid )
                {
                    XlsChartSerie serie = series[0];
                    return serie.PointNumber;
                }

                // Starts from one entry per series, then adds one per trend line. For example, 3
                // series with 2 trend lines in total give 5.
                int num = series.Count;
                for ( int i = 0, total = series.Count; i < total; i++ )
                {
                    IChartSerie serie = series[i];
                    
                    num += serie.TrendLines.Count;
                }

                return num;
            }
        }

        public IChartLegendEntry this[int iIndex]
        {
            get
            {
                // While loading, positions beyond Count are accepted so entries can be stored
                // before the series exist.
                if ( !_chart.Loading && iIndex >= Count )
                    throw new ArgumentOutOfRangeException("index");

                if ( _entries.ContainsKey( iIndex ) )
                    return this._entries[ iIndex ];
                return Add( iIndex );
            }
        }

        #endregion

        #region IXLSRecordCloneable Members

        #region Custom Code

        void InitObject()
        {
            object obj = FindParent(typeof(XlsChart));

            if (obj == null)
                throw new ApplicationException("Can't find chart parent");

            this._chart = (XlsChart)obj;
        }

        public XlsChartLegendEntry Add(int iIndex)
        {
            if ( _entries.ContainsKey( iIndex ) )
                return _entries[ iIndex ];

            // Builds a default entry for this position; the two-argument Add then stores it.
            MellaRio.Charts.ChartLegendEntry entry = new MellaRio.Charts.ChartLegendEntry( (ExcelObjectFactory)ReservedHandle, this, iIndex );

            return Add( iIndex, entry );
        }

        public XlsChartLegendEntry Add( int iIndex, XlsChartLegendEntry entry )
        {
            // Keys check
            if ( iIndex >= Count && !_chart.Loading )
                throw new ArgumentOutOfRangeException();

            if ( entry == null )
                throw new ArgumentNullException();

            // Each entry records its own position, which the shifting code keeps equal to its key.
            entry.Index = iIndex;

            if (!_chart.Loading)
            {
                string strType = XlsChartFormat.GetType( _chart.ChartType );
                bool bValid = Array.IndexOf<string>(XlsChart.ChartTypeNames, strType) == -1;

                // For listed types the entry is also tied to the point of the same position; this
                // is not done while loading.
                if (!bValid)
                    entry.LegendEntityIndex = iIndex;
            }

            // An existing entry at the same position is replaced rather than rejected.
            if ( _entries.ContainsKey( iIndex ) )
            {
                _entries[ iIndex ] = entry;
                return entry;
            }
            else
            {
                _entries.Add( iIndex, entry );
                return entry;
            }            
        }

        public bool Contains( int iIndex )
        {
            return _entries.ContainsKey( iIndex );
        }

        /// <summary>
        /// Checks if an entry can be deleted, that is whether another
        /// entry that is not deleted remains.
        /// </summary>
        /// <param name="iIndex">Number of entry in order</param>
        /// <returns></returns>
        public bool CanDelete( int iIndex )
        {            
            // If some position has no stored entry yet, that position counts as not deleted, so
            // deletion is allowed.
            if ( _entries.Count != Count )
                return true;

            int start = 0;
            int total = _entries.Count;
            // Every position is stored, so it looks for another position, other than iIndex, whose
            // entry is not deleted.
            while ( start < total )
            {
                if ( start != iIndex )
                {
                    XlsChartLegendEntry entry = null;
                    if ( _entries.TryGetValue( start, out entry ) && !entry.IsDeleted )
                        return true;
                }
                start += 1;
            }
            return false;
        }

        public void Remove( int iIndex )
        {
            int total = Count;

            string strType = XlsChartFormat.GetType( _chart.ChartType );
            bool bValid = Array.IndexOf<string>(XlsChart.ChartTypeNames, strType) == -1;

            // Point-based legends are left unchanged, so Remove does nothing for listed types.
            if (!bValid)
            {
                return;
            }

            if ( iIndex < 0 || iIndex >= total )
                throw new ArgumentOutOfRangeException();

            if ( _entries.ContainsKey( iIndex ) )
                _entries.Remove( iIndex );

            // Shifts every later entry down one key. For example, with keys 0, 1 and 2, removing 1
            // moves 2 to key 1.
            int start = iIndex + 1;
            if ( start >= total ) return;
            while ( start < total )
            {
                if ( _entries.ContainsKey( start ) )
                {
                    XlsChartLegendEntry entry = _entries[ start ];
                    entry.Index = start - 1;
                    // The target key is free because it was just removed or was vacated in the
                    // previous step.
                    _entries.Add( start - 1, entry );
                    _entries.Remove( start );
                }
                start += 1;
            }
        }
        
        public ChartLegendEntriesColl Clone( object parent, Dictionary<int, int> dicIndexes, Dictionary<string, string> dicNewSheetNames )
        {
            ChartLegendEntriesColl retValue = null;

            if ( parent == null )
                throw new ArgumentNullException();

            // MemberwiseClone copies the field references. SetParent and InitObject then make the
            // copy find the chart under its new parent.
            retValue = MemberwiseClone() as ChartLegendEntriesColl;
            retValue.SetParent( parent );

            retValue.InitObject();

            int total = _entries.Count;

            // Gives the copy its own dictionary of cloned entries, so changing one collection does
            // not alter the other's entries.
            retValue._entries = new Dictionary<int, XlsChartLegendEntry>( total );

            foreach ( KeyValuePair<int, XlsChartLegendEntry> item in _entries )
            {
                XlsChartLegendEntry entry = null;

                entry = item.Value;
                entry = entry.Clone( retValue, dicIndexes, dicNewSheetNames );

                retValue._entries.Add( item.Key, entry );
            }

            return retValue;
        }
        #endregion
        #endregion


        public void Clear()
        {
            this._entries.Clear();
        }

        public void UpdateEntries(int entryIndex, int value)
        {
            // Shifts stored entries at entryIndex and above by value, updating both key and Index.
            if (entryIndex < Count)
            {
                int i = Count - 1;

                // Walks from the top down so a positive shift never lands on a key not yet moved.
                // For example, with keys 2 and 3 and value 1, 3 becomes 4 before 2 becomes 3.
                while (i >= entryIndex)
                {
                    if (this._entries.ContainsKey(i))
                    {
                        XlsChartLegendEntry entry = this._entries[i];
                        entry.Index += value;
                        this._entries.Add(entry.Index, entry);
                        this._entries.Remove(i);
                    }

                    --i;
                }
            }
        }
    }
}
