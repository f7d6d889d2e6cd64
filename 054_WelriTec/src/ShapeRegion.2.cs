/*
 * Holds a shape's bounding edges, an optional numeric id, and hidden and locked flags. For
 * sorting, visible regions come before hidden ones, and each group is then ordered by Top
 * ascending. The hash code depends only on Id.
 */
using System;
using WelriTec.Interface;

internal class ShapeRegion : IComparable
{
    #region Private Fields

    private float m_left;
    private float m_top;
    private ushort? m_id;
    private float m_right;
    private float m_bottom;

    private bool m_opaque;
    public float spacing;
    private bool m_hidden;
    private bool m_locked;
    #endregion

    #region Fields

    public float Left
    {
        get { return m_left; }
        set { m_left = value; }
    }

    public float Top
    {
        get { return m_top; }
        set { m_top = value; }
    }

    public float Right
    {
        get { return m_right; }
        set { m_right = value; }
    }

    public float Bottom
    {
        get { return m_bottom; }
        set { m_bottom = value; }
    }

    public ushort? Id
    {
        get { return m_id; }
        set { m_id = value; }
    }

    public bool IsHidden
    {
        get { return m_hidden; }
        set { m_hidden = value; }
    }

    public bool IsLocked
    {
        get { return m_locked; }
        set { m_locked = value; }
    }

    public bool HasId
    {
        get { return Id.HasValue; }
    }

    #endregion

    #region Methods

    public int CompareTo(object otherObj)
    {
        // A null argument throws NullReferenceException on the next line, and a non-ShapeRegion
        // throws InvalidCastException here.
        ShapeRegion other = (ShapeRegion)otherObj;
        // Hidden regions sort after the others; regions with equal tops compare as equal.
        if (IsHidden != other.IsHidden)
        {
            return IsHidden ? 1 : -1;
        }
        // For NaN tops this equality is false, so float.CompareTo decides the order and ranks NaN
        // below every number.
        if (Top == other.Top)
        {
            return 0;
        }

        return Top.CompareTo(other.Top);
    }

    public override int GetHashCode()
    {
        // Every region without an Id hashes to 0, since an empty Nullable hashes to 0.
        return Id.GetHashCode();
    }
    #endregion
}
