// The segment choices of a scenario, which no part holds, written from
// ScenarioViewModel.UpdateSegmentAndWeightInfo and SegmentationProvider (049).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
	/// <summary>
	/// A demographic variable (Parent null) with its categories as SubCategories, or one category.
	/// Checking a variable checks or clears all its categories; a category's change makes its
	/// variable checked when all are, cleared when none are, else indeterminate (null).
	/// </summary>
	public class SegmentsViewModel : ViewModelBase
	{
		private bool? ischecked = false;
		private bool isdirty;
		private bool updating;

		public SegmentsViewModel(SegmentsViewModel parent)
		{
			Parent = parent;
			SubCategories = new ObservableCollection<SegmentsViewModel>();
		}

		public SegmentsViewModel Parent { get; private set; }
		public string Name { get; set; }
		public ObservableCollection<SegmentsViewModel> SubCategories { get; private set; }

		public event EventHandler IsDirtyChanged;

		public bool? IsChecked
		{
			get { return ischecked; }
			set
			{
				if (value == ischecked) return;
				ischecked = value;
				RaisePropertyChanged("IsChecked");
				IsDirty = true;
				if (updating) return;
				updating = true;
				if (value.HasValue)
					foreach (var c in SubCategories) c.IsChecked = value;
				if (Parent != null && !Parent.updating && Parent.SubCategories.Contains(this))
				{
					Parent.updating = true;
					Parent.IsChecked = Parent.SubCategories.All(c => c.IsChecked == true) ? true
						: Parent.SubCategories.All(c => c.IsChecked == false) ? (bool?)false : null;
					Parent.updating = false;
				}
				updating = false;
			}
		}

		/// <summary>A copy under <paramref name="parent"/>, with copies of the categories and their checked states.</summary>
		public SegmentsViewModel Clone(SegmentsViewModel parent)
		{
			var copy = new SegmentsViewModel(parent) { Name = Name, ischecked = ischecked };
			foreach (var c in SubCategories) copy.SubCategories.Add(c.Clone(copy));
			return copy;
		}

		public bool IsDirty
		{
			get { return isdirty; }
			private set
			{
				isdirty = value;
				RaisePropertyChanged("IsDirty");
				IsDirtyChanged?.Invoke(this, EventArgs.Empty);
			}
		}
	}
}
