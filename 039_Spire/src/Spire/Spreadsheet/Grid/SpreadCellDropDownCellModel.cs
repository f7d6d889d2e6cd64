/*
 * Converts between stored values and shown or typed text for drop-down cells, using either the
 * style's ChoiceList or a bound ItemsSource with display and value members. A single
 * GridListModel, created per cell model, is shared by every style this model handles.
 * TrySetCellValue, FindChoiceIndex and GetDisplayText therefore call SyncChoiceList before any
 * lookup, which points that list model at the current style's source and members. GetPreferredSize
 * builds on the text measurement by adding margins, borders and extra width. The file also defines
 * cancellable event data that records whether the drop-down is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Cancellable event data whose open-state flag is set once in the constructor and exposed
    /// read-only.
    /// </summary>
    internal class SpreadCellShowingDropDownEventArgs : CancelEventArgs
    {
        private bool m_isDropDownOpen = false;

        public SpreadCellShowingDropDownEventArgs(bool isDropDownOpen)
        {
            this.m_isDropDownOpen = isDropDownOpen;
        }

        public bool IsDropDownOpen
        {
            get
            {
                return this.m_isDropDownOpen;
            }
        }

    }


    internal class SpreadCellDropDownCellModel<T> : SpreadCellModel<T>, IGridListModel where T : ISpreadCellRenderer, new()
    {
        private GridListModel m_gridListModel;

        public SpreadCellDropDownCellModel()
        {
            // Created once here and only replaced through the private setter, so later styles
            // reuse it and rebind it through SyncChoiceList.
            this.ListModel = new GridListModel();
        }

        protected override Size MeasureCellSize(int unloadedRowIndex, int unloadedColumnIndex, GridStyleInfo style, GridQueryBounds bounds)
        {
            String text = default(String);
            if (style.CellValue == null)
                text = string.Empty;
            else
                text = style.CellValue.ToString();

            // Empty cells are measured with a placeholder string rather than with no text at all.
            if (string.IsNullOrEmpty(text))
                text = SpreadCellModelBase.MeasureEmptyCellString;

            Size contentSize = OnCalculateContentSize(unloadedRowIndex, unloadedColumnIndex, style);
            return GridTextBoxPaint.MeasureText(contentSize, text, style, bounds);
        }

        public override Size GetPreferredSize(int unloadedRowIndex, int unloadedColumnIndex, GridStyleInfo style, GridQueryBounds bounds)
        {
            Size size = this.MeasureCellSize(unloadedRowIndex, unloadedColumnIndex, style, bounds);
            // An empty measurement is returned as is, with no margins or extra width added.
            if (size.IsEmpty)
                return Size.Empty;

            Thickness textMargins = style.TextMargins.GetThickness();
            // Left and right text margins are at least 2 each; for example a margin of 0 becomes
            // 2, while 5 stays 5.
            textMargins.Left = Math.Max(textMargins.Left, 2);
            textMargins.Right = Math.Max(textMargins.Right, 2);

            Size measureSize = MeasureBorder(size, textMargins);
            measureSize = MeasureBorder(measureSize, style.BorderMargins.GetThickness());
            // Extra width equal to the system vertical scroll bar width plus 5 is added after the
            // margins and borders.
            measureSize.Width += SystemParameters.VerticalScrollBarWidth + 5;
            return measureSize;
        }

        /// <summary>
        /// Returns the list model used for the drop-down.
        /// </summary>
        public GridListModel ListModel
        {
            get
            {
                return m_gridListModel;
            }
            private set
            {
                m_gridListModel = value;
            }
        }


        public override bool TrySetCellValue(GridStyleInfo style, string value, int rowIndex)
        {
            // Only non-empty text for a cell without a ChoiceList is resolved here; everything
            // else goes to the base implementation.
            if (value.Length > 0 && (style.ChoiceList == null || style.ChoiceList.Count == 0))
            {
                if (style.ItemsSource != null && style.DisplayMember != style.ValueMember)
                {
                    bool isValue = default(bool);
                    int index = default(int);
                    // Syncing first makes GetValueChoice search this style's source and members,
                    // not those of the last style handled.
                    this.SyncChoiceList(style, out isValue);
                    index = this.ListModel.GetValueChoice(value);
                    if (index != -1)
                    {
                        style.CellValue = this.ListModel.GetValueFromIndex(index);
                        return true;
                    }
                    // Unmatched text is rejected only when the style is not editable; editable
                    // cells fall through to the base handling.
                    if (isValue)
                        return false;
                }
                else if (style.ItemsSource != null && style.CellValueType != null && style.CellValueType.IsEnum)
                {
                    // Enum-typed bound cells store the raw text without any lookup.
                    style.CellValue = value;
                    return true;
                }
            }
            return base.TrySetCellValue(style, value, rowIndex);
        }

        /// <summary>
        /// Rebinds only when the source is non-null and differs by reference or by member names; a
        /// null source leaves the list model untouched. The members are cleared before the new
        /// source is assigned, so the new source is never paired with the old member names. Members
        /// are copied only when the style has no ChoiceList. The out value is true when the style
        /// is not editable, whether or not a rebind happened.
        /// </summary>
        public virtual void SyncChoiceList(GridStyleInfo style, out bool result)
        {
            IEnumerable sourceList = this.GetItemsSource(style);

            if (sourceList != null
                && (!object.ReferenceEquals(sourceList, this.ListModel.ItemsSource)
                    || this.ListModel.DisplayMember != style.DisplayMember
                    || this.ListModel.ValueMember != style.ValueMember))
            {
                this.ListModel.ItemsSource = null;
                this.ListModel.DisplayMember = string.Empty;
                this.ListModel.ValueMember = string.Empty;

                this.ListModel.ItemsSource = sourceList;

                if (style.ChoiceList == null || style.ChoiceList.Count == 0)
                {
                    this.ListModel.DisplayMember = style.DisplayMember;
                    this.ListModel.ValueMember = style.ValueMember;
                }
            }

            result = style.IsEditable == false;
        }

        /// <summary>
        /// Returns -1 for null or empty-string values. Without a ChoiceList the bound source is
        /// searched, giving -1 if none is bound. With a ChoiceList only strings are matched, so any
        /// other type gives -1.
        /// </summary>
        public int FindChoiceIndex(GridStyleInfo style, object value)
        {
            if (value == null)
                return -1;

            if (value is string && value.Equals(string.Empty))
                return -1;

            if (style.ChoiceList == null || style.ChoiceList.Count == 0)
            {
                bool hasValueCollection = default(bool);
                this.SyncChoiceList(style, out hasValueCollection);
                if (this.ListModel.ItemsSource == null)
                    return -1;
                return this.ListModel.GetValueChoice(value);
            }

            if (value is string)
                return style.ChoiceList.IndexOf((string)value);

            return -1;
        }

        /// <summary>
        /// Overridable source lookup; the default casts the list model to GridModel and asks it for
        /// the style's choices.
        /// </summary>
        public virtual IEnumerable GetItemsSource(GridStyleInfo style)
        {
            return ((GridModel)this.ListModel).GetChoices(style);
        }

        public override string GetDisplayText(GridStyleInfo style, object value)
        {
            bool isValue = default(bool);
            int index;

            if (style.ChoiceList != null && style.ChoiceList.Count != 0)
            {
                // ChoiceList text is used only while the list model has a current index; otherwise
                // the base text is returned.
                if (this.ListModel.CurrentIndex > -1)
                {
                    bool hasValueCollection = default(bool);
                    this.SyncChoiceList(style, out hasValueCollection);
                    index = this.FindChoiceIndex(style, value);
                    // The index comes from the list model, so it is bounds-checked against the
                    // ChoiceList before use.
                    if (index > -1 && index < style.ChoiceList.Count)
                    {
                        return style.ChoiceList[index];
                    }
                }
            }
            else if (style.ItemsSource != null && style.DisplayMember != style.ValueMember)
            {
                this.SyncChoiceList(style, out isValue);
                if (this.ListModel.ItemsSource != null)
                {
                    if (style.ValueMember == string.Empty)
                    {
                        // With no value member, only object values are looked up as items; a
                        // string or a primitive such as the int 5 skips to the editability check.
                        if (value != null && !(value is string) && !value.GetType().IsPrimitive)
                            return this.ListModel.GetValueText(value);

                        if (isValue)
                            return string.Empty;
                    }
                    else
                    {
                        object vl;
                        // Null or empty-text values are looked up as null.
                        if (value == null || value.ToString() == string.Empty)
                            vl = null;
                        else
                            vl = value;

                        index = this.ListModel.GetValueChoice(vl);
                        if (index != -1)
                        {
                            return this.ListModel.GetValueText(this.ListModel.GetValueFromIndex(index));
                        }

                        // A value not found in a non-editable bound cell is shown as empty rather
                        // than as its raw text.
                        if (isValue)
                            return string.Empty;
                    }
                }
            }
            return base.GetDisplayText(style, value);
        }

        public override string FormatDisplayText(GridStyleInfo style, object value, int rowIndex)
        {
            // The row index is not used; formatting is the same as GetDisplayText.
            return this.GetDisplayText(style, value);
        }

        public object ResolveValue(object value, string PropertyName, object controlValue)
        {
            // Reads the named property of the given item through ListBindingHelper.
            return ListBindingHelper.GetPropertyValue(value, PropertyName, controlValue);
        }
    }
}
