using System.Collections.Generic;
using System.Collections;
using System.Drawing;

/// <summary>
/// The enumerator used for the barcode.
/// </summary>
internal class PointEnumerator : sprឹ, IEnumerator
{
	private sprᤠ layout;

	private IPointEnumerator points;

	/// <summary>
	/// Initializes the enumerator used for the barcode.
	/// </summary>
	/// <param name="points">The underlying point enumerator</param>
	/// <param name="layout">The layout object</param>
	internal PointEnumerator(IPointEnumerator points, sprᤠ layout)
	{
		this.layout = layout;
		this.points = points;
	}
	#region sprឹ 成员

	/// <summary>
	/// Gets the layout value at the given point.
	/// </summary>
	/// <param name="point">The given point</param>
	/// <returns>The layout value</returns>
	internal override int MatchPoint(Point point)
	{
		return this.layout.ᜀ(point.X, point.Y);
	}

	/// <summary>
	/// Gets the current point.
	/// </summary>
	public override Point Current()
	{
		return this.points.GetCurrent();
	}

	#endregion

	#region IEnumerator 成员

	public override bool MoveNext()
	{
		return this.points.MoveNext();
	}

	bool IEnumerator.MoveNext()
	{
		return this.MoveNext();
	}

	/// <summary>
	/// Resets the current position.
	/// </summary>
	public override void Reset()
	{
		this.points.Reset();
	}

	void IEnumerator.Reset()
	{
		this.Reset();
	}

	#endregion

	/// <summary>
	/// Clones.
	/// </summary>
	internal PointEnumerator Clone()
	{
		return new PointEnumerator(this.points, this.layout);
	}
}
