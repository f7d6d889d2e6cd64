/// <summary>
/// Computes content fingerprints of a PDF document and of one page's signature fields by feeding
/// selected objects into Md5 contexts. The two public methods pick which dictionary entries and
/// pages to include. HashObject turns each value into a tagged byte sequence. Arrays, dictionaries,
/// streams, pages and fields are each hashed in their own context, and only their finished digest
/// goes into the parent, so the result follows the object tree's shape. The shared visitedObjects
/// list holds the containers on the current recursion path, which keeps cyclic object graphs from
/// recursing forever.
/// </summary>
internal class DocumentHasher {
    /// <summary>
    /// Containers currently being hashed further up the call chain. Every Add in this class is
    /// paired with a Remove, so the list is empty between calls unless a hash throws partway, in
    /// which case stale entries stay on this instance and later calls treat those objects as
    /// already visited.
    /// </summary>
    private System.Collections.Generic.List<object> visitedObjects;
    /// <summary>
    /// Default-initialised source of the one-byte tags and the four-byte marker written before each
    /// hashed value.
    /// </summary>
    private ByteValues byteValues;
    internal DocumentHasher() {
        visitedObjects = new System.Collections.Generic.List<object>();
        byteValues = default(ByteValues);
    }
    /// <summary>
    /// Builds the document hash from several part digests, each computed in partContext and then
    /// fed into context: catalog entries, document-information entries, and a part with no input.
    /// For a PdfNewDocument, page data follows. The order of these updates is part of the result,
    /// so reordering any step changes every hash.
    /// </summary>
    public byte[] ComputeDocumentHash(LanvoDex.PdfDocumentBase document) {
        int keyIndex = 9;
        // A null document is rejected before any context is touched.
        if (document == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
        }
        FixedBlock context = default(FixedBlock);
        FixedBlock partContext = default(FixedBlock);
        // context accumulates the final result, and partContext is reused for each part digest.
        Md5.MD5Init(ref context);
        Md5.MD5Init(ref partContext);
        CatalogObject catalog = document.Catalog;
        // These entries are looked up without inheritance and without a missing marker, so an
        // absent entry adds no bytes.
        HashEntry((PdfDictionary)catalog, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref partContext, visitedObjects, false, false);
        HashEntry((PdfDictionary)catalog, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref partContext, visitedObjects, false, false);
        HashEntry((PdfDictionary)catalog, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref partContext, visitedObjects, false, false);
        // Finalising turns the catalog part into a single digest, and that digest is all the main
        // context sees of it.
        Md5.MD5Final(ref partContext);
        byte[] digest = partContext.Buffer16;
        int length = digest.Length;
        Md5.MD5Update(ref context, digest, length);
        // The struct is cleared before re-initialising so no state from the finished part carries
        // into the next one.
        partContext = default(FixedBlock);
        Md5.MD5Init(ref partContext);
        // The information dictionary gets its own part digest, built the same way as the catalog
        // part.
        PdfDictionary information = document.DocumentInformation.Dictionary;
        HashEntry(information, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref partContext, visitedObjects, false, false);
        HashEntry(information, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref partContext, visitedObjects, false, false);
        HashEntry(information, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref partContext, visitedObjects, false, false);
        HashEntry(information, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref partContext, visitedObjects, false, false);
        Md5.MD5Final(ref partContext);
        digest = partContext.Buffer16;
        length = digest.Length;
        Md5.MD5Update(ref context, digest, length);
        partContext = default(FixedBlock);
        // Init followed directly by Final with no update, so this part is the digest of empty
        // input and is the same for every document.
        Md5.MD5Init(ref partContext);
        Md5.MD5Final(ref partContext);
        digest = partContext.Buffer16;
        length = digest.Length;
        Md5.MD5Update(ref context, digest, length);
        // Pages are hashed only for a PdfNewDocument. Any other document type ends after the three
        // part digests.
        LanvoDex.PdfNewDocument newDocument = document as LanvoDex.PdfNewDocument;
        if (newDocument != null) {
            // Page dictionaries and signature fields go straight into the main context, one page
            // after another, so page order matters.
            HashPages(newDocument.Pages, ref context, visitedObjects);
            // digest still holds the empty-input part digest at this point, so the same fixed
            // bytes are fed after the page section and again after the page-entry section.
            Md5.MD5Update(ref context, digest, length);
            HashPageEntries(newDocument.Pages, ref context, visitedObjects);
            Md5.MD5Update(ref context, digest, length);
        }
        Md5.MD5Final(ref context);
        return context.Buffer16;
    }
    /// <summary>
    /// Hashes only the signature fields among a page's annotations. The field digests are combined
    /// in fieldsContext, and that digest is then hashed once more in pageContext.
    /// </summary>
    public byte[] ComputePageHash(LanvoDex.PdfNewPage page) {
        byte[] hash = new byte[16];
        // A null page or a missing annotation array yields sixteen zero bytes. A page whose
        // annotations hold no signatures still yields a non-zero value, the digest of the digest
        // of empty input.
        if (page == null) {
            return hash;
        }
        PdfArray annotations = page.Annotations.Annotations;
        if (annotations == null) {
            return hash;
        }
        FixedBlock pageContext = default(FixedBlock);
        Md5.MD5Init(ref pageContext);
        int count = annotations.Count();
        FixedBlock fieldsContext = default(FixedBlock);
        Md5.MD5Init(ref fieldsContext);
        // Annotations are visited in array order, and indirect references are resolved first so
        // that PdfSignature objects stored by reference are found.
        for (int index = 0; index < count; index++) {
            object annotation = annotations.GetItem(index);
            if (annotation is IndirectReference) {
                annotation = (annotation as IndirectReference).GetInnerObject();
            }
            if (annotation is LanvoDex.Security.PdfSignature) {
                LanvoDex.Security.PdfSignature signature = annotation as LanvoDex.Security.PdfSignature;
                HashField(signature.Field, ref fieldsContext, visitedObjects);
            }
        }
        Md5.MD5Final(ref fieldsContext);
        byte[] digest = fieldsContext.Buffer16;
        int length = digest.Length;
        Md5.MD5Update(ref pageContext, digest, length);
        Md5.MD5Final(ref pageContext);
        hash = pageContext.Buffer16;
        return hash;
    }
    /// <summary>
    /// Hashes one entry as key and value and returns 1 if the key is present, 0 if absent, so
    /// callers can sum how many entries were written. An absent key adds no bytes.
    /// </summary>
    private int HashKeyedEntry(PdfDictionary dictionary, string key, ref FixedBlock context, System.Collections.Generic.List<object> visited) {
        object value = dictionary.GetValue(key);
        if (value == null) {
            return 0;
        }
        if (value is IndirectReference) {
            value = (value as IndirectReference).GetInnerObject();
        }
        // The key is written the way HashObject writes a PdfName: the same tag, a four-byte
        // length, then the key bytes. Its value is hashed after that.
        Md5.MD5Update(ref context, byteValues.FourByte(), 1);
        int keyLength = key.Length;
        // The length is the character count, made big-endian on little-endian machines by Reverse.
        // For example, 3 becomes 00 00 00 03.
        Md5.MD5Update(ref context, Reverse(System.BitConverter.GetBytes(keyLength)), 4);
        byte[] keyBytes = PdfString.ToBytes(key);
        Md5.MD5Update(ref context, keyBytes, keyLength);
        HashObject(value, ref context, visited);
        return 1;
    }
    /// <summary>
    /// Hashes the value stored under key and returns whether anything was hashed. The bool lets
    /// callers such as HashPageDictionary try another key when the first one is absent.
    /// </summary>
    private bool HashEntry(PdfDictionary dictionary, string key, ref FixedBlock context, System.Collections.Generic.List<object> visited, bool inherit, bool markMissing) {
        int keyIndex = 5;
        bool found = false;
        object value = dictionary.GetValue(key);
        // When the key is absent and inherit is set, the entry under a second key is resolved. If
        // it is a dictionary, that dictionary object itself becomes the value hashed below.
        if (dictionary != null && value == null && inherit) {
            value = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            if (value is IndirectReference) {
                value = (value as IndirectReference).GetInnerObject();
            }
            dictionary = value as PdfDictionary;
        }
        if (dictionary != null && value != null) {
            if (value is IndirectReference) {
                value = (value as IndirectReference).GetInnerObject();
            }
            found = true;
            HashObject(value, ref context, visited);
        }
        // With markMissing set, an absent entry still writes one tag byte, so a missing value and
        // an omitted lookup produce different hashes.
        if (!found && markMissing) {
            Md5.MD5Update(ref context, byteValues.ZeroByte(), 1);
        }
        return found;
    }
    /// <summary>
    /// Writes one value into context with a leading tag that depends on its type. Scalars are
    /// written inline, while arrays, dictionaries and streams contribute only the digest of their
    /// own sub-context. Values matching no branch add nothing.
    /// </summary>
    private void HashObject(object value, ref FixedBlock context, System.Collections.Generic.List<object> visited) {
        int keyIndex = 5;
        if (value is IndirectReference) {
            value = (value as IndirectReference).GetInnerObject();
        }
        // PrimitiveOptions is written as a lone tag byte. HashField passes it in place of absent
        // entries so that their absence still counts.
        if (value is PrimitiveOptions) {
            Md5.MD5Update(ref context, byteValues.ZeroByte(), 1);
            return;
        }
        if (value is LanvoDex.PdfNewPage) {
            HashPageDictionary(value as LanvoDex.PdfNewPage, ref context, visited);
            return;
        }
        // Integers are written as tag plus a four-byte big-endian value.
        if (value is PdfNumber) {
            PdfNumber number = value as PdfNumber;
            if (number.IsInteger()) {
                Md5.MD5Update(ref context, byteValues.OneByte(), 1);
                int intValue = number.GetIntValue();
                byte[] intBytes = System.BitConverter.GetBytes(intValue);
                intBytes = Reverse(intBytes);
                Md5.MD5Update(ref context, intBytes, 4);
            } else {
                // Non-integers use another tag method but are truncated toward zero before
                // writing. For example, 2.7 and 2.2 both write 00 00 00 02, so fractional
                // differences do not change the hash.
                Md5.MD5Update(ref context, byteValues.TwoByte(), 1);
                int truncated = (int)number.GetFloatValue();
                byte[] floatBytes = System.BitConverter.GetBytes(truncated);
                floatBytes = Reverse(floatBytes);
                Md5.MD5Update(ref context, floatBytes, 4);
            }
            return;
        }
        // Booleans are a tag byte followed by one byte chosen by the value.
        if (value is PdfBooleanObject) {
            Md5.MD5Update(ref context, byteValues.ThreeByte(), 1);
            PdfBooleanObject flag = value as PdfBooleanObject;
            if (flag.GetValue()) {
                Md5.MD5Update(ref context, byteValues.OneByteAlt(), 1);
            } else {
                Md5.MD5Update(ref context, byteValues.ZeroByteAlt(), 1);
            }
            return;
        }
        // Names write a tag, the big-endian character count, then the bytes from
        // PdfString.ToBytes. The byte length actually written is that of the converted array.
        if (value is PdfName) {
            Md5.MD5Update(ref context, byteValues.FourByte(), 1);
            string name = (value as PdfName).GetValue();
            int nameLength = name.Length;
            byte[] nameBytes = System.BitConverter.GetBytes(nameLength);
            nameBytes = Reverse(nameBytes);
            Md5.MD5Update(ref context, nameBytes, 4);
            nameBytes = PdfString.ToBytes(name);
            Md5.MD5Update(ref context, nameBytes, nameBytes.Length);
            return;
        }
        // Strings use the same length-prefixed layout as names but a different tag method.
        if (value is PdfString) {
            Md5.MD5Update(ref context, byteValues.FiveByte(), 1);
            string text = (value as PdfString).GetValue();
            int textLength = text.Length;
            byte[] textBytes = System.BitConverter.GetBytes(textLength);
            textBytes = Reverse(textBytes);
            Md5.MD5Update(ref context, textBytes, 4);
            textBytes = PdfString.ToBytes(text);
            Md5.MD5Update(ref context, textBytes, textBytes.Length);
            return;
        }
        // If the array is already on the current path, a four-byte marker replaces its contents,
        // which stops cycles. The count goes into arrayContext, the items into their own
        // itemsContext, and the items digest is appended after the count.
        if (value is PdfArray) {
            FixedBlock arrayContext = default(FixedBlock);
            Md5.MD5Update(ref arrayContext, byteValues.SevenByte(), 1);
            if (visited.Contains(value)) {
                Md5.MD5Update(ref arrayContext, byteValues.FourFFBytes(), 4);
            } else {
                FixedBlock itemsContext = default(FixedBlock);
                Md5.MD5Init(ref itemsContext);
                PdfArray array = value as PdfArray;
                int count = array.Count();
                byte[] countBytes = System.BitConverter.GetBytes(count);
                countBytes = Reverse(countBytes);
                Md5.MD5Update(ref arrayContext, countBytes, 4);
                // The array stays on visited only while its items are hashed. An array reached
                // twice through siblings, rather than through itself, is therefore hashed in full
                // both times.
                visited.Add(value);
                for (int index = 0; index < count; index++) {
                    HashObject(array.GetItem(index), ref itemsContext, visited);
                }
                Md5.MD5Final(ref itemsContext);
                byte[] itemsDigest = itemsContext.Buffer16;
                Md5.MD5Update(ref arrayContext, itemsDigest, itemsDigest.Length);
                visited.Remove(value);
            }
            Md5.MD5Final(ref arrayContext);
            byte[] arrayDigest = arrayContext.Buffer16;
            Md5.MD5Update(ref context, arrayDigest, arrayDigest.Length);
            return;
        }
        // Dictionaries follow the array pattern: a tag, then either the cycle marker or the entry
        // count followed by the digest of all key/value pairs hashed in entriesContext.
        if (value is PdfDictionary) {
            FixedBlock dictionaryContext = default(FixedBlock);
            Md5.MD5Init(ref dictionaryContext);
            Md5.MD5Update(ref dictionaryContext, byteValues.SixByte(), 1);
            if (visited.Contains(value)) {
                Md5.MD5Update(ref dictionaryContext, byteValues.FourFFBytes(), 4);
            } else {
                FixedBlock entriesContext = default(FixedBlock);
                Md5.MD5Init(ref entriesContext);
                visited.Add(value);
                PdfDictionary dictionary = value as PdfDictionary;
                int count = dictionary.Count();
                byte[] countBytes = System.BitConverter.GetBytes(count);
                countBytes = Reverse(countBytes);
                Md5.MD5Update(ref dictionaryContext, countBytes, 4);
                // Entries are taken in the order Keys() returns them, so that order is part of the
                // hash. Each key must be a PdfName, and Keys() must supply at least Count() of
                // them.
                System.Collections.ArrayList keys = new System.Collections.ArrayList();
                keys.AddRange(dictionary.Keys());
                for (int index = 0; index < count; index++) {
                    Md5.MD5Update(ref entriesContext, byteValues.FourByte(), 1);
                    PdfName name = keys[index] as PdfName;
                    string text = name.GetValue();
                    byte[] nameBytes = System.BitConverter.GetBytes(text.Length);
                    nameBytes = Reverse(nameBytes);
                    Md5.MD5Update(ref entriesContext, nameBytes, 4);
                    nameBytes = PdfString.ToBytes(text);
                    Md5.MD5Update(ref entriesContext, nameBytes, nameBytes.Length);
                    HashObject(dictionary.GetValue(name), ref entriesContext, visited);
                }
                Md5.MD5Final(ref entriesContext);
                byte[] entriesDigest = entriesContext.Buffer16;
                Md5.MD5Update(ref dictionaryContext, entriesDigest, entriesDigest.Length);
                visited.Remove(value);
            }
            Md5.MD5Final(ref dictionaryContext);
            byte[] dictionaryDigest = dictionaryContext.Buffer16;
            Md5.MD5Update(ref context, dictionaryDigest, dictionaryDigest.Length);
            return;
        }
        // A stream is hashed as a digest of up to four keyed entries plus their count, then the
        // content length and content bytes, all in streamContext. One further entry is then hashed
        // directly into the caller's context.
        if (value is PdfStream) {
            PdfDictionary streamDictionary = value as PdfDictionary;
            PdfStream stream = value as PdfStream;
            FixedBlock streamContext = default(FixedBlock);
            Md5.MD5Update(ref streamContext, byteValues.EightByte(), 1);
            if (visited.Contains(value)) {
                Md5.MD5Update(ref context, byteValues.FourFFBytes(), 4);
                return;
            }
            FixedBlock entriesContext = default(FixedBlock);
            Md5.MD5Init(ref entriesContext);
            // The stream is on visited only while its dictionary entries are hashed. It is removed
            // before the content bytes, which cannot recurse.
            visited.Add(value);
            int entryCount = HashKeyedEntry(streamDictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref entriesContext, visited);
            entryCount += HashKeyedEntry(streamDictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref entriesContext, visited);
            entryCount += HashKeyedEntry(streamDictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref entriesContext, visited);
            entryCount += HashKeyedEntry(streamDictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref entriesContext, visited);
            // The number of present entries is written after the entries themselves. An entry
            // missing from one stream therefore changes the bytes even though HashKeyedEntry wrote
            // nothing for it.
            Md5.MD5Update(ref entriesContext, Reverse(System.BitConverter.GetBytes(entryCount)), 4);
            Md5.MD5Final(ref entriesContext);
            byte[] digest = entriesContext.Buffer16;
            int length = digest.Length;
            Md5.MD5Update(ref streamContext, digest, length);
            visited.Remove(value);
            // The content length is written big-endian ahead of the raw bytes, so content is
            // separated from whatever follows in the context.
            byte[] content = stream.Content;
            byte[] contentLength = System.BitConverter.GetBytes(stream.Content.Length);
            contentLength = Reverse(contentLength);
            Md5.MD5Update(ref streamContext, contentLength, contentLength.Length);
            Md5.MD5Update(ref streamContext, content, content.Length);
            Md5.MD5Final(ref streamContext);
            digest = streamContext.Buffer16;
            length = digest.Length;
            Md5.MD5Update(ref context, digest, length);
            // This entry goes into the caller's context, not into the stream digest, so it sits
            // after the stream digest in the parent's byte sequence.
            HashEntry(streamDictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref context, visited, false, false);
        }
    }
    /// <summary>
    /// Hashes selected page entries into pageContext and feeds the finished digest to context. The
    /// page object is kept on visited for the duration of the call.
    /// </summary>
    private void HashPageDictionary(LanvoDex.PdfPageBase page, ref FixedBlock context, System.Collections.Generic.List<object> visited) {
        int keyIndex = 15;
        visited.Add(page);
        FixedBlock pageContext = default(FixedBlock);
        Md5.MD5Init(ref pageContext);
        HashEntry(page.Dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref pageContext, visited, true, false);
        // The third entry is hashed only when the second one is absent, giving a fallback. Both
        // lookups use inheritance.
        if (!HashEntry(page.Dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref pageContext, visited, true, false)) {
            HashEntry(page.Dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref pageContext, visited, true, false);
        }
        // From here, three entries use markMissing, so their absence writes a tag byte. Only the
        // last of the three also inherits.
        HashEntry(page.Dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref pageContext, visited, true, true);
        HashEntry(page.Dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref pageContext, visited, false, true);
        HashEntry(page.Dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref pageContext, visited, true, true);
        HashEntry(page.Dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref pageContext, visited, false, false);
        Md5.MD5Final(ref pageContext);
        byte[] digest = pageContext.Buffer16;
        int length = digest.Length;
        Md5.MD5Update(ref context, digest, length);
        visited.Remove(page);
    }
    /// <summary>
    /// Pages are hashed in collection order. Each page's dictionary digest is followed immediately
    /// by its signature-field digests, all into the same context.
    /// </summary>
    private void HashPages(LanvoDex.Widget.PdfPageCollection pages, ref FixedBlock context, System.Collections.Generic.List<object> visited) {
        int count = pages.Count;
        for (int index = 0; index < count; index++) {
            HashPageDictionary(pages[index], ref context, visited);
            HashSignatureFields(pages[index], ref context, visited);
        }
    }
    /// <summary>
    /// Hashes one form field's dictionary into its own fieldContext and appends the digest. A null
    /// field contributes nothing, unlike an empty one.
    /// </summary>
    private void HashField(LanvoDex.Fields.PdfField field, ref FixedBlock context, System.Collections.Generic.List<object> visited) {
        int keyIndex = 15;
        if (field == null) {
            return;
        }
        FixedBlock fieldContext = default(FixedBlock);
        Md5.MD5Init(ref fieldContext);
        PdfDictionary dictionary = field.Dictionary;
        HashObject(dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)), ref fieldContext, visited);
        HashObject(dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)), ref fieldContext, visited);
        // An absent entry is replaced by PrimitiveOptions, so one tag byte is still written.
        object value = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
        if (value == null) {
            value = new PrimitiveOptions();
        }
        HashObject(value, ref fieldContext, visited);
        // Only when the first lookup is absent are two further lookups tried in turn. If both are
        // absent, a placeholder is hashed, so this block always writes exactly one value.
        if (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) == null) {
            value = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            if (value == null) {
                value = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
                if (value == null) {
                    value = new PrimitiveOptions();
                }
            }
            HashObject(value, ref fieldContext, visited);
        }
        value = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
        if (value is IndirectReference) {
            value = (value as IndirectReference).GetInnerObject();
        }
        // Only a dictionary value is passed to HashSubDictionary. Any other type, or an absent
        // entry, adds nothing here.
        if (value is PdfDictionary) {
            HashSubDictionary(value as PdfDictionary, ref fieldContext, visited);
        }
        // When the checked entry is a number, the current value is truncated to an int and bit 0
        // is cleared, so 5 becomes 4 and 6 stays 6. The result is stored back with SetFloatValue,
        // meaning hashing changes that number object. Otherwise a new zero is hashed.
        if (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) is PdfNumber) {
            int flags = (int)(value as PdfNumber).GetFloatValue();
            flags &= -2;
            (value as PdfNumber).SetFloatValue((float)flags);
        } else {
            value = new PdfNumber(0);
        }
        HashObject(value, ref fieldContext, visited);
        // Same pattern, but only the low seven bits are kept. For example, 200 & 127 = 72. The
        // value is again written back before it is hashed.
        if (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) is PdfNumber) {
            int flags = (int)(value as PdfNumber).GetFloatValue();
            flags &= 127;
            (value as PdfNumber).SetFloatValue((float)flags);
        } else {
            value = new PdfNumber(0);
        }
        HashObject(value, ref fieldContext, visited);
        // A trailing entry is hashed only if it resolves to a dictionary.
        value = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
        if (value is IndirectReference) {
            value = (value as IndirectReference).GetInnerObject();
        }
        if (value is PdfDictionary) {
            HashObject(value, ref fieldContext, visited);
        }
        Md5.MD5Final(ref fieldContext);
        byte[] digest = fieldContext.Buffer16;
        int length = digest.Length;
        Md5.MD5Update(ref context, digest, length);
    }
    /// <summary>
    /// Looks up sixteen entries with no inheritance and no missing marker, so absent ones add no
    /// bytes. Only the digest of those present is appended to context.
    /// </summary>
    private void HashSubDictionary(PdfDictionary dictionary, ref FixedBlock context, System.Collections.Generic.List<object> visited) {
        int keyIndex = 19;
        FixedBlock subContext = default(FixedBlock);
        Md5.MD5Init(ref subContext);
        HashEntry(dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref subContext, visited, false, false);
        HashEntry(dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref subContext, visited, false, false);
        HashEntry(dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref subContext, visited, false, false);
        HashEntry(dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref subContext, visited, false, false);
        HashEntry(dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref subContext, visited, false, false);
        HashEntry(dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref subContext, visited, false, false);
        HashEntry(dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref subContext, visited, false, false);
        HashEntry(dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref subContext, visited, false, false);
        HashEntry(dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref subContext, visited, false, false);
        HashEntry(dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref subContext, visited, false, false);
        HashEntry(dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref subContext, visited, false, false);
        HashEntry(dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref subContext, visited, false, false);
        HashEntry(dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref subContext, visited, false, false);
        HashEntry(dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref subContext, visited, false, false);
        HashEntry(dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref subContext, visited, false, false);
        HashEntry(dictionary, LanvoDex.Actions.PdfNamedAction.b("", keyIndex), ref subContext, visited, false, false);
        Md5.MD5Final(ref subContext);
        byte[] digest = subContext.Buffer16;
        int length = digest.Length;
        Md5.MD5Update(ref context, digest, length);
    }
    /// <summary>
    /// Finds the annotation array through the page's concrete type and hashes the field of each
    /// PdfSignature annotation directly into context, in array order.
    /// </summary>
    private void HashSignatureFields(LanvoDex.PdfPageBase page, ref FixedBlock context, System.Collections.Generic.List<object> visited) {
        PdfArray annotations = null;
        if (page is LanvoDex.PdfNewPage) {
            annotations = (page as LanvoDex.PdfNewPage).Annotations.Annotations;
        } else {
            annotations = (page as LanvoDex.PdfPageWidget).AnnotationsWidget.Annotations;
        }
        if (annotations == null) {
            return;
        }
        // Count() is evaluated on every pass rather than stored.
        for (int index = 0; index < annotations.Count(); index++) {
            object annotation = annotations.GetItem(index);
            if (annotation is IndirectReference) {
                annotation = (annotation as IndirectReference).GetInnerObject();
            }
            if (annotation is LanvoDex.Security.PdfSignature) {
                LanvoDex.Security.PdfSignature signature = annotation as LanvoDex.Security.PdfSignature;
                HashField(signature.Field, ref context, visited);
            }
        }
    }
    /// <summary>
    /// For each page, resolves an entry that must be a dictionary, then a nested entry inside it.
    /// Every nested value found is hashed into one shared context whose digest is appended once.
    /// Pages lacking either level are skipped and add nothing.
    /// </summary>
    private void HashPageEntries(LanvoDex.Widget.PdfPageCollection pages, ref FixedBlock context, System.Collections.Generic.List<object> visited) {
        int keyIndex = 2;
        FixedBlock entriesContext = default(FixedBlock);
        Md5.MD5Init(ref entriesContext);
        int count = pages.Count;
        for (int index = 0; index < count; index++) {
            object entry = pages[index].Dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            if (entry == null) {
                continue;
            }
            if (entry is IndirectReference) {
                entry = (entry as IndirectReference).GetInnerObject();
            }
            if (!(entry is PdfDictionary)) {
                continue;
            }
            entry = (entry as PdfDictionary).GetValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            if (entry == null) {
                continue;
            }
            // The entry is held on visited only for this call, so the list is unchanged before the
            // next page.
            visited.Add(entry);
            HashObject(entry, ref entriesContext, visited);
            visited.Remove(entry);
        }
        Md5.MD5Final(ref entriesContext);
        byte[] digest = entriesContext.Buffer16;
        int length = digest.Length;
        Md5.MD5Update(ref context, digest, length);
    }
    /// <summary>
    /// Returns a reversed copy and leaves the input array unchanged. This turns BitConverter output
    /// into big-endian order on little-endian machines. Null is returned as is, and an empty array
    /// gives an empty copy.
    /// </summary>
    private byte[] Reverse(byte[] bytes) {
        if (bytes == null) {
            return bytes;
        }
        int length = bytes.Length;
        byte[] reversed = new byte[length];
        int last = length - 1;
        // Each byte moves to its mirrored position. With {5,0,0,0}, index 3 goes to slot 0 and
        // index 0 to slot 3, giving {0,0,0,5}.
        for (int index = last; index >= 0; index--) {
            reversed[last - index] = bytes[index];
        }
        return reversed;
    }
}
