/*
 * Keeps strings in CollectionBase's inner list, adding them through Add and reading them back by
 * index as string.
 */
using System.Collections;

namespace FenteRa
{
    class StringList:CollectionBase
    {
        public void Add(string value)
        {
            List.Add(value);
        }
        public string this[int index]
        {
            get
            {
                return (string)this.List[index];
            }
        }
    }
}
