/*
 * Maps characters to cached graphics paths, each kept with its bounds and a layout rectangle.
 * Lookup returns null for an unknown character, and Update only replaces entries that already
 * exist. Reset discards the table and stack and sets the count back to zero.
 */
using System.Collections;
using System.Collections.Generic;

using System.Drawing.Drawing2D;
using System.Drawing;

/// <summary>
/// Caches graphics paths by character.
/// </summary>
class PathCache
{
    internal int count;
    internal Stack m_InsertOrder = new Stack();
    internal Hashtable m_PathTable = new Hashtable();

    #region Constructor
    public PathCache()
    {
        // Replaces the table made by the field initializer.
        m_PathTable = new Hashtable();
    }


    public PathCache(int initCapacity)
    {
        m_PathTable = new Hashtable(initCapacity);
    }


    #endregion

    #region Methods


    public virtual int GetCount()
    {
        return count;
    }


    public virtual CachedPath Lookup( char key )
    {

        if (m_PathTable.ContainsKey(key))
            return (CachedPath) m_PathTable[key] ;

        return null;
    }


    /// <summary>
    /// A key not already in the table is ignored rather than added. The return value is null on
    /// every path.
    /// </summary>
    public virtual CachedPath Update( char key, CachedPath path)
    {
        if ( m_PathTable.ContainsKey(key ) )
        {
            m_PathTable[ key ] = path;
        }

        return null;
    }
    public virtual void Reset()
    {
        m_PathTable = new System.Collections.Hashtable();
        count = 0;
        m_InsertOrder = new Stack();
    }
    #endregion

    #region Inner types
    internal class CachedPath
    {

        public CachedPath(System.Drawing.Drawing2D.GraphicsPath path, RectangleF layoutRect)
        {
            this.path = path;
            // The bounds are computed once here, so later changes to the path are not reflected in
            // GetPathBounds.
            pathBounds = path.GetBounds();
            m_BoundingRect = layoutRect;
        }

		public virtual GraphicsPath GetPath()
        {
            return this.path;
        }

		public virtual RectangleF GetLayoutRect()
        {
            return this.m_BoundingRect;
        }

		public virtual RectangleF GetPathBounds()
        {
            return this.pathBounds;
        }

        internal RectangleF m_BoundingRect;
        internal RectangleF pathBounds; // The origin path's bounding rect
        internal GraphicsPath path; // The cached path

    }
    #endregion
}
