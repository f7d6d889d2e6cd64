using System;
using System.Collections.Generic;

namespace LanvoDex.Annotations
{
    /// <summary>
    /// Represents a collection of <see cref="Pdf3DCrossSection"/>
    /// </summary>
    public class Pdf3DCrossSectionCollection : List<Pdf3DCrossSection>
    {
        #region methods
        /// <summary>
        /// Add a specific <see cref="Pdf3DCrossSection"/> to collection.
        /// </summary>
        /// <param name="value"><see cref="Pdf3DCrossSection"/></param>
        /// <returns>the index of new added <see cref="Pdf3DCrossSection"/></returns>
        public new int Add(Pdf3DCrossSection value)
        {
            base.Add(value);
            return base.IndexOf(value);
        }
        /// <summary>
        /// Determines whether a specific <see cref="Pdf3DCrossSection"/> is in collection.  
        /// </summary>
        /// <param name="value"><see cref="Pdf3DCrossSection"/></param>
        /// <returns>True if collection contains the value, false if not.</returns>
        public new bool Contains(Pdf3DCrossSection value)
        {
            return base.Contains(value);
        }
        /// <summary>
        /// Determines the index of a specific <see cref="Pdf3DCrossSection"/>  in collection.
        /// </summary>
        /// <param name="value"><see cref="Pdf3DCrossSection"/></param>
        /// <returns>The index of a specific value in collection.</returns>
        public new int IndexOf(Pdf3DCrossSection value)
        {
            return base.IndexOf(value);
        }
        /// <summary>
        /// Inserts a <see cref="Pdf3DCrossSection"/> to collection.
        /// </summary>
        /// <param name="index">Index of inserted place</param>
        /// <param name="value"><see cref="Pdf3DCrossSection"/> to insert.</param>
        public new void Insert(int index, Pdf3DCrossSection value)
        {
            base.Insert(index, value);
        }
        /// <summary>
        /// Removes a specific <see cref="Pdf3DCrossSection"/> from collection.
        /// </summary>
        /// <param name="value"><see cref="Pdf3DCrossSection"/></param>
        public new void Remove(Pdf3DCrossSection value)
        {
            base.Remove(value);
        }
        #endregion

        #region indexers
        /// <summary>
        /// Gets <see cref="Pdf3DCrossSection"/> at the specific index.
        /// </summary>
        /// <param name="index">The index to get by.</param>
        /// <returns><see cref="Pdf3DCrossSection"/> at specific index.</returns>
        public new Pdf3DCrossSection this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                base[index] = value;
            }
        }
        #endregion
    }
}
