/*
 * Pairs a ResultKind with a double weight; the constructor sets both, and either can be changed
 * later through its property.
 */
using System.Runtime.CompilerServices;
class WeightedBinding
{
	private ResultKind binding;
	private double weight;
	public WeightedBinding(ResultKind binding, double weight)
	{
		this.binding = binding;
		this.weight = weight;
	}
	public ResultKind Binding
	{
		get
		{
			return binding;
		}
		set
		{
			binding = value;
		}
	}
	public double Weight
	{
		get
		{
			return weight;
		}
		set
		{
			weight = value;
		}
	}
}
