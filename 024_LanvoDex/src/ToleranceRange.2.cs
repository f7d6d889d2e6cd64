/*
 * Numeric range from start over spanLength, with a membership test that allows a tolerance. It
 * also keeps a separate window (currentPosition, extent) into which SnapToTarget clamps an offset
 * value. The constructor sets the window equal to the range, and the setters move it later.
 * Tolerances come from RuntimeDefaults.ifh(): ifn for Contains and ifm as the inward step when
 * clamping.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security.Cryptography;

internal class ToleranceRange: ScalarRangeBase
{
	private double start;
	private double currentPosition;
	private double extent;
	private double targetPosition;
	private double spanLength;
	public ToleranceRange(double startValue, double length)
	{
		start=startValue;
		spanLength=length;
		currentPosition=startValue;
		extent=length;
	}
	
	public double StartPoint()
	{
		return start;
	}
	
	public double SpanLength()
	{
		return spanLength;
	}
	
	public double CurrentPosition()
	{
		return currentPosition;
	}
	
	public void CurrentPosition(double value)
	{
		currentPosition=value;
	}
	
	public double TargetPosition()
	{
		return targetPosition;
	}
	
	public void TargetPosition(double value)
	{
		targetPosition=value;
	}
	
	public double Extent()
	{
		return extent;
	}
	
	public void Extent(double value)
	{
		extent=value;
	}
	
	public bool Contains(double value)
	{
		// For a positive length this accepts [start - tol, start + length + tol]. For example,
		// start 10, length 4 and tol 0.01 accepts 9.99 through 14.01.
		if (value>=start-RuntimeDefaults.ifh().ifn() && value<=start+spanLength+RuntimeDefaults.ifh().ifn())
		{
			return true;
		}
		// Covers a negative length, where the end lies below start. With start 10, length -4 and
		// tol 0.01, the value 7 fails the first test but passes here, since 7 <= 10.01 and 7 >=
		// 5.99.
		if (value<=start+RuntimeDefaults.ifh().ifn())
		{
			return value>=start+spanLength-RuntimeDefaults.ifh().ifn();
		}
		return false;
	}
	
	public double SnapToTarget(double value)
	{
		double result=value+targetPosition;
		// With a positive extent the window is [currentPosition, currentPosition + extent]. With
		// current 0 and extent 10, a result of 12 becomes 10 - ifm and a result of -1 becomes 0 +
		// ifm.
		if (extent>0)
		{
			if (result>currentPosition+extent)
			{
				result=currentPosition+extent-RuntimeDefaults.ifh().ifm();
			}
			else if (result<currentPosition)
			{
				result=currentPosition+RuntimeDefaults.ifh().ifm();
			}
		}
		else
		{
			// With a zero or negative extent the window runs from currentPosition + extent up to
			// currentPosition, and both checks run in turn. With current 0 and extent -10, -12
			// becomes -10 + ifm and 3 becomes 0 - ifm.
			if (result<currentPosition+extent)
			{
				result=currentPosition+extent+RuntimeDefaults.ifh().ifm();
			}
			if (result>currentPosition)
			{
				result=currentPosition-RuntimeDefaults.ifh().ifm();
			}
		}
		return result;
	}
}
