using System;
using System.Collections;
using Spire.DataExport.XLS.Formula;

internal class TokenCollection2:IEnumerable
{
    #region Fields
    private SheetStream					    m_cSheet = null;    
    private ArrayList					m_lsItems = new ArrayList();
    #endregion Fields

    #region Ctors

    /// <summary>
    /// Creates new instance of object.
    /// </summary>
    /// <param name="fmlaColl"></param>
    public TokenCollection2( SheetStream fmlaColl )
    {
        m_cSheet = fmlaColl;
    }

    #endregion Ctors

    #region Methods

    #region General methods

    /// <summary>
    /// Returns <see cref="IEnumerator"/> for this object
    /// </summary>
    /// <returns><see cref="IEnumerator"/> for this object</returns>
    public IEnumerator GetEnumerator()
    {
        return m_lsItems.GetEnumerator();
    }

    #endregion General methods

    #region Operations with items

    /// <summary>
    /// Adds new item to collection
    /// </summary>
    /// <param name="item">item to add to collection</param>
    /// <returns>Number of added item</returns>
    public int Add(object item)
    {
        return m_lsItems.Add( item );
    }

    /// <summary>
    /// Removes the item with specified index.
    /// </summary>
    public void RemoveAt( int index )
    {
        m_lsItems.RemoveAt( index );
    }
    
    /// <summary>
    /// Returns the first item.
    /// </summary>
    public object First()
    {
        return this[ 0 ];
    }

    /// <summary>
    /// Returns index of the item. 
    /// Return -1 if not exists.
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public int IndexOf( object item )
    {
        return m_lsItems.IndexOf( item );
    }

    /// <summary>
    /// Inserts the specified item at specified position.
    /// </summary>
    /// <param name="index">Position at which to add the item.</param>
    /// <param name="item">Item to add.</param>
    public void Insert( int index, object item )
    {
        m_lsItems.Insert( index, item );
    }

    /// <summary>
    /// Returns the last item.
    /// </summary>
    /// <returns></returns>
    public object Last()
    {
        return this[ m_lsItems.Count - 1 ];
    }

    /// <summary>
    /// Removes first match of item in collection.
    /// </summary>
    /// <param name="item">Item to remove.</param>
    /// <returns>Index of removed item.</returns>
    public int Remove(object item)
    {
        int iIndex = IndexOf( item );
        
        m_lsItems.Remove( item );
        
        return iIndex;
    }
   
    /// <summary>
    /// Removes all items.
    /// </summary>
    public void Clear()
    {
        m_lsItems.Clear();
    }
    public void Sort()
    {
        m_lsItems.Sort();
    }
    public void Sort( IComparer comparer )
    {
        m_lsItems.Sort( comparer );
    }
    #endregion Operations with items

    #endregion Methods

    #region Properties
    /// <summary>
    /// Returns number of items
    /// </summary>
    public int Count
    {
        get
        {
            return m_lsItems.Count;
        }
    }

    /// <summary>
    /// Returns item by index
    /// </summary>
    public object this[ int index ]
    {
        get
        {
            return m_lsItems[ index ];
        }
        set
        {
            m_lsItems[ index ] = value;
        }
    }

    /// <summary>
    /// Returns owner of the collection
    /// </summary>
    public SheetStream Owner
    {
        get
        {
            return m_cSheet;
        }
    }

    #endregion Properties
}
