using System.Collections.Generic;

namespace WelriTec.Interface
{
    /// <summary>
    /// Base for collections that expose only enumeration and a count; indexers and adding are left
    /// to derived interfaces.
    /// </summary>
    public interface ICollectionBase : System.Collections.IEnumerable
	{
		/// <summary>
		/// Gets the number of elements actually contained.
		/// </summary>
		int Count{get;}
	}
}
