// Types held by no folder: a defined or external name that moved in its list (old and new place), as the name
// entries raise it and the formulas that refer to the name by its place follow it (XlsRange.BindNameEvents).
using System;

namespace MellaRio.Core.Spreadsheet
{
    public class NameIndexChangedEventArgs : EventArgs
    {
        private readonly int oldIndex;
        private readonly int newIndex;

        public NameIndexChangedEventArgs(int oldIndex, int newIndex)
        {
            this.oldIndex = oldIndex;
            this.newIndex = newIndex;
        }

        public int OldIndex
        {
            get { return oldIndex; }
        }

        public int NewIndex
        {
            get { return newIndex; }
        }
    }

    // A name whose place can change (a defined name, an external name).
    internal interface INamedEntry
    {
        event XlsName.NameIndexChangedEventHandler NameIndexChanged;
    }
}
