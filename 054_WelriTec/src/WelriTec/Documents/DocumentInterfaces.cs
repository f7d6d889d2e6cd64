/*
 * Declares three contracts for document objects: a region with Replace overloads taking a regex
 * plus string, a plain string with case and whole-word options, or a regex plus TextSelection; a
 * structured tag exposing its properties and break formatting; and an indexed section collection.
 */
using System.Collections;
using System.Text.RegularExpressions;
using WelriTec.Formatting;
using WelriTec.Interface;

namespace WelriTec.Documents
{
    public interface IBodyRegion : IDocumentObject
    {
        int Replace(Regex pattern, string replace);

        int Replace(string given, string replace, bool caseSensitive, bool wholeWord);

        int Replace(Regex pattern, TextSelection textSelection);
    }

    public interface IStructureDocument : IDocumentObject, ICompositeObject
    {
        SDTProperties SDTProperties { get; }

        CharacterFormat BreakCharacterFormat { get; }

        void UpdateDataBinding();
    }

    public interface IWSectionCollection : IEnumerable, ICollectionBase, IDocumentObjectCollection
    {
        Section this[int index] { get; }

        int Add(ISection section);

        int IndexOf(ISection section);
    }
}
