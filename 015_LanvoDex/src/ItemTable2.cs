/*
 * Stores arbitrary objects by integer key in a Hashtable and exposes the parser of the context it
 * was given.
 */
using System.Collections;

class ItemTable2 {

      private readonly Hashtable items = new Hashtable();
      private readonly MetafileContext context;

      // Constructors
      public ItemTable2(MetafileContext context) 
      {
            this.context = context;
      }

      // Properties
      public EmfPlusRecordReader Context 
      {  get 
         {  return this.context.Parser(); }
      }

      // Methods
      public object GetItem(int key) 
      {
            // Hashtable returns null for a key that was never set.
            return this.items[key];
      }

      public void SetItem(int key, object value) 
      {
            // Setting an existing key replaces its object instead of adding a second entry.
            this.items[key] = value;
      }
}
