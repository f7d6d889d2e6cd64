using System;
using System.Collections.Generic;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents an XFA check button field.
    /// </summary>
    public class XfaCheckButtonField : XfaField
    {
        private bool isChecked;
        private List<string> items;

        /// <summary>
        /// Initializes a new instance of the XfaCheckButtonField class.
        /// </summary>
        /// <param name="xfaForm">the source XFA form.</param>
        /// <param name="name">the field name.</param>
        /// <param name="fieldType">the field type.</param>
        /// <param name="items">the item collection.</param>
        public XfaCheckButtonField(XFAForm xfaForm, string name, string fieldType, List<string> items)
            : base(xfaForm, name, fieldType)
        {
            this.items = items;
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

        /// <summary>
        /// Gets or sets a value indicating whether the field is checked.
        /// </summary>
        public bool Checked
        {
            get 
            {
                string adobaFormValue = this.XfaForm[this.Name];
                if (adobaFormValue != null && this.items != null && this.items.Count > 0)
                {
                    if (adobaFormValue.Equals(this.items[0], StringComparison.CurrentCultureIgnoreCase))
                    {
                        isChecked = true;
                    }
                    else
                    {
                        isChecked = false;
                    }
                }
                else
                {
                    bool.TryParse(adobaFormValue, out isChecked);
                }
                return this.isChecked;
            }
            set
            {
                this.isChecked = value;
                string formValue = this.isChecked.ToString(); ;

                if (items != null)
                {
                    if (isChecked && this.items.Count > 0)
                    {
                        formValue = this.items[0];
                    }
                    else if (!isChecked && this.items.Count > 1)
                    {
                        formValue = this.items[1];
                    }
                }
                else
                {
                    if (isChecked)
                    {
                        formValue = "1";
                    }
                    else
                    {
                        formValue = "";
                    }
                }

                this.XfaForm[this.Name] = formValue;
            }
        }
    }
}
