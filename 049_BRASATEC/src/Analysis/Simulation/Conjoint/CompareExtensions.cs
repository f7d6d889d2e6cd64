/*
 * Lets LINQ's Distinct compare items by a selected key instead of by the items themselves, through
 * a comparer built from a key delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Windows.DataPresenter;

namespace BRASATEC.Analysis.Simulation.Conjoint
{
    internal static class CompareExtensions
    {
        /// <summary>
        /// Keeps the first item for each key, in source order; items with keys 1, 2, 1 keep the
        /// first and second items.
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, TIdentity>
            (this IEnumerable<T> source, Func<T, TIdentity> identitySelector)
        {
            return source.Distinct(By(identitySelector));
        }

        public static IEqualityComparer<TSource> By<TSource, TIdentity>
            (Func<TSource, TIdentity> identitySelector)
        {
            return new DelegateComparer<TSource, TIdentity>(identitySelector);
        }

        private class DelegateComparer<T, TIdentity> : IEqualityComparer<T>
        {
            private readonly Func<T, TIdentity> identitySelector;

            public DelegateComparer(Func<T, TIdentity> identitySelector)
            {
                this.identitySelector = identitySelector;
            }

            public bool Equals(T x, T y)
            {
                return object.Equals(identitySelector(x), identitySelector(y));
            }

            /// <summary>
            /// The key must be non-null here because GetHashCode is called on it directly; Equals
            /// alone would accept null keys through object.Equals.
            /// </summary>
            public int GetHashCode(T obj)
            {
                return identitySelector(obj).GetHashCode();
            }
        }
    }
}
