/// <summary>
/// Finds rectangular regions of interest in a byte matrix. Detect runs three stages in order.
/// Preprocess builds an edge image: a 3x3 gradient, then ImageBinarizer.ᜃ with a cut-off of 30,
/// then scaling back to bytes, then ImageBinarizer.ᜀ. FindRegions asks RegionFinder for point
/// components and turns each into a padded bounding box. RemoveNested then drops boxes lying inside
/// another. The only instance state is the enabled flag, which Preprocess clears on every call.
/// </summary>
internal class BitmapAnalyzer
{
    private const int EdgeThreshold = 30;
    private bool enabled;
    
    /// <summary>
    /// Applies two 3x3 kernels at every interior cell and stores the absolute X response minus the
    /// absolute Y response, so entries can be negative. The first and last row and column are never
    /// visited and keep the array default of 0. A flat neighbourhood gives sumX = sumY = 0 and a
    /// result of 0.
    /// </summary>
    private int[,] ComputeGradient(ByteMatrix matrix)
    {
        int[,] kernelX = new int[,]{
            {-1, 0, 1}, 
            {-2, 0, 2}, 
            {-1, 0, 1}};
        int[,] kernelY = new int[,]{
            {1, 2, 1}, 
            {0, 0, 0}, 
            {-1, -2, -1}};
        int[,] gradient = new int[matrix.Rows(), matrix.Columns()];
        for (int row = 1; row < matrix.Rows() - 1; row++)
        {
            for (int column = 1; column < matrix.Columns() - 1; column++)
            {
                int sumX = 0;
                int sumY = 0;
                for (int j = 0; j < 3; j++)
                {
                    for (int k = 0; k < 3; k++)
                    {
                        // j walks the neighbouring columns and k the neighbouring rows, and both
                        // kernels are read as [j, k].
                        int x = column + j - 1;
                        int y = row + k - 1;
                        int value = matrix.ᜀ(y, x);
                        sumX += kernelX[j, k] * value;
                        sumY += kernelY[j, k] * value;
                    }
                }
                gradient[row, column] = System.Math.Abs(sumX) - System.Math.Abs(sumY);
            }
        }
        return gradient;
    }
    
    /// <summary>
    /// Rescales integer values into bytes by subtracting the minimum and dividing by step, which is
    /// the range divided by 255 and rounded up. Example: min 0 and max 510 give step (510 + 254) /
    /// 255 = 2, so 510 maps to 255. Min 0 and max 100 give step 1, so values stay 0..100 and are
    /// not stretched.
    /// </summary>
    private ByteMatrix Normalize(sprᤪ source)
    {
        int min = int.MaxValue;
        int max = int.MinValue;
        for (int i = 0; i < source.ᜀ(); i++)
        {
            for (int j = 0; j < source.ᜁ(); j++)
            {
                int value = source.ᜀ(j, i);
                min = System.Math.Min(min, value);
                max = System.Math.Max(max, value);
            }
        }
        ByteMatrix result = new ByteMatrix(source.ᜁ(), source.ᜀ());
        int step = (max - min + 254) / 255;
        // With max equal to min the step is 254 / 255 = 0, so this return must come before the
        // division. The result is handed back without any values written into it.
        if (max == min)
        {
            return result;
        }
        for (int k = 0; k < source.ᜀ(); k++)
        {
            for (int l = 0; l < source.ᜁ(); l++)
            {
                int value = source.ᜀ(l, k);
                int scaled = (value - min) / step;
                result.ᜀ(l, k, (byte)scaled);
            }
        }
        return result;
    }
    
    /// <summary>
    /// Returns true only when strictly more than half the cells equal 255. On a 10x10 matrix, 51
    /// such cells give 102 &gt; 100 and true, while 50 give 100 and false.
    /// </summary>
    private bool IsMostlyWhite(ByteMatrix matrix)
    {
        int whiteCount = 0;
        int row = 0;
        while (row < matrix.Rows())
        {
            int column = 0;
            while (column < matrix.Columns())
            {
                if (matrix.ᜀ(row, column) == 255)
                {
                    whiteCount++;
                }
                column++;
            }
            row++;
        }
        return whiteCount * 2 > matrix.Rows() * matrix.Columns();
    }
    
	/// <summary>
	/// Each component is an ArrayList of int[] pairs read as {x, y}. Its bounding box is kept only
	/// if both extents are at least 10. It is then grown by margin on every side and clipped to
	/// 0..maxX and 0..maxY.
	/// </summary>
	private static System.Collections.ArrayList BuildRegions(System.Collections.ArrayList components, int maxX, int maxY, int margin)
	{
		System.Collections.ArrayList regions = new System.Collections.ArrayList();
		for (int i = 0; i < components.Count; i++)
		{
			System.Collections.ArrayList points = (System.Collections.ArrayList)components[i];
			int left = 2147483647;
			int right = -2147483648;
			int top = 2147483647;
			int bottom = -2147483648;
			for (int j = 0; j < points.Count; j++)
			{
				int[] point = (int[])points[j];
				int x = point[0];
				int y = point[1];
				left = System.Math.Min(left, x);
				right = System.Math.Max(right, x);
				top = System.Math.Min(top, y);
				bottom = System.Math.Max(bottom, y);
			}
			// Width and height are right - left and bottom - top, so points spanning x 0..9 give
			// width 9 and the component is dropped below.
			System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(left, top, right - left, bottom - top);
			if (rectangle.Width < 10)
			{
				continue;
			}
			if (rectangle.Height < 10)
			{
				continue;
			}
			// Padding is applied after the size test, so margin never rescues a box that is too
			// small.
			left = System.Math.Max(left - margin, 0);
			top = System.Math.Max(top - margin, 0);
			right = System.Math.Min(right + margin, maxX);
			bottom = System.Math.Min(bottom + margin, maxY);
			rectangle = new System.Drawing.Rectangle(left, top, right - left, bottom - top);
			regions.Add(rectangle);
		}
		return regions;
	}

	/// <summary>
	/// The gradient is filtered by ImageBinarizer.ᜃ before Normalize, so the byte scaling sees the
	/// filtered range rather than the raw gradient.
	/// </summary>
	private ByteMatrix Preprocess(ByteMatrix matrix)
	{
		int[,] gradient = this.ComputeGradient(matrix);
		sprᤪ filtered = ImageBinarizer.ᜃ(new sprᤪ(gradient, matrix.Rows(), matrix.Columns()), 30);
		ByteMatrix result = this.Normalize(filtered);
		result = ImageBinarizer.ᜀ(result);
		this.Enabled(false);
		return result;
	}
        
	private System.Drawing.Rectangle[] FindRegions(ByteMatrix matrix)
	{
		RegionFinder tracer = new RegionFinder();
		System.Collections.ArrayList components = tracer.FindRegions(matrix);
		// Rows are passed as the x limit and columns as the y limit for clipping, with a padding
		// of 60.
		System.Collections.ArrayList regions = BuildRegions(components, matrix.Rows(), matrix.Columns(), 60);
		System.Drawing.Rectangle[] array = new System.Drawing.Rectangle[regions.Count];
		for (int i = 0; i < regions.Count; i++)
		{
			array[i] = (System.Drawing.Rectangle)regions[i];
		}
		return array;
	}
    
	/// <summary>
	/// Marks every rectangle that Contains places inside another unmarked one, then copies the
	/// unmarked ones out in their original order. Edges are inclusive, so of two identical
	/// rectangles the earlier marks the later and one copy survives. A marked rectangle is skipped
	/// as an outer box and cannot mark others.
	/// </summary>
	private static System.Drawing.Rectangle[] RemoveNested(System.Drawing.Rectangle[] rectangles)
	{
		bool[] nested = new bool[rectangles.Length];
		for (int i = 0; i < rectangles.Length; i++)
		{
			if (nested[i])
			{
				continue;
			}
			for (int i2 = 0; i2 < rectangles.Length; i2 = i2 + 1)
			{
				if (i != i2 && !nested[i2])
				{
					if (Contains(rectangles[i], rectangles[i2]))
					{
						nested[i2] = true;
					}
				}
			}
		}
		int count = 0;
		for (int j = 0; j < nested.Length; j++)
		{
			if (!nested[j])
			{
				count++;
			}
		}
		System.Drawing.Rectangle[] result = new System.Drawing.Rectangle[count];
		int index = 0;
		for (int k = 0; k < rectangles.Length; k++)
		{
			if (!nested[k])
			{
				result[index] = rectangles[k];
				index++;
			}
		}
		return result;
	}

    /// <summary>
    /// True only if all four edges of inner lie within outer, with touching edges counted as
    /// inside.
    /// </summary>
    private static bool Contains(System.Drawing.Rectangle outer, System.Drawing.Rectangle inner)
	{
		if (!IsBetween(outer.Left, outer.Right, inner.Left))
		{
			return false;
		}
		if (!IsBetween(outer.Left, outer.Right, inner.Right))
		{
			return false;
		}
		if (!IsBetween(outer.Top, outer.Bottom, inner.Top))
		{
			return false;
		}
		if (!IsBetween(outer.Top, outer.Bottom, inner.Bottom))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Inclusive range test that accepts the two bounds in either order. IsBetween(5, 2, 3) and
	/// IsBetween(2, 5, 3) are both true, while IsBetween(2, 5, 6) is false.
	/// </summary>
	private static bool IsBetween(int first, int second, int value)
	{
		if (first < second)
		{
			if (value < first)
			{
				return false;
			}
			return value <= second;
		}
		if (value < second)
		{
			return false;
		}
		return value <= first;
	}	
    
    /// <summary>
    /// Reads the enabled flag, which Preprocess resets to false.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool Enabled()
    {
        return this.enabled;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void Enabled(bool value)
    {
        this.enabled = value;
    }
    
    /// <summary>
    /// Rectangles come back in RegionFinder's component order, minus those nested inside another.
    /// </summary>
    public System.Drawing.Rectangle[] Detect(ByteMatrix matrix)
    {
        ByteMatrix edges = this.Preprocess(matrix);
        System.Drawing.Rectangle[] array = this.FindRegions(edges);
        array = RemoveNested(array);
        return array;
    }
}
