/*
 * Evaluates a cubic Bezier curve from its start point, two control points and end point. PointAt
 * gives the position at t, ArcLength sums chords between PointAt samples, and CurvatureAt uses the
 * first and second derivatives at t.
 */
using System;
using System.Drawing;

internal class BezierMath
{
	/// <summary>
	/// Builds x' and y' (first derivative) and x'' and y'' (second derivative) at t, then returns
	/// |x'y'' - x''y'| / (x'^2 + y'^2)^1.5. Where both first-derivative terms are zero, as when all
	/// four points coincide, the double division gives NaN or infinity and does not throw.
	/// </summary>
	internal static double CurvatureAt(BezierCurve curve, float t)
	{
   		double l_dbMt = 1 - t;
   		double l_dbMt2 = Math.Pow(l_dbMt, 2);
   		double l_dbT2 = Math.Pow(t, 2);
   		double l_dbX1 = -3 * curve.StartPoint().X * l_dbMt2 + 3 * curve.FirstControlPoint().X * l_dbMt * (1 - 3 * t)
   			+ 3 * curve.SecondControlPoint().X * t * (2 - 3 * t)
   			+ 3 * curve.EndPoint().X * l_dbT2;
   		double l_dbY1 = -3 * curve.StartPoint().Y * l_dbMt2 + 3 * curve.FirstControlPoint().Y * l_dbMt * (1 - 3 * t)
   			+ 3 * curve.SecondControlPoint().Y * t * (2 - 3 * t) + 3 * curve.EndPoint().Y * l_dbT2;
   		double l_dbX2 = 6 * curve.StartPoint().X * l_dbMt - 6 * curve.FirstControlPoint().X * (2 - 3 * t)
   			+ 6 * curve.SecondControlPoint().X * (1 - 3 * t) + 6 * curve.EndPoint().X * t;
   		double l_dbY2 = 6 * curve.StartPoint().Y * l_dbMt - 6 * curve.FirstControlPoint().Y * (2 - 3 * t)
   			+ 6 * curve.SecondControlPoint().Y * (1 - 3 * t) + 6 * curve.EndPoint().Y * t;
   		double l_dbX1_2 = Math.Pow(l_dbX1, 2);
   		double l_dbY1_2 = Math.Pow(l_dbY1, 2);
   		double l_dbRet = Math.Abs((l_dbX1 * l_dbY2 - l_dbX2 * l_dbY1) 
   		           / Math.Pow(l_dbX1_2 + l_dbY1_2, 1.5));

   		return l_dbRet;
	}
	
	
	
	/// <summary>
	/// Approximates the length with 10 straight chords between t = 0, 0.1, ..., 1, so a bent curve
	/// measures at or below its true length. A curve from (0,0) to (10,0) with its controls at
	/// those ends gives 10.
	/// </summary>
	internal static double ArcLength(BezierCurve curve)
	{
		double l_dbLen = 0;
   	
   		PointF l_ptPre = PointAt(curve, 0);
   		PointF l_pt;
   		for(int l_i = 1; l_i <= 10; l_i++)
   		{
        	float l_fPos = l_i / 10f;
        	l_pt = PointAt(curve, l_fPos);

        	l_dbLen += Math.Sqrt(Math.Pow(l_ptPre.X - l_pt.X, 2) + Math.Pow(l_ptPre.Y - l_pt.Y, 2));

   			l_ptPre = l_pt;
   		}
   		return l_dbLen;
	}
	
	
	
	/// <summary>
	/// Uses the Bernstein form: at t = 0.5 the four points weigh 1/8, 3/8, 3/8 and 1/8, and t = 0
	/// or 1 returns the start or end point.
	/// </summary>
	internal static PointF PointAt(BezierCurve curve, float t)
	{
   		float l_fMt = 1 - t;
   		double l_dbT2 = Math.Pow(t, 2);
   		double l_dbT3 = Math.Pow(t, 3);
   		double l_dbMt2 = Math.Pow(l_fMt, 2);
   		double l_dbMt3 = Math.Pow(l_fMt, 3);
   		PointF l_pt = new PointF(
   		    	(float)(curve.StartPoint().X * l_dbMt3 + 3 * t * l_dbMt2 * curve.FirstControlPoint().X
   		   		    	+ 3 * l_dbT2 * l_fMt * curve.SecondControlPoint().X
   		   		    	+ l_dbT3 * curve.EndPoint().X),
   		    	(float)(curve.StartPoint().Y * l_dbMt3 + 3 * t * l_dbMt2 * curve.FirstControlPoint().Y
   		   		    	+ 3 * l_dbT2 * l_fMt * curve.SecondControlPoint().Y
   		   		    	+ l_dbT3 * curve.EndPoint().Y));
   		return l_pt;
	}
}
