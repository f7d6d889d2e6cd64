/*
 * Keeps an ordered list of ValueItem entries and renders them as text by joining each item's
 * ToString with a separator placed only between items. Each item carries enabled, required and
 * label values, and its text depends on which flag is set, with Required taking precedence over
 * Enabled. CreateDefault yields a one-item list whose item is enabled.
 */
using System.Text;
using System.Reflection;
using LanvoDex.Actions;

[DefaultMember("Item")]
internal partial class ValueList2 : CssExpression
{
	public int GetCount()
	{
		return this.abws.Count;
	}

	public ValueList2.ValueItem GetItem(int index)
	{
		return this.abws[index];
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string BuildText()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Three items render as item, separator, item, separator, item; an empty list gives an
		// empty string.
		for (int i = 0; i < this.abws.Count; i++)
		{
			stringBuilder.Append(this.abws[i]);
			if (this.abws.Count - 1 != i)
			{
				stringBuilder.Append(PdfNamedAction.b("ч▏", 4));
			}
		}
		return stringBuilder.ToString();
	}

	public static ValueList2 CreateDefault()
	{
		ValueList2 valueList = new ValueList2();
		// Only Enabled is set on the default item; Required and the label are left as the item
		// starts out.
		ValueList2.ValueItem item = new ValueList2.ValueItem();
		item.SetEnabled(true);
		valueList.abws.Add(item);
		return valueList;
	}

	internal partial class ValueItem
	{
		[System.Runtime.CompilerServices.SpecialName]
		public bool GetEnabled()
		{
			return this.altb;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetEnabled(bool value)
		{
			this.altb = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool GetRequired()
		{
			return this.altc;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetRequired(bool value)
		{
			this.altc = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string GetLabel()
		{
			return this.altd;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetLabel(string value)
		{
			this.altd = value;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Required is checked before Enabled, so an item with both set takes the first branch;
			// the label is read only when neither flag is set, through AppendFormat.
			if (this.GetRequired())
			{
				stringBuilder.Append(PdfNamedAction.b("ч▊Ь", 17));
			}
			else if (this.GetEnabled())
			{
				stringBuilder.Append(PdfNamedAction.b("ч▊Ь", 17));
			}
			else
			{
				stringBuilder.AppendFormat(PdfNamedAction.b("ч▊Ь", 17), this.GetLabel());
			}
			return stringBuilder.ToString();
		}
	}
}
