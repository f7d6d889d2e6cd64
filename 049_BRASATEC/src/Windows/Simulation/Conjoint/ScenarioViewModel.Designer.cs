using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Infragistics.Controls.Charts;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Application;
using BRASATEC.Data.Conjoint;
using BRASATEC.Windows;
using BRASATEC.Windows.Application;
using BRASATEC.Windows.Resources;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// viewmodel used for simulation designer
    /// </summary>
    partial class ScenarioViewModel : ViewModelBase
    {
        /// <returns>netted share variables added and product lines with net share variables and the rest removed</returns>
        public static void GetSegmentResults(
            ConjointScenario scenario,
            IAttributeInfo attinfo,
            IEnumerable<string> optionlabels,
            bool none,
            SimulationResult simresult,
            string segment,
            out string[] labels, out double[] shares, out double[] stderrs)
        {
            var shareinfo = simresult.SegmentResults[segment];
            List<string> labels_list = new List<string>(optionlabels);
            List<double> shares_list = new List<double>(shareinfo.Shares);
            List<double> stderrs_list = new List<double>(shareinfo.StandardErrors);

            if (scenario.Settings.SimulationMethod != SimulationMethod.ShareBased &&
                scenario.Settings.SimulationMethod != SimulationMethod.Indiviudal) //use the default
            {
                List<int> removetheseindices = new List<int>();
                foreach (string nfvname in scenario.Settings.NettedShareVariables.Keys)
                {
                    string[] opts = scenario.Settings.NettedShareVariables[nfvname];
                    if (opts != null &&
                        opts.Length >= 2)
                    {
                        var idxs = optionlabels.IndicesOf(x => opts.Contains(x));
                        if (idxs != null &&
                            idxs.Count() != 0 &&
                            idxs.Count() == idxs.Distinct().Count())
                        {
                            double ns = 0.0, nsstderr = 0.0;
                            shareinfo.GetNetShareResult(nfvname, ref ns, ref nsstderr);
                            labels_list.Add(nfvname);
                            shares_list.Add(ns);
                            stderrs_list.Add(nsstderr);
                            removetheseindices.AddRange(idxs.Except(removetheseindices).ToList());
                        }
                    }
                }
                foreach (var rmidx in removetheseindices.OrderByDescending(x => x))
                {
                    labels_list.RemoveAt(rmidx);
                    shares_list.RemoveAt(rmidx);
                    stderrs_list.RemoveAt(rmidx);
                }

                //remove the product using the none option since its share was already calculated
                if (none &&
                    scenario.Settings.NettedShareVariables.Keys.Count() > 0)
                {
                    int noneidx = optionlabels.Count() - removetheseindices.Count() - 1;
                    string label = labels_list[noneidx];
                    double share = shares_list[noneidx];
                    double stderr = stderrs_list[noneidx];
                    labels_list.RemoveAt(noneidx);
                    shares_list.RemoveAt(noneidx);
                    stderrs_list.RemoveAt(noneidx);

                    //add it to the end of the list
                    labels_list.Add(label);
                    shares_list.Add(share);
                    stderrs_list.Add(stderr);
                }
            }

            labels = labels_list.ToArray();
            shares = shares_list.ToArray();
            stderrs = stderrs_list.ToArray();
        }

        void GetNettedVariableResults(
            ConjointScenario scenario,
            IAttributeInfo attinfo,
            IEnumerable<string> optionlabels,
            SimulationResult simresult,
            string segment,
            string nettedvariable,
            out string[] labels, out double[] shares, out double[] stderrs)
        {
            var shareinfo = simresult.SegmentResults[segment];
            if (!scenario.Settings.NettedShareVariables.ContainsKey(nettedvariable))
                throw new Exception("The specified product is not a netted product");
            string[] products = scenario.Settings.NettedShareVariables[nettedvariable];
            int[] productidx = optionlabels.IndicesOf(x => products.Contains(x)).ToArray();
            labels = productidx.Select(i => optionlabels.ElementAt(i)).ToArray();
            shares =
                shareinfo.Shares
                .Where((d, i) => productidx.Contains(i))
                    .ToArray();
            stderrs =
                shareinfo.StandardErrors
                .Where((d, i) => productidx.Contains(i))
                    .ToArray();
        }

        #region Graph results item
        public class GraphResultsTabData : ViewModelBase
        {
            Dictionary<string, ObservableCollection<NumericChartSeries>> sensitivitygraphs;
            Dictionary<string, CategoricalChartDataCollection> piecharts;
            ScenarioViewModel vm;

            private GraphResultsTabData()
            {
                SaveChartImageCommand = new BasicCommand(SaveChartImage);
            }

            public static GraphResultsTabData Create(
                ScenarioViewModel vm,
                string label,
                Dictionary<string, CategoricalChartDataCollection> pie,
                ObservableCollection<CategoricalChartSeries> column,
                ObservableCollection<CategoricalChartSeries> bar
                )
            {
                GraphResultsTabData rv = new GraphResultsTabData();
                rv.vm = vm;
                rv.GraphLabel = label;
                rv.ShowSimulationGraphs = true;
                rv.piecharts = pie;
                rv.ColumnChartSeries = column;
                rv.BarChartSeries = bar;

                if (pie != null)
                {
                    rv.ChartType = ChartType.Pie;
                    rv.ChartSegments = pie.Keys;
                    rv.SelectedChartSegment = pie.Keys.First();
                }
                else
                {
                    rv.ChartType = ChartType.Column;
                }
                rv.ShowSensitivityGraph = false;

                return rv;
            }
            public static GraphResultsTabData Create(
                ScenarioViewModel vm,
                string label,
                Dictionary<string, ObservableCollection<NumericChartSeries>> sensitivity)
            {
                return new GraphResultsTabData()
                {
                    vm = vm,
                    GraphLabel = label,
                    ChartSegments = sensitivity.Keys,
                    ShowSimulationGraphs = false,
                    ShowSensitivityGraph = true,
                    sensitivitygraphs = sensitivity,
                    SelectedChartSegment = sensitivity.Keys.First()
                };
            }

            public string GraphLabel { get; private set; }
            public bool ShowSimulationGraphs { get; private set; }
            public bool ShowSensitivityGraph { get; private set; }

            public bool SegmentedCharts { get { return ChartSegments != null && ChartSegments.Count() > 1; } }
            public IEnumerable<string> ChartSegments { get; private set; }
            string selectedchartsegment = string.Empty;
            public string SelectedChartSegment
            {
                get { return selectedchartsegment; }
                set
                {
                    selectedchartsegment = value;
                    this.RaisePropertyChanged("SelectedChartSegment");
                    this.RaisePropertyChanged("SelectedPieChart");
                    this.RaisePropertyChanged("SelectedSensitivityGraph");
                }
            }

            ChartType charttype;
            public ChartType ChartType
            {
                get { return charttype; }
                set
                {
                    charttype = value;
                    this.RaisePropertyChanged("ChartType");
                    this.RaisePropertyChanged("ChartTypeIndex");
                }
            }
            public int ChartTypeIndex
            {
                get
                {
                    switch (charttype)
                    {
                        case ChartType.Pie: return 0;
                        case ChartType.Bar: return 1;
                        case ChartType.Column: return 2;
                        default: throw new Exception("invalid chart type");
                    }
                }
                set
                {
                    switch (value)
                    {
                        case 0: charttype = ChartType.Pie; break;
                        case 1: charttype = ChartType.Bar; break;
                        case 2: charttype = ChartType.Column; break;
                    }
                    this.RaisePropertyChanged("ChartType");
                    this.RaisePropertyChanged("ChartTypeIndex");
                }
            }

            public bool ArePieChartsAvailable { get { return piecharts != null && piecharts.Count() > 0; } }
            public CategoricalChartDataCollection SelectedPieChart { get { if (piecharts == null) return null; return piecharts[this.SelectedChartSegment]; } }

            public ObservableCollection<CategoricalChartSeries> ColumnChartSeries { get; private set; }
            public ObservableCollection<CategoricalChartSeries> BarChartSeries { get; private set; }

            public ObservableCollection<NumericChartSeries> SelectedSensitivityGraph { get { if (sensitivitygraphs == null) return null; return sensitivitygraphs[this.SelectedChartSegment]; } }

            #region Save chart image
            public BasicCommand SaveChartImageCommand { get; set; }
            private void SaveChartImage(object parameter)
            {
                if (parameter == null)
                    return;

                //create bitmap
                RenderTargetBitmap rtb = null;
                if (parameter is XamPieChart)
                {
                    var chart = (XamPieChart)parameter;
                    rtb = new RenderTargetBitmap((int)chart.ActualWidth, (int)chart.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                    rtb.Render(chart);
                }
                else if (parameter is XamDataChart)
                {
                    var chart = (XamDataChart)parameter;
                    rtb = new RenderTargetBitmap((int)chart.ActualWidth, (int)chart.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                    rtb.Render(chart);
                }
                else
                    return;

                //get file name
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.Title = "Save Image";
                dlg.DefaultExt = ".png";
                dlg.Filter = "PNG Files (*.png)|*.png";
                dlg.FileName = System.IO.Path.Combine(dlg.InitialDirectory, vm.Label + ".png");

                // Show save file dialog box
                bool? result = dlg.ShowDialog();

                // Process save file dialog box results
                if (result == true)
                {
                    using (var stream = dlg.OpenFile())
                    {
                        PngBitmapEncoder encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(rtb));
                        encoder.Save(stream);
                    }

                    if (MessageBox.Show("The file saved successfully.  Would you like to open it?", "Export successful", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        System.Diagnostics.Process go = new System.Diagnostics.Process();
                        go.StartInfo.FileName = dlg.FileName;
                        go.StartInfo.Verb = "open";
                        go.Start();
                    }
                }
            }
            #endregion
        }
        #endregion

        #region standard sensitivity result item
        public class StandardSensitivityResultItem
        {
            public int Product { get; set; }
            public int Attribute { get; set; }
            public double Value { get; set; }
            public SimulationResult.SensitivityResultInfo Result { get; set; }
        }
        #endregion

        #region Simulation Run Info
        public class SimulationRunInfo
        {
            public Window ParentWindow { get; set; }
            public string SelectedUtilityRun { get; set; }
            public IUserInteraction UserInteraction { get; set; }
        }
        #endregion
    }
}
