/*
 * A typed string list over CollectionBase. Add stores strings in the inner list, and the read-only
 * indexer casts them back.
 */
using System.Collections;

namespace LanvoDex
{


    internal class StringCollection2 : CollectionBase
    {
        public void Add(string value)
        {
            List.Add((object)value);
        }

        public string this[int index]
        {
            get
            {
                return (string)List[index];
            }
        }
    }
}
