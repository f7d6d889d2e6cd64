/*
 * Holds an XFA choice list's items and selection. The selection is loaded from the form's value
 * under the field name on the first read of SelectedItem or SelectedItems, and it is written back
 * on every assignment. One selection is stored as the bare item, none as an empty string, and
 * several as each item wrapped in double quotes. The events text is only stored and returned.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace LanvoDex.Widget
{
    public class XfaChoiceListField : XfaField
    {
		private List<string> items;
		private List<string> selectedItems;
		private bool isMultiSelect;
		private string events;
		public XfaChoiceListField(XFAForm xfaForm, string name, string fieldType, List<string> items, bool isMultiSelect)
			: base(xfaForm, name, fieldType)
		{
			this.items = items;
			this.selectedItems = new List<string>();
			this.isMultiSelect = isMultiSelect;
		}

		/// <summary>
		/// Gets whether the multi select choice list.
		/// </summary>
		public bool IsMultiSelect { get { return this.isMultiSelect; } }
		/// <summary>
		/// Gets the list of item's name.
		/// </summary>
		public List<string> Items { get { return this.items; } }

		internal void SetEvents(string events)
		{
			this.events = events;
		}

		public string GetEvents()
		{
			return this.events;
		}

		private void LoadSelectedItems()
		{
			string value = XfaForm[Name];
			if (value != null)
			{
				if (value.IndexOf("," + ((char)(byte)34)) >= 0)
				{
					value = value.Replace("," + ((char)(byte)34), "");
					string[] temp = Regex.Split(value, "," + ((char)(byte)34));
					for (int i = 0; i < temp.Length; i++)
					{
						string temp1 = temp[i];
						this.selectedItems.Add(temp1);
					}
				}
				else
				{
					this.selectedItems.Add(value);
				}
			}
		}

		private void SaveSelectedItems()
		{
			// Example: ["A","B"] is written as "A""B", with each item in its own quotes and no
			// separator between them.
			if (selectedItems.Count == 1)
			{
				XfaForm[Name] = selectedItems[0];
			}
			else if (selectedItems.Count == 0)
			{
				XfaForm[Name] = "";
			}
			else
			{
				string selections = "";
				foreach (string se in selectedItems)
				{
					selections = selections + ((char)34) + se + ((char)34);
				}
				XfaForm[Name] = selections;
			}
		}

		public string SelectedItem
		{
			get
			{
				if (!isLoaded)
				{
					LoadSelectedItems();
					isLoaded = true;
				}
				if (this.selectedItems != null)
				{
					// Returns the first selection, or null when nothing is selected.
					if (selectedItems.Count > 0)
					{
						return selectedItems[0];
					}
					else
					{
						return null;
					}
				}
				return null;
			}
			set
			{
				// Replaces any previous selection with just this value before writing it back.
				selectedItems.Clear();
				selectedItems.Add(value);
				SaveSelectedItems();
			}
		}

		/// <summary>
		/// Gets the list of selected item's name.
		/// </summary>
		public List<string> SelectedItems
		{
			get
			{
				if (!isLoaded)
				{
					LoadSelectedItems();
					isLoaded = true;
				}
				return this.selectedItems;
			}
			set
			{
				// Clearing is skipped when the list from SelectedItems is assigned back, so edits
				// made to it in place are saved; a different list first empties the old one,
				// including for anyone still holding it.
				if (!ReferenceEquals(selectedItems, value))
				{
					selectedItems.Clear();
				}
				this.selectedItems = value;
				SaveSelectedItems();
			}
		}
	}
}
