using System;
using System.Collections.Generic;
using System.Collections;

namespace MellaRio.Converter.Core.FilterColumnHelper
{
    /// <summary>
    /// Extends IEnumerable.
    /// </summary>
    static class ExtentsSelectionEnumerators
    {
        /// <summary>
        /// Converter IEnumerable Object to IEnumerable And covert type T.
        /// </summary>
        /// <typeparam name="T">Convert Type</typeparam>
        /// <param name="source">IEnumerable </param>
        /// <returns>Converted Result</returns>
        internal static IEnumerable<T> Cast<T>(System.Collections.IEnumerable source)
        {
            foreach (var e in source)
            {
                yield return (T)e;
            }
        }

        /// <summary>
        /// Converter Object to IEnumerable holding the object as type T.
        /// </summary>
        /// <typeparam name="T">Convert Type</typeparam>
        /// <param name="sourceObj">Object</param>
        /// <returns>IEnumerable</returns>
        internal static IEnumerable<T> SelectObjectAs<T>(object sourceObj)
        {
            yield return (T)sourceObj;
        }
    }
}
