/*
 * Part of the page class that holds text-search helpers: string routines that reverse
 * pattern-matched text and move a character to the end, two routines that fetch a named resource
 * from a PdfPageResources collection, and two lookups that read a key from a dictionary or from a
 * reference to one. The lookup patterns and keys all come from PdfNamedAction.DecryptString.
 * ApplyFindTextResource writes the shared contentStream field and then starts a search with
 * SearchPattern. ProcessPageResource keeps its parsed content local and passes it to
 * ProcessContent, along with a resource collection built from the element's own dictionary.
 */
using LanvoDex.Actions;
using LanvoDex.Exporting;
using System;
using System.Text.RegularExpressions;

namespace LanvoDex
{
    public abstract partial class PdfPageBase
    {
        /// <summary>
        /// Reverses text that matches the marker pattern and mirrors its bracket and quote characters.
        /// </summary>
        /// <param name="input"><para>Text to convert.</para></param>
        /// <returns>string</returns>
        private string ConvertMarkers(string input)
        {
            if (input == null)
                return null;
            else
            {
                string pattern = PdfNamedAction.DecryptString("", 6);
                // Input that does not match the pattern is returned unchanged. Only matching input
                // is reversed and then post-processed.
                if (Regex.IsMatch(input, pattern))
                {
                    input = ReverseString(input);
                    // After the whole string is reversed, each substring matching this pattern is
                    // reversed again in place, so those runs keep their original order. Because
                    // input.Replace swaps every occurrence, repeated matches are all handled by
                    // the first one.
                    string Regexpattern = PdfNamedAction.DecryptString("", 6);
                    MatchCollection rightObjects = Regex.Matches(input, Regexpattern);
                    if (rightObjects != null && rightObjects.Count > 0)
                    {
                        foreach (Match matche in rightObjects)
                        {
                            string item = matche.Value;
                            string replaceItem = ReverseString(item);
                            input = input.Replace(item, replaceItem);
                        }
                    }

                    // A second pattern gets the same treatment as the first, applied to the string
                    // the first pass produced.
                    string pattern1 = PdfNamedAction.DecryptString("", 6);
                    MatchCollection leftObjects = Regex.Matches(input, pattern1);
                    if (leftObjects != null && leftObjects.Count > 0)
                    {
                        foreach (Match matche in leftObjects)
                        {
                            string item = matche.Value;
                            string replaceItem1 = ReverseString(item);
                            input = input.Replace(item, replaceItem1);
                        }
                    }

                    // The scan reads the string as it is updated. When the character at the
                    // current index is a curly quote, square bracket, brace or angle bracket,
                    // every occurrence of it in the whole string is swapped for its mirror
                    // partner.
                    int index = 0;
                    while (index < input.Length)
                    {
                        char current = input[index];
                        if (current == '\u201C')
                            input = input.Replace('\u201C', '\u201D');
                        else if (current == '\u201D')
                            input = input.Replace('\u201D', '\u201C');
                        else if (current == '[')
                            input = input.Replace('[', ']');
                        else if (current == ']')
                            input = input.Replace(']', '[');
                        else if (current == '{')
                            input = input.Replace('{', '}');
                        else if (current == '}')
                            input = input.Replace('}', '{');
                        else if (current == '<')
                            input = input.Replace('<', '>');
                        else if (current == '>')
                            input = input.Replace('>', '<');
                        index++;
                    }
                    return input;
                }
                return input;
            }
        }

        /// <summary>
        /// Reverses the characters of a string.
        /// </summary>
        /// <param name="input"><para>Text to reverse.</para></param>
        /// <returns>string</returns>
        private string ReverseString(string input)
        {
            if (input == null)
                return null;
            // The result is built by appending characters from the last index down to zero, so
            // "abc" becomes "cba" and an empty string yields "".
            string result = "";
            int index = input.Length - 1;
            while (index >= 0)
            {
                result = result + input[index];
                index--;
            }
            return result;
        }

        private string MoveCharToEnd(string input)
        {
            // Strings shorter than two characters cannot have a character after the marker, so
            // they are returned as is.
            if (input.Length < 2)
                return input;
            // Up to four lookups are tried in turn, and the first non-negative index is kept. If
            // no marker is found, or the marker is the last character, the input comes back
            // unchanged.
            int lastIndex = input.IndexOf(PdfNamedAction.DecryptString("", 15));
            if (lastIndex < 0)
                lastIndex = input.IndexOf(PdfNamedAction.DecryptString("", 15));
            if (lastIndex < 0)
                lastIndex = input.IndexOf(PdfNamedAction.DecryptString("", 15));
            if (lastIndex < 0)
                lastIndex = input.IndexOf(PdfNamedAction.DecryptString("", 15));
            if (lastIndex < 0 || lastIndex + 1 >= input.Length)
                return input;

            string item = input.Substring(lastIndex + 1, 1);
            // The marker is moved only when the single character right after it matches the
            // pattern.
            if (!Regex.IsMatch(item, PdfNamedAction.DecryptString("", 15)))
                return input;

            // The text is rebuilt as the part before the marker, then everything after it, then
            // the marker itself. For "xMyz" with the marker at index 1, the result is "x" + "yz" +
            // "M" = "xyzM".
            string PrefixString = input.Substring(0, lastIndex);
            string suffixString = input.Substring(lastIndex, 1);
            item = input.Substring(lastIndex + 1);
            input = PrefixString + item + suffixString;

            return input;
        }

        /// <summary>
        /// Loads the content of a resource and searches it for text.
        /// </summary>
        /// <param name="pageReference"><para>Parsing resource.</para></param>
        /// <param name="page"><para>Parsing page</para></param>
        private void ApplyFindTextResource(string[] pageReference, PdfPageResources page)
        {
            // The first token, passed through StripToken, is the resource key. An unknown key
            // leaves contentStream and the search untouched.
            if (page.ContainsKey(StripToken(pageReference[0])))
            {
                // This overwrites contentStream with the parsed operations of the resource before
                // the search command runs.
                contentStream = (page[StripToken(pageReference[0])] as PdfResourceElement).ParseObject();
                ExecuteCommandFindText(SearchPattern);
            }
        }

        /// <summary>
        /// Parse the resource method.
        /// </summary>
        /// <param name="pageReference"><para>Parsing resource.</para></param>
        /// <param name="page"><para>Parsing page</para></param>
        private void ProcessPageResource(string[] pageReference, PdfPageResources page)
        {
            // A missing key makes this a no-op. Otherwise the element is looked up three times
            // with the same stripped key.
            if (page.ContainsKey(StripToken(pageReference[0])))
            {
                OperationCollection content = null;
                content = (page[StripToken(pageReference[0])] as PdfResourceElement).ParseObject();
                PdfDictionaryObject dictionary = (page[StripToken(pageReference[0])] as PdfResourceElement).Dictionary;
                // The collection starts empty. If the element's dictionary lacks the key entry,
                // ProcessContent receives an empty resource collection.
                PdfPageResources list = new PdfPageResources();
                PdfDictionaryObject primitive = new PdfDictionaryObject();
                if (dictionary.ContainsKey(PdfNamedAction.DecryptString("", 17)))
                {
                    // The entry may be stored inline or as an indirect reference. A reference is
                    // resolved first, and both paths cast the result to PdfDictionaryObject.
                    if (dictionary.GetValue(PdfNamedAction.DecryptString("", 17)) is PdfReference)
                        primitive = (dictionary.GetValue(PdfNamedAction.DecryptString("", 17)) as PdfReference).Resolve() as PdfDictionaryObject;
                    else
                        primitive = dictionary.GetValue(PdfNamedAction.DecryptString("", 17)) as PdfDictionaryObject;
                    // CopyDictionary returns the collection that is assigned back, so the items
                    // and then the entries of the same dictionary are merged into list in two
                    // passes.
                    list = drawingContext.CopyDictionary(list, drawingContext.GetResourceItems(primitive));
                    list = drawingContext.CopyDictionary(list, drawingContext.GetResourceEntries(primitive));
                }
                ProcessContent(content, list, true);
            }
        }

        /// <summary>
        /// Get value of the specified key.
        /// </summary>
        /// <param name="primitive"><para>Dictionary or reference to a dictionary.</para></param>
        /// <param name="key"><para>The specified key.</para></param>
        /// <returns>The value, or null if the key is not present.</returns>
        internal IPdfPrimitive FindChildObject(IPdfPrimitive primitive, string key)
        {
            // Callers may pass either a dictionary or a reference to one. A reference is resolved
            // before the lookup.
            PdfDictionaryObject dictionary = primitive as PdfDictionaryObject;
            if (dictionary == null)
                dictionary = (primitive as PdfReference).Resolve() as PdfDictionaryObject;
            // The result is null both when the key is absent and when the resolved object is not a
            // dictionary.
            if (dictionary != null && dictionary.ContainsKey(key))
                return dictionary.GetValue(key);
            return null;
        }

        /// <summary>
        /// Get the text value of the specified key.
        /// </summary>
        /// <param name="primitive"><para>Dictionary or reference to a dictionary.</para></param>
        /// <param name="key"><para>The specified key.</para></param>
        /// <returns>The name or string value, or null.</returns>
        internal string GetChildValue(IPdfPrimitive primitive, string key)
        {
            PdfDictionaryObject dictionary = primitive as PdfDictionaryObject;
            if (dictionary == null)
                dictionary = (primitive as PdfReference).Resolve() as PdfDictionaryObject;
            if (!dictionary.ContainsKey(key))
                return null;
            IPdfPrimitive value = dictionary.GetValue(key);
            // Only name and string values produce text. A name yields its GetValue result and a
            // string its Text. Numbers, arrays and all other types return null.
            if (value is PdfName)
                return (value as PdfName).GetValue();
            if (value is PdfString)
                return (value as PdfString).Text;
            return null;
        }
    }
}
