/*
 * A list of plain objects with typed accessors for ka entries. Because GetItem uses an as cast, it
 * returns null when the entry at index is not a ka. An out-of-range index throws from the base
 * indexer.
 */
namespace WelriTec.Collections
{
    using System.Collections.Generic;
    using System.Reflection;

    [DefaultMember("Item")]
    internal class ObjectItemList : List<object>
    {
        public ObjectItemList() { }

        [System.Runtime.CompilerServices.SpecialName]
        internal ka GetItem(int index)
        {
            return base[index] as ka;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetItem(int index, ka value)
        {
            base[index] = value;
        }
    }
}
