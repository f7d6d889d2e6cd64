using System.Collections.Generic;

namespace Spire.Windows.Data
{
    /// <summary>
    /// Represents a summary row entry that displays summary values at a particular level
    /// in a data control grouped view.
    /// </summary>
    internal class SummaryRecordEntry : NodeEntry
    {
        /// <summary>
        /// Summary results shown for this entry's group level.
        /// </summary>
        private List<AggregateState> _summaryValues;
        private ISummaryRow _summaryRowAxis;
        /// <summary>
        /// The level says which grouping depth these summaries belong to; the parent is the group
        /// entry that holds this row.
        /// </summary>
        public SummaryRecordEntry(NodeEntry parentGroupEntry, int level)
          : base(parentGroupEntry, level)
        {
            // The list is never null while live, so callers can add to it without checking.
            this.SummaryValues = new List<AggregateState>();
        }
        protected override void DisposeCore(bool value)
        {
            // The base is released first, and then the summary values and the row reference are
            // cleared.
            base.DisposeCore(value);
            // Managed state is cleared only on an explicit dispose, not when called with false.
            if (value == true)
            {
                this.SummaryValues.Clear();
                this.SummaryRow = null;
            }
        }
        
        public List<AggregateState> SummaryValues
        {
            get { return _summaryValues; }
            // The setter is private: callers change the list contents, not the list itself.
            private set { _summaryValues = value; }
        }
        /// <summary>
        /// The summary row definition used for this entry; it is null once the entry is disposed.
        /// </summary>
        public ISummaryRow SummaryRow
        {
            get { return _summaryRowAxis; }
            set { _summaryRowAxis = value; }
        }

    }
    /// <summary>
    /// Holds one filter condition; FilterValue is untyped, and how it is compared depends on
    /// FilterType and PredicateType.
    /// </summary>
    internal class FilterPredicate
    {
        public FilterPredicate()
        {
        }

        public Spire.Linq.FilterType FilterType { get; set; }
        public object FilterValue { get; set; }
        public PredicateType PredicateType { get; set; }
        public Spire.Linq.FilterBehavior FilterBehavior { get; set; }
        /// <summary>
        /// Defaults to false, so text matching ignores case unless this is set.
        /// </summary>
        public bool IsCaseSensitive { get; set; }
    }
}
namespace Spire.Windows.Controls
{
    /// <summary>
    /// Represents DateEditor control class.
    /// </summary>
    internal class NSprDateEditor : SprDateEditor
    {
        #region static private methods
        
        /// <summary>
        /// Initializes the static members of the <see cref="NSprDateEditor"/> class.
        /// </summary>
        static NSprDateEditor()
        {
        }
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="NSprDateEditor"/> class.
        /// </summary>
        public NSprDateEditor()
        {
        }
        #endregion
    }

    /// <summary>
    /// Thin subclass that adds no members; its static and instance constructors are empty.
    /// </summary>
    internal class NSprButton : SprButton
    {
        /// <summary>
        /// Initializes the static members of the <see cref="NSprButton"/> class.
        /// </summary>
        static NSprButton()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="NSprButton"/> class.
        /// </summary>
        public NSprButton()
        {
        }
    }

    /// <summary>
    /// Represents a control that allows you to add drop-down menu commands to a button. 
    /// </summary>
    internal class NSplitButtonAdv : SplitButtonAdv
    {
        /// <summary>
        /// Initializes the static members of the <see cref="NSplitButtonAdv"/> class.
        /// </summary>
        static NSplitButtonAdv()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="NSplitButtonAdv"/> class.
        /// </summary>
        public NSplitButtonAdv()
        {
        }
    }

    /// <summary>
    /// Represents the skin storage used to store the default skins.
    /// </summary>
    internal class NSkinStorage : SkinStorage
    {
        /// <summary>
        /// Initializes the static members of the <see cref="NSkinStorage"/> class.
        /// </summary>
        static NSkinStorage()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="NSkinStorage"/> class.
        /// </summary>
        public NSkinStorage()
        {
        }
    }
    #region DoubleTextBox
    /// <summary>
    /// Thin subclass with an empty static constructor; its behaviour comes entirely from
    /// DoubleTextBox.
    /// </summary>
    internal class NDoubleTextBox : DoubleTextBox
    {
        static NDoubleTextBox()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="NDoubleTextBox"/> class.
        /// </summary>
        public NDoubleTextBox()
        {
        }
    }
    #endregion DoubleTextbox
}
