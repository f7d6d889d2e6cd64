/*
 * DashPattern2 stores a list of DashPoint entries and turns it into a custom pen dash pattern.
 * WriteDashPattern puts two floats in the pattern for each point, and Clone builds a fresh list
 * from each point's xuh() result.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;

internal class DashPattern2 : DocumentHolder
{
	public DashPattern2()
	{
	}

	/// <summary>
	/// This never returns null: a missing list, including a null stored by SetPoints, is replaced
	/// with a new empty list on first access.
	/// </summary>
	public ArrayList GetPoints()
	{
		if (this.points == null)
		{
			this.points = new ArrayList();
		}
		return this.points;
	}

	public void SetPoints(ArrayList value)
	{
		this.points = value;
	}

	public override void WriteDashPattern(PenSettings pen)
	{
		// The pattern holds twice as many entries as there are points, because point i fills slots
		// 2i and 2i+1. For example, three points give a six-entry array.
		float[] array = new float[this.GetPoints().Count * 2];
		for (int i = 0; i < this.GetPoints().Count; i++)
		{
			DashPoint point = (DashPoint)this.GetPoints()[i];
			array[i * 2] = (float)point.xuf().afcg();
			array[i * 2 + 1] = (float)point.xug().afcg();
		}
		pen.DashStyle = DashStyle.Custom;
		pen.DashPattern = array;
	}

	public override DocumentHolder Clone()
	{
		DashPattern2 clone = new DashPattern2();
		clone.SetPoints(new ArrayList(this.GetPoints().Count));
		for (int i = 0; i < this.GetPoints().Count; i++)
		{
			clone.GetPoints().Add(((DashPoint)this.GetPoints()[i]).xuh());
		}
		return clone;
	}

	private ArrayList points;
}
