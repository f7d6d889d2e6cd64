/*
 * Builds the tabbed results report for a finished conjoint market simulation, along with the chart
 * data shown beside it. GenerateSimulationReport writes a summary tab whose layout depends on
 * whether the result has one segment or several. It then writes an optional per-respondent tab and
 * a settings tab, always in that order. Shares and standard errors come from GetSegmentResults and
 * GetNettedVariableResults, and the same labels and Total shares feed both the grid and the chart
 * series. The method ends by replacing ResultGraphTabs with a single tab and setting
 * GraphPanelVisible.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using BRASATEC.Analysis;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Data.Conjoint;
using BRASATEC.Windows.Application;
using BRASATEC.Windows.Controls;
using Time=BRASATEC.Windows.Simulation.Conjoint;

namespace BRASATEC.Windows.Simulation.Conjoint
{
	internal partial class ScenarioViewModel : ViewModelBase
	{
		/// <summary>
		/// Writes every report section into the supplied grid and builds the graph tab from the
		/// same simulation result. The simulation method controls cell formatting, netted share
		/// tables and detailed charts. Weighting, individual-result saving and external effects add
		/// rows or tabs. Results are looked up by segment label, so simresult must hold a "Total"
		/// entry. optionlabels may list more products than the scenario has options.
		/// </summary>
		private void GenerateSimulationReport(ISimulatorReportGrid report, ConjointScenario scenario, IEnumerable<string> optionlabels, IAttributeInfo attinfo, IUtilityDataProvider utilityprovider, SimulationResult simresult)
		{
			// True when optionlabels has more entries than the scenario has options, for example
			// four labels against three options. GetSegmentResults receives this flag on every
			// call in the method.
			var extraproducts = optionlabels.Count() > scenario.Options.Length;
			string[] labels;
			double[] totalsharesegment;
			double[] totalse;
			// The Total segment's labels, shares and standard errors feed three places: the
			// single-segment tables, the row count of every segmented table, and the single-series
			// charts at the end.
			GetSegmentResults(scenario, attinfo, optionlabels, extraproducts, simresult, "Total", out labels, out totalsharesegment, out totalse);
			// Only FirstChoiceWithNoise turns this off. With it, values use the Normal cell style
			// and the chart data is built without confidence intervals. Every other method gets
			// the Percentage style.
			var showconfidenceintervals = scenario.Settings.SimulationMethod != SimulationMethod.FirstChoiceWithNoise;
			var segmentundui = showconfidenceintervals ? SimulatorGridCellStyles.Percentage : SimulatorGridCellStyles.Normal;
			// One segment label gives the flat summary layout. Two or more labels switch to
			// side-by-side segment tables plus a per-segment detail tab.
			var issegmented = simresult.SegmentLabels.Count() > 1;
			// The && binds tighter than ||. Weights therefore count as used when a weighting
			// variable is named other than "None" (compared case-insensitively), or when the Total
			// segment itself reports respondent weights. This flag adds the weighted total and
			// effective sample size rows.
			var hasweights = !string.IsNullOrEmpty(scenario.Settings.WeightingVariable) && String.Compare(scenario.Settings.WeightingVariable, "None", true) != 0 ||
				simresult.SegmentResults["Total"].UsingRespondentWeights;
			if (!issegmented)
			{
				report.AddTab("Results Summary");
				// Each warning goes on its own line in dark red, with one blank line after the
				// list. A null or empty warning list writes nothing.
				if (simresult.Warnings != null && simresult.Warnings.Count() > 0)
				{
					foreach (var warning in simresult.Warnings)
					{
						report.Write(warning, ReportGridAlignment.Left, ReportGridFontStyle.Normal, ReportGridCellStyles.Normal, SimulatorGridCellStyles.Normal, System.Windows.Media.Colors.DarkRed);
						report.LineFeed();
					}
					report.LineFeed();
				}
				report.Write(scenario.Settings.SimulationMethod.ToReportTitle(), ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resulttitle);
				// In this layout, respondent counts appear only for allocation experiments. The
				// segmented layout always shows counts in its segment size table.
				if(utilityprovider.UtilityType == BRASATEC.Application.UtilityType.AllocationExperiment)
				{
					report.LineFeed();
					report.Write("Respondent Count", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel);
					report.Write(simresult.SegmentResults["Total"].Count, ReportGridAlignment.Right, ReportGridFontStyle.Normal, ReportGridCellStyles.Normal);
					if(hasweights)
					{
						report.LineFeed();
						report.Write("Weighted Respondent Total", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel);
						report.Write(simresult.SegmentResults["Total"].SumWeights, ReportGridAlignment.Right, ReportGridFontStyle.Normal, ReportGridCellStyles.Normal);
						report.LineFeed();
						report.Write("Effective Sample Size", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel);
						report.Write(simresult.SegmentResults["Total"].EffectiveSampleSize, ReportGridAlignment.Right, ReportGridFontStyle.Normal, ReportGridCellStyles.Normal);
					}
				}
				// Two blank lines separate the title block from the share table. Its five header
				// cells must match the five cells written in every row below.
				report.LineFeed(2);
				report.Write("Label", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
				report.Write(scenario.Settings.SimulationMethod.ToReportTitle(), ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
				report.Write("Std Error", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
				report.Write("Lower 95% CI", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
				report.Write("Upper 95% CI", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
				report.LineFeed();
				// Writes one row per Total label: the share, its standard error and a 95% interval
				// of share plus or minus 1.96 standard errors. A share of 0.30 with error 0.02
				// gives 0.2608 to 0.3392.
				for (int optionindex = 0; optionindex < labels.Length; optionindex++)
				{
					report.Write(labels[optionindex], ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel);
					report.Write(totalsharesegment[optionindex], ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
					// The three error cells show N/A when the segment has one respondent or fewer,
					// or when the error exactly equals double.Epsilon. Either way the row keeps
					// five cells.
					if (simresult.SegmentResults["Total"].Count > 1 && totalse[optionindex] != double.Epsilon)
					{
						report.Write(totalse[optionindex], ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
						report.Write(totalsharesegment[optionindex] - totalse[optionindex] * 1.96, ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
						report.Write(totalsharesegment[optionindex] + totalse[optionindex] * 1.96, ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
					}
					else
					{
						report.Write("N/A", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
						report.Write("N/A", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
						report.Write("N/A", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
					}
					report.LineFeed();
				}
				report.LineFeed(2);
				// Netted share tables are skipped when no netted variables are defined, and also
				// for ChoiceProbabilities and FirstChoiceWithNoise. The same three-part test
				// guards the per-segment netted tables further down.
				if (scenario.Settings.NettedShareVariables.Count > 0 &&
					scenario.Settings.SimulationMethod != SimulationMethod.ChoiceProbabilities &&
					scenario.Settings.SimulationMethod != SimulationMethod.FirstChoiceWithNoise)
				{
					foreach (var nvar in scenario.Settings.NettedShareVariables.Keys)
					{
						string[] varlabels;
						double[] totalsegment;
						double[] totalsegmentse;
						// Each netted variable is computed for the Total segment. It is written
						// with the same five columns and the same N/A rule as the main share
						// table.
						GetNettedVariableResults(scenario, attinfo, optionlabels, simresult, "Total", nvar, out varlabels, out totalsegment, out totalsegmentse);
						report.Write("Netted Share: "+nvar, ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resulttitle);
						report.LineFeed();
						report.Write("Label", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
						report.Write(scenario.Settings.SimulationMethod.ToReportTitle(), ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
						report.Write("Std Error", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
						report.Write("Lower 95% CI", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
						report.Write("Upper 95% CI", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
						report.LineFeed();
						for (int vindex = 0; vindex < varlabels.Length; vindex++)
						{
							report.Write(varlabels[vindex], ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel);
							report.Write(totalsegment[vindex], ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
							if (simresult.SegmentResults["Total"].Count > 1 && totalsegmentse[vindex] != double.Epsilon)
							{
								report.Write(totalsegmentse[vindex], ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
								report.Write(totalsegment[vindex] - totalsegmentse[vindex] * 1.96, ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
								report.Write(totalsegment[vindex] + totalsegmentse[vindex] * 1.96, ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
							}
							else
							{
								report.Write("N/A", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
								report.Write("N/A", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
								report.Write("N/A", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
							}
							report.LineFeed();
						}
						report.LineFeed();
					}
					report.LineFeed();
				}
				// Lists each scenario option with its level for each attribute. The column count
				// comes from attinfo.AttributeCount, and each cell reads the option's indexer at
				// that attribute position.
				report.Write("Product Specifications", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resulttitle);
				report.LineFeed(2);
				report.Write("Label", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
				for (int attindex = 0; attindex < attinfo.AttributeCount; attindex++)
				{
					report.Write(attinfo.GetAttributeLabel(attindex), ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
				}
				report.LineFeed();
				foreach (var scenopt in scenario.Options)
				{
					report.Write(scenopt.Label, ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel);
					for (int attindex = 0; attindex < attinfo.AttributeCount; attindex++)
					{
						report.Write(scenopt[attindex], ReportGridAlignment.Left, ReportGridFontStyle.Normal, ReportGridCellStyles.Normal);
					}
					report.LineFeed();
				}
			}
			if (issegmented)
			{
				// An "Other" segment with zero respondents is dropped from every segmented table.
				// The Contains check runs first, so SegmentResults is indexed with "Other" only
				// when that label exists.
				var segments = simresult.SegmentLabels.ToArray();
				if (segments.Contains("Other") && simresult.SegmentResults["Other"].Count == 0)
				{
					segments = segments.Where(l => l != "Other").ToArray();
				}
				report.AddTab("Results Summary");
				if (simresult.Warnings != null && simresult.Warnings.Count() > 0)
				{
					foreach (var warning in simresult.Warnings)
					{
						// Unlike the single-segment layout, warnings here use the bold cell style.
						// Both layouts write them in dark red.
						report.Write(warning, ReportGridAlignment.Left, ReportGridFontStyle.Normal, ReportGridCellStyles.Bold, SimulatorGridCellStyles.Normal, System.Windows.Media.Colors.DarkRed);
						report.LineFeed();
					}
					report.LineFeed();
				}
				report.Write("Simulation Results", ReportGridAlignment.Left, ReportGridFontStyle.Bold,_resulttitle);
				report.LineFeed(2);
				report.Write();
				report.Write("Segment Sizes", ReportGridAlignment.Center, ReportGridFontStyle.Bold, _resulttitle);
				report.LineFeed();
				report.Write();
				// Segment names become the column headers. Each row below writes one value per
				// segment in the same order, so the segments array must stay unchanged between
				// header and rows.
				foreach (var segment in segments)
				{
					report.Write(segment, ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
				}
				report.LineFeed();
				report.Write("Respondent Count", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel);
				foreach (var segment in segments)
				{
					report.Write(simresult.SegmentResults[segment].Count, ReportGridAlignment.Right, ReportGridFontStyle.Normal, ReportGridCellStyles.Normal);
				}
				// Weighted totals and effective sample sizes get one row each, with one cell per
				// segment. The same hasweights flag also controls these rows on the detail tab.
				if (hasweights)
				{
					report.LineFeed();
					report.Write("Weighted Respondent Total", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel);
					foreach (var segment in segments)
					{
						report.Write(simresult.SegmentResults[segment].SumWeights, ReportGridAlignment.Right, ReportGridFontStyle.Normal, ReportGridCellStyles.Normal);
					}
					report.LineFeed();
					report.Write("Effective Sample Size", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel);
					foreach (var segment in segments)
					{
						report.Write(simresult.SegmentResults[segment].EffectiveSampleSize, ReportGridAlignment.Right, ReportGridFontStyle.Normal, ReportGridCellStyles.Normal);
					}
				}
				report.LineFeed(3);
				// Caches each segment's share and standard error arrays by segment name. The
				// shares table, the errors table and the detail tab all reuse them. Rows are
				// indexed by the Total labels, so each segment's arrays need at least
				// labels.Length entries.
				var shares = new Dictionary<string, double[]>();
				var se = new Dictionary<string, double[]>();
				foreach (var segment in segments)
				{
					shares[segment] = simresult.SegmentResults[segment].Shares;
					se[segment] = simresult.SegmentResults[segment].StandardErrors;
				}
				report.Write();
				report.Write(scenario.Settings.SimulationMethod.ToReportTitle(), ReportGridAlignment.Center, ReportGridFontStyle.Bold, _resulttitle);
				report.LineFeed();
				report.Write("Label", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
				foreach (var segment in segments)
				{
					report.Write(segment, ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
				}
				report.LineFeed();
				// This table shows shares only, one column per segment. Standard errors follow in
				// a separate table with the same row and column layout.
				for (int optionindex = 0; optionindex < labels.Length; optionindex++)
				{
					report.Write(labels[optionindex], ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel);
					foreach (var segment in segments)
					{
						report.Write(shares[segment][optionindex], ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
					}
					report.LineFeed();
				}
				report.LineFeed(2);
				report.Write();
				report.Write("Standard Errors", ReportGridAlignment.Center, ReportGridFontStyle.Bold, _resulttitle);
				report.LineFeed();
				report.Write("Label", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
				foreach (var segment in segments)
				{
					report.Write(segment, ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
				}
				report.LineFeed();
				for (int optionindex = 0; optionindex < labels.Length; optionindex++)
				{
					report.Write(labels[optionindex], ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel);
					foreach (var segment in segments)
					{
						// Only the error value or N/A goes in each cell here. The interval bounds
						// appear per segment on the detail tab.
						if (simresult.SegmentResults[segment].Count > 1 && se[segment][optionindex] != double.Epsilon)
						{
							report.Write(se[segment][optionindex], ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
						}
						else
						{
							report.Write("N/A", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
						}
					}
					report.LineFeed();
				}
				report.LineFeed(2);
				// This is the same product specification table as in the single-segment layout,
				// placed after the segment tables.
				report.Write("Product Specifications", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resulttitle);
				report.LineFeed(2);
				report.Write("Label", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
				for (int attindex = 0; attindex < attinfo.AttributeCount; attindex++)
				{
					report.Write(attinfo.GetAttributeLabel(attindex), ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
				}
				report.LineFeed();
				foreach (var scenopt in scenario.Options)
				{
					report.Write(scenopt.Label, ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel);
					for (int attindex = 0; attindex < attinfo.AttributeCount; attindex++)
					{
						report.Write(scenopt[attindex], ReportGridAlignment.Left, ReportGridFontStyle.Normal, ReportGridCellStyles.Normal);
					}
					report.LineFeed();
				}
				//SEGMENT DETAIL TAB
				report.AddTab("Details by Segment");
				// Each segment gets its own block on the detail tab: counts, the five-column share
				// table with intervals, then its netted share tables. The block reuses the cached
				// shares and se arrays rather than calling GetSegmentResults again.
				foreach (var segment in segments)
				{
					report.Write(segment, ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resulttitle);
					report.LineFeed();
					report.Write("Respondent Count", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel);
					report.Write(simresult.SegmentResults[segment].Count, ReportGridAlignment.Right, ReportGridFontStyle.Normal, ReportGridCellStyles.Normal);
					if(hasweights)
					{
						report.LineFeed();
						report.Write("Weighted Respondent Total", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel);
						report.Write(simresult.SegmentResults[segment].SumWeights, ReportGridAlignment.Right, ReportGridFontStyle.Normal, ReportGridCellStyles.Normal);
						report.LineFeed();
						report.Write("Effective Sample Size", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel);
						report.Write(simresult.SegmentResults[segment].EffectiveSampleSize, ReportGridAlignment.Right, ReportGridFontStyle.Normal, ReportGridCellStyles.Normal);
					}
					report.LineFeed(2);
					report.Write("Label", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
					report.Write(scenario.Settings.SimulationMethod.ToReportTitle(), ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
					report.Write("Std Error", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
					report.Write("Lower 95% CI", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
					report.Write("Upper 95% CI", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
					report.LineFeed();
					for (int optionindex = 0; optionindex < labels.Length; optionindex++)
					{
						report.Write(labels[optionindex], ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel);
						report.Write(shares[segment][optionindex], ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
						if (simresult.SegmentResults[segment].Count > 1 && se[segment][optionindex] != double.Epsilon)
						{
							report.Write(se[segment][optionindex], ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
							report.Write(shares[segment][optionindex] - se[segment][optionindex] * 1.96, ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
							report.Write(shares[segment][optionindex] + se[segment][optionindex] * 1.96, ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
						}
						else
						{
							report.Write("N/A", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
							report.Write("N/A", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
							report.Write("N/A", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
						}
						report.LineFeed();
					}
					report.LineFeed(2);
					if (scenario.Settings.NettedShareVariables.Count > 0 &&
						scenario.Settings.SimulationMethod != SimulationMethod.ChoiceProbabilities &&
						scenario.Settings.SimulationMethod != SimulationMethod.FirstChoiceWithNoise)
					{
						foreach (var nvar in scenario.Settings.NettedShareVariables.Keys)
						{
							string[] varlabels;
							double[] segmentvar;
							double[] segmentvarse;
							// Netted results are requested with the current segment name instead
							// of "Total". The N/A test also checks this segment's count.
							GetNettedVariableResults(scenario, attinfo, optionlabels, simresult, segment, nvar, out varlabels, out segmentvar, out segmentvarse);
							report.Write("Netted Share: "+nvar, ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resulttitle);
							report.LineFeed();
							report.Write("Label", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
							report.Write(scenario.Settings.SimulationMethod.ToReportTitle(), ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
							report.Write("Std Error", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
							report.Write("Lower 95% CI", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
							report.Write("Upper 95% CI", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
							report.LineFeed();
							for (int vindex = 0; vindex < varlabels.Length; vindex++)
							{
								report.Write(varlabels[vindex], ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel);
								report.Write(segmentvar[vindex], ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
								if (simresult.SegmentResults[segment].Count > 1 && segmentvarse[vindex] != double.Epsilon)
								{
									report.Write(segmentvarse[vindex], ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
									report.Write(segmentvar[vindex] - segmentvarse[vindex] * 1.96, ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
									report.Write(segmentvar[vindex] + segmentvarse[vindex] * 1.96, ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
								}
								else
								{
									report.Write("N/A", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
									report.Write("N/A", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
									report.Write("N/A", ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
								}
								report.LineFeed();
							}
							report.LineFeed();
						}
						report.LineFeed();
					}
				}
			}

			//RESULTS BY RESPONDENT TAB
			if (scenario.Settings.SaveIndividualResults)
			{
				// This tab appears only when the settings save per-respondent results, in both the
				// segmented and unsegmented layouts. Its columns follow optionlabels, not the
				// Total labels, so extra products get their own columns too.
				report.AddTab("Individual Results");
				report.Write("Individual Results", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resulttitle);
				report.LineFeed(2);
				report.Write("ID", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
				foreach (var option in optionlabels)
				{
					report.Write(option, ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
				}
				// A netted column is added only when every label of that netted variable appears
				// in optionlabels. The row loop applies the same test, so each sum stays under its
				// header.
				foreach(var nvar in scenario.Settings.NettedShareVariables.Keys)
				{
					if(scenario.Settings.NettedShareVariables[nvar].All(p => optionlabels.Contains(p)))
						report.Write("[Netted Share] "+nvar, ReportGridAlignment.Left, ReportGridFontStyle.Bold, _columnheadercentered);
				}
				report.LineFeed();
				// Each respondent row writes the ID, then every entry of resultvalues, then the
				// netted sums. The row width comes from resultvalues.Length, so its entries are
				// read as lining up with optionlabels.
				for (int indrespondent = 0; indrespondent < simresult.IndividualResultCount; indrespondent++)
				{
					string respondentid = String.Empty;
					double[] resultvalues = null;
					simresult.GetIndividualResult(indrespondent, out respondentid, out resultvalues);
					report.Write(respondentid, ReportGridAlignment.Left, ReportGridFontStyle.Normal, _resultlabel);
					for (int optionindex = 0; optionindex < resultvalues.Length; optionindex++)
					{
						report.Write(resultvalues[optionindex], ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
					}
					foreach(var nvar in scenario.Settings.NettedShareVariables.Keys)
					{
						var nettedlabels = scenario.Settings.NettedShareVariables[nvar];
						if(nettedlabels.All(p => optionlabels.Contains(p)))
						{
							// Maps each netted label to its position in optionlabels, then sums
							// the respondent's values at those positions. Example: labels A, B, C,
							// netted set {A, C} and values 0.2, 0.5, 0.3 give positions 0 and 2,
							// so the sum is 0.5.
							var nettedlabelids = nettedlabels.Select(x => optionlabels.IndexOf(l => l==x)).ToArray();
							var nettedvalue = resultvalues.Where((s, idx) => nettedlabelids.Contains(idx)).Sum();
							report.Write(nettedvalue, ReportGridAlignment.Right, ReportGridFontStyle.Normal, _resultlabel, segmentundui);
						}
					}
					report.LineFeed();
				}
			}
			//SIMULATION SETTINGS TAB
			report.AddTab("Simulation Settings");
			// Runs shorter than five seconds show only the finish time. Longer runs show start and
			// finish times, with the elapsed span after the finish time. All times use the
			// application culture's short date and short time patterns.
			var span = simresult.FinishTime-simresult.StartTime;
			var culture = ((BRASATEC.Application.IApplicationSettings)SimulatorApp.AppSettings).CurrentCulture;
			if(span.TotalSeconds < 5)
			{
				report.Write("Simulation Time", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resultheader);
				report.Write(simresult.FinishTime.ToString(culture.DateTimeFormat.ShortDatePattern + " " + culture.DateTimeFormat.ShortTimePattern), ReportGridAlignment.Left, ReportGridFontStyle.Normal, _resultlabel);
				report.LineFeed();
			}
			else
			{
				report.Write("Simulation Start Time", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resultheader);
				report.Write(simresult.StartTime.ToString(culture.DateTimeFormat.ShortDatePattern + " " + culture.DateTimeFormat.ShortTimePattern), ReportGridAlignment.Left, ReportGridFontStyle.Normal, _resultlabel);
				report.LineFeed();
				report.Write("Simulation Finish Time", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resultheader);
				report.Write(simresult.FinishTime.ToString(culture.DateTimeFormat.ShortDatePattern + " " + culture.DateTimeFormat.ShortTimePattern) + " (" + span.ToFriendlyTimeString() + ")", ReportGridAlignment.Left, ReportGridFontStyle.Normal, _resultlabel);
				report.LineFeed();
			}
			// The method description comes first. Any extra key/value pairs carried by the
			// simulation result follow, one label and value row each.
			report.Write("Simulation Method", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resultheader);
			report.Write(scenario.Settings.SimulationMethod.ToDescription(), ReportGridAlignment.Left, ReportGridFontStyle.Normal, _resultlabel);
			report.LineFeed();
			foreach (var kvp in simresult.SummaryInfo)
			{
				report.Write(kvp.Key, ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resultheader);
				report.Write(kvp.Value, ReportGridAlignment.Left, ReportGridFontStyle.Normal, _resultlabel);
				report.LineFeed();
			}
			// Multistore rows are written only when multistore is switched on: the availability
			// method first, then the trip count.
			if (scenario.Settings.ExternalEffectsSettings.UseMultistore)
			{
				report.Write("Product Availability Method", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resultheader);
				report.Write(scenario.Settings.ExternalEffectsSettings.MultiStoreSettings.Type.ToDescription(), ReportGridAlignment.Left, ReportGridFontStyle.Normal, _resultlabel);
				report.LineFeed();
				// With RandomFirstChoice and more than three trips, the report prints a fixed text
				// of 3 with a note instead of the configured count. Any other method, or a count
				// of three or fewer, prints the configured TripCount.
				if (scenario.Settings.SimulationMethod == SimulationMethod.RandomFirstChoice && scenario.Settings.ExternalEffectsSettings.MultiStoreSettings.TripCount > 3)
				{
					report.Write("Trip Count", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resultheader);
					report.Write("3 (Automatically reduced by RFC for performance)", ReportGridAlignment.Left, ReportGridFontStyle.Normal, _resultlabel);
					report.LineFeed();
				}
				else
				{
					report.Write("Trip Count", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resultheader);
					report.Write(scenario.Settings.ExternalEffectsSettings.MultiStoreSettings.TripCount, ReportGridAlignment.Left, ReportGridFontStyle.Normal, _resultlabel);
					report.LineFeed();
				}
				// Store count, and the number of respondents with store info, are reported only
				// for the Manual multistore data type. The respondent count also requires
				// per-respondent store hit probabilities to be enabled.
				if(scenario.Settings.ExternalEffectsSettings.MultiStoreSettings.Type == MultiStoreSimulatorSettings.DataType.Manual)
				{
					report.Write("Store Count", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resultheader);
					report.Write(scenario.Settings.ExternalEffectsSettings.MultiStoreSettings.StoreLabels.Count(), ReportGridAlignment.Left, ReportGridFontStyle.Normal, _resultlabel);
					report.LineFeed();
					if(scenario.Settings.ExternalEffectsSettings.MultiStoreSettings.UseRespondentStoreHitProbabilities)
					{
						report.Write("Respondents with store info", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resultheader);
						report.Write(scenario.Settings.ExternalEffectsSettings.MultiStoreSettings.RespondentStoreHitProbabilities.Count(), ReportGridAlignment.Left, ReportGridFontStyle.Normal, _resultlabel);
						report.LineFeed();
					}
				}
			}
			// When awareness data is used, the summary reports how many respondents it covers,
			// counted from RespondentProductAwareness.
			if (scenario.Settings.ExternalEffectsSettings.UseProductAwareness)
			{
				report.Write("Product Awareness Summary", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resultheader);
				report.Write(string.Format("Using data for {0} respondents", scenario.Settings.ExternalEffectsSettings.RespondentProductAwareness.Count()), ReportGridAlignment.Left, ReportGridFontStyle.Normal, _resultlabel);
				report.LineFeed();
			}
			if (scenario.Settings.ExternalEffectsSettings.UseShareAdjustment)
			{
				report.Write("Share Adjustment Method", ReportGridAlignment.Left, ReportGridFontStyle.Bold, _resultheader);
				report.Write(scenario.Settings.ExternalEffectsSettings.ShareAdjustmentMethod.ToDescription(), ReportGridAlignment.Left, ReportGridFontStyle.Normal, _resultlabel);
				report.LineFeed();
			}
			// Detailed charts stay null for ChoiceProbabilities and FirstChoiceWithNoise.
			// Otherwise one chart data set is built per segment, skipping an empty Other segment
			// just as the tables do.
			Dictionary<string, CategoricalChartDataCollection> detailedcharts = null;
			if (scenario.Settings.SimulationMethod != SimulationMethod.ChoiceProbabilities &&
				scenario.Settings.SimulationMethod != SimulationMethod.FirstChoiceWithNoise)
			{
				detailedcharts = new Dictionary<string, CategoricalChartDataCollection>();
				var segments = simresult.SegmentLabels.ToArray();
				if (segments.Contains("Other") && simresult.SegmentResults["Other"].Count == 0)
				{
					segments = segments.Where(l => l != "Other").ToArray();
				}
				foreach (var segment in segments)
				{
					string[] currentlabels;
					double[] currentshares;
					double[] currentse;
					GetSegmentResults(scenario, attinfo, optionlabels, extraproducts, simresult, segment, out currentlabels, out currentshares, out currentse);
					// Detailed charts pass true as the last constructor argument. The series below
					// pass false there only for ChoiceProbabilities. All of them pass
					// showconfidenceintervals as the third argument.
					detailedcharts[segment] = new CategoricalChartDataCollection(currentlabels, currentshares, showconfidenceintervals, true);
				}
			}
			var chartseries = new ObservableCollection<CategoricalChartSeries>();
			var gridseries = new ObservableCollection<CategoricalChartSeries>();
			// A single segment label yields one unlabeled column series and one bar series, both
			// from the Total results. Several labels yield one labeled column and bar pair per
			// segment label.
			if (simresult.SegmentLabels.Count() == 1)
			{
				chartseries.Add(new CategoricalChartSeries { SeriesLabel = string.Empty, Type = Time.ChartType.Column, PercentageScale = showconfidenceintervals, Source = new CategoricalChartDataCollection(labels, totalsharesegment, showconfidenceintervals, scenario.Settings.SimulationMethod != SimulationMethod.ChoiceProbabilities) });
				gridseries.Add(new CategoricalChartSeries { SeriesLabel = string.Empty, Type = Time.ChartType.Bar, PercentageScale = showconfidenceintervals, Source = new CategoricalChartDataCollection(labels, totalsharesegment, showconfidenceintervals, scenario.Settings.SimulationMethod != SimulationMethod.ChoiceProbabilities) });
			}
			else
			{
				// This loop walks simresult.SegmentLabels directly. An Other segment with no
				// respondents therefore still gets a series here, although the tables and detailed
				// charts omit it.
				foreach (var segment in simresult.SegmentLabels)
				{
					string[] currentlabels;
					double[] currentshares;
					double[] currentse;
					GetSegmentResults(scenario, attinfo, optionlabels, extraproducts, simresult, segment, out currentlabels, out currentshares, out currentse);
					chartseries.Add(new CategoricalChartSeries { SeriesLabel = segment, Type = Time.ChartType.Column, PercentageScale = showconfidenceintervals, Source = new CategoricalChartDataCollection(currentlabels, currentshares, showconfidenceintervals, scenario.Settings.SimulationMethod != SimulationMethod.ChoiceProbabilities) });
					gridseries.Add(new CategoricalChartSeries { SeriesLabel = segment, Type = Time.ChartType.Bar, PercentageScale = showconfidenceintervals, Source = new CategoricalChartDataCollection(currentlabels, currentshares, showconfidenceintervals, scenario.Settings.SimulationMethod != SimulationMethod.ChoiceProbabilities) });
				}
			}
			// The graph tab is titled with the simulation method's report title. It takes the
			// detailed charts, which may be null, and both series collections.
			var resulttabdata = GraphResultsTabData.Create(this, scenario.Settings.SimulationMethod.ToReportTitle(),
				detailedcharts, chartseries, gridseries);
			// Assigning a new collection replaces whatever graph tabs were held before with this
			// single tab. The panel is made visible only afterwards.
			ResultGraphTabs = new ObservableCollection<GraphResultsTabData> { resulttabdata };
			GraphPanelVisible = true;
		}
	}
}
