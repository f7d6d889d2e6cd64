/*
 * Subclasses ArrayList so that cloning the list also clones each element through that element's
 * own ICloneable implementation.
 */
namespace LanvoDex.General.Render.Font.OpenTypeFile
{
    #region

    using System;
    using System.Collections;

    #endregion

    /// <summary>
    /// Array list whose clone also clones every element.
    /// </summary>
    public class DeepCloneArrayList : ArrayList
    {
        #region Public Members

        public override object Clone()
        {
            DeepCloneArrayList newList = new DeepCloneArrayList();

            // Each element must implement ICloneable, or the cast throws and no list is returned;
            // a null element throws as well.
            for (int i = 0; i < Count; ++ i)
                newList.Add(((ICloneable)this[i]).Clone());

            return newList;
        }
        #endregion
    }
}
