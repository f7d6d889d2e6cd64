/*
 * Declares a disposable scope whose subclasses supply a reader collection, a writer collection of
 * entry references and an item collection.
 */
using System;

namespace RenvoNex
{
    internal abstract class ResourceScope : IDisposable
    {
        public abstract ComponentKeyedCollection OpenReader();

        public abstract System.Collections.ObjectModel.Collection<EntryReference> OpenWriter();

        public abstract ItemCollection4 GetItems();

        public abstract void Dispose();
    }
}
