/*
 * Typed list of ArrayItem entries built on CollectionBase; Item casts each stored object back to
 * ArrayItem, and an index outside the list throws ArgumentOutOfRangeException.
 */
using System.Collections;

internal class ArrayItemCollection : System.Collections.CollectionBase
{

    #region Constructors

    public ArrayItemCollection()
    {
    }

    #endregion

    #region Properties

    public ArrayItem Item(int A_0)
    {
        return (ArrayItem)List[A_0];
    }

    public void Item(int A_0, ArrayItem A_1)
    {
        List[A_0] = A_1;
    }

    #endregion

    #region Methods
    public void Add(ArrayItem A_0)
    {
        List.Add(A_0);
    }

    #endregion
}
