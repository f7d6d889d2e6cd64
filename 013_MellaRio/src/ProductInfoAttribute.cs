/*
 * Assembly-level attribute that carries a text value, an order number and an enabled flag. All
 * three are set once through the constructor and exposed read-only.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class ProductInfoAttribute : Attribute
{
	private string value;

	private bool isEnabled;

	private int order;

	public ProductInfoAttribute(string value, int order, bool isEnabled)
	{
		this.value = value;
		this.order = order;
		this.isEnabled = isEnabled;
	}

	public string Value
	{
		get { return value; }
	}

	public bool IsEnabled
	{
		get { return isEnabled; }
	}

	public int Order
	{
		get { return order; }
	}
}
