/*
 * Holds a shape as five settable values: a closed flag, a segment count and three arrays. Nothing
 * ties the array lengths to each other or to the count.
 */
using System.Drawing;

internal class ShapeData
{
	internal ShapeData(bool A_0, int A_1, float[] A_2, float[] A_3, PointF[] A_4)
	{
		this.IsClosed = A_0;
        this.Segments = A_1;
		this.Weights = A_2;
        this.Angles = A_3;
        this.Vertices = A_4;
	}

	/// <summary>
	/// Returns an open shape with zero segments and all three arrays null, so readers must allow
	/// for null arrays.
	/// </summary>
	internal static ShapeData CreateEmpty()
	{
		return new ShapeData(false, 0, null, null, null);
	}

	internal bool IsClosed
	{
		get
		{
			return this.isClosed;
		}
		set
		{
			this.isClosed = value;
		}
	}

	internal int Segments
	{
		get
		{
			return this.segments;
		}
		set
		{
			this.segments = value;
		}
	}
    
	internal float[] Weights
	{
		get
		{
			return this.weights;
		}
		set
		{
			this.weights = value;
		}
	}
    
	internal float[] Angles
	{
		get
		{
			return this.angles;
		}
		set
		{
			this.angles = value;
		}
	}
    
	internal PointF[] Vertices
	{
		get
		{
			return this.vertices;
		}
		set
		{
			this.vertices = value;
		}
	}
    
	#region FIELDS
    private bool isClosed;
    private int segments;
    private float[] weights;
    private float[] angles;
    private PointF[] vertices;
	#endregion
}
