// One conditional price table, which no part holds, written from its callers in
// ConditionalPricingViewModel and AddConditionalPriceTableWindow: one row a combination of the
// participating attributes' levels (the price attribute varying fastest; "N/A" marks a missing
// level), with the row's Value and Displayed Text, read from and written back to the exercise's
// IConditionalPriceInfo (levels 1-based, 0 for N/A).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using BRASATEC.Data.Conjoint;
using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    class ConditionalPricingTableViewModel : ViewModelBase
    {
        private const string NotAvailable = "N/A";
        private ConditionalPricingViewModel parent;
        private IAttributeInfo attinfo;
        private bool isdirty;

        private ConditionalPricingTableViewModel()
        {
            ConditionalPriceRows = new DynamicDictionaryCollection();
            CloseWindowSaveCommand = new BasicCommand(CloseWindowSave, p => AttributeChoices.Any(c => c.IsChecked));
            CloseWindowCancelCommand = new BasicCommand(CloseWindowCancel);
        }

        public static ConditionalPricingTableViewModel FromModel(ConditionalPricingViewModel parent, IAttributeInfo attinfo, int priceattidx, int[] participatingattidxs,
            int[][] tuples, string[] labels, double[] values, bool enabled)
        {
            var vm = new ConditionalPricingTableViewModel { parent = parent, attinfo = attinfo, PriceAttributeIdx = priceattidx, ParticipatingAttributeIndices = participatingattidxs, IsIncluded = enabled };
            for (int r = 0; r < tuples.Length; r++)
            {
                var row = new BindableDynamicDictionary();
                for (int a = 0; a < participatingattidxs.Length; a++)
                    row[attinfo.GetAttributeLabel(participatingattidxs[a])] = tuples[r][a] == 0 ? NotAvailable : attinfo.GetAttributeLevelLabel(participatingattidxs[a], tuples[r][a] - 1);
                row["Value"] = double.IsNaN(values[r]) ? string.Empty : values[r].ToString(CultureInfo.CurrentCulture);
                row["Displayed Text"] = labels[r] ?? string.Empty;
                vm.ConditionalPriceRows.Add(row);
            }
            vm.ConditionalPriceRows.CollectionChanged += (s, e) => vm.IsDirty = true;
            return vm;
        }

        /// <summary>A table the user sets up in AddConditionalPriceTableWindow: first the price attribute, then those it depends on.</summary>
        public static ConditionalPricingTableViewModel CreateNew(ConditionalPricingViewModel parent, IAttributeInfo attinfo)
        {
            var vm = new ConditionalPricingTableViewModel { parent = parent, attinfo = attinfo, IsIncluded = true };
            var labels = Enumerable.Range(0, attinfo.AttributeCount).Select(attinfo.GetAttributeLabel).ToList();
            vm.AttributeLabels = labels;
            vm.PriceAttributeIdx = Enumerable.Range(0, attinfo.AttributeCount).FirstOrDefault(attinfo.GetAttributeIsPrice);
            vm.AttributeChoices = labels.Select((l, i) => new CheckBoxOption(l, false, i)).ToList();
            return vm;
        }

        public List<string> AttributeLabels { get; private set; }
        public List<CheckBoxOption> AttributeChoices { get; private set; } = new List<CheckBoxOption>();

        public string PricingTableName { get; set; }
        public int PriceAttributeIdx { get; set; }
        /// <summary>The attributes of a row, the price attribute among them.</summary>
        public int[] ParticipatingAttributeIndices { get; private set; } = new int[0];
        public DynamicDictionaryCollection ConditionalPriceRows { get; private set; }
        public bool IsIncluded { get; set; }
        public bool UseMissingLevels { get; set; }
        public bool IsExpanded { get; set; }
        /// <summary>The table belongs to the exercise's shared (external) tables, not the local ones.</summary>
        public bool ExternalReadOnly { get; set; }

        public event EventHandler IsDirtyChanged;
        public bool IsDirty
        {
            get { return isdirty; }
            set
            {
                isdirty = value;
                IsDirtyChanged?.Invoke(this, EventArgs.Empty);
                RaisePropertyChanged("IsDirty");
            }
        }

        /// <summary>Every combination of the participating levels (with N/A for the others when missing levels are used), blank values.</summary>
        public void FillPriceRowsFromScratch()
        {
            var atts = ParticipatingAttributeIndices.Where(a => a != PriceAttributeIdx).Concat(new[] { PriceAttributeIdx }).ToArray();
            ParticipatingAttributeIndices = atts;
            var levels = atts.Select(a => Enumerable.Range(1, attinfo.GetAttributeLevelCount(a)).Concat(UseMissingLevels && a != PriceAttributeIdx ? new[] { 0 } : new int[0]).ToArray()).ToArray();
            IEnumerable<int[]> tuples = new[] { new int[0] };
            foreach (var l in levels) tuples = tuples.SelectMany(t => l.Select(v => t.Concat(new[] { v }).ToArray())).ToList();
            ConditionalPriceRows.Clear();
            foreach (var tuple in tuples)
            {
                var row = new BindableDynamicDictionary();
                for (int a = 0; a < atts.Length; a++)
                    row[attinfo.GetAttributeLabel(atts[a])] = tuple[a] == 0 ? NotAvailable : attinfo.GetAttributeLevelLabel(atts[a], tuple[a] - 1);
                row["Value"] = string.Empty;
                row["Displayed Text"] = string.Empty;
                ConditionalPriceRows.Add(row);
            }
        }

        public int[][] GetTuples()
        {
            return ConditionalPriceRows.Select(row => ParticipatingAttributeIndices.Select(a =>
            {
                string text = row[attinfo.GetAttributeLabel(a)] as string;
                return text == NotAvailable ? 0 : attinfo.GetAttributeLevelLabels(a).ToList().IndexOf(text) + 1;
            }).ToArray()).ToArray();
        }

        /// <summary>Each row's Value; NaN where it is blank.</summary>
        public double[] GetValues()
        {
            return ConditionalPriceRows.Select(row =>
            {
                double d;
                return double.TryParse(row["Value"] as string, NumberStyles.Float, CultureInfo.CurrentCulture, out d) ? d : double.NaN;
            }).ToArray();
        }

        public string[] GetLabels()
        {
            return ConditionalPriceRows.Select(row => (row["Displayed Text"] as string) ?? string.Empty).ToArray();
        }

        public BasicCommand CloseWindowSaveCommand { get; private set; }
        public BasicCommand CloseWindowCancelCommand { get; private set; }

        /// <summary>The checked attributes and the price attribute take part; the table counts as made (dirty).</summary>
        private void CloseWindowSave(object parameter)
        {
            ParticipatingAttributeIndices = AttributeChoices.Where(c => c.IsChecked && c.Index != PriceAttributeIdx).Select(c => c.Index).Concat(new[] { PriceAttributeIdx }).ToArray();
            IsDirty = true;
            (parameter as Window)?.Close();
        }

        private void CloseWindowCancel(object parameter)
        {
            IsDirty = false;
            (parameter as Window)?.Close();
        }
    }
}
