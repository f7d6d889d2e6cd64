using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

class PdfObjectCollection : System.Collections.CollectionBase
{
    #region Methods
    public void Add(CoordinateBase item)
    {
        List.Add(item);
    }

    #endregion

    #region Property
    /// <summary>
    /// Return the Element with specified index
    /// </summary>
    /// <param name="index">index of the element</param>
    /// <returns>the element with specified index</returns>
    public CoordinateBase this[int index]
    {
        get
        {
            return ((CoordinateBase)List[index]);
        }
    }
    #endregion
}
