/// <summary>
/// Represents the six coefficients of a two-dimensional affine transformation.
/// </summary>
internal class AffineTransform : sprῪ
{
	#region Field declaration

	/// <summary>
	/// Fields are declared in a different order than the constructor parameters, so assignments
	/// match by name, not by position.
	/// </summary>
	private double first;
	private double third;
	private double fifth;
	private double second;
	private double fourth;
	private double sixth;

	#endregion

	#region Constructor


	/// <summary>
	/// Initializes a new instance with the given coefficients.
	/// </summary>
	/// <param name="first">The first coefficient.</param>
	/// <param name="second">The second coefficient.</param>
	/// <param name="third">The third coefficient.</param>
	/// <param name="fourth">The fourth coefficient.</param>
	/// <param name="fifth">The fifth coefficient.</param>
	/// <param name="sixth">The sixth coefficient.</param>
	public AffineTransform(double first, double second, double third, double fourth, double fifth, double sixth)
	{
		// Values are stored as given, with no validation; NaN or infinite coefficients are kept
		// unchanged.
		this.first = first;
		this.second = second;
		this.third = third;
		this.fourth = fourth;
		this.fifth = fifth;
		this.sixth = sixth;
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets the first coefficient.
	/// </summary>
	public double First()
	{
		// Each getter returns the stored coefficient unchanged, so an instance never changes after
		// construction.
		return first;
	}

	/// <summary>
	/// Gets the second coefficient.
	/// </summary>
	public double Second()
	{
		return second;
	}

	/// <summary>
	/// Gets the third coefficient.
	/// </summary>
	public double Third()
	{
		return third;
	}

	/// <summary>
	/// Gets the fourth coefficient.
	/// </summary>
	public double Fourth()
	{
		return fourth;
	}

	/// <summary>
	/// Gets the fifth coefficient.
	/// </summary>
	public double Fifth()
	{
		return fifth;
	}

	/// <summary>
	/// Gets the sixth coefficient.
	/// </summary>
	public double Sixth()
	{
		return sixth;
	}


	#endregion
}
