/*
 * Holds one static StringBuilder shared by every instance. Assigning Content appends the given
 * builder's text instead of replacing it, so text builds up across all instances.
 */
using System.Text;
namespace Spire.DorveLioer.Forms
{
    class ListCollection
    {
        private static StringBuilder textStrBld;

        public StringBuilder Content
        {
            get { return textStrBld; }
            set { textStrBld.Append(value); }
        }

        public ListCollection()
        { 
        }

        static ListCollection()
        {
            textStrBld = new StringBuilder();
        }
    }
}
