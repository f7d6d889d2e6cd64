/*
 * Handles an XFA choice list field whose selection is stored in the owning form under the field
 * name. The first read of SelectedItem or SelectedItems loads the stored string into
 * selectedItems, guarded by the inherited isLoaded flag. Setting either property replaces the list
 * and writes it back through setFormvalue. When several items are selected, they are stored as one
 * string, with each item wrapped in the separator that PdfNamedAction.ShortStringToString(0x203B,
 * 1) returns.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents an XFA choice list field.
    /// </summary>
    public class XfaChoiceListField : XfaField
    {
        private bool isMultiSelect;
        private List<string> items;
        /// <summary>
        /// Holds only the string given to SetEvents and returned by GetEvents, and nothing in this
        /// class writes it to the form.
        /// </summary>
        private string formValue;
        private List<string> selectedItems;

        /// <summary>
        /// Initializes a new instance of the XfaChoiceListField class.
        /// </summary>
        /// <param name="xfaForm">the source XFA form.</param>
        /// <param name="name">the field name.</param>
        /// <param name="fieldType">the field type.</param>
        /// <param name="items">the item collection.</param>
        /// <param name="isMultiSelect">indicates whether the field is multi-select.</param>
        public XfaChoiceListField(XFAForm xfaForm, string name, string fieldType, List<string> items, bool isMultiSelect)
            : base(xfaForm, name, fieldType)
        {
            this.items = items;
            this.isMultiSelect = isMultiSelect;
            // Starts empty, so SelectedItem returns null until a value is loaded or set.
            this.selectedItems = new List<string>();
        }

        /// <summary>
        /// Gets a value indication whether the field is multi-select.
        /// </summary>
        public bool IsMultiSelect
        {
            get
            {
                return this.isMultiSelect;
            }
        }

        /// <summary>
        /// Gets the item collection.
        /// </summary>
        public List<string> Items
        {
            get
            {
                return this.items;
            }
        }

        internal void SetEvents(string events)
        {
            this.formValue = events;
        }

        /// <summary>
        /// Gets the events of the field.
        /// </summary>
        /// <returns>Returns the events.</returns>
        public string GetEvents()
        {
            return this.formValue;
        }

        /// <summary>
        /// Appends the stored value to selectedItems without clearing the list first, so it depends
        /// on the isLoaded checks in the getters to run only once. A null stored value leaves the
        /// list empty, and a value without the separator becomes a single item.
        /// </summary>
        private void setSelectedItems()
        {
            string tempString = this.XfaForm[this.Name];
            if (tempString != null)
            {
                if (tempString.IndexOf(PdfNamedAction.ShortStringToString(0x203B, 1)) >= 0)
                {
                    string[] tempValues;
                    tempString = tempString.Replace(PdfNamedAction.ShortStringToString(0x203B, 1), "");
                    tempValues = System.Text.RegularExpressions.Regex.Split(tempString, PdfNamedAction.ShortStringToString(0x203B, 1));
                    foreach (string formItem in tempValues)
                    {
                        this.selectedItems.Add(formItem);
                    }
                }
                else
                {
                    this.selectedItems.Add(tempString);
                }
            }
        }
        /// <summary>
        /// Writes selectedItems to the form: an empty list stores an empty string, a single item is
        /// stored as it is, and two or more items are joined with the separator on both sides of
        /// each.
        /// </summary>
        private void setFormvalue()
        {
            if (this.selectedItems.Count == 0)
            {
                this.XfaForm[this.Name] = "";
                return;
            }
            else if (this.selectedItems.Count == 1)
            {
                this.XfaForm[this.Name] = this.selectedItems[0];
                return;
            }
            else
            {
                string formValue = "";
                foreach (string itemString in this.selectedItems)
                {
                    // With S as the separator, items A and B produce S+A+S+S+B+S.
                    formValue += PdfNamedAction.ShortStringToString(0x203B, 1) + itemString + PdfNamedAction.ShortStringToString(0x203B, 1);
                }
                this.XfaForm[this.Name] = formValue;
                return;
            }
        }

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        public string SelectedItem
        {
            get
            {
                if (this.isLoaded == false)
                {
                    this.setSelectedItems();
                    this.isLoaded = true;
                }

                if (this.selectedItems == null || this.selectedItems.Count == 0)
                {
                    return null;
                }
                else
                {
                    // Even for a multi-select field, only the first entry is returned.
                    return this.selectedItems[0];
                }
            }
            // Replaces any current selection with this single value and writes it to the form at
            // once.
            set
            {
                this.selectedItems.Clear();
                this.selectedItems.Add(value);
                this.setFormvalue();
                return;
            }
        }

        /// <summary>
        /// Gets or sets the collection of the selected items.
        /// </summary>
        public List<string> SelectedItems
        {
            get
            {
                if (this.isLoaded == false)
                {
                    this.setSelectedItems();
                    this.isLoaded = true;
                }

                return this.selectedItems;
            }
            set
            {
                this.selectedItems.Clear();
                // Keeps the caller's list by reference, so later changes to that list show through
                // the getter but reach the form only on the next set.
                this.selectedItems = value;
                this.setFormvalue();
                return;
            }
        }
    }
}
