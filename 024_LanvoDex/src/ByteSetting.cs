/*
 * Holds one byte value, formats it as text through a format string, and exposes that text as a
 * single named ActionEntry with no child ActionInfo items.
 */
using System.Drawing.Text;
using System.ComponentModel.Design;
using Microsoft.Win32;

internal class ByteSetting : PropertyBase2, IPropertyValue
{
	private byte value;

	public byte GetByteValue()
	{
		return this.value;
	}

	public void SetByteValue(byte value)
	{
		this.value = value;
	}

	internal ByteSetting()
	{
	}

	internal ByteSetting(byte value)
	{
		this.value = value;
	}

	public string FormatValue()
	{
		return string.Format(LanvoDex.Actions.PdfNamedAction.b("\uea16\ueb47\uec18\uec99\uece9\ued27\uedb6\uede8\uee5d\uee89\ueed8\uef29\uef55\uefa4\uf000\uf053\uf08e\uf0ef", 4), this.value);
	}

	public ActionInfo[] GetEmptyChildren()
	{
		return new ActionInfo[0];
	}

	/// <summary>
	/// Always returns exactly one entry, built from FormatValue at call time, so it shows the byte
	/// as it was when this was called.
	/// </summary>
	public ActionEntry[] GetItems()
	{
		return new ActionEntry[]
		{
			new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\uf429\uf4b9\uf462\xf57\uf501", 15), this.FormatValue())
		};
	}
}
