/*
 * Computes MD5 fingerprints of a PDF document's structure and of the signature fields on its
 * pages, walking the catalog, document information, pages and annotations. WriteObject turns each
 * value into a one-byte type tag, followed by a 4-byte length or number in reversed byte order and
 * then the encoded text. Arrays, dictionaries, streams, pages, fields and widgets are each hashed
 * in their own MD5 context, and that 16-byte digest is fed into the enclosing context, so nesting
 * becomes digests of digests. One list held by the instance tracks the containers on the current
 * recursion path, which lets the walk stop at circular references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Fields;

internal class DocumentHasher
{
    /// <summary>
    /// Holds the containers currently being walked. It is shared by every call on this instance, so
    /// one instance should not run two hashes at the same time.
    /// </summary>
    private List<object> m_objstack;
    /// <summary>
    /// Left at its default value. It supplies the one-byte type tags and the marker buffers
    /// (GetZeroBytes, GetMaxUInt and others) that the writers feed into MD5.
    /// </summary>
    private ByteArrayConstants m_constants;

    internal DocumentHasher()
    {
        m_objstack = new List<object>();
        m_constants = default(ByteArrayConstants);
    }

    /// <summary>
    /// Calculates the 16 byte hash of the document.
    /// </summary>
    /// <param name="document">document whose hash is calculated</param>
    /// <returns>hash of the document</returns>
    /// <exception cref="ArgumentNullException">If the document is null</exception>
    public byte[] ComputeDocumentHash(PdfDocumentBase document)
    {
        // Rejecting null here keeps the document.Catalog access below from throwing a
        // NullReferenceException.
        if (document == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        // context collects the final result. local is reused for each section, and each section's
        // 16-byte digest is folded into context.
        ByValBuffers context = default(ByValBuffers);
        ByValBuffers local = default(ByValBuffers);
        Md5Hasher.MD5Init(ref context);
        Md5Hasher.MD5Init(ref local);

        // write the root document catalog.
        DocumentCatalog catalog = document.Catalog;
        // With inherit and markMissing both false, a key absent from the catalog adds no bytes at
        // all. Only the entries that are present shape this section's digest.
        WriteValue((PdfObjectDictionary)catalog, PdfNamedAction.b("", 19), ref local, m_objstack, false, false);
        WriteValue((PdfObjectDictionary)catalog, PdfNamedAction.b("", 19), ref local, m_objstack, false, false);
        WriteValue((PdfObjectDictionary)catalog, PdfNamedAction.b("", 19), ref local, m_objstack, false, false);
        // Finalizing local and feeding its Bytes16 into context makes the catalog section one
        // fixed 16-byte block of the outer input, whatever its size.
        Md5Hasher.MD5Final(ref local);
        byte[] xref = local.Bytes16;
        int sz = xref.Length;
        Md5Hasher.MD5Update(ref context, xref, sz);

        // write the document information.
        local = default(ByValBuffers);
        Md5Hasher.MD5Init(ref local);
        PdfObjectDictionary dic = document.DocumentInformation.Dictionary;
        WriteValue(dic, PdfNamedAction.b("", 19), ref local, m_objstack, false, false);
        WriteValue(dic, PdfNamedAction.b("", 19), ref local, m_objstack, false, false);
        WriteValue(dic, PdfNamedAction.b("", 19), ref local, m_objstack, false, false);
        WriteValue(dic, PdfNamedAction.b("", 19), ref local, m_objstack, false, false);
        Md5Hasher.MD5Final(ref local);
        xref = local.Bytes16;
        sz = xref.Length;
        Md5Hasher.MD5Update(ref context, xref, sz);

        // This context receives no input before MD5Final, yet it still adds a 16-byte block to
        // context, which keeps a slot in the outer layout for this position.
        local = default(ByValBuffers);
        Md5Hasher.MD5Init(ref local);
        Md5Hasher.MD5Final(ref local);
        xref = local.Bytes16;
        sz = xref.Length;
        Md5Hasher.MD5Update(ref context, xref, sz);

        // Pages and their signature fields are hashed only for PdfNewDocument. Any other document
        // type yields a digest of just the three sections above.
        PdfNewDocument nDoc = document as PdfNewDocument;
        if (nDoc != null)
        {
            WritePages(nDoc.Pages, ref context, m_objstack);
            // xref still holds the no-input digest from the block above. It is folded in again
            // after the pages and after the page entries, which separates those parts in the outer
            // stream.
            Md5Hasher.MD5Update(ref context, xref, sz);
            WritePageEntries(nDoc.Pages, ref context, m_objstack);
            Md5Hasher.MD5Update(ref context, xref, sz);
        }
        Md5Hasher.MD5Final(ref context);
        // The returned 16 bytes are the MD5 of the concatenated section digests and page data.
        return context.Bytes16;
    }

    /// <summary>
    /// Calculates the hash of the signature fields of a page.
    /// </summary>
    /// <param name="page">page whose signature fields are hashed</param>
    /// <returns>hash of the page</returns>
    public byte[] ComputePageHash(PdfNewPage page)
    {
        // A null page and a page without an annotations array both return this all-zero array,
        // without any MD5 work.
        byte[] digest = new byte[16];
        if (page == null)
        {
            return digest;
        }
        PdfArray2 annotations = page.Annotations.Annotations;
        if (annotations == null)
        {
            return digest;
        }
        // Signature fields go into mainContext. Its digest is then the only input to context, so
        // the result is the MD5 of a 16-byte digest. A page whose annotations hold no signatures
        // therefore still returns a non-zero hash, unlike the all-zero null case.
        ByValBuffers context = default(ByValBuffers);
        Md5Hasher.MD5Init(ref context);
        int count = annotations.ItemCount();
        ByValBuffers mainContext = default(ByValBuffers);
        Md5Hasher.MD5Init(ref mainContext);
        for (int i = 0; i < count; i++)
        {
            object primitive = annotations.GetItem(i);
            // Annotation entries can be indirect references, so they are resolved before the type
            // test. Otherwise referenced signatures would be skipped.
            if (primitive is IndirectObjectEntry)
            {
                primitive = (primitive as IndirectObjectEntry).GetOrCreateObject();
            }
            if (primitive is LanvoDex.Security.PdfSignature)
            {
                LanvoDex.Security.PdfSignature signature = primitive as LanvoDex.Security.PdfSignature;
                // Each signature's field is hashed as one digest into mainContext, in annotation
                // order, so reordering the annotations changes the page hash.
                WriteField(signature.Field, ref mainContext, m_objstack);
            }
        }
        Md5Hasher.MD5Final(ref mainContext);
        byte[] xref = mainContext.Bytes16;
        int sz = xref.Length;
        Md5Hasher.MD5Update(ref context, xref, sz);
        Md5Hasher.MD5Final(ref context);
        digest = context.Bytes16;
        return digest;
    }

    /// <summary>
    /// Writes a named entry of a dictionary.
    /// </summary>
    /// <returns>1 if the entry exists, otherwise 0</returns>
    private int WriteEntry(PdfObjectDictionary root, string name, ref ByValBuffers context, List<object> stack)
    {
        // A missing key adds nothing and returns 0. The caller sums these returns to count the
        // entries present.
        object item = root.GetValue(name);
        if (item == null)
        {
            return 0;
        }
        if (item is IndirectObjectEntry)
        {
            item = (item as IndirectObjectEntry).GetOrCreateObject();
        }
        // The key is written with the same tag and length-then-bytes layout that WriteObject uses
        // for a PdfName, so a key and a name value hash the same way.
        Md5Hasher.MD5Update(ref context, m_constants.GetFourByte(), 1);
        // add the size of the name
        int sz = name.Length;
        // The length is name.Length in characters, reversed from BitConverter order.
        Md5Hasher.MD5Update(ref context, ReverseBytes(BitConverter.GetBytes(sz)), 4);
        // write the name
        byte[] u = PdfString.EncodeString(name);
        Md5Hasher.MD5Update(ref context, u, sz);
        // The value follows its key directly, in the same context, so key and value are bound
        // together in the digest.
        WriteObject(item, ref context, stack);
        // Returning 1 lets callers such as the stream branch of WriteObject count how many entries
        // were actually present.
        return 1;
    }

    /// <summary>
    /// Writes the value of a dictionary entry, optionally looking it up in the parent dictionaries.
    /// </summary>
    /// <returns>true if a value was written</returns>
    private bool WriteValue(PdfObjectDictionary ctb, string name, ref ByValBuffers context, List<object> stack, bool inherit, bool markMissing)
    {
        bool written = false;
        object o = ctb.GetValue(name);
        // For example, if a page dictionary lacks the key but its parent has it and inherit is
        // true, the loop moves to the parent, writes the parent's value and returns true.
        while (ctb != null)
        {
            if (o != null)
            {
                if (o is IndirectObjectEntry)
                {
                    o = (o as IndirectObjectEntry).GetOrCreateObject();
                }
                written = true;
                WriteObject(o, ref context, stack);
                break;
            }
            // Without inherit, only the starting dictionary is consulted.
            if (!inherit)
            {
                break;
            }
            o = ctb.GetValue(PdfNamedAction.b("", 18));
            if (o is IndirectObjectEntry)
            {
                o = (o as IndirectObjectEntry).GetOrCreateObject();
            }
            // A parent that is missing or is not a dictionary ends the walk with nothing written.
            if (o is PdfObjectDictionary)
            {
                ctb = o as PdfObjectDictionary;
            }
            else
            {
                ctb = null;
            }
        }
        // With markMissing, an absent value still adds one GetZeroBytes byte, so "missing" and
        // "present" produce different input at this position.
        if (!written && markMissing)
        {
            Md5Hasher.MD5Update(ref context, m_constants.GetZeroBytes(), 1);
        }
        return written;
    }

    /// <summary>
    /// Writes an object into the md5 context.
    /// </summary>
    /// <param name="item">object to write</param>
    /// <param name="context">md5 context active for the call.</param>
    /// <param name="stack">objects being written, to avoid circular references</param>
    private void WriteObject(object item, ref ByValBuffers context, List<object> stack)
    {
        // Indirect references are resolved first, so the type tests below see the real object.
        if (item is IndirectObjectEntry)
        {
            item = (item as IndirectObjectEntry).GetOrCreateObject();
        }
        // PrimitiveStateHolder is the placeholder WriteField uses for absent values, and it writes
        // a single GetZeroBytes byte. A null item matches none of the tests and writes nothing.
        if (item is PrimitiveStateHolder)
        {
            Md5Hasher.MD5Update(ref context, m_constants.GetZeroBytes(), 1);
            return;
        }
        // The tests run in sequence, so an object matching more than one type is written by the
        // first matching branch.
        if (item is PdfNewPage)
        {
            WritePage(item as PdfNewPage, ref context, stack);
            return;
        }
        if (item is PdfNumber)
        {
            PdfNumber number = item as PdfNumber;
            // Integers get the GetOneByte tag and four value bytes. For example, 5 gives 05 00 00
            // 00 from BitConverter on a little-endian machine, which is reversed to 00 00 00 05.
            if (number.IsInteger())
            {
                Md5Hasher.MD5Update(ref context, m_constants.GetOneByte(), 1);
                int n = number.IntValue();
                byte[] u = BitConverter.GetBytes(n);
                u = ReverseBytes(u);
                Md5Hasher.MD5Update(ref context, u, 4);
            }
            else
            {
                // Non-integers get the GetTwoByte tag, and the value is truncated by the int cast.
                // 2.75 and 2.25 both write 2.
                Md5Hasher.MD5Update(ref context, m_constants.GetTwoByte(), 1);
                int n = (int)number.FloatValue();
                byte[] u = BitConverter.GetBytes(n);
                u = ReverseBytes(u);
                Md5Hasher.MD5Update(ref context, u, 4);
            }
            return;
        }
        if (item is PdfActionState)
        {
            Md5Hasher.MD5Update(ref context, m_constants.GetThreeByte(), 1);
            PdfActionState state = item as PdfActionState;
            // The state's Enabled result picks between two one-byte values after the GetThreeByte
            // tag.
            if (state.Enabled())
            {
                Md5Hasher.MD5Update(ref context, m_constants.GetOneTag(), 1);
            }
            else
            {
                Md5Hasher.MD5Update(ref context, m_constants.GetEmptyBuffer(), 1);
            }
            return;
        }
        if (item is PdfName)
        {
            // Names are written as a tag, then the encoded string's character count in reversed
            // byte order, then every byte PdfString.EncodeString returns.
            Md5Hasher.MD5Update(ref context, m_constants.GetFourByte(), 1);
            string strval = (item as PdfName).Encoded();
            int sz = strval.Length;
            byte[] u = BitConverter.GetBytes(sz);
            u = ReverseBytes(u);
            Md5Hasher.MD5Update(ref context, u, 4);
            u = PdfString.EncodeString(strval);
            Md5Hasher.MD5Update(ref context, u, u.Length);
            return;
        }
        if (item is PdfString)
        {
            // Strings use the same length-then-bytes layout as names, with the GetFiveByte tag and
            // the GetText value.
            Md5Hasher.MD5Update(ref context, m_constants.GetFiveByte(), 1);
            string strval = (item as PdfString).GetText();
            int sz = strval.Length;
            byte[] u = BitConverter.GetBytes(sz);
            u = ReverseBytes(u);
            Md5Hasher.MD5Update(ref context, u, 4);
            u = PdfString.EncodeString(strval);
            Md5Hasher.MD5Update(ref context, u, u.Length);
            return;
        }
        if (item is PdfArray2)
        {
            ByValBuffers arrayContext = default(ByValBuffers);
            Md5Hasher.MD5Update(ref arrayContext, m_constants.GetSevenByte(), 1);
            // An array already on the stack is part of the current path. Writing GetMaxUInt in
            // place of its count and contents stops infinite recursion, for example when an array
            // contains itself.
            if (stack.Contains(item))
            {
                Md5Hasher.MD5Update(ref arrayContext, m_constants.GetMaxUInt(), 4);
            }
            else
            {
                // Elements are hashed into local, and only local's 16-byte digest follows the
                // element count in arrayContext.
                ByValBuffers local = default(ByValBuffers);
                Md5Hasher.MD5Init(ref local);
                PdfArray2 array = item as PdfArray2;
                int count = array.ItemCount();
                byte[] u = BitConverter.GetBytes(count);
                u = ReverseBytes(u);
                Md5Hasher.MD5Update(ref arrayContext, u, 4);
                // The array is pushed before its elements are walked and popped afterwards. The
                // same array reached twice through siblings, rather than through itself, is
                // therefore hashed in full both times.
                stack.Add(item);
                for (int l = 0; l < count; l++)
                {
                    WriteObject(array.GetItem(l), ref local, stack);
                }
                Md5Hasher.MD5Final(ref local);
                byte[] digest = local.Bytes16;
                count = digest.Length;
                Md5Hasher.MD5Update(ref arrayContext, digest, count);
                stack.Remove(item);
            }
            Md5Hasher.MD5Final(ref arrayContext);
            byte[] xref = arrayContext.Bytes16;
            int sz = xref.Length;
            // The array contributes exactly one 16-byte digest to the caller's context, however
            // large it is.
            Md5Hasher.MD5Update(ref context, xref, sz);
            return;
        }
        if (item is PdfObjectDictionary)
        {
            ByValBuffers dictContext = default(ByValBuffers);
            Md5Hasher.MD5Init(ref dictContext);
            Md5Hasher.MD5Update(ref dictContext, m_constants.GetSixByte(), 1);
            // As with arrays, a dictionary already on the current path writes only its tag and the
            // GetMaxUInt marker.
            if (stack.Contains(item))
            {
                Md5Hasher.MD5Update(ref dictContext, m_constants.GetMaxUInt(), 4);
            }
            else
            {
                ByValBuffers local = default(ByValBuffers);
                Md5Hasher.MD5Init(ref local);
                stack.Add(item);
                PdfObjectDictionary dict = item as PdfObjectDictionary;
                int count = dict.GetCount();
                byte[] u = BitConverter.GetBytes(count);
                u = ReverseBytes(u);
                // The count goes into dictContext, while each key and value pair goes into local.
                Md5Hasher.MD5Update(ref dictContext, u, 4);
                // Keys are taken in the order GetKeys returns them. That order feeds the digest,
                // so the same entries listed in a different order hash differently.
                ArrayList keys = new ArrayList();
                keys.AddRange(dict.GetKeys());
                for (int l = 0; l < count; l++)
                {
                    // Each key uses the PdfName layout, and the value WriteObject writes for that
                    // key follows it.
                    Md5Hasher.MD5Update(ref local, m_constants.GetFourByte(), 1);
                    PdfName key = keys[l] as PdfName;
                    string name = key.Encoded();
                    u = BitConverter.GetBytes(name.Length);
                    u = ReverseBytes(u);
                    Md5Hasher.MD5Update(ref local, u, 4);
                    u = PdfString.EncodeString(name);
                    Md5Hasher.MD5Update(ref local, u, u.Length);
                    WriteObject(dict.GetByName(key), ref local, stack);
                }
                Md5Hasher.MD5Final(ref local);
                byte[] digest = local.Bytes16;
                Md5Hasher.MD5Update(ref dictContext, digest, digest.Length);
                stack.Remove(item);
            }
            Md5Hasher.MD5Final(ref dictContext);
            byte[] xref = dictContext.Bytes16;
            int sz = xref.Length;
            Md5Hasher.MD5Update(ref context, xref, sz);
            return;
        }
        if (item is PdfStream)
        {
            PdfObjectDictionary dict = item as PdfObjectDictionary;
            PdfStream stream = item as PdfStream;
            ByValBuffers streamContext = default(ByValBuffers);
            Md5Hasher.MD5Update(ref streamContext, m_constants.GetEightByte(), 1);
            // On a circular reference, only the GetMaxUInt marker reaches the caller's context,
            // and nothing else of the stream is written.
            if (stack.Contains(item))
            {
                Md5Hasher.MD5Update(ref context, m_constants.GetMaxUInt(), 4);
                return;
            }
            ByValBuffers local = default(ByValBuffers);
            Md5Hasher.MD5Init(ref local);
            stack.Add(item);
            // Up to four dictionary entries are hashed into local. The number found, from 0 to 4,
            // is appended after them, so a missing entry changes the digest.
            int written = WriteEntry(dict, PdfNamedAction.b("", 7), ref local, stack);
            written += WriteEntry(dict, PdfNamedAction.b("", 7), ref local, stack);
            written += WriteEntry(dict, PdfNamedAction.b("", 7), ref local, stack);
            written += WriteEntry(dict, PdfNamedAction.b("", 7), ref local, stack);
            Md5Hasher.MD5Update(ref local, ReverseBytes(BitConverter.GetBytes(written)), 4);
            Md5Hasher.MD5Final(ref local);
            byte[] digest = local.Bytes16;
            int sz = digest.Length;
            Md5Hasher.MD5Update(ref streamContext, digest, sz);
            // The stream leaves the stack before its data is hashed, because raw bytes cannot
            // recurse into other objects.
            stack.Remove(item);
            byte[] data = stream.Bytes();
            byte[] size = BitConverter.GetBytes(stream.Bytes().Length);
            size = ReverseBytes(size);
            // The data length in reversed byte order comes before the raw bytes, both inside
            // streamContext.
            Md5Hasher.MD5Update(ref streamContext, size, size.Length);
            Md5Hasher.MD5Update(ref streamContext, data, data.Length);
            Md5Hasher.MD5Final(ref streamContext);
            digest = streamContext.Bytes16;
            sz = digest.Length;
            Md5Hasher.MD5Update(ref context, digest, sz);
            // This entry is written straight into the caller's context after the stream digest,
            // outside that digest.
            WriteValue(dict, PdfNamedAction.b("", 7), ref context, stack, false, false);
        }
    }

    private void WritePage(PdfPageBase page, ref ByValBuffers context, List<object> stack)
    {
        // The page stays on the stack while its values are written, and WriteObject reaches
        // WritePage for nested PdfNewPage values.
        stack.Add(page);
        ByValBuffers local = default(ByValBuffers);
        Md5Hasher.MD5Init(ref local);
        // inherit is true, so an attribute missing from the page is taken from the nearest
        // ancestor that has it.
        WriteValue(page.Dictionary, PdfNamedAction.b("", 3), ref local, stack, true, false);
        if (!WriteValue(page.Dictionary, PdfNamedAction.b("", 3), ref local, stack, true, false))
        {
            WriteValue(page.Dictionary, PdfNamedAction.b("", 3), ref local, stack, true, false);
        }
        WriteValue(page.Dictionary, PdfNamedAction.b("", 3), ref local, stack, true, true);
        WriteValue(page.Dictionary, PdfNamedAction.b("", 3), ref local, stack, false, true);
        WriteValue(page.Dictionary, PdfNamedAction.b("", 3), ref local, stack, true, true);
        WriteValue(page.Dictionary, PdfNamedAction.b("", 3), ref local, stack, false, false);
        Md5Hasher.MD5Final(ref local);
        byte[] xref = local.Bytes16;
        int sz = xref.Length;
        // Each page adds one 16-byte digest to the caller's context.
        Md5Hasher.MD5Update(ref context, xref, sz);
        stack.Remove(page);
    }

    private void WritePages(LanvoDex.Widget.PdfPageCollection pages, ref ByValBuffers context, List<object> stack)
    {
        int count = pages.Count;
        // For each page in collection order, the page digest is followed directly by the digests
        // of that page's signature fields in the same context.
        for (int i = 0; i < count; i++)
        {
            WritePage(pages[i], ref context, stack);
            WritePageSignatures(pages[i], ref context, stack);
        }
    }

    private void WriteField(PdfField field, ref ByValBuffers context, List<object> stack)
    {
        // A null field adds no bytes to the context.
        if (field == null)
        {
            return;
        }
        ByValBuffers local = default(ByValBuffers);
        Md5Hasher.MD5Init(ref local);
        PdfObjectDictionary dict = field.Dictionary;
        // When a key is absent, GetValue's null matches no branch in WriteObject and writes
        // nothing.
        WriteObject(dict.GetValue(PdfNamedAction.b("", 1)), ref local, stack);
        WriteObject(dict.GetValue(PdfNamedAction.b("", 1)), ref local, stack);
        // An absent value here is replaced by PrimitiveStateHolder, so its absence still leaves
        // one marker byte.
        object objValue = dict.GetValue(PdfNamedAction.b("", 1));
        if (objValue == null)
        {
            objValue = new PrimitiveStateHolder();
        }
        WriteObject(objValue, ref local, stack);
        // Only when the key at this line is absent are up to two fallback lookups tried. If both
        // fail, a placeholder is written.
        if (dict.GetValue(PdfNamedAction.b("", 1)) == null)
        {
            objValue = dict.GetValue(PdfNamedAction.b("", 1));
            if (objValue == null)
            {
                objValue = dict.GetValue(PdfNamedAction.b("", 1));
                if (objValue == null)
                {
                    objValue = new PrimitiveStateHolder();
                }
            }
            WriteObject(objValue, ref local, stack);
        }
        objValue = dict.GetValue(PdfNamedAction.b("", 1));
        if (objValue is IndirectObjectEntry)
        {
            objValue = (objValue as IndirectObjectEntry).GetOrCreateObject();
        }
        // A dictionary value is hashed through WriteWidget, which takes a fixed set of its entries
        // rather than the whole dictionary.
        if (objValue is PdfObjectDictionary)
        {
            WriteWidget(objValue as PdfObjectDictionary, ref local, stack);
        }
        if (dict.GetValue(PdfNamedAction.b("", 1)) is PdfNumber)
        {
            int flags = (int)(objValue as PdfNumber).FloatValue();
            // -2 has every bit set except the lowest, so this clears bit 0. For example, 7 becomes
            // 6.
            flags &= -2;
            (objValue as PdfNumber).FloatValue(flags);
        }
        else
        {
            // When there is no number, a fresh PdfNumber(0) is written, so this slot always
            // contributes bytes.
            objValue = new PdfNumber(0);
        }
        WriteObject(objValue, ref local, stack);
        if (dict.GetValue(PdfNamedAction.b("", 1)) is PdfNumber)
        {
            int flags = (int)(objValue as PdfNumber).FloatValue();
            // 127 keeps only the low seven bits. For example, 300 becomes 300 & 127 = 44.
            flags &= 127;
            (objValue as PdfNumber).FloatValue(flags);
        }
        else
        {
            objValue = new PdfNumber(0);
        }
        WriteObject(objValue, ref local, stack);
        objValue = dict.GetValue(PdfNamedAction.b("", 1));
        if (objValue is IndirectObjectEntry)
        {
            objValue = (objValue as IndirectObjectEntry).GetOrCreateObject();
        }
        // This value is hashed in full by WriteObject, but only when it is a dictionary.
        if (objValue is PdfObjectDictionary)
        {
            WriteObject(objValue, ref local, stack);
        }
        Md5Hasher.MD5Final(ref local);
        byte[] xref = local.Bytes16;
        int sz = xref.Length;
        // The whole field becomes one 16-byte digest in the caller's context.
        Md5Hasher.MD5Update(ref context, xref, sz);
    }

    private void WriteWidget(PdfObjectDictionary widget, ref ByValBuffers context, List<object> stack)
    {
        ByValBuffers local = default(ByValBuffers);
        Md5Hasher.MD5Init(ref local);
        // Sixteen lookups run without inheritance or placeholders, so only the widget entries that
        // are present shape its digest.
        WriteValue(widget, PdfNamedAction.b("", 13), ref local, stack, false, false);
        WriteValue(widget, PdfNamedAction.b("", 13), ref local, stack, false, false);
        WriteValue(widget, PdfNamedAction.b("", 13), ref local, stack, false, false);
        WriteValue(widget, PdfNamedAction.b("", 13), ref local, stack, false, false);
        WriteValue(widget, PdfNamedAction.b("", 13), ref local, stack, false, false);
        WriteValue(widget, PdfNamedAction.b("", 13), ref local, stack, false, false);
        WriteValue(widget, PdfNamedAction.b("", 13), ref local, stack, false, false);
        WriteValue(widget, PdfNamedAction.b("", 13), ref local, stack, false, false);
        WriteValue(widget, PdfNamedAction.b("", 13), ref local, stack, false, false);
        WriteValue(widget, PdfNamedAction.b("", 13), ref local, stack, false, false);
        WriteValue(widget, PdfNamedAction.b("", 13), ref local, stack, false, false);
        WriteValue(widget, PdfNamedAction.b("", 13), ref local, stack, false, false);
        WriteValue(widget, PdfNamedAction.b("", 13), ref local, stack, false, false);
        WriteValue(widget, PdfNamedAction.b("", 13), ref local, stack, false, false);
        WriteValue(widget, PdfNamedAction.b("", 13), ref local, stack, false, false);
        WriteValue(widget, PdfNamedAction.b("", 13), ref local, stack, false, false);
        Md5Hasher.MD5Final(ref local);
        byte[] xref = local.Bytes16;
        int sz = xref.Length;
        // The widget is folded into the caller's context as a single 16-byte digest.
        Md5Hasher.MD5Update(ref context, xref, sz);
    }

    private void WritePageSignatures(PdfPageBase page, ref ByValBuffers context, List<object> stack)
    {
        PdfArray2 annotations = null;
        // The annotations array comes from PdfNewPage or from PdfPageWidget, depending on the page
        // type.
        if (page is PdfNewPage)
        {
            annotations = (page as PdfNewPage).Annotations.Annotations;
        }
        else
        {
            annotations = (page as PdfPageWidget).AnnotationsWidget.Annotations;
        }
        if (annotations == null)
        {
            return;
        }
        // ItemCount is read on every pass of the loop. Only signature annotations are hashed, each
        // by WriteField straight into the caller's context.
        for (int i = 0; i < annotations.ItemCount(); i++)
        {
            object primitive = annotations.GetItem(i);
            if (primitive is IndirectObjectEntry)
            {
                primitive = (primitive as IndirectObjectEntry).GetOrCreateObject();
            }
            if (primitive is LanvoDex.Security.PdfSignature)
            {
                LanvoDex.Security.PdfSignature signature = primitive as LanvoDex.Security.PdfSignature;
                WriteField(signature.Field, ref context, stack);
            }
        }
    }

    private void WriteFieldDictionary(PdfObjectDictionary field, ref ByValBuffers context, List<object> stack)
    {
        // The field dictionary stays on the stack while its entries are written, so a circular
        // reference back to it writes the GetMaxUInt marker.
        stack.Add(field);
        ByValBuffers local = default(ByValBuffers);
        Md5Hasher.MD5Init(ref local);
        WriteValue(field, PdfNamedAction.b("", 3), ref local, stack, false, false);
        // When the lookup fails, a 5-byte block with the first byte 1 and the rest zero stands in
        // for the value.
        if (!WriteValue(field, PdfNamedAction.b("", 3), ref local, stack, false, false))
        {
            byte[] missing = new byte[5];
            missing[0] = 1;
            Md5Hasher.MD5Update(ref local, missing, 5);
        }
        object o = field.GetValue(PdfNamedAction.b("", 3));
        if (o is IndirectObjectEntry)
        {
            o = (o as IndirectObjectEntry).GetOrCreateObject();
        }
        // Each of the two values looked up here is hashed through WriteWidget, but only when it
        // resolves to a dictionary.
        if (o is PdfObjectDictionary)
        {
            WriteWidget(o as PdfObjectDictionary, ref local, stack);
        }
        o = field.GetValue(PdfNamedAction.b("", 3));
        if (o is IndirectObjectEntry)
        {
            o = (o as IndirectObjectEntry).GetOrCreateObject();
        }
        if (o is PdfObjectDictionary)
        {
            WriteWidget(o as PdfObjectDictionary, ref local, stack);
        }
        // Seven further entries are written only if present, with no inheritance and no
        // placeholders.
        WriteValue(field, PdfNamedAction.b("", 3), ref local, stack, false, false);
        WriteValue(field, PdfNamedAction.b("", 3), ref local, stack, false, false);
        WriteValue(field, PdfNamedAction.b("", 3), ref local, stack, false, false);
        WriteValue(field, PdfNamedAction.b("", 3), ref local, stack, false, false);
        WriteValue(field, PdfNamedAction.b("", 3), ref local, stack, false, false);
        WriteValue(field, PdfNamedAction.b("", 3), ref local, stack, false, false);
        WriteValue(field, PdfNamedAction.b("", 3), ref local, stack, false, false);
        Md5Hasher.MD5Final(ref local);
        byte[] xref = local.Bytes16;
        int sz = xref.Length;
        Md5Hasher.MD5Update(ref context, xref, sz);
        // The field is popped only after its digest is folded in, which keeps the stack balanced
        // for the caller.
        stack.Remove(field);
    }

    private void WritePageEntries(LanvoDex.Widget.PdfPageCollection pages, ref ByValBuffers context, List<object> stack)
    {
        ByValBuffers local = default(ByValBuffers);
        Md5Hasher.MD5Init(ref local);
        // Every page feeds one shared local context, so the result is a single digest for all
        // pages. Pages without the nested entry add nothing.
        int count = pages.Count;
        for (int i = 0; i < count; i++)
        {
            object entry = pages[i].Dictionary.GetValue(PdfNamedAction.b("", 13));
            if (entry == null)
            {
                continue;
            }
            if (entry is IndirectObjectEntry)
            {
                entry = (entry as IndirectObjectEntry).GetOrCreateObject();
            }
            // A missing value or a non-dictionary at either level skips the page.
            if (!(entry is PdfObjectDictionary))
            {
                continue;
            }
            entry = (entry as PdfObjectDictionary).GetValue(PdfNamedAction.b("", 13));
            if (entry == null)
            {
                continue;
            }
            stack.Add(entry);
            WriteObject(entry, ref local, stack);
            stack.Remove(entry);
        }
        Md5Hasher.MD5Final(ref local);
        byte[] xref = local.Bytes16;
        int sz = xref.Length;
        Md5Hasher.MD5Update(ref context, xref, sz);
    }

    /// <summary>
    /// Returns a new array in reverse order, and data itself is unchanged. For example, 01 02 03 04
    /// becomes 04 03 02 01, which turns BitConverter's little-endian output into big-endian on a
    /// little-endian machine.
    /// </summary>
    private byte[] ReverseBytes(byte[] data)
    {
        // A null input is returned as null.
        if (data == null)
        {
            return data;
        }
        int length = data.Length;
        byte[] reversed = new byte[length];
        int last = length - 1;
        for (int i = last; i >= 0; i--)
        {
            reversed[last - i] = data[i];
        }
        data = reversed;
        return data;
    }
}
