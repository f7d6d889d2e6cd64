/*
 * Maps an XFA check button's checked state to the string the form stores under its name: the first
 * export item means checked, and on write the second means unchecked.
 */
using System;
using System.Collections.Generic;

namespace LanvoDex.Widget
{
    public class XfaCheckButtonField : XfaField
    {
		private List<string> items;
		private bool isChecked;

		public XfaCheckButtonField(XFAForm xfaForm, string name, string fieldType, List<string> items)
			: base(xfaForm, name, fieldType)
		{
			this.items = items;
		}

		/// <summary>
		/// Gets the list of export items.
		/// </summary>
		public List<string> Items { get { return this.items; } }


		public bool Checked
		{
			get
			{
				// Read on every get with no caching; the item match ignores case, and with no
				// items "True" or "False" is parsed, with other text giving false.
				string isSelected = XfaForm[Name];
			if (isSelected == null)
			{
				this.isChecked = false;
			}
			else if (this.items != null && this.items.Count > 0)
			{
				if (isSelected.Equals(this.items[0], StringComparison.CurrentCultureIgnoreCase))
				{
					this.isChecked = true;
				}
				else	
				{
					this.isChecked = false;
				}
			}
			else
			{
				bool.TryParse(isSelected, out this.isChecked);
			}
			return this.isChecked;
			}
			set
			{
				this.isChecked = value;
				string isSelected = isChecked.ToString();
				// Null items write "Yes" or ""; the other cases not covered below write "True" or
				// "False".
				if (items == null)
				{
					if (isChecked)
					{
						isSelected = "Yes";
					}
					else
					{
						isSelected = "";
					}
				}
				else if (isChecked && items.Count > 0)
				{
					isSelected = this.items[0];
				}
				else if (!isChecked && items.Count > 1)
				{
					isSelected = this.items[1];
				}
				XfaForm[Name] = isSelected;
			}
		}
	}
}
