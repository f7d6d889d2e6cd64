/*
 * Converts between names and FillMode values in both directions through two Hashtables, one keyed
 * by name and one keyed by FillMode, which the static constructor fills from a single flat array.
 */
using WelriTec;
using System.Collections;

    internal class ContentKindMap
    {
        private static readonly Hashtable kindsByName;
        private static readonly Hashtable namesByKind;

        /// <summary>
        /// Hands kindsByName and the name to DictionaryHelper.uii with default(FillMode) as the
        /// third argument; NameFromKind passes namesByKind with string.Empty instead.
        /// </summary>
        internal static FillMode KindFromName(string A_0)
        {
            return (FillMode) DictionaryHelper.uii(kindsByName, A_0, default(FillMode));
        }

        internal static string NameFromKind(FillMode A_0)
        {
            return (string) DictionaryHelper.uii(namesByKind, A_0, string.Empty);
        }

        static ContentKindMap()
        {
            kindsByName = new Hashtable();
            namesByKind = new Hashtable();
            // Entries alternate name then value, so this pairs four names with FillMode 1, 0, 2
            // and 3 in that order.
            object[] keysAndValues = new object[] { 
                BookmarkStart.b("", 15), (FillMode) 1, BookmarkStart.b("", 15), (FillMode) 0, BookmarkStart.b("", 15), (FillMode) 2, BookmarkStart.b("", 15), (FillMode) 3
             };
            DictionaryHelper.uih(keysAndValues, kindsByName, namesByKind);
        }
    }
