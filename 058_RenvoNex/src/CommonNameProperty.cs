/*
 * Stores a "CN" parameter value, passed through TextEncoder.onp once at construction and returned
 * unchanged afterwards.
 */
using System.Runtime.CompilerServices;

internal class CommonNameProperty : ParameterBase, IValueProperty
{
	private string commonName;

	public CommonNameProperty(string A_0)
		: base("CN")
	{
		commonName = TextEncoder.onp(A_0);
	}

	protected internal override string __n5feceb66ffc86f38d952786c()
	{
		return commonName;
	}
}
