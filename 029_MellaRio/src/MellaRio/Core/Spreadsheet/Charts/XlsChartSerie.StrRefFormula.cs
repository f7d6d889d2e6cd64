/*
 * Turns one chart series into BIFF records and exposes the series' state as properties.
 * WriteSeriesLinks first writes the series text link and then one link record each for values,
 * categories and bubbles, in that order. Each link record is taken from linkLookup and filled from
 * the matching range or, when no range is set, from a fallback reference type. WriteDataCounts
 * fills serieFormat with counts and data types taken from the cached record lists or the ranges,
 * and checks point limits before adding it. Refresh goes the other way and rebuilds the three
 * ranges from the same link records.
 */
namespace MellaRio.Core.Spreadsheet.Charts
{
    using System;
    using System.Collections.Generic;
    using MellaRio.Core;
    using MellaRio.Core.Spreadsheet;
    using MellaRio.Core.Spreadsheet.Charts;
    using MellaRio.Core.Parser.Biff_Records;
    using MellaRio.Core.Parser.Biff_Records.Formula;
    using MellaRio.Core.Spreadsheet.Collections;

    /// <summary>
    /// Chart serie
    /// </summary>
    public partial class XlsChartSerie : XlsObject, IChartSerie, INamedRange2, IRefreshable
    {
        #region Properties

        /// <summary>
        /// Handlers are combined into nameChangedHandler with a compare-and-swap loop instead of a
        /// lock. If another thread replaced the delegate between the read and the swap, the loop
        /// reads the field again and retries, so concurrent add calls do not lose a handler.
        /// </summary>
        public event XlsEventHandler NameChanged
        {
            add
            {
                XlsEventHandler temp;
                do
                {
                    temp = nameChangedHandler;
                }
                while (temp != System.Threading.Interlocked.CompareExchange(ref nameChangedHandler, ((XlsEventHandler)System.Delegate.Combine(temp, value)), temp));
            }
            // Works like add: Delegate.Remove is applied to the snapshot and retried until the
            // swap succeeds against an unchanged field.
            remove
            {
                XlsEventHandler temp;
                do
                {
                    temp = nameChangedHandler;
                }
                while (temp != System.Threading.Interlocked.CompareExchange(ref nameChangedHandler, ((XlsEventHandler)System.Delegate.Remove(temp, value)), temp));
            }
        }

        public int Order
        {
            get { return orderValue; }
            set { orderValue = value; }
        }

        /// <summary>
        /// Current serie index
        /// </summary>
        public int Index
        {
            get { return chartGroupNumber; }
            set
            {
                // Setting the index also calls UpdateSerieIndex on the data point collection right
                // after the new value is stored.
                chartGroupNumber = value;
                m_dataPoints.UpdateSerieIndex();
            }
        }

        public int Number
        {
            get { return Index; }
            set { Index = value; }
        }

        /// <summary>
        /// Current chart group in serie
        /// </summary>
        public int ChartGroup
        {
            get { return chartGroupValue; }
            set { chartGroupValue = value; }
        }

        /// <summary>
        /// Returns chart, that contains this serie
        /// </summary>
        protected internal XlsChart InnerXlsChart
        {
            get { return chart; }
        }

        public bool IsDefaultName
        {
            get { return hasCustomName; }
            set { hasCustomName = value; }
        }
        /// <summary>
        /// Quantity of values in Serie.
        /// </summary>
        public int PointNumber
        {
            // Geo chart types return a fixed 65532 whatever the data. With no range but directly
            // entered values, their length is used; with neither, the result is 0. Otherwise the
            // range's cell count is used, plus the combined cells of a CellRange. For example, 10
            // cells with 2 combined cells gives 12.
            get
            {
                int number = 0;
                CellRange values = valuesRange as CellRange;

                if (XlsChartFormat.GetChartTypeName(chart.ChartType) == XlsChartFormat.geo)
                    return 65532;

                if (values == null && valuesRange == null && EnteredDirectlyValues != null)
                    return EnteredDirectlyValues.Length;
                if (values == null && valuesRange == null)
                    return number;
                // Casting to ICombinedRange requires every non-null valuesRange to implement that
                // interface.
                number = ((ICombinedRange)valuesRange).CellsCount;

                values = valuesRange as CellRange;
                if (values != null)
                {
                    if (values.CombinedCells != null)
                        number += values.CombinedCells.Count;
                }
                return number;
            }
        }
        /// <summary>
        /// Returns wrosbook, that has this serie
        /// </summary>
        protected internal XlsWorkbook InnerWorkbook
        {
            get { return workbook; }
        }

        /// <summary>
        /// Returns type of chart
        /// </summary>
        public string StartType
        {
            get { return XlsChartFormat.GetChartTypeName(SerieType); }
        }


        /// <summary>
        /// Gets SerieText (if SerieName is cell or formula)
        /// </summary>
        public string ParseSerieNotDefaultText
        {
            get { return this.parsedNonDefaultText; }
        }
        /// <summary>
        /// Gets AutoSeries for current serie.
        /// </summary>
        public XlsChartSeries ParentSeries
        {
            get { return this.chartSeries; }
        }

        public XlsChart ParentChart
        {
            get { return chart; }
        }

        /// <summary>
        /// Workbook
        /// </summary>
        internal XlsWorkbook ParentBook
        {
            get { return workbook; }
        }

        internal bool IsPie
        {
            get
            {
                return XlsChart.GetIsChartPie(SerieType);
            }
        }

        public string NameOrFormula
        {
            get
            {
                // A null text is returned as is.
                if (formulaText == null) return formulaText;
                // A formula text with parsed tokens is rebuilt from the tokens rather than from
                // the stored string, then prefixed with "=".
                if ((formulaText.Length > 0) && (formulaText[0] == '=') && (formulaTokens != null)) return "=" + workbook.FormulaUtil.ToFormulaString(formulaTokens);
                return formulaText;
            }
        }

        public bool? InvertNegaColor
        {
            get { return invertNegaColorValue; }
            set { invertNegaColorValue = value; }
        }
        internal string StrRefFormula { get { return cachedTitle; } set { cachedTitle = value; } }
        internal string NumRefFormula { get { return cachedLabel; } set { cachedLabel = value; } }
        internal string XNumRefFormula { get { return cachedFormula; } set { cachedFormula = value; } }
        internal string YNumRefFormula { get { return cachedText; } set { cachedText = value; } }

        #endregion

        #region Methods
        #region Parser

        /// <summary>
        /// Each link record starts with the reference that WriteLinkRange adds. If the series also
        /// holds cached records of that kind, a null formula and an EnteredDirectly reference are
        /// added after it.
        /// </summary>
        private void WriteSeriesLinks(RecordArrayList storage)
        {
            if (storage == null)
                throw new ArgumentNullException("");

            WriteSeriesText(storage);

            ChartAIRecord bridge = this.linkLookup[ChartAIRecord.LinkIndex.LinkToValues];
            WriteLinkRange(bridge, valuesRange, ChartAIRecord.ReferenceType.EnteredDirectly);
            // SetFlags(2) is applied to the values link only when the values come from a range.
            if (valuesRange != null)
                bridge.SetFlags(2);
            if (valueRecords.Count != 0)
            {
                bridge.AddRecord(null);
                bridge.AddRecord(ChartAIRecord.ReferenceType.EnteredDirectly);
            }
            // A clone is stored, so the record that stays in linkLookup is the one later read by
            // Refresh.
            storage.Add((BiffRecordRaw)bridge.Clone());

            bridge = this.linkLookup[ChartAIRecord.LinkIndex.LinkToCategories];
            // Categories without a range fall back to DefaultCategories, unlike values and
            // bubbles, which fall back to EnteredDirectly.
            WriteLinkRange(bridge, categoriesRange, ChartAIRecord.ReferenceType.DefaultCategories);
            if (categoryRecords.Count != 0)
            {
                bridge.AddRecord(null);
                bridge.AddRecord(ChartAIRecord.ReferenceType.EnteredDirectly);
            }
            storage.Add((BiffRecordRaw)bridge.Clone());

            bridge = this.linkLookup[ChartAIRecord.LinkIndex.LinkToBubbles];
            WriteLinkRange(bridge, bubblesRange, ChartAIRecord.ReferenceType.EnteredDirectly);
            if (bubbleRecords.Count != 0)
            {
                bridge.AddRecord(null);
                bridge.AddRecord(ChartAIRecord.ReferenceType.EnteredDirectly);
            }
            storage.Add((BiffRecordRaw)bridge.Clone());
        }

        /// <summary>
        /// Adds a reference type and then a formula to the link record. With no range, it adds the
        /// given fallback type and a null formula. With a range, it adds Worksheet and the range's
        /// native ptg tokens. A null record throws ArgumentNullException.
        /// </summary>
        private void WriteLinkRange(ChartAIRecord serie, IXLSRange references, ChartAIRecord.ReferenceType refType)
        {
            if (serie != null)
            {
                if (references == null)
                {
                    serie.AddRecord(refType);
                    serie.AddRecord(null);
                    return;
                }
                serie.AddRecord(ChartAIRecord.ReferenceType.Worksheet);
                // The check uses GetType, so only an exact XlsRange, not a subclass, is attached
                // to the workbook before its tokens are read.
                if (references.GetType() == typeof(XlsRange))
                    ((XlsRange)references).AttachWorkbook(workbook);
                serie.AddRecord(((IRangeCopy)references).GetNativePtg());
                return;
            }
            throw new ArgumentNullException("");
        }

        private void WriteDataCounts(RecordArrayList storage)
        {
            if (storage == null)
                throw new ArgumentNullException("");

            // All three types are reset to Numeric first. A type becomes Text only when the first
            // cached record of that kind is a LabelRecord2, so that first record sets the type for
            // the whole list.
            serieFormat.SetCategoriesType(SeriesRecord.DataType.Numeric);
            serieFormat.SetValuesType(SeriesRecord.DataType.Numeric);
            serieFormat.SetBubblesType(SeriesRecord.DataType.Numeric);

            if (valueRecords.Count > 0)
            {
                serieFormat.SetValuesCount((ushort)valueRecords.Count);
                if (valueRecords[0] is LabelRecord2)
                {
                    serieFormat.SetValuesType(SeriesRecord.DataType.Text);
                }
            }
            else
                serieFormat.SetValuesCount(valuesRange != null ? (ushort)valuesRange.Count : (ushort)0);

            if (categoryRecords.Count > 0)
            {
                serieFormat.SetCategoriesCount((ushort)categoryRecords.Count);
                if (categoryRecords[0] is LabelRecord2)
                {
                    serieFormat.SetCategoriesType(SeriesRecord.DataType.Text);
                }
            }
            else
                serieFormat.SetCategoriesCount(categoriesRange != null ? (ushort)categoriesRange.Count : serieFormat.GetValuesCount());

            if (bubbleRecords.Count > 0)
            {
                serieFormat.SetBubblesCount((ushort)bubbleRecords.Count);
                if (bubbleRecords[0] is LabelRecord2)
                {
                    serieFormat.SetBubblesType(SeriesRecord.DataType.Text);
                }
            }
            else
                serieFormat.SetBubblesCount(bubblesRange != null ? (ushort)bubblesRange.Count : (ushort)0);
            // The limit check runs before serieFormat is cloned into storage, so a series that is
            // too large throws and no series format record is added.
            UpdateRecordCounts();
            storage.Add((BiffRecordRaw)serieFormat.Clone());
        }


        /// <summary>
        /// Counts data points with the same order of precedence as the categories count: cached
        /// category records, then the categories range, then the values count already set on
        /// serieFormat, so it must run after SetValuesCount. For the 97-2003 and 2007 versions it
        /// throws when a 3-D chart has more than 4000 points or any chart has more than 32000.
        /// Other versions are not checked.
        /// </summary>
        internal void UpdateRecordCounts()
        {
            int dataPointNumber;
            if (categoryRecords.Count != 0)
                dataPointNumber = categoryRecords.Count;
            else if (categoriesRange != null)
                dataPointNumber = (ushort)categoriesRange.Count;
            else
                dataPointNumber = serieFormat.GetValuesCount();

            ExcelVersion vers = workbook.Version;
            if (vers == ExcelVersion.Version97to2003 || vers == ExcelVersion.Version2007)
            {
                if ((chart.IsChart3D && dataPointNumber > 4000) || dataPointNumber > 32000)
                    throw new System.ApplicationException("The number of data points is too big!");
            }
        }

        [System.CLSCompliant(false)]

        internal void WriteDataPoints(RecordArrayList storage)
        {
            if (storage == null)
                throw new ArgumentNullException("");

            // A series with no data point collection writes nothing here.
            if (this.m_dataPoints == null)
                return;

            this.m_dataPoints.ParseDataPointRecords(storage);
        }

        /// <summary>
        /// Nothing is written when the chart has no legend. For chart types listed in
        /// XlsChart.ChartTypeNames, the series at index 0 writes every existing legend entry and
        /// the other series write none, so entries are written only once. For other types, each
        /// series writes only the entry at its own index, if that entry exists.
        /// </summary>
        private void WriteLegendEntries(RecordArrayList storage)
        {
            if (storage == null)
                throw new ArgumentNullException("");

            if (!chart.HasLegend)
                return;

            string chartTypeStr = XlsChartFormat.GetChartTypeName(chart.ChartType);
            ChartLegendEntriesColl legendColl = (ChartLegendEntriesColl)chart.Legend.LegendEntries;
            if (System.Array.IndexOf(XlsChart.ChartTypeNames, chartTypeStr) != -1)
            {
                if (Index != 0)
                    return;

                int iTemp = 0;
                int count = legendColl.Count;
                // Walks indexes 0 to Count-1 and skips any index the collection does not contain.
                while (iTemp < count)
                {
                    if (legendColl.Contains(iTemp))
                    {
                        XlsChartLegendEntry xlsLE = (XlsChartLegendEntry)legendColl[iTemp];
                        xlsLE.WriteRecords(storage);
                    }
                    iTemp++;
                }
                return;
            }

            if (!legendColl.Contains(Index))
                return;
            XlsChartLegendEntry xlsLegendEntry = (XlsChartLegendEntry)legendColl[Index];
            xlsLegendEntry.WriteRecords(storage);
        }

        /// <summary>
        /// A name that is a formula gets the name range's tokens with a Worksheet reference; any
        /// other name gets a null formula with EnteredDirectly. The cloned link record is always
        /// written. A ChartSeriesText record holding Name, or an empty string for null, follows
        /// unless hasCustomName is set.
        /// </summary>
        private void WriteSeriesText(RecordArrayList storage)
        {
            if (storage == null)
                throw new ArgumentNullException("");

            string serName = Name;
            ChartAIRecord titleOrText1 = this.linkLookup[ChartAIRecord.LinkIndex.LinkToTitleOrText];
            if (((formulaText != null && formulaText.Length != 0) || nameRange != null) && formulaText[0] == '=')
            {
                ParseFormulaPtgs();
                titleOrText1.AddRecord(((IRangeCopy)nameRange).GetNativePtg());
                titleOrText1.AddRecord(ChartAIRecord.ReferenceType.Worksheet);
            }
            else
            {
                titleOrText1.AddRecord(null);
                titleOrText1.AddRecord(ChartAIRecord.ReferenceType.EnteredDirectly);
            }
            storage.Add((BiffRecordRaw)titleOrText1.Clone());

            // When hasCustomName is true, only the link record is written and no series text
            // record follows it.
            if (hasCustomName)
                return;

            string name2;
            if (serName == null)
                name2 = "";
            else
                name2 = serName;

            ChartSeriesTextRecord request = (ChartSeriesTextRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartSeriesText);
            request.SetText(name2);
            storage.Add(request);
        }

        /// <summary>
        /// With no name range and a formula text starting with "=", the text is parsed without its
        /// equal sign by the workbook's formula utility. Otherwise the name range's own native
        /// tokens are returned.
        /// </summary>
        private Ptg[] ParseFormulaPtgs()
        {
            if (this.nameRange == null && this.formulaText != null && this.formulaText[0] == '=')
                return this.workbook.FormulaUtil.ParseFormulaString(UtilityMethods.RemoveEqualSign(this.formulaText));

            return ((IRangeCopy)this.nameRange).GetNativePtg();
        }
        #endregion
        #endregion
        /// <summary>
        /// Passes each stored link record (values, bubbles, categories) to ResolveRange and keeps
        /// the results as the series ranges. This makes the ranges follow whatever references the
        /// link records now hold.
        /// </summary>
        public void Refresh()
        {
            ChartAIRecord bridge = linkLookup[ChartAIRecord.LinkIndex.LinkToValues];
            valuesRange = ResolveRange(bridge);
            bridge = linkLookup[ChartAIRecord.LinkIndex.LinkToBubbles];
            bubblesRange = ResolveRange(bridge);
            bridge = linkLookup[ChartAIRecord.LinkIndex.LinkToCategories];
            categoriesRange = ResolveRange(bridge);
        }
    }
}
