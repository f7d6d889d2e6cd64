/*
 * Keeps DataItem objects in the list CollectionBase supplies, with typed methods to read, replace
 * and append by index.
 */
using System.Collections.Generic;
using System.Collections;


[System.Reflection.DefaultMember("Item")]
class DataItemCollection : CollectionBase 
{

    public DataItemCollection()
    {
    }

    public DataItem GetItem( int index )
    {
        // An entry of another type makes this cast throw.
        return (DataItem)base.List[index]; 
    }

    public void SetItem( int index, DataItem item )
    {
        base.List[index] = item; 
    }

    public void AddItem( DataItem item ) 
    {
        base.List.Add( item );
   }

}
