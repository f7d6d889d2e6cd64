/// <summary>
/// Immutable holder of six doubles A to F, each set once by the constructor and exposed only
/// through the getter of the same letter.
/// </summary>
internal class AffineValues : Coordinate2
{
	private double _a;
	private double _c;
	private double _e;
	private double _b;
	private double _d;
	private double _f;
	public AffineValues(double a, double b, double c, double d, double e, double f)
	{
		this._a = a;
		this._b = b;
		this._c = c;
		this._d = d;
		this._e = e;
		this._f = f;
	}

	public double A
	{
		get { return this._a; }
	}

	public double B
	{
		get { return this._b; }			
	}

	public double C
	{
		get { return this._c; }			
	}

	public double D
	{
		get { return this._d; }			

	}

	public double E
	{
		get { return this._e; }			
	}

	public double F
	{
		get { return this._f; }				
	}

}
