using System;


internal class NamedNumber
{
	private string name;

	private double number;

	public NamedNumber(string name, double number)
	{
		// The name is upper-cased with the current culture; a null name throws here.
		this.name = name.ToUpper();
		this.number = number;
	}

	public double Number()
	{
		return this.number;
	}

	public string Name()
	{
		return this.name;
	}
}
