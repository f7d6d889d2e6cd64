/// <summary>
/// Pair of double coordinates, stored by the constructor and read back through X() and Y().
/// </summary>
internal class PointD : Coordinate2 {
	private double x;
	private double y;
	public PointD(
	double x, 
	double y) : 
			base() {
		
		this.x = x;
		this.y = y;
	}
	[System.Runtime.CompilerServices.SpecialName()]
	public double X() {
		return x;
	}
	[System.Runtime.CompilerServices.SpecialName()]
	public double Y() {
		return y;
	}
}
