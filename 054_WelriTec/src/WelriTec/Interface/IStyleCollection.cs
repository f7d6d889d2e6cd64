using System;
using System.Collections.Generic;

using WelriTec.Documents;

namespace WelriTec.Interface
{
	/// <summary>
	/// The collection of WelriTec.Style or it's descendant.
	/// </summary>
    public interface IStyleCollection : System.Collections.IEnumerable, ICollectionBase
	{
		/// <summary>
		/// Gets the <see cref="WelriTec.Documents.Style"/>  with the specified index.
		/// </summary>
		IStyle this[int index] {get;}

		/// <summary>
		/// Adds the specified Style or it's descendant.
		/// </summary>
		/// <param name="style">The style or it's descendant.</param>
		/// <returns>the index of the Style added.</returns>
		int Add(IStyle style);

        /// <summary>
        /// Find style by style name and styletype.
        /// </summary>
        /// <param name="name">Name of style.</param>
        /// <param name="styleType">Type of style.</param>
        /// <returns>Return null if can not find style.</returns>
        IStyle FindByName(String name, StyleType styleType);

		/// <summary>
		/// Find style by style name, will not check styletype,only for backward compatability.
		/// </summary>
		/// <param name="name">Name of style.</param>
		Style FindByName(string name);
	}
}
