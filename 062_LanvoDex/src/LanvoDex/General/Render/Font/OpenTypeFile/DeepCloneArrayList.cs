using System.Collections;

namespace LanvoDex.General.Render.Font.OpenTypeFile
{
    /// <summary>
    /// This class represents the array list that is able to deep 
    /// clone itself.
    /// </summary>
    public class DeepCloneArrayList : ArrayList
    {
        /// <summary>
        /// This method performs the deep clone of
        /// this object.
        /// </summary>
        public override object Clone()
        {
            // The copy keeps the derived type so cloning it again stays deep.
            DeepCloneArrayList aList = new DeepCloneArrayList();

            // Every item must implement ICloneable; a null or non-cloneable item throws, so the
            // copy cannot hold shared references.
            for( int i = 0; i < this.Count; i++ ) 
                aList.Add( ((System.ICloneable)(this[i])).Clone()); 
            return aList;
        }

    }
}
