/*
 * Computes MD5 fingerprints of a PDF document and of the signature fields on a page, by walking
 * the object graph and feeding typed, length-prefixed byte sequences into nested MD5 contexts.
 * ComputeDocumentId and ComputePageId are the entry points. HashEntry, HashPage, HashField and
 * HashEntries pick particular entries and hand them to HashObject, which recurses through arrays,
 * dictionaries and streams. Each nested container is hashed into its own context, and only its
 * finished digest is folded into the parent. A shared visited list holds the objects on the
 * current recursion path so that cycles end in a marker instead of endless recursion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Fields;
using LanvoDex.Security;
using LanvoDex.Widget;

/// <summary>
/// Holds per-instance state for the hashing methods, so one instance carries its visited list
/// across every call made on it.
/// </summary>
internal class DocumentFingerprint
{
    /// <summary>
    /// Objects currently being hashed on the active recursion path. Each add is paired with a
    /// remove once that object is done, so the list is empty again between top-level calls unless a
    /// call throws partway.
    /// </summary>
    private List<object> visitedObjects;
    /// <summary>
    /// Source of the one-byte type tags (name, integer, real, string, array, dictionary, stream,
    /// null, boolean, true/false) and of the cycle tag written in front of each hashed value.
    /// </summary>
    private MarkerBytes markers;

    internal DocumentFingerprint()
    {
        visitedObjects = new List<object>();
        markers = default(MarkerBytes);
    }

    /// <summary>
    /// Builds the document digest from separate sub-digests, each made in its own context and
    /// appended in a fixed order: catalog entries, information dictionary entries, an empty part
    /// and, for a PdfNewDocument, the pages. Changing that order changes every resulting ID.
    /// </summary>
    public byte[] ComputeDocumentId(PdfDocumentBase document)
    {
        int keyIndex = 0;

        if (document == null) {
            throw new ArgumentNullException("nameWriter");
        }

        // context collects only finished 16-byte sub-digests. partContext is reset before each
        // part, so every part is hashed on its own.
        Md5Context context = default(Md5Context);
        Md5Context partContext = default(Md5Context);
        Md5Helper.MD5Init(ref context);
        Md5Helper.MD5Init(ref partContext);

        // Three catalog entries are hashed, none inherited and none marked when missing, so an
        // absent entry adds no bytes to the part.
        PdfCatalog catalog = document.Catalog;
        HashEntry(catalog, PdfNamedAction.b("", keyIndex), ref partContext, visitedObjects, false, false);
        HashEntry(catalog, PdfNamedAction.b("", keyIndex), ref partContext, visitedObjects, false, false);
        HashEntry(catalog, PdfNamedAction.b("", keyIndex), ref partContext, visitedObjects, false, false);
        Md5Helper.MD5Final(ref partContext);
        byte[] digest = partContext.Digest;
        int digestLength = digest.Length;
        Md5Helper.MD5Update(ref context, digest, digestLength);

        // Second part: four entries of the document information dictionary, hashed the same way as
        // the catalog entries.
        partContext = default(Md5Context);
        Md5Helper.MD5Init(ref partContext);
        PdfDictionary information = document.DocumentInformation.Dictionary;
        HashEntry(information, PdfNamedAction.b("", keyIndex), ref partContext, visitedObjects, false, false);
        HashEntry(information, PdfNamedAction.b("", keyIndex), ref partContext, visitedObjects, false, false);
        HashEntry(information, PdfNamedAction.b("", keyIndex), ref partContext, visitedObjects, false, false);
        HashEntry(information, PdfNamedAction.b("", keyIndex), ref partContext, visitedObjects, false, false);
        Md5Helper.MD5Final(ref partContext);
        digest = partContext.Digest;
        digestLength = digest.Length;
        Md5Helper.MD5Update(ref context, digest, digestLength);

        // Nothing is fed between init and final, so this part is always the MD5 of empty input.
        partContext = default(Md5Context);
        Md5Helper.MD5Init(ref partContext);
        Md5Helper.MD5Final(ref partContext);
        digest = partContext.Digest;
        digestLength = digest.Length;
        Md5Helper.MD5Update(ref context, digest, digestLength);

        // Page content is only hashed for documents created as PdfNewDocument. Any other document
        // type gets an ID from the three fixed parts alone.
        PdfNewDocument newDocument = document as PdfNewDocument;
        if (newDocument != null) {
            HashPages(newDocument.Pages, ref context, visitedObjects);
            Md5Helper.MD5Update(ref context, digest, digestLength);
            HashPageEntries(newDocument.Pages, ref context, visitedObjects);
            Md5Helper.MD5Update(ref context, digest, digestLength);
        }

        Md5Helper.MD5Final(ref context);
        return context.Digest;
    }

    /// <summary>
    /// Fingerprints only the signature fields among a page's annotations. Field digests are
    /// gathered in one context, and that digest is then hashed again in pageContext.
    /// </summary>
    public byte[] ComputePageId(PdfNewPage page)
    {
        // A null page or a page with no annotations array yields 16 zero bytes rather than a
        // digest.
        byte[] result = new byte[16];
        if (page == null) {
            return result;
        }

        PdfArray annotations = page.Annotations.Annotations;
        if (annotations == null) {
            return result;
        }

        Md5Context pageContext = default(Md5Context);
        Md5Helper.MD5Init(ref pageContext);
        int count = annotations.GetCount();
        Md5Context fieldContext = default(Md5Context);
        Md5Helper.MD5Init(ref fieldContext);

        // Indirect references are resolved first. Items that are not PdfSignature are skipped, so
        // a page whose annotations hold no signatures still returns the MD5 of the MD5 of empty
        // input.
        for (int index = 0; index < count; index++) {
            object item = annotations.GetItem(index);
            if (item is PdfIndirectReference) {
                item = (item as PdfIndirectReference).GetObject();
            }
            if (item is PdfSignature) {
                PdfSignature signature = item as PdfSignature;
                HashField(signature.Field, ref fieldContext, visitedObjects);
            }
        }

        Md5Helper.MD5Final(ref fieldContext);
        byte[] fieldDigest = fieldContext.Digest;
        int fieldDigestLength = fieldDigest.Length;
        Md5Helper.MD5Update(ref pageContext, fieldDigest, fieldDigestLength);
        Md5Helper.MD5Final(ref pageContext);
        result = pageContext.Digest;
        return result;
    }

    /// <summary>
    /// Hashes a key and its value, tagged as a name, and returns 1 when the key is present or 0
    /// when it is absent. The caller adds these returns up to record how many entries contributed.
    /// </summary>
    private int HashNamedEntry(PdfDictionary dictionary, string key, ref Md5Context context, List<object> visited)
    {
        object value = dictionary.GetValue(key);
        if (value == null) {
            return 0;
        }

        if (value is PdfIndirectReference) {
            value = (value as PdfIndirectReference).GetObject();
        }

        Md5Helper.MD5Update(ref context, markers.NameMarker(), 1);
        int keyLength = key.Length;
        // The key length goes in as 4 bytes reversed from BitConverter's order. On a little-endian
        // machine a length of 5 is hashed as 00 00 00 05.
        Md5Helper.MD5Update(ref context, ReverseBytes(BitConverter.GetBytes(keyLength)), 4);
        byte[] keyBytes = TextEncoder2.GetBytes(key);
        Md5Helper.MD5Update(ref context, keyBytes, keyLength);
        HashObject(value, ref context, visited);
        return 1;
    }

    /// <summary>
    /// Looks up key in dictionary and hashes the value if found. With inherit set, it climbs to the
    /// dictionary found under a second key and tries again. With markMissing set, it writes a null
    /// tag when nothing is found, so an absent entry still takes up a slot in the hash.
    /// </summary>
    private bool HashEntry(PdfDictionary dictionary, string key, ref Md5Context context, List<object> visited, bool inherit, bool markMissing)
    {
        int keyIndex = 3;
        bool found = false;
        object value = dictionary.GetValue(key);

        // The loop ends when a value is found, when inherit is off, or when the parent lookup
        // gives something other than a dictionary. A chain of any depth is followed, but a parent
        // chain that points back on itself without ever holding the key would not end.
        while (dictionary != null) {
            if (value != null) {
                if (value is PdfIndirectReference) {
                    value = (value as PdfIndirectReference).GetObject();
                }
                found = true;
                HashObject(value, ref context, visited);
                break;
            }

            if (!inherit) {
                break;
            }

            // The parent key comes from PdfNamedAction.b with keyIndex 3. The looked-up value is
            // reused as the next key's value only after the dictionary is replaced.
            value = dictionary.GetValue(PdfNamedAction.b("", keyIndex));
            if (value is PdfIndirectReference) {
                value = (value as PdfIndirectReference).GetObject();
            }

            if (value is PdfDictionary) {
                dictionary = value as PdfDictionary;
            } else {
                dictionary = null;
            }
        }

        // The null tag is written only when no level of the chain held the key.
        if (!found && markMissing) {
            Md5Helper.MD5Update(ref context, markers.NullMarker(), 1);
        }

        return found;
    }

    /// <summary>
    /// Writes a type tag followed by a canonical encoding of value. Numbers and lengths are 4-byte
    /// reversed integers, and names and strings are length plus encoded bytes. Containers are
    /// hashed into their own context, and only that digest is added to context.
    /// </summary>
    private void HashObject(object value, ref Md5Context context, List<object> visited)
    {
        int keyIndex = 1;

        if (value is PdfIndirectReference) {
            value = (value as PdfIndirectReference).GetObject();
        }

        // PdfNullObject hashes as the null tag alone. A C# null matches no branch and adds
        // nothing.
        if (value is PdfNullObject) {
            Md5Helper.MD5Update(ref context, markers.NullMarker(), 1);
            return;
        }

        // Pages are checked before dictionaries, so a page reached inside another object is hashed
        // through HashPage's selected entries, not through every key it holds.
        if (value is PdfNewPage) {
            HashPage(value as PdfNewPage, ref context, visited);
            return;
        }

        // Integers and reals share the 4-byte layout and differ only in their tag.
        if (value is PdfNumber) {
            PdfNumber number = value as PdfNumber;
            if (number.IsInteger()) {
                Md5Helper.MD5Update(ref context, markers.IntegerMarker(), 1);
                int intValue = number.GetIntValue();
                byte[] intBytes = BitConverter.GetBytes(intValue);
                intBytes = ReverseBytes(intBytes);
                Md5Helper.MD5Update(ref context, intBytes, 4);
            } else {
                Md5Helper.MD5Update(ref context, markers.RealMarker(), 1);
                // Reals are truncated to int before hashing, so 2.7 and 2.2 both hash as 2 with
                // the real tag.
                int realValue = (int)number.GetFloatValue();
                byte[] realBytes = BitConverter.GetBytes(realValue);
                realBytes = ReverseBytes(realBytes);
                Md5Helper.MD5Update(ref context, realBytes, 4);
            }
            return;
        }

        // A boolean costs two bytes: the boolean tag, then a true or false tag.
        if (value is PdfBoolean) {
            Md5Helper.MD5Update(ref context, markers.BooleanMarker(), 1);
            PdfBoolean boolean = value as PdfBoolean;
            if (boolean.GetValue()) {
                Md5Helper.MD5Update(ref context, markers.TrueMarker(), 1);
            } else {
                Md5Helper.MD5Update(ref context, markers.FalseMarker(), 1);
            }
            return;
        }

        // The length prefix is the character count, while the bytes that follow are whatever
        // TextEncoder2.GetBytes produces for the name.
        if (value is PdfName) {
            Md5Helper.MD5Update(ref context, markers.NameMarker(), 1);
            string name = (value as PdfName).GetValue();
            int nameLength = name.Length;
            byte[] nameBytes = BitConverter.GetBytes(nameLength);
            nameBytes = ReverseBytes(nameBytes);
            Md5Helper.MD5Update(ref context, nameBytes, 4);
            nameBytes = TextEncoder2.GetBytes(name);
            Md5Helper.MD5Update(ref context, nameBytes, nameBytes.Length);
            return;
        }

        // Strings use the same layout as names under a different tag, so a string and a name with
        // equal text still hash differently.
        if (value is TextEncoder2) {
            Md5Helper.MD5Update(ref context, markers.StringMarker(), 1);
            string text = (value as TextEncoder2).GetValue();
            int textLength = text.Length;
            byte[] textBytes = BitConverter.GetBytes(textLength);
            textBytes = ReverseBytes(textBytes);
            Md5Helper.MD5Update(ref context, textBytes, 4);
            textBytes = TextEncoder2.GetBytes(text);
            Md5Helper.MD5Update(ref context, textBytes, textBytes.Length);
            return;
        }

        // An array already on the path hashes as its tag plus the cycle tag. Otherwise its count
        // goes into arrayContext, its items go in index order into itemsContext, and that items
        // digest is appended.
        if (value is PdfArray) {
            Md5Context arrayContext = default(Md5Context);
            Md5Helper.MD5Update(ref arrayContext, markers.ArrayMarker(), 1);
            if (visited.Contains(value)) {
                Md5Helper.MD5Update(ref arrayContext, markers.CycleMarker(), 4);
            } else {
                Md5Context itemsContext = default(Md5Context);
                Md5Helper.MD5Init(ref itemsContext);
                PdfArray array = value as PdfArray;
                int count = array.GetCount();
                byte[] countBytes = BitConverter.GetBytes(count);
                countBytes = ReverseBytes(countBytes);
                Md5Helper.MD5Update(ref arrayContext, countBytes, 4);
                // Added before the items are visited and removed afterwards, so an array that
                // contains itself ends in the cycle tag, while the same array reached on two
                // separate branches is hashed in full both times.
                visited.Add(value);
                for (int index = 0; index < count; index++) {
                    HashObject(array.GetItem(index), ref itemsContext, visited);
                }
                Md5Helper.MD5Final(ref itemsContext);
                byte[] itemsDigest = itemsContext.Digest;
                Md5Helper.MD5Update(ref arrayContext, itemsDigest, itemsDigest.Length);
                visited.Remove(value);
            }
            Md5Helper.MD5Final(ref arrayContext);
            byte[] arrayDigest = arrayContext.Digest;
            Md5Helper.MD5Update(ref context, arrayDigest, arrayDigest.Length);
            return;
        }

        // Dictionaries follow the array layout: tag, count, then a digest of all entries. Each
        // entry is a name-tagged key followed by its hashed value.
        if (value is PdfDictionary) {
            Md5Context dictionaryContext = default(Md5Context);
            Md5Helper.MD5Init(ref dictionaryContext);
            Md5Helper.MD5Update(ref dictionaryContext, markers.DictionaryMarker(), 1);
            if (visited.Contains(value)) {
                Md5Helper.MD5Update(ref dictionaryContext, markers.CycleMarker(), 4);
            } else {
                Md5Context entriesContext = default(Md5Context);
                Md5Helper.MD5Init(ref entriesContext);
                visited.Add(value);
                PdfDictionary dictionary = value as PdfDictionary;
                int count = dictionary.GetCount();
                byte[] countBytes = BitConverter.GetBytes(count);
                countBytes = ReverseBytes(countBytes);
                Md5Helper.MD5Update(ref dictionaryContext, countBytes, 4);
                // Keys are hashed in the order GetKeys returns them, so two dictionaries with
                // equal contents but a different key order give different digests.
                ArrayList keys = new ArrayList();
                keys.AddRange(dictionary.GetKeys());
                // The loop runs to GetCount(), and each key must be a PdfName for GetValue() to be
                // called on it.
                for (int index = 0; index < count; index++) {
                    Md5Helper.MD5Update(ref entriesContext, markers.NameMarker(), 1);
                    PdfName name = keys[index] as PdfName;
                    string keyText = name.GetValue();
                    byte[] keyBytes = BitConverter.GetBytes(keyText.Length);
                    keyBytes = ReverseBytes(keyBytes);
                    Md5Helper.MD5Update(ref entriesContext, keyBytes, 4);
                    keyBytes = TextEncoder2.GetBytes(keyText);
                    Md5Helper.MD5Update(ref entriesContext, keyBytes, keyBytes.Length);
                    HashObject(dictionary.GetValue(name), ref entriesContext, visited);
                }
                Md5Helper.MD5Final(ref entriesContext);
                byte[] entriesDigest = entriesContext.Digest;
                Md5Helper.MD5Update(ref dictionaryContext, entriesDigest, entriesDigest.Length);
                visited.Remove(value);
            }
            Md5Helper.MD5Final(ref dictionaryContext);
            byte[] dictionaryDigest = dictionaryContext.Digest;
            Md5Helper.MD5Update(ref context, dictionaryDigest, dictionaryDigest.Length);
            return;
        }

        // A CMapBase value is treated as a dictionary and a stream at once. Four chosen entries
        // plus their found count are hashed, then the data length and raw data, and finally one
        // more entry is hashed straight into the caller's context.
        if (value is CMapBase) {
            PdfDictionary streamDictionary = value as PdfDictionary;
            CMapBase stream = value as CMapBase;
            Md5Context streamContext = default(Md5Context);
            Md5Helper.MD5Update(ref streamContext, markers.StreamMarker(), 1);
            // A stream already on the path writes the cycle tag into the caller's context and
            // returns before any of its entries or data are hashed.
            if (visited.Contains(value)) {
                Md5Helper.MD5Update(ref context, markers.CycleMarker(), 4);
                return;
            }

            Md5Context entriesContext = default(Md5Context);
            Md5Helper.MD5Init(ref entriesContext);
            visited.Add(value);
            // Each call adds 1 when its key exists. With two of the four keys present, entryCount
            // is 2, and that is hashed after the entries.
            int entryCount = HashNamedEntry(streamDictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited);
            entryCount += HashNamedEntry(streamDictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited);
            entryCount += HashNamedEntry(streamDictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited);
            entryCount += HashNamedEntry(streamDictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited);
            // The count is appended after the entries, so a missing entry changes the digest even
            // though HashNamedEntry writes nothing for it.
            Md5Helper.MD5Update(ref entriesContext, ReverseBytes(BitConverter.GetBytes(entryCount)), 4);
            Md5Helper.MD5Final(ref entriesContext);
            byte[] entriesDigest = entriesContext.Digest;
            Md5Helper.MD5Update(ref streamContext, entriesDigest, entriesDigest.Length);
            visited.Remove(value);

            // The data length goes in before the data bytes, so the boundary between streams
            // cannot shift.
            byte[] data = stream.GetData();
            byte[] dataLength = BitConverter.GetBytes(stream.GetData().Length);
            dataLength = ReverseBytes(dataLength);
            Md5Helper.MD5Update(ref streamContext, dataLength, dataLength.Length);
            Md5Helper.MD5Update(ref streamContext, data, data.Length);
            Md5Helper.MD5Final(ref streamContext);
            byte[] streamDigest = streamContext.Digest;
            Md5Helper.MD5Update(ref context, streamDigest, streamDigest.Length);
            // This entry is hashed into the outer context after the stream digest, not inside it,
            // and without a marker when it is absent.
            HashEntry(streamDictionary, PdfNamedAction.b("", keyIndex), ref context, visited, false, false);
        }
    }

    /// <summary>
    /// Hashes a fixed set of page entries into a per-page context and appends the page digest. Most
    /// of these entries may be inherited from parent dictionaries through HashEntry.
    /// </summary>
    private void HashPage(PdfPageBase page, ref Md5Context context, List<object> visited)
    {
        int keyIndex = 1;
        // The page stays on the visited path while its entries are hashed, so objects that refer
        // back to the page reach the cycle tag.
        visited.Add(page);
        Md5Context pageContext = default(Md5Context);
        Md5Helper.MD5Init(ref pageContext);
        // Inherited, and adds nothing when missing.
        HashEntry(page.Dictionary, PdfNamedAction.b("", keyIndex), ref pageContext, visited, true, false);
        // If the first of these two keys is found anywhere up the chain, the second is not hashed
        // at all, so the page contributes exactly one of the pair.
        if (!HashEntry(page.Dictionary, PdfNamedAction.b("", keyIndex), ref pageContext, visited, true, false)) {
            HashEntry(page.Dictionary, PdfNamedAction.b("", keyIndex), ref pageContext, visited, true, false);
        }
        // The next three entries write a null tag when missing, so their absence still changes the
        // digest. The middle one is looked up only on the page itself.
        HashEntry(page.Dictionary, PdfNamedAction.b("", keyIndex), ref pageContext, visited, true, true);
        HashEntry(page.Dictionary, PdfNamedAction.b("", keyIndex), ref pageContext, visited, false, true);
        HashEntry(page.Dictionary, PdfNamedAction.b("", keyIndex), ref pageContext, visited, true, true);
        HashEntry(page.Dictionary, PdfNamedAction.b("", keyIndex), ref pageContext, visited, false, false);
        Md5Helper.MD5Final(ref pageContext);
        byte[] pageDigest = pageContext.Digest;
        int pageDigestLength = pageDigest.Length;
        Md5Helper.MD5Update(ref context, pageDigest, pageDigestLength);
        visited.Remove(page);
    }

    /// <summary>
    /// For each page in collection order, the page digest is followed by the digests of that page's
    /// signature fields.
    /// </summary>
    private void HashPages(PdfPageCollection pages, ref Md5Context context, List<object> visited)
    {
        int count = pages.Count;
        for (int index = 0; index < count; index++) {
            HashPage(pages[index], ref context, visited);
            HashPageSignatures(pages[index], ref context, visited);
        }
    }

    /// <summary>
    /// Folds selected entries of a signature field's dictionary into one field digest. Missing
    /// values become PdfNullObject so their slot is still marked. Two flag numbers are masked
    /// before hashing.
    /// </summary>
    private void HashField(PdfField field, ref Md5Context context, List<object> visited)
    {
        int keyIndex = 15;
        if (field == null) {
            return;
        }

        Md5Context fieldContext = default(Md5Context);
        Md5Helper.MD5Init(ref fieldContext);
        PdfDictionary dictionary = field.Dictionary;
        // These two values go straight to HashObject. When absent, GetValue gives null and nothing
        // is hashed for them.
        HashObject(dictionary.GetValue(PdfNamedAction.b("", keyIndex)), ref fieldContext, visited);
        HashObject(dictionary.GetValue(PdfNamedAction.b("", keyIndex)), ref fieldContext, visited);

        // A missing value is replaced with PdfNullObject, so it is hashed as the null tag instead
        // of being skipped.
        object value = dictionary.GetValue(PdfNamedAction.b("", keyIndex));
        if (value == null) {
            value = new PdfNullObject();
        }
        HashObject(value, ref fieldContext, visited);

        // Only when the first key is absent: try a second key, then a third, falling back to the
        // null tag. A value under the first key is not hashed here.
        if (dictionary.GetValue(PdfNamedAction.b("", keyIndex)) == null) {
            value = dictionary.GetValue(PdfNamedAction.b("", keyIndex));
            if (value == null) {
                value = dictionary.GetValue(PdfNamedAction.b("", keyIndex));
                if (value == null) {
                    value = new PdfNullObject();
                }
            }
            HashObject(value, ref fieldContext, visited);
        }

        // When present as a dictionary, this entry is hashed as a fixed list of sub-entries by
        // HashEntries, not in full.
        value = dictionary.GetValue(PdfNamedAction.b("", keyIndex));
        if (value is PdfIndirectReference) {
            value = (value as PdfIndirectReference).GetObject();
        }
        if (value is PdfDictionary) {
            HashEntries(value as PdfDictionary, ref fieldContext, visited);
        }

        // Bit 0 is cleared before hashing, so 3 and 2 hash alike. A non-number or missing value
        // hashes as integer 0.
        value = dictionary.GetValue(PdfNamedAction.b("", keyIndex));
        if (value is PdfNumber) {
            int flags = (int)(value as PdfNumber).GetFloatValue();
            // The masked value is written back into the same PdfNumber object held by the field
            // dictionary.
            flags &= -2;
            (value as PdfNumber).SetFloatValue((float)flags);
        } else {
            value = new PdfNumber(0);
        }
        HashObject(value, ref fieldContext, visited);

        // Only the low 7 bits are kept, so 200 hashes as 72. This value is also stored back into
        // the dictionary's number, and a missing value counts as 0.
        value = dictionary.GetValue(PdfNamedAction.b("", keyIndex));
        if (value is PdfNumber) {
            int flags = (int)(value as PdfNumber).GetFloatValue();
            flags &= 127;
            (value as PdfNumber).SetFloatValue((float)flags);
        } else {
            value = new PdfNumber(0);
        }
        HashObject(value, ref fieldContext, visited);

        // Hashed in full through HashObject, but only when it resolves to a dictionary. Anything
        // else adds nothing.
        value = dictionary.GetValue(PdfNamedAction.b("", keyIndex));
        if (value is PdfIndirectReference) {
            value = (value as PdfIndirectReference).GetObject();
        }
        if (value is PdfDictionary) {
            HashObject(value, ref fieldContext, visited);
        }

        // The field's digest is appended as one 16-byte unit, so the caller sees fields as a
        // sequence of fixed-size blocks.
        Md5Helper.MD5Final(ref fieldContext);
        byte[] fieldDigest = fieldContext.Digest;
        int fieldDigestLength = fieldDigest.Length;
        Md5Helper.MD5Update(ref context, fieldDigest, fieldDigestLength);
    }

    /// <summary>
    /// Hashes sixteen entry lookups of one dictionary into a sub-digest. Each lookup is
    /// non-inherited and unmarked, so absent entries add no bytes.
    /// </summary>
    private void HashEntries(PdfDictionary dictionary, ref Md5Context context, List<object> visited)
    {
        int keyIndex = 10;
        Md5Context entriesContext = default(Md5Context);
        Md5Helper.MD5Init(ref entriesContext);
        HashEntry(dictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited, false, false);
        HashEntry(dictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited, false, false);
        HashEntry(dictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited, false, false);
        HashEntry(dictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited, false, false);
        HashEntry(dictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited, false, false);
        HashEntry(dictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited, false, false);
        HashEntry(dictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited, false, false);
        HashEntry(dictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited, false, false);
        HashEntry(dictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited, false, false);
        HashEntry(dictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited, false, false);
        HashEntry(dictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited, false, false);
        HashEntry(dictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited, false, false);
        HashEntry(dictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited, false, false);
        HashEntry(dictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited, false, false);
        HashEntry(dictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited, false, false);
        HashEntry(dictionary, PdfNamedAction.b("", keyIndex), ref entriesContext, visited, false, false);
        Md5Helper.MD5Final(ref entriesContext);
        byte[] entriesDigest = entriesContext.Digest;
        int entriesDigestLength = entriesDigest.Length;
        Md5Helper.MD5Update(ref context, entriesDigest, entriesDigestLength);
    }

    /// <summary>
    /// Finds the annotations array of a PdfNewPage or of a PdfPageWidget and hashes the field of
    /// every PdfSignature among them into context. Any other page type fails the widget cast.
    /// </summary>
    private void HashPageSignatures(PdfPageBase page, ref Md5Context context, List<object> visited)
    {
        PdfArray annotations = null;
        if (page is PdfNewPage) {
            annotations = (page as PdfNewPage).Annotations.Annotations;
        } else {
            annotations = (page as PdfPageWidget).AnnotationsWidget.Annotations;
        }

        if (annotations == null) {
            return;
        }

        // GetCount() is evaluated on every pass, and indirect references are resolved before the
        // type check.
        for (int index = 0; index < annotations.GetCount(); index++) {
            object item = annotations.GetItem(index);
            if (item is PdfIndirectReference) {
                item = (item as PdfIndirectReference).GetObject();
            }
            if (item is PdfSignature) {
                PdfSignature signature = item as PdfSignature;
                HashField(signature.Field, ref context, visited);
            }
        }
    }

    /// <summary>
    /// For each page, reads a dictionary under one key, then hashes the value under a key from that
    /// dictionary. Pages where either step finds nothing, or where the first value is not a
    /// dictionary, are skipped.
    /// </summary>
    private void HashPageEntries(PdfPageCollection pages, ref Md5Context context, List<object> visited)
    {
        int keyIndex = 8;
        Md5Context pagesContext = default(Md5Context);
        Md5Helper.MD5Init(ref pagesContext);
        int count = pages.Count;

        // All pages share pagesContext, so one digest covers every page, in collection order.
        for (int index = 0; index < count; index++) {
            object value = pages[index].Dictionary.GetValue(PdfNamedAction.b("", keyIndex));
            if (value == null) {
                continue;
            }
            if (value is PdfIndirectReference) {
                value = (value as PdfIndirectReference).GetObject();
            }
            if (!(value is PdfDictionary)) {
                continue;
            }
            value = (value as PdfDictionary).GetValue(PdfNamedAction.b("", keyIndex));
            if (value == null) {
                continue;
            }
            // The value is put on the visited path for the duration of its own hash.
            visited.Add(value);
            HashObject(value, ref pagesContext, visited);
            visited.Remove(value);
        }

        Md5Helper.MD5Final(ref pagesContext);
        byte[] pagesDigest = pagesContext.Digest;
        int pagesDigestLength = pagesDigest.Length;
        Md5Helper.MD5Update(ref context, pagesDigest, pagesDigestLength);
    }

    /// <summary>
    /// Returns a new array in reverse order, or null unchanged. Used on BitConverter output, so on
    /// a little-endian host an int becomes big-endian bytes.
    /// </summary>
    private byte[] ReverseBytes(byte[] bytes)
    {
        if (bytes != null) {
            byte[] reversed = new byte[bytes.Length];
            int last = reversed.Length - 1;
            // index runs from last down to 0 and lands at last - index. For 4 bytes, source 3 goes
            // to 0 and source 0 goes to 3.
            for (int index = last; index >= 0; index--) {
                reversed[last - index] = bytes[index];
            }
            bytes = reversed;
        }
        return bytes;
    }
}
