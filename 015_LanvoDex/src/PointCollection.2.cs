using System;
using System.Drawing;
using System.Collections;

/// <summary>
/// Contains a collection of <see cref="TextRun"/> objects.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class PointCollection : ContentNode
{
    /// <summary>
    /// Defines a constant value that represents
    /// the unused Y-coordinate of the starting point.
    /// </summary>
    public static readonly float UnsetY;

    /// <summary>
    /// Holds the Y-coordinate of the starting point.
    /// </summary>
    private float startY;

    /// <summary>
    /// Initializes a new instance of the <see cref="PointCollection"/> class.
    /// </summary>
    internal PointCollection()
    {
        startY = UnsetY;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PointCollection"/> class.
    /// </summary>
    /// <param name="A_0">The list of path segments.</param>
    internal PointCollection(ArrayList A_0) : this()
    {
        PathData.AddFigure(A_0);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PointCollection"/> class.
    /// </summary>
    /// <param name="A_0">The source path.</param>
    internal PointCollection(PathSegment A_0) : this()
    {
        if (A_0 is PointCollection)
        {
            PointCollection collection = A_0 as PointCollection;
            for (int i = 0; i < collection.PointCount(); i++)
            {
                Add(collection.GetItem(i));
            }
        }
        else
            Add(A_0);
    }

    /// <summary>
    /// Gets a reference to the current item.
    /// </summary>
    /// <param name="A_0">The zero-based index.</param>
    /// <returns>A reference to the current item.</returns>
    internal ContentItem GetSegment(int A_0)
    {
        return new ContentItem(0, A_0, PathData);
    }

    /// <summary>
    /// Adds the path segment into the collection.
    /// </summary>
    /// <param name="A_0">The path segment to be added.</param>
    /// <returns>The result of adding the path segment to the base collection.</returns>
    internal override bool Add(PathSegment A_0)
    {
        TextRun run = A_0 as TextRun;
        if (run != null)
        {
            AlignToStart(run);
        }
        return base.Add(A_0);
    }

    /// <summary>
    /// Records the start point of the first segment, or moves the segment onto the recorded start point.
    /// </summary>
    /// <param name="A_0">The path segment to be added.</param>
    private void AlignToStart(TextRun A_0)
    {
        PointF location;
        if (startY == UnsetY)
        {
            location = A_0.Location();
            startY = location.Y;
        }
        else
        {
            location = A_0.Location();
            if (location.Y != startY)
            {
                A_0.Location(new PointF(location.X, startY));
            }
        }
    }

    /// <summary>
    /// Adds the specified offset to each point's value within the collection.
    /// </summary>
    /// <param name="A_0">
    /// The additional coordinates of each point.
    /// </param>
    internal void Translate(PointF A_0)
    {
        for (int i = 0; i < PointCount(); i++)
        {
            PointF point = this.GetItem(i).FirstPoint();
            this.GetItem(i).FirstPoint(new PointF(point.X + A_0.X, point.Y + A_0.Y));
        }
    }

    /// <summary>
    /// Gets the average spacing of the segments and the distances between them.
    /// </summary>
    internal override float AverageSpacing()
    {
        if (this.PointCount() > 0)
        {
            float width = this.GetItem(this.PointCount() - 1).AverageSpacing();
            for (int index = 0; index < this.PointCount() - 1; index++)
            {
                width += (float)Geometry.Distance(this.GetItem(index), this.GetItem(index + 1));

                width += this.GetItem(index).AverageSpacing();
            }
            return width / (2 * this.PointCount() - 1);
        }
        else
            return 0;
    }

    /// <summary>
    /// Gets the path segment item at the specified index.
    /// </summary>
    /// <param name="A_0">The zero-based index.</param>
    /// <returns>The path segment item object.</returns>
    internal PathSegment GetItem(int A_0)
    {
        if (ValidateCount() != 1)
        {
            throw new InvalidOperationException("Schema is polyline");
        }
        if (A_0 < 0 || A_0 >= PathData.GetFigure(0).Count)
            throw new InvalidOperationException("Invalid argument");
        return (PathSegment)PathData.GetFigure(0)[A_0];
    }

    /// <summary>
    /// Gets the total length of the path.
    /// </summary>
    internal override float TotalWidth()
    {
        float num = 0;
        IEnumerator GetEnumerator = this.GetEnumerator();
        try
        {
            while (GetEnumerator.MoveNext())
            {
                ContentItem current = (ContentItem)GetEnumerator.Current;
                num += current.Segment().TotalWidth();
            }
        }
        finally
        {
            IDisposable disposable = GetEnumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return num;
    }

    /// <summary>
    /// Gets a path schema type of this instance.
    /// </summary>
    internal int ValidateCount()
    {

        if (SchemaCount() > 1)
        {
            throw new ArgumentException("Invalid path: Has multiple schemas");
        }
        else
            return SchemaCount();
    }

    /// <summary>
    /// Gets the point value of the first point within the collection.
    /// </summary>
    internal override PointF FirstPoint()
    {
        return this.GetItem(0).FirstPoint();
    }

    /// <summary>
    /// Sets the point value of the first point within the collection.
    /// </summary>
    internal override void FirstPoint(PointF A_0)
    {
        base.FirstPoint(A_0);
    }

    /// <summary>
    /// Gets the number of path segments in this instance.
    /// </summary>
    internal int PointCount()
    {
        int count;
        if (PathData.FigureCount() != 1)
            count = 0;
        else count = PathData.GetFigure(0).Count;
        return count;
    }

    /// Represents the value of the unused start point.
    static PointCollection()
    {
        UnsetY = -1;
    }
}
