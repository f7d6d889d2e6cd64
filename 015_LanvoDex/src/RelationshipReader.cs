/*
 * Part of a reader: checks that point coordinates fit in 32-bit integers, and drops its object
 * references when disposed.
 */
using System;
using System.Drawing;

internal partial class RelationshipReader : IDisposable
{
    /// <summary>
    /// Throws for a null or empty array. Returns false at the first coordinate outside int range,
    /// for example X = 3e9.
    /// </summary>
    private bool ValidatePoints(PointF[] m)
    {
        if (m == null || m.Length < 1)
        {
            throw new ArgumentException();
        }
        foreach (PointF p in m)
        {
            if (p.X < int.MinValue || p.X > int.MaxValue || p.Y < int.MinValue || p.Y > int.MaxValue)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Only clears the references. It does not call Dispose on them.
    /// </summary>
    public void Dispose()
    {
        this.fixedPage = null;
        this.page = null;
        this.converter = null;
        this.canvas = null;
        this.unitConvertor = null;
    }
}
