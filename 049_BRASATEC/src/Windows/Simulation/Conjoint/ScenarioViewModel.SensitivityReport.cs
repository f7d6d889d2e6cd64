/*
 * Builds the sensitivity report for a conjoint scenario: it writes tabbed output into an
 * ISimulatorReportGrid and, unless the sensitivity method is exhaustive versioning, also builds
 * line charts for the view model's graph panel. In the standard path, each sensitivity result is
 * flattened into product/attribute/value items and grouped by attribute. Each attribute gets a
 * graph tab with one chart per segment, a summary table, sample sizes when utilities are logit,
 * and a detailed table for every sensitivity point that varied that attribute. The exhaustive path
 * writes every sensitivity point onto a single tab and hides the graph panel. Both paths end with
 * a "Simulation Settings" tab, and because cells and line feeds are issued strictly in sequence,
 * the order of the calls is the grid layout.
 */
#region Using Declarations
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Windows.Media;

using BRASATEC.Application;

using BRASATEC.Analysis;
using BRASATEC.Analysis.Moderated.Conjoint;

using BRASATEC.Analysis.Simulation;
using BRASATEC.Analysis.Simulation.Conjoint;

using BRASATEC.Analysis.Segmentation;

using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.DataProcessing;

using BRASATEC.Windows.Application;

using BRASATEC.Windows.WPF.Controls.Charts;
using BRASATEC.Windows.WPF.Controls.Dialog;

using Microsoft.Win32;
#endregion

namespace BRASATEC.Windows.Simulation.Conjoint
{
    internal partial class ScenarioViewModel : ViewModelBase
    {
        /// <summary>
        /// Option labels set the row order of every table, and their positions are the product
        /// indices used in sensitivity keys and share arrays. The list may be longer than
        /// scenario.Options: a trailing non-product row and rows named after netted-share variables
        /// are both handled below. The simulation result must hold a "Total" entry in
        /// SegmentResults, because it is read without a check.
        /// </summary>
        private void GenerateSensitivityReport(ISimulatorReportGrid report, ConjointScenario scenario, IEnumerable<string> optionlabels, IAttributeInfo attinfo, IUtilityDataProvider utilityprovider, SimulationResult simresult)
        {
            // True when there are more labels than scenario options. For example, 4 options with 5
            // labels gives true, and the detailed tables then treat the last label (index 4) as a
            // non-product row whose attribute cells show "*".
            bool bNonProductShares = optionlabels.Count() > scenario.Options.Length;

            // Materialized once so label lookups by product index stay cheap and always see the
            // same order.
            string[] astrOptionLabels = optionlabels.ToArray();

            // The Compability method reports raw counts, so its cells use the Normal style and its
            // chart series are not percentage-scaled. Every other method uses the Percentage
            // style.
            bool bRawCounts = scenario.Settings.SimulationMethod == SimulationMethod.Compability;
            SimulatorGridCellStyles gridCellStyle = SimulatorGridCellStyles.Normal;
            if (!bRawCounts)
                gridCellStyle = SimulatorGridCellStyles.Percentage;

            // This is counted before the empty "Other" segment is dropped below. It decides
            // between the single-segment and multi-segment layouts of the sample-size and detailed
            // tables.
            bool bMultipleSegments = simresult.SegmentLabels.Count() > 1;

            // These segment labels drive the per-segment charts, the summary tables and the column
            // pairs of the detailed tables.
            string[] astrSegments = simresult.SegmentLabels.ToArray();
            // An "Other" segment with zero respondents is removed, so it gets no chart, no summary
            // table and no columns. For example, labels Total, A, Other with Other.Count == 0
            // become Total, A.
            if (astrSegments.Contains("Other") && simresult.SegmentResults["Other"].Count == 0)
		{ astrSegments = astrSegments.Where((l) => l != "Other").ToArray(); }

              // Weighted rows are shown when a weighting variable is set to something other than
              // "None" (compared case-insensitively), or when the Total result itself reports that
              // respondent weights were used.
              bool bUsesRespWgts = (!string.IsNullOrEmpty(scenario.Settings.WeightingVariable) && string.Compare(scenario.Settings.WeightingVariable, "None", true) != 0) || simresult.SegmentResults["Total"].UsingRespondentWeights;

            // Netted-share labels come only from the Total result. When it has none, the list
            // stays empty and no net rows or net series are produced anywhere in the report.
            List<string> lstNetLabels = new List<string>();
            if (simresult.SegmentResults["Total"].NettedShareLabels != null)
                lstNetLabels.AddRange(simresult.SegmentResults["Total"].NettedShareLabels);

            // Every method except exhaustive versioning takes this branch, which builds one tab
            // and one graph per varied attribute.
            if (scenario.Settings.SearchSettings.Sensitivity.SensitivityMethod != SensitivityMethod.ExhaustiveVersioning)
            {
                // Materialized once because the list is walked twice: once here to build the
                // items, and later once per attribute tab for the detailed tables.
                SimulationResult.SensitivityResultInfo[] results = simresult.SensitivityResults.ToArray();

                // Each key of OptionVariableValues is a pair {product index, attribute index}. One
                // item is created per key, holding the varied value and a reference to the whole
                // result it came from. For example, a result with keys [2,1]→10 and [2,3]→5 yields
                // two items that share that result.
                List<StandardSensitivityResultItem> lstResultItems = new List<StandardSensitivityResultItem>();
                for (int i = 0; i < results.Length; i++)
                    foreach (int[] key in results[i].OptionVariableValues.Keys)
                        lstResultItems.Add(new StandardSensitivityResultItem() { Product = key[0], Attribute = key[1], Value = results[i].OptionVariableValues[key], Result = results[i] });

                // Grouping by attribute index gives one tab per attribute that any sensitivity
                // point varied.
                IEnumerable<IGrouping<int, StandardSensitivityResultItem>> byattr = lstResultItems.GroupBy(x => x.Attribute);

                ObservableCollection<GraphResultsTabData> resulttabs = new ObservableCollection<GraphResultsTabData>();

                // Tabs are created in ascending attribute index, so tab 0 of the graph panel is
                // the lowest varied attribute.
                foreach (IGrouping<int, StandardSensitivityResultItem> attr in byattr.OrderBy(g => g.Key))
                {
                    // Attribute index used for the tab name, the chart axis label and the filter
                    // on detailed results.
                    int iAttr = attr.Key;

                    // Products varied on this attribute, in ascending index order; this is the
                    // order of the chart series and the summary rows.
                    int[] prods = attr.Select(x => x.Product).Distinct().OrderBy(p => p).ToArray();
                    // The sorted distinct values across all products for this attribute. When
                    // every product and net was tested at exactly these values, this array becomes
                    // the single shared header row of the summary table.
                    double[] values = attr.Select(x => x.Value).Distinct().OrderBy(v => v).ToArray();

                    // need to determine which nets to report, if any
                    Dictionary<string, int[]> dicNetsToReport = new Dictionary<string, int[]>();
                    foreach (string net in lstNetLabels)
                    {
                        // Each net label must be a key in NettedShareVariables, because the
                        // indexer is used without a check. The net's member product labels are
                        // then matched against the option labels to get their row indices.
                        string[] prodlabels = scenario.Settings.NettedShareVariables[net];
                        // The row indices of the option labels that belong to this net.
                        int[] netIndices = astrOptionLabels.IndicesOf(l => prodlabels.Contains(l)).ToArray();

                        // A net is reported only if at least one of its members was varied on this
                        // attribute, and only those varied members are kept. For example, members
                        // {0,2,3} with prods {2} stores the net with {2}.
                        if (netIndices.Any(x => prods.Contains(x)))
                            dicNetsToReport[net] = netIndices.Where(x => prods.Contains(x)).ToArray();
                    }

                    // One series collection per segment, so the graph tab shows a separate chart
                    // per segment with the same product and net lines in each.
                    Dictionary<string, ObservableCollection<NumericChartSeries>> ocSeries = new Dictionary<string, ObservableCollection<NumericChartSeries>>();
                    
                    foreach (string segment in astrSegments)
                    {
                        ocSeries[segment] = new ObservableCollection<NumericChartSeries>();
                    }

                    // Stays true only while every product's and every net's ordered values compare
                    // equal to the attribute-wide values. The summary table then uses one shared
                    // header row; otherwise each row gets its own header.
                    bool bUseValues = true;

                    foreach (int prod in prods)
                    {
                        // Sorted by value so the line's x coordinates ascend; the same ordering is
                        // reused in the summary rows below.
                        List<StandardSensitivityResultItem> prodfiltered = attr.Where(x => x.Product == prod).OrderBy(x => x.Value).ToList();

                        foreach (string segment in astrSegments)
                        {
                            // The y value at each point is this product's share in this segment,
                            // taken from the sensitivity result that produced that point.
                            // Raw-count methods leave the series unscaled.
                            ocSeries[segment].Add(
                                new NumericChartSeries()
                                {
                                    SeriesLabel = astrOptionLabels[prod],
                                    Type = ChartType.Line,
                                    PercentageScale = !bRawCounts,
                                    Source = new NumericChartDataCollection(prodfiltered.Select(x => x.Value),
                                                                            prodfiltered.Select(x => x.Result.Shares[segment][prod]),
                                                                            !bRawCounts, 
                                                                            false),
                                    XAxisLabel = attinfo.GetAttributeLabel(iAttr),
                                    YAxisLabel = scenario.Settings.SimulationMethod.ToReportTitle()
                                }
                                );
                        }

                        // A product tested at fewer values, or at different ones, than the
                        // attribute-wide set clears the flag.
                        bUseValues &= prodfiltered.Select(x => x.Value).CompareTo(values);
                    }

                    // Net lines follow the product lines in each segment's chart, using only nets
                    // chosen above.
                    foreach (string net in dicNetsToReport.Keys)
                    {
                        // Items from any varied member are grouped by value and the first item of
                        // each group is kept, so each distinct value yields one point. The netted
                        // share is then read from that first item's result. For example, members 2
                        // and 3 both tested at 10 give a single point at 10.
                        List<StandardSensitivityResultItem> prodfiltered = attr.Where(x => dicNetsToReport[net].Contains(x.Product)).GroupBy(x => x.Value).Select(x => x.First()).OrderBy(x => x.Value).ToList();

                        foreach (string segment in astrSegments)
                        {
                            ocSeries[segment].Add(
                                new NumericChartSeries()
                                {
                                    SeriesLabel = net,
                                    Type = ChartType.Line,
                                    PercentageScale = !bRawCounts,
                                    Source = new NumericChartDataCollection(prodfiltered.Select(x => x.Value), 
                                                                            prodfiltered.Select(x => x.Result.SegmentedNettedShares[new string[] { segment, net }]), 
                                                                            !bRawCounts,
                                                                            false),
                                    XAxisLabel = attinfo.GetAttributeLabel(iAttr),
                                    YAxisLabel = scenario.Settings.SimulationMethod.ToReportTitle()
                                }
                                );
                        }

                        // Net values must also match the attribute-wide set for the shared header
                        // row to be used.
                        bUseValues &= prodfiltered.Select(x => x.Value).CompareTo(values);
                    }

                    // The tab title is the attribute label, and the per-segment series dictionary
                    // supplies its charts.
                    resulttabs.Add(GraphResultsTabData.Create(this, attinfo.GetAttributeLabel(iAttr), ocSeries));

                    // ok, we should have netted shares calculated, populate the result grid
                    report.AddTab(attinfo.GetAttributeLabel(iAttr));

                    // Simulation warnings are repeated at the top of every attribute tab, in dark
                    // red, one per line.
                    if (simresult.Warnings != null && simresult.Warnings.Count() > 0)
                    {
                        foreach(string strWarning in simresult.Warnings)
                        {
                            report.Write(strWarning,
                                         foregroundColor: Colors.DarkRed);
                            report.LineFeed();
                        }
                        report.LineFeed();
                    }

                    // A summary table is written for each remaining segment on this attribute's
                    // tab.
                    foreach (string strSegment in astrSegments)
                    {
                        // write out the main results table
                        if (astrSegments.Count() == 1)
                        {
                            // With a single segment the heading carries no segment name and is
                            // followed by two line feeds instead of one.
                            report.Write("Results Summary", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.HeaderDataRight);
                            report.LineFeed(2);
                        }
                        else
                        {
                            // The segment name is appended so the stacked tables on one tab can be
                            // told apart.
                            report.Write($"Results Summary ({strSegment})", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.HeaderDataRight);
                            report.LineFeed();
                        }

                        // Shared-header layout: one row of value headers, then one row per product
                        // and per net, with cells aligned because every row was checked to have
                        // the same ordered values.
                        if (bUseValues)
                        {
                            report.Write("Label", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);

                            // Every header uses the largest precision found among the values. For
                            // example, if the highest precision reported is 2, the "F2" format
                            // turns 2.5 into "2.50" and 3 into "3.00".
                            int iPrecis = values.Select(v => v.GetPrecision()).Max();
                            // A fresh manager per header row keeps the labels of one row
                            // independent of any other row.
                            UniqueLabelManager ulmVals = new UniqueLabelManager();
                            foreach (double value in values)
                            {
                                // A space is appended before the label is made unique and trimmed
                                // off afterwards, so the written header has no trailing space.
                                string strVal = ulmVals.Uniqueify(value.ToString(string.Format("F{0}", iPrecis)) + " ", true).Trim();
                                report.Write(strVal, alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                            }
                            report.LineFeed();

                            foreach (int prod in prods)
                            {
                                // Rows are re-filtered and sorted by value in the same way as the
                                // chart series, so the cells line up under the ascending header
                                // values.
                                List<StandardSensitivityResultItem> prodfiltered = attr.Where(x => x.Product == prod).OrderBy(x => x.Value).ToList();

                                report.Write(astrOptionLabels[prod], alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Regular, cellStyles: ReportGridCellStyles.Data);

                                // The share comes from the result that tested this value, and the
                                // cell style follows the raw-count or percentage choice made at
                                // the top.
                                for (int i = 0; i < prodfiltered.Count; i++)
                                    report.Write(prodfiltered[i].Result.Shares[strSegment][prod], alignment: ReportGridAlignment.Right, cellStyles: ReportGridCellStyles.Data, gridCellStyle: gridCellStyle);
                                report.LineFeed();
                            }
                            // Net rows are italic and take their netted share from one item per
                            // distinct value, using the same rule as the net chart lines.
                            foreach (string net in dicNetsToReport.Keys)
                            {
                                List<StandardSensitivityResultItem> prodfiltered = attr.Where(x => dicNetsToReport[net].Contains(x.Product)).GroupBy(x => x.Value).Select(x => x.First()).OrderBy(x => x.Value).ToList();

                                report.Write(net, alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data);
                                for (int i = 0; i < prodfiltered.Count; i++)
                                    report.Write(prodfiltered[i].Result.SegmentedNettedShares[new string[] { strSegment, net }], alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data, gridCellStyle: gridCellStyle);
                                report.LineFeed();
                            }
                            // Two blank rows separate this segment's table from the next one.
                            report.LineFeed(2);
                        }
                        else // No values ... so it's a sensitivity to attribute levels
                        {
                            // Values differ between rows, so each product gets its own header row
                            // built from its own tested values, followed by its single row of
                            // shares.
                            foreach (int prod in prods)
                            {
                                List<StandardSensitivityResultItem> prodfiltered = attr.Where(x => x.Product == prod).OrderBy(x => x.Value).ToList();

                                report.Write("Label", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                                // Max needs at least one value, and this list is never empty
                                // because each product in prods was taken from this attribute
                                // group.
                                int iPrecis = prodfiltered.Select(v => v.Value).Select(v => v.GetPrecision()).Max();
                                UniqueLabelManager ulmVals = new UniqueLabelManager();
                                foreach (double value in prodfiltered.Select(x => x.Value))
                                {
                                    string strVal = ulmVals.Uniqueify(value.ToString(string.Format("F{0}", iPrecis)) + " ", true).Trim();
                                    report.Write(strVal, alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                                }
                                report.LineFeed();

                                report.Write(astrOptionLabels[prod], alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Regular, cellStyles: ReportGridCellStyles.Data);

                                for (int i = 0; i < prodfiltered.Count; i++)
                                    report.Write(prodfiltered[i].Result.Shares[strSegment][prod], alignment: ReportGridAlignment.Right, cellStyles: ReportGridCellStyles.Data, gridCellStyle: gridCellStyle);
                                report.LineFeed(2);
                            }
                            // Nets get the same two-row block as products, built from one item per
                            // distinct value.
                            foreach (string net in dicNetsToReport.Keys)
                            {
                                List<StandardSensitivityResultItem> prodfiltered = attr.Where(x => dicNetsToReport[net].Contains(x.Product)).GroupBy(x => x.Value).Select(x => x.First()).OrderBy(x => x.Value).ToList();

                                report.Write("Label", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                                int iPrecis = prodfiltered.Select(v => v.Value).Select(v => v.GetPrecision()).Max();
                                UniqueLabelManager ulmVals = new UniqueLabelManager();
                                foreach (double value in prodfiltered.Select(x => x.Value))
                                {
                                    string strVal = ulmVals.Uniqueify(value.ToString(string.Format("F{0}", iPrecis)) + " ", true).Trim();
                                    report.Write(strVal, alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                                }
                                report.LineFeed();

                                report.Write(net, alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data);
                                for (int i = 0; i < prodfiltered.Count; i++)
                                    report.Write(prodfiltered[i].Result.SegmentedNettedShares[new string[] { strSegment, net }], alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data, gridCellStyle: gridCellStyle);
                                report.LineFeed(2);
                            }
                        }
                    }

                    // The detailed section follows all the summary tables on this attribute's tab.
                    report.Write("Detailed Results", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.HeaderDataRight);
                    report.LineFeed(2);

                    // Sample sizes are written only for logit utilities; other utility types go
                    // straight to the per-point tables.
                    if (utilityprovider.UtilityType == UtilityType.Logit)
                    {
                        // Single-segment layout: one label and one value per row, all read from
                        // the Total result.
                        if (!bMultipleSegments)
                        {
                            report.Write("Respondent Count", alignment: ReportGridAlignment.Right, cellStyles: ReportGridCellStyles.Data);
                            report.Write(simresult.SegmentResults["Total"].Count, alignment: ReportGridAlignment.Right);

                            // Weighted totals and effective sample size appear only when weighting
                            // is active, as decided at the top.
                            if (bUsesRespWgts)
                            {
                                report.LineFeed();
                                report.Write("Weighted Respondent Total", alignment: ReportGridAlignment.Right, cellStyles: ReportGridCellStyles.Data);
                                report.Write(simresult.SegmentResults["Total"].SumWeights, alignment: ReportGridAlignment.Right);

                                report.LineFeed();
                                report.Write("Effective Sample Size", alignment: ReportGridAlignment.Right, cellStyles: ReportGridCellStyles.Data);
                                report.Write(simresult.SegmentResults["Total"].EffectiveSampleSize, alignment: ReportGridAlignment.Right);
                            }

                            report.LineFeed(2);
                        }
                        else
                        {
                            // Multi-segment layout: the heading spans one column per segment above
                            // a row of segment names.
                            report.Write("Segment Sizes", alignment: ReportGridAlignment.Center, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.HeaderData, span: astrSegments.Length);
                            report.LineFeed();

                            // An empty cell keeps the segment names above the value columns,
                            // leaving the first column for the row labels.
                            report.Write();
                            foreach (string segment in astrSegments)
                            {
                                report.Write(segment, alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                            }
                            report.LineFeed();

                            report.Write("Respondent Count", alignment: ReportGridAlignment.Right, cellStyles: ReportGridCellStyles.Data);
                            foreach (string segment in astrSegments)
                            {
                                report.Write(simresult.SegmentResults[segment].Count, alignment: ReportGridAlignment.Right);
                            }

                            if (bUsesRespWgts)
                            {
                                report.LineFeed();
                                report.Write("Weighted Respondent Total", alignment: ReportGridAlignment.Right, cellStyles: ReportGridCellStyles.Data);
                                foreach (string segment in astrSegments)
                                {
                                    report.Write(simresult.SegmentResults[segment].SumWeights, alignment: ReportGridAlignment.Right);
                                }

                                report.LineFeed();
                                report.Write("Effective Sample Size", alignment: ReportGridAlignment.Right, cellStyles: ReportGridCellStyles.Data);
                                foreach (string segment in astrSegments)
                                {
                                    report.Write(simresult.SegmentResults[segment].EffectiveSampleSize, alignment: ReportGridAlignment.Right);
                                }
                            }

                            // Three blank rows separate the sample sizes from the first
                            // sensitivity point table.
                            report.LineFeed(3);
                        }
                    }

                    // iterate through all sensitivity points
                    foreach (SimulationResult.SensitivityResultInfo result in results)
                    {
                        // Only sensitivity points whose keys include this attribute are listed
                        // here. A point that varied several attributes therefore appears on each
                        // of their tabs.
                        if (result.OptionVariableValues.Keys.Select(k => k[1]).Distinct().Contains(iAttr))
                        {
                            // Rows are option labels and columns are attributes. adataseries holds
                            // the value shown in each cell, and ainseriesskip marks the cells this
                            // point varied so they can be made bold.
                            object[][] adataseries = CollectionExtensions.AllocateMatrix<object>(astrOptionLabels.Length, attinfo.AttributeCount);
                            bool[][] ainseriesskip = CollectionExtensions.AllocateMatrix<bool>(astrOptionLabels.Length, attinfo.AttributeCount);
                            for (int i = 0; i < astrOptionLabels.Length; i++)
                            {
                                // The trailing non-product row shows "*" in every attribute
                                // column.
                                if (i == astrOptionLabels.Length - 1 && bNonProductShares)
                                {
                                    for (int j = 0; j < attinfo.AttributeCount; j++)
                                        adataseries[i][j] = "*";
                                }
                                else if (scenario.Settings.NettedShareVariables.ContainsKey(astrOptionLabels[i]))
                                {
                                    // Rows named after a netted-share variable show "..." in every
                                    // attribute column.
                                    for (int j = 0; j < attinfo.AttributeCount; j++)
                                        adataseries[i][j] = "...";
                                }
                                else
                                {
                                    // The option is found by exact, case-sensitive label match;
                                    // First throws if no option carries the label.
                                    ScenarioOption opt = scenario.Options.Where(o => string.Compare(o.Label, astrOptionLabels[i]) == 0).First();
                                    // For a range attribute the option's default value is shown;
                                    // for any other attribute the option's own value for that
                                    // attribute index is shown.
                                    List<ScenarioOptionValue> lstVals = opt.ToOptionValues(Exercise, SimulatorApp.AppSettings.CurrentCulture, false).ToList();

                                    for (int j = 0; j < attinfo.AttributeCount; j++)
                                    {
                                        if (lstVals[j].IsRange)
                                            adataseries[i][j] = lstVals[j].Default.Value;
                                        else
                                            adataseries[i][j] = opt[j];
                                    }
                                }
                            }

                            // The point's varied values overwrite the defaults and their cells are
                            // flagged bold. This must come after the default fill, or the defaults
                            // would replace them.
                            foreach (int[] key in result.OptionVariableValues.Keys)
                            {
                                adataseries[key[0]][key[1]] = result.OptionVariableValues[key];
                                ainseriesskip[key[0]][key[1]] = true;
                            }

                            // The red note is written only when this point has prohibited
                            // concepts, and it appears before the table whose rows it marks.
                            if (result.ProhibitedConcepts.Length > 0)
                            {
                                report.Write("* Prohibited combinations are highlighted in red", alignment: ReportGridAlignment.Left, cellStyles: ReportGridCellStyles.HeaderDataRight, foregroundColor: System.Windows.Media.Colors.Red);
                                report.LineFeed();
                            }

                            // Single-segment layout: Label, share, Standard Error, then one column
                            // per attribute, all taken from "Total".
                            if (!bMultipleSegments)
                            {
                                report.Write("Label", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                                report.Write(scenario.Settings.SimulationMethod.ToReportTitle(), alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                                report.Write("Standard Error", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                                for (int j = 0; j < attinfo.AttributeCount; j++)
                                {
                                    report.Write(attinfo.GetAttributeLabel(j), alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                                }
                                report.LineFeed();

                                for (int i = 0; i < astrOptionLabels.Length; i++)
                                {
                                    // Rows whose index is in ProhibitedConcepts are written in
                                    // red; every other row keeps the default color.
                                    Color? color = null;
                                    if (result.ProhibitedConcepts.Contains(i))
                                        color = Colors.Red;

                                    // The label and share cells are bold when any attribute in the
                                    // row was varied at this point.
                                    report.Write(astrOptionLabels[i], alignment: ReportGridAlignment.Right, fontStyle: ainseriesskip[i].Any(x => x) ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular, cellStyles: ReportGridCellStyles.Data, foregroundColor: color);
                                    report.Write(result.Shares["Total"][i], alignment: ReportGridAlignment.Right, fontStyle: ainseriesskip[i].Any(x => x) ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular, cellStyles: ReportGridCellStyles.Data, foregroundColor: color, gridCellStyle: gridCellStyle);
                                    // The standard error is shown only when Total has more than
                                    // one respondent and the value is not double.Epsilon;
                                    // otherwise the cell reads "N/A".
                                    if (simresult.SegmentResults["Total"].Count > 1 && result.StandardErrors["Total"][i] != double.Epsilon)
                                        report.Write(result.StandardErrors["Total"][i], alignment: ReportGridAlignment.Right, fontStyle: ainseriesskip[i].Any(x => x) ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular, cellStyles: ReportGridCellStyles.Data, foregroundColor: color, gridCellStyle: gridCellStyle);
                                    else
                                        report.Write("N/A", alignment: ReportGridAlignment.Right, fontStyle: ainseriesskip[i].Any(x => x) ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular, cellStyles: ReportGridCellStyles.Data, foregroundColor: color, gridCellStyle: gridCellStyle);
                                    // String cells ("*" and "...") are left-aligned with no data
                                    // style; value cells are right-aligned data cells.
                                    for (int j = 0; j < attinfo.AttributeCount; j++)
                                    {
                                        ReportGridFontStyle gfs = ainseriesskip[i][j] ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular;

                                        if (adataseries[i][j] is string)
                                            report.Write(adataseries[i][j], alignment: ReportGridAlignment.Left, fontStyle: gfs, foregroundColor: color);
                                        else
                                            report.Write(adataseries[i][j], alignment: ReportGridAlignment.Right, fontStyle: gfs, cellStyles: ReportGridCellStyles.Data, foregroundColor: color);
                                    }
                                    report.LineFeed();
                                }
                                // Every net from the Total result is listed here, not just the
                                // nets chosen for this attribute. The same single-respondent and
                                // double.Epsilon rule decides between a value and "N/A".
                                foreach (string net in lstNetLabels)
                                {
                                    report.Write(net, alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data);
                                    report.Write(result.SegmentedNettedShares[new string[] { "Total", net }], alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data, gridCellStyle: gridCellStyle);
                                    if (simresult.SegmentResults["Total"].Count > 1 && result.SegmentedNettedStdErrs[new string[] { "Total", net }] != double.Epsilon)
                                        report.Write(result.SegmentedNettedStdErrs[new string[] { "Total", net }], alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data, gridCellStyle: gridCellStyle);
                                    else
                                        report.Write("N/A", alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data, gridCellStyle: gridCellStyle);
                                    report.LineFeed();
                                }
                                report.LineFeed(2);
                            }
                            else
                            {
                                // The segment title row writes an empty cell for the label column,
                                // then each segment name followed by an empty cell, so each name
                                // sits over the share column of its share/SE pair.
                                report.Write();
                                foreach (string segment in astrSegments)
                                {
                                    report.Write(segment, alignment: ReportGridAlignment.Center, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.Data, span: 1);
                                    report.Write();
                                }
                                report.LineFeed();

                                report.Write("Label", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                                // Each segment contributes a share column and a Standard Error
                                // column, in the same order as the title row above.
                                foreach (string name in astrSegments)
                                {
                                    report.Write(scenario.Settings.SimulationMethod.ToReportTitle(), alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                                    report.Write("Standard Error", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                                }

                                // Attribute columns come once, after all the segment pairs.
                                for (int j = 0; j < attinfo.AttributeCount; j++)
                                {
                                    report.Write(attinfo.GetAttributeLabel(j), alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                                }
                                report.LineFeed();

                                for (int i = 0; i < astrOptionLabels.Length; i++)
                                {
                                    Color? color = null;
                                    if (result.ProhibitedConcepts.Contains(i))
                                        color = Colors.Red;

                                    report.Write(astrOptionLabels[i], alignment: ReportGridAlignment.Right, fontStyle: ainseriesskip[i].Any(x => x) ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular, cellStyles: ReportGridCellStyles.Data, foregroundColor: color);
                                    foreach (string name in astrSegments)
                                    {
                                        report.Write(result.Shares[name][i], alignment: ReportGridAlignment.Right, fontStyle: ainseriesskip[i].Any(x => x) ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular, cellStyles: ReportGridCellStyles.Data, foregroundColor: color, gridCellStyle: gridCellStyle);
                                        // Each segment checks its own respondent count, so a
                                        // one-respondent segment shows "N/A" even when the others
                                        // have values.
                                        if (simresult.SegmentResults[name].Count > 1 && result.StandardErrors[name][i] != double.Epsilon)
                                            report.Write(result.StandardErrors[name][i], alignment: ReportGridAlignment.Right, fontStyle: ainseriesskip[i].Any(x => x) ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular, cellStyles: ReportGridCellStyles.Data, foregroundColor: color, gridCellStyle: gridCellStyle);
                                        else
                                            report.Write("N/A", alignment: ReportGridAlignment.Right, fontStyle: ainseriesskip[i].Any(x => x) ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular, cellStyles: ReportGridCellStyles.Data, foregroundColor: color, gridCellStyle: gridCellStyle);
                                    }
                                    for (int j = 0; j < attinfo.AttributeCount; j++)
                                    {
                                        ReportGridFontStyle gfs = ainseriesskip[i][j] ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular;

                                        if (adataseries[i][j] is string)
                                            report.Write(adataseries[i][j], alignment: ReportGridAlignment.Left, fontStyle: gfs, foregroundColor: color);
                                        else
                                            report.Write(adataseries[i][j], alignment: ReportGridAlignment.Right, fontStyle: gfs, cellStyles: ReportGridCellStyles.Data, foregroundColor: color);
                                    }
                                    report.LineFeed();
                                }
                                // Net rows carry a share/SE pair per segment, keyed by {segment,
                                // net}.
                                foreach (string net in lstNetLabels)
                                {
                                    report.Write(net, alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data);
                                    foreach (string name in astrSegments)
                                    {
                                        report.Write(result.SegmentedNettedShares[new string[] { name, net }], alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data, gridCellStyle: gridCellStyle);
                                        if (simresult.SegmentResults[name].Count > 1 && result.SegmentedNettedStdErrs[new string[] { name, net }] != double.Epsilon)
                                            report.Write(result.SegmentedNettedStdErrs[new string[] { name, net }], alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data, gridCellStyle: gridCellStyle);
                                        else
                                            report.Write("N/A", alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data, gridCellStyle: gridCellStyle);
                                    }
                                    report.LineFeed();
                                }

                                report.LineFeed(2);
                            }
                        }
                    }
                }

                // The graph tabs are published only after all attributes are processed. The first
                // tab is selected and the panel is made visible.
                ResultGraphTabs = resulttabs;
                ResultGraphTabIndex = 0;
                GraphPanelVisible = true;
            }
            else if (scenario.Settings.SearchSettings.Sensitivity.SensitivityMethod == SensitivityMethod.ExhaustiveVersioning)
            {
                // Exhaustive versioning writes every point onto one tab and builds no charts.
                report.AddTab("Exhaustive Results");

                // Warnings are written once, at the top of the single tab.
                if (simresult.Warnings != null && simresult.Warnings.Count() > 0)
                {
                    foreach (string strWarning in simresult.Warnings)
                    {
                        report.Write(strWarning,
                                     foregroundColor: Colors.DarkRed);
                        report.LineFeed();
                    }
                    report.LineFeed();
                }

                report.Write("Simulation Results", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.HeaderDataRight);

                // The line feeds after the heading are issued only inside the logit branch, so for
                // other utility types the first point table starts on the heading's row sequence
                // without the two blank rows.
                if (utilityprovider.UtilityType == UtilityType.Logit)
                {
                    report.LineFeed(2);

                    // Same sample-size block as the standard path, drawn from the same segment
                    // results.
                    if (!bMultipleSegments)
                    {
                        report.Write("Respondent Count", alignment: ReportGridAlignment.Right, cellStyles: ReportGridCellStyles.Data);
                        report.Write(simresult.SegmentResults["Total"].Count, alignment: ReportGridAlignment.Right);

                        if (bUsesRespWgts)
                        {
                            report.LineFeed();
                            report.Write("Weighted Respondent Total", alignment: ReportGridAlignment.Right, cellStyles: ReportGridCellStyles.Data);
                            report.Write(simresult.SegmentResults["Total"].SumWeights, alignment: ReportGridAlignment.Right);

                            report.LineFeed();
                            report.Write("Effective Sample Size", alignment: ReportGridAlignment.Right, cellStyles: ReportGridCellStyles.Data);
                            report.Write(simresult.SegmentResults["Total"].EffectiveSampleSize, alignment: ReportGridAlignment.Right);
                        }

                        report.LineFeed(2);
                    }
                    else
                    {
                        report.Write("Segment Sizes", alignment: ReportGridAlignment.Center, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.HeaderData, span: astrSegments.Length);
                        report.LineFeed();

                        report.Write();
                        foreach (string segment in astrSegments)
                        {
                            report.Write(segment, alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                        }
                        report.LineFeed();

                        report.Write("Respondent Count", alignment: ReportGridAlignment.Right, cellStyles: ReportGridCellStyles.Data);
                        foreach (string segment in astrSegments)
                        {
                            report.Write(simresult.SegmentResults[segment].Count, alignment: ReportGridAlignment.Right);
                        }

                        if (bUsesRespWgts)
                        {
                            report.LineFeed();
                            report.Write("Weighted Respondent Total", alignment: ReportGridAlignment.Right, cellStyles: ReportGridCellStyles.Data);
                            foreach (string segment in astrSegments)
                            {
                                report.Write(simresult.SegmentResults[segment].SumWeights, alignment: ReportGridAlignment.Right);
                            }

                            report.LineFeed();
                            report.Write("Effective Sample Size", alignment: ReportGridAlignment.Right, cellStyles: ReportGridCellStyles.Data);
                            foreach (string segment in astrSegments)
                            {
                                report.Write(simresult.SegmentResults[segment].EffectiveSampleSize, alignment: ReportGridAlignment.Right);
                            }
                        }

                        report.LineFeed(3);
                    }
                }

                // iterate through all sensitivity points
                foreach (SimulationResult.SensitivityResultInfo result in simresult.SensitivityResults)
                {
                    // Same default fill as the standard path: "*" for the trailing non-product
                    // row, "..." for net rows, and option defaults or values for the rest.
                    object[][] adataseries = CollectionExtensions.AllocateMatrix<object>(astrOptionLabels.Length, attinfo.AttributeCount);
                    bool[][] ainseriesskip = CollectionExtensions.AllocateMatrix<bool>(astrOptionLabels.Length, attinfo.AttributeCount);
                    for (int i = 0; i < astrOptionLabels.Length; i++)
                    {
                        if (i == astrOptionLabels.Length - 1 && bNonProductShares)
                        {
                            for (int j = 0; j < attinfo.AttributeCount; j++)
                                adataseries[i][j] = "*";
                        }
                        else if (scenario.Settings.NettedShareVariables.ContainsKey(astrOptionLabels[i]))
                        {
                            for (int j = 0; j < attinfo.AttributeCount; j++)
                                adataseries[i][j] = "...";
                        }
                        else
                        {
                            ScenarioOption opt = scenario.Options.Where(o => string.Compare(o.Label, astrOptionLabels[i]) == 0).First();
                            List<ScenarioOptionValue> lstVals = opt.ToOptionValues(Exercise, SimulatorApp.AppSettings.CurrentCulture, false).ToList();

                            for (int j = 0; j < attinfo.AttributeCount; j++)
                            {
                                if (lstVals[j].IsRange)
                                    adataseries[i][j] = lstVals[j].Default.Value;
                                else
                                    adataseries[i][j] = opt[j];
                            }
                        }
                    }

                    // This point's varied cells replace the defaults and are flagged bold.
                    foreach (int[] key in result.OptionVariableValues.Keys)
                    {
                        adataseries[key[0]][key[1]] = result.OptionVariableValues[key];
                        ainseriesskip[key[0]][key[1]] = true;
                    }

                    // The prohibited-combination note precedes this point's table only when it has
                    // prohibited concepts.
                    if (result.ProhibitedConcepts.Length > 0)
                    {
                        report.Write("* Prohibited combinations are highlighted in red", alignment: ReportGridAlignment.Left, cellStyles: ReportGridCellStyles.HeaderDataRight, foregroundColor: System.Windows.Media.Colors.Red);
                        report.LineFeed();
                    }

                    // Single-segment table, identical in layout to the standard path's detailed
                    // table.
                    if (!bMultipleSegments)
                    {
                        report.Write("Label", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                        report.Write(scenario.Settings.SimulationMethod.ToReportTitle(), alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                        report.Write("Standard Error", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                        for (int j = 0; j < attinfo.AttributeCount; j++)
                        {
                            report.Write(attinfo.GetAttributeLabel(j), alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                        }
                        report.LineFeed();

                        for (int i = 0; i < astrOptionLabels.Length; i++)
                        {
                            Color? color = null;
                            if (result.ProhibitedConcepts.Contains(i))
                                color = Colors.Red;

                            report.Write(astrOptionLabels[i], alignment: ReportGridAlignment.Right, fontStyle: ainseriesskip[i].Any(x => x) ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular, cellStyles: ReportGridCellStyles.Data, foregroundColor: color);
                            report.Write(result.Shares["Total"][i], alignment: ReportGridAlignment.Right, fontStyle: ainseriesskip[i].Any(x => x) ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular, cellStyles: ReportGridCellStyles.Data, foregroundColor: color, gridCellStyle: gridCellStyle);
                            // A value is shown only for more than one respondent and a standard
                            // error other than double.Epsilon; otherwise the cell reads "N/A".
                            if (simresult.SegmentResults["Total"].Count > 1 && result.StandardErrors["Total"][i] != double.Epsilon)
                                report.Write(result.StandardErrors["Total"][i], alignment: ReportGridAlignment.Right, fontStyle: ainseriesskip[i].Any(x => x) ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular, cellStyles: ReportGridCellStyles.Data, foregroundColor: color, gridCellStyle: gridCellStyle);
                            else
                                report.Write("N/A", alignment: ReportGridAlignment.Right, fontStyle: ainseriesskip[i].Any(x => x) ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular, cellStyles: ReportGridCellStyles.Data, foregroundColor: color, gridCellStyle: gridCellStyle);
                            for (int j = 0; j < attinfo.AttributeCount; j++)
                            {
                                ReportGridFontStyle gfs = ainseriesskip[i][j] ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular;

                                if (adataseries[i][j] is string)
                                    report.Write(adataseries[i][j], alignment: ReportGridAlignment.Left, fontStyle: gfs, foregroundColor: color);
                                else
                                    report.Write(adataseries[i][j], alignment: ReportGridAlignment.Right, fontStyle: gfs, cellStyles: ReportGridCellStyles.Data, foregroundColor: color);
                            }
                            report.LineFeed();
                        }
                        // Net rows for all nets from the Total result, in italic.
                        foreach (string net in lstNetLabels)
                        {
                            report.Write(net, alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data);
                            report.Write(result.SegmentedNettedShares[new string[] { "Total", net }], alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data, gridCellStyle: gridCellStyle);
                            if (simresult.SegmentResults["Total"].Count > 1 && result.SegmentedNettedStdErrs[new string[] { "Total", net }] != double.Epsilon)
                                report.Write(result.SegmentedNettedStdErrs[new string[] { "Total", net }], alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data, gridCellStyle: gridCellStyle);
                            else
                                report.Write("N/A", alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data, gridCellStyle: gridCellStyle);
                            report.LineFeed();
                        }
                        report.LineFeed(2);
                    }
                    else
                    {
                        // Multi-segment table: a title row over the share/SE pairs, then a row per
                        // option label and per net.
                        report.Write();
                        foreach (string segment in astrSegments)
                        {
                            report.Write(segment, alignment: ReportGridAlignment.Center, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.Data, span: 1);
                            report.Write();
                        }
                        report.LineFeed();

                        report.Write("Label", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                        foreach (string name in astrSegments)
                        {
                            report.Write(scenario.Settings.SimulationMethod.ToReportTitle(), alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                            report.Write("Standard Error", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                        }

                        for (int j = 0; j < attinfo.AttributeCount; j++)
                        {
                            report.Write(attinfo.GetAttributeLabel(j), alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.ColumnHeader);
                        }
                        report.LineFeed();

                        for (int i = 0; i < astrOptionLabels.Length; i++)
                        {
                            Color? color = null;
                            if (result.ProhibitedConcepts.Contains(i))
                                color = Colors.Red;

                            report.Write(astrOptionLabels[i], alignment: ReportGridAlignment.Right, fontStyle: ainseriesskip[i].Any(x => x) ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular, cellStyles: ReportGridCellStyles.Data, foregroundColor: color);
                            foreach (string name in astrSegments)
                            {
                                report.Write(result.Shares[name][i], alignment: ReportGridAlignment.Right, fontStyle: ainseriesskip[i].Any(x => x) ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular, cellStyles: ReportGridCellStyles.Data, foregroundColor: color, gridCellStyle: gridCellStyle);
                                // The respondent-count check is made per segment.
                                if (simresult.SegmentResults[name].Count > 1 && result.StandardErrors[name][i] != double.Epsilon)
                                    report.Write(result.StandardErrors[name][i], alignment: ReportGridAlignment.Right, fontStyle: ainseriesskip[i].Any(x => x) ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular, cellStyles: ReportGridCellStyles.Data, foregroundColor: color, gridCellStyle: gridCellStyle);
                                else
                                    report.Write("N/A", alignment: ReportGridAlignment.Right, fontStyle: ainseriesskip[i].Any(x => x) ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular, cellStyles: ReportGridCellStyles.Data, foregroundColor: color, gridCellStyle: gridCellStyle);
                            }
                            for (int j = 0; j < attinfo.AttributeCount; j++)
                            {
                                ReportGridFontStyle gfs = ainseriesskip[i][j] ? ReportGridFontStyle.Bold : ReportGridFontStyle.Regular;

                                if (adataseries[i][j] is string)
                                    report.Write(adataseries[i][j], alignment: ReportGridAlignment.Left, fontStyle: gfs, foregroundColor: color);
                                else
                                    report.Write(adataseries[i][j], alignment: ReportGridAlignment.Right, fontStyle: gfs, cellStyles: ReportGridCellStyles.Data, foregroundColor: color);
                            }
                            report.LineFeed();
                        }
                        foreach (string net in lstNetLabels)
                        {
                            report.Write(net, alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data);
                            foreach (string name in astrSegments)
                            {
                                report.Write(result.SegmentedNettedShares[new string[] { name, net }], alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data, gridCellStyle: gridCellStyle);
                                if (simresult.SegmentResults[name].Count > 1 && result.SegmentedNettedStdErrs[new string[] { name, net }] != double.Epsilon)
                                    report.Write(result.SegmentedNettedStdErrs[new string[] { name, net }], alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data, gridCellStyle: gridCellStyle);
                                else
                                    report.Write("N/A", alignment: ReportGridAlignment.Right, fontStyle: ReportGridFontStyle.Italic, cellStyles: ReportGridCellStyles.Data, gridCellStyle: gridCellStyle);
                            }
                            report.LineFeed();
                        }

                        report.LineFeed(2);
                    }

                    // Two more blank rows are added on top of the table's own spacing before the
                    // next point.
                    report.LineFeed(2);
                }

                // Both flags are cleared so the graph panel is hidden for exhaustive results.
                ShowGraphPanel = false;
                GraphPanelVisible = false;
            }

            // The settings tab is added after either path's tabs, so it is always last.
            report.AddTab("Simulation Settings");

            // Runs shorter than 5 seconds show only the finish time. For example, a 12-second run
            // gets separate start and finish rows, and the finish row carries the friendly
            // duration.
            TimeSpan ts = simresult.FinishTime - simresult.StartTime;
            if (ts.TotalSeconds < 5.0)
            {
                report.Write("Simulation Time", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.DataBottomLine);
                report.Write(simresult.FinishTime.ToShortDateString() + " " + simresult.FinishTime.ToShortTimeString(), alignment: ReportGridAlignment.Left, cellStyles: ReportGridCellStyles.Data);
                report.LineFeed();
            }
            else
            {
                report.Write("Simulation Start Time", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.DataBottomLine);
                report.Write(simresult.StartTime.ToShortDateString() + " " + simresult.StartTime.ToShortTimeString(), alignment: ReportGridAlignment.Left, cellStyles: ReportGridCellStyles.Data);
                report.LineFeed();

                report.Write("Simulation Finish Time", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.DataBottomLine);
                report.Write(simresult.FinishTime.ToShortDateString() + " " + simresult.FinishTime.ToShortTimeString() + " (" + ts.ToFriendlyTimeString() + ")", alignment: ReportGridAlignment.Left, cellStyles: ReportGridCellStyles.Data);
                report.LineFeed();
            }

            // The method's description is written here, while the tables above use its report
            // title.
            report.Write("Simulation Method", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.DataBottomLine);
            report.Write(scenario.Settings.SimulationMethod.ToDescription(), alignment: ReportGridAlignment.Left, cellStyles: ReportGridCellStyles.Data);
            report.LineFeed();

            // Extra key/value pairs supplied by the simulation result are written in the order the
            // result enumerates them.
            foreach (KeyValuePair<string, object> entry in simresult.SummaryInfo)
            {
                report.Write(entry.Key, alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.DataBottomLine);
                report.Write(entry.Value, alignment: ReportGridAlignment.Left, cellStyles: ReportGridCellStyles.Data);
                report.LineFeed();
            }

            // Product availability rows appear only when the multistore setting is on.
            if ( scenario.Settings.ExternalEffectsSettings.UseMultistore )
            {
                report.Write( "Product Availability Method", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.DataBottomLine );
                report.Write( scenario.Settings.ExternalEffectsSettings.MultiStoreSettings.Type.ToDescription(), alignment: ReportGridAlignment.Left, cellStyles: ReportGridCellStyles.Data );
                report.LineFeed( );

                // For RandomFirstChoice with a configured trip count above 3, the row reads 3 with
                // a note instead of the configured value. For example, a trip count of 5 is
                // reported as 3; a trip count of 3 or less is written as configured.
                if (scenario.Settings.SimulationMethod == SimulationMethod.RandomFirstChoice && scenario.Settings.ExternalEffectsSettings.MultiStoreSettings.TripCount > 3)
                {
                    report.Write( "Trip Count", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.DataBottomLine );
                    report.Write( "3 (Automatically reduced by RFC for performance)", alignment: ReportGridAlignment.Left, cellStyles: ReportGridCellStyles.Data );
                    report.LineFeed( );
                }
                else
                {
                    report.Write( "Trip Count", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.DataBottomLine );
                    report.Write( scenario.Settings.ExternalEffectsSettings.MultiStoreSettings.TripCount, alignment: ReportGridAlignment.Left, cellStyles: ReportGridCellStyles.Data );
                    report.LineFeed( );
                }

                // Store rows apply only to the Stores data type.
                if ( scenario.Settings.ExternalEffectsSettings.MultiStoreSettings.Type == MultiStoreSimulatorSettings.DataType.Stores )
                {
                    report.Write( "Store Count", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.DataBottomLine );
                    report.Write( scenario.Settings.ExternalEffectsSettings.MultiStoreSettings.StoreLabels.Count( ), alignment: ReportGridAlignment.Left, cellStyles: ReportGridCellStyles.Data );
                    report.LineFeed( );

                    // The respondent count comes from the number of entries in the per-respondent
                    // store hit probabilities.
                    if ( scenario.Settings.ExternalEffectsSettings.MultiStoreSettings.UseRespondentStoreHitProbabilities )
                    {
                        report.Write( "Respondents with store info", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.DataBottomLine );
                        report.Write( scenario.Settings.ExternalEffectsSettings.MultiStoreSettings.RespondentStoreHitProbabilities.Count(), alignment: ReportGridAlignment.Left, cellStyles: ReportGridCellStyles.Data );
                        report.LineFeed( );
                    }
                }
            }

            // Only the count of respondents with awareness data is reported, not the data itself.
            if ( scenario.Settings.ExternalEffectsSettings.UseProductAwareness )
            {
                report.Write( "Product Awareness Summary", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.DataBottomLine );
                report.Write( string.Format( "Using data for {0} respondents", scenario.Settings.ExternalEffectsSettings.RespondentProductAwareness.Count() ), alignment: ReportGridAlignment.Left, cellStyles: ReportGridCellStyles.Data );
                report.LineFeed( );
            }

            // The share adjustment method's description is the final row of the settings tab.
            if ( scenario.Settings.ExternalEffectsSettings.UseShareAdjustment )
            {
                report.Write("Share Adjustment Method", alignment: ReportGridAlignment.Left, fontStyle: ReportGridFontStyle.Bold, cellStyles: ReportGridCellStyles.DataBottomLine);
                report.Write(scenario.Settings.ExternalEffectsSettings.ShareAdjustmentMethod.ToDescription(), alignment: ReportGridAlignment.Left, cellStyles: ReportGridCellStyles.Data);
                report.LineFeed();
            }
        }
    }
}
