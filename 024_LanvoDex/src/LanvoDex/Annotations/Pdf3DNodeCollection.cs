using System;
using System.Collections.Generic;
using System.Linq;

namespace LanvoDex.Annotations
{
    /// <summary>
    /// Represents a collection of Pdf3DNode objects.
    /// </summary>
    public class Pdf3DNodeCollection : List<Pdf3DNode>
    {
        #region Methods
        /// <summary>
        /// Adds a Pdf3DNode to the end of the Pdf3DNodeCollection.
        /// </summary>
        /// <param name="value">The Pdf3DNode to be added to the end of the Pdf3DNodeCollection.</param>
        public int Add(Pdf3DNode value)
        {
            base.Add(value);
            return base.IndexOf(value);
        }

        /// <summary>
        /// Determines whether the Pdf3DNodeCollection contains a specific value.
        /// </summary>
        /// <param name="value">The Pdf3DNode to locate in the Pdf3DNodeCollection.</param>
        /// <returns><b>true</b> if the Pdf3DNodeCollection contains the specified value; otherwise, <b>false</b>.</returns>
        public bool Contains(Pdf3DNode value)
        {
            return base.Contains(value);
        }

        /// <summary>
        /// Searches for the specified Pdf3DNode and returns the zero-based index of the first occurrence within the entire Pdf3DNodeCollection.
        /// </summary>
        /// <param name="value">The Pdf3DNode to locate in the Pdf3DNodeCollection.</param>
        /// <returns>The zero-based index of the first occurrence of value within the entire Pdf3DNodeCollection, if found; otherwise, –1.</returns>
        public int IndexOf(Pdf3DNode value)
        {
            return base.IndexOf(value);
        }

        /// <summary>
        /// Inserts a Pdf3DNode into the Pdf3DNodeCollection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="value">The Pdf3DNode to insert.</param>
        public void Insert(int index, Pdf3DNode value)
        {
            base.Insert(index, value);
        }

        /// <summary>
        /// Removes the first occurrence of a specific Pdf3DNode from the Pdf3DNodeCollection.
        /// </summary>
        /// <param name="value">The Pdf3DNode to remove from the Pdf3DNodeCollection.</param>
        public void Remove(Pdf3DNode value)
        {
            base.Remove(value);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the Pdf3DNode object at the specified index.
        /// </summary>
       public new Pdf3DNode this[int index] { get { return base[index]; } set { base[index] = value; } }
        #endregion
    }
}
