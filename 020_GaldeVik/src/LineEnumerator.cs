/*
 * Walks the integer points of a straight segment between two points with Bresenham's line
 * algorithm, giving one point per MoveNext call and including both ends. Initialize sets the
 * deltas, steps and error term and picks the major axis. MoveNext publishes the pending point into
 * current, then advances x and y. Reset replays the walk from the stored endpoints.
 */
using System;
using System.Collections;
using System.Drawing;

internal class LineEnumerator : IPointEnumerator
{
    internal Point CurrentPoint() { return Current; }

    private int startX;
    private int endX;
    private int startY;
    private int endY;
    private int deltaMajor;
    private int deltaMinor;
    private int stepX;
    private int stepY;
    private int swapped;
    private int error;
    private int stepCount;
    private int x;
    private int y;
    private Point current;
    private Point start;
    private Point end;

    private void Initialize(Point from, Point to)
    {
        this.startX = from.X;
        this.endX = to.X;
        this.startY = from.Y;
        this.endY = to.Y;
        this.current = new Point(this.startX, this.startY);
        this.stepX = Sign(this.startX, this.endX);
        this.stepY = Sign(this.startY, this.endY);
        this.deltaMajor = Math.Abs(this.startX - this.endX);
        this.deltaMinor = Math.Abs(this.startY - this.endY);
        this.stepCount = 0;
        this.x = from.X;
        this.y = from.Y;
        // The longer axis becomes the major one: for a segment steeper than 45 degrees the deltas
        // are swapped and swapped is 1, so y moves on every point and x only when the error term
        // says so.
        if (this.deltaMinor <= this.deltaMajor)
        {
            this.swapped = 0;
            this.error = (this.deltaMinor + this.deltaMinor) - this.deltaMajor;
        }
        else
        {
            this.swapped = 1;
            int num = this.deltaMajor;
            this.deltaMajor = this.deltaMinor;
            this.deltaMinor = num;
            this.error = (this.deltaMinor + this.deltaMinor) - this.deltaMajor;
        }
    }

    private static int Sign(int from, int to)
    {
        if (to > from)
        {
            return 1;
        }
        if (to == from)
        {
            return 0;
        }
        return -1;
    }

    internal LineEnumerator(int startX, int startY, int endX, int endY)
    {
        this.start = new Point(startX, startY);
        this.end = new Point(endX, endY);
        this.Initialize(this.start, this.end);
    }

    internal LineEnumerator(Point start, Point end)
    {
        this.start = start;
        this.end = end;
        this.Initialize(start, end);
    }

    Point IPointEnumerator.GetCurrent()
    {
        return this.Current;
    }

    public bool MoveNext()
    {
        // The walk yields deltaMajor + 1 points. For (0,0) to (4,2) the deltas are 4 and 2 and the
        // error starts at 0, giving (0,0), (1,0), (2,1), (3,1), (4,2) before this returns false.
        if (this.stepCount > this.deltaMajor)
        {
            return false;
        }
        this.current.X = this.x;
        this.current.Y = this.y;
        // Current is written before moving, so it trails x and y by one step. A positive error
        // means the line has drifted past half a pixel, so the minor axis steps and the error
        // drops by twice the major delta.
        while (this.error > 0)
        {
            if (this.swapped == 1)
            {
                this.x += this.stepX;
            }
            else
            {
                this.y += this.stepY;
            }
            this.error -= 2 * this.deltaMajor;
        }
        if (this.swapped == 1)
        {
            this.y += this.stepY;
        }
        else
        {
            this.x += this.stepX;
        }
        this.error += 2 * this.deltaMinor;
        this.stepCount++;
        return true;
    }

    public void Reset()
    {
        this.Initialize(this.start, this.end);
    }

    public Point Current
    {
        get
        {
            return this.current;
        }
    }

    object IEnumerator.Current
    {
        get
        {
            return this.current;
        }
    }
}
