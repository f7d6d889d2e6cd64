using System;

///@defgroup Geometric Geometric Class

/// @ingroup  Geometric
/// @addtogroup Geometric
/// @{

/// <summary>
/// Pair of double values
/// </summary>
internal class DoublePair
{
	/// <summary>
	/// Pair holding the minimal double values
	/// </summary>
	public static DoublePair MinValues;
	double mX, mY;
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="x">first value</param>
	/// <param name="y">second value</param>
	public DoublePair(double x, double y)
	{
		X = x;
		Y = y;
	}
	/// <summary>
	/// First value
	/// </summary>
	public double X
	{
		get
		{
			return mX;
		}
		set
		{
			mX = value;
		}
	}
	/// <summary>
	/// Second value
	/// </summary>
	public double Y
	{
		get
		{
			return mY;
		}
		set
		{
			mY = value;
		}

	}
	/// <summary>
	/// Determines whether both values are equal
	/// </summary>
	/// <param name="obj"></param>
	/// <returns></returns>
	public override bool Equals(object obj)
	{
		DoublePair a = obj as DoublePair;
		if (null == a)
		{
			return base.Equals(obj);
		}

		if (a.X != X)
		{
			return false;
		}
		return a.Y == Y;
	}
	/// <summary>
	/// Compute the hash code
	/// </summary>
	/// <returns></returns>
	public override int GetHashCode()
	{
		string s = string.Format(LanvoDex.Actions.PdfNamedAction.b("數梓㡵䠷戹摻瑽∿呁捃∵扅∷∵ૹ਻ଽ㥿⭁≃扅捇潉ⵋ㵍扏慑㥓啕≗扙攛Ẋ㹝㵟捡㹣晥歩挫瀭᥯५ᥱ⍳扵湷潹死吽牿", 8)
			, X, Y);
		return s.GetHashCode();
	}
	static DoublePair()
	{
		MinValues = new DoublePair(double.MinValue, double.MinValue);
	}
}

/// @}
