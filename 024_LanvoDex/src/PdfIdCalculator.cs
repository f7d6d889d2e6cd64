/*
 * Computes a structural fingerprint of a PDF document, and a separate one for the signature fields
 * on one page, by walking the PDF object graph. Each value goes into MD5 digest contexts as a
 * typed, length-prefixed encoding. Each container (array, dictionary, stream, page, field) is
 * hashed in its own sub-context, and that sub-context's 16-byte digest is then fed into its
 * parent, so results follow structure rather than raw file bytes. The visited list is shared by
 * every recursive call: a container is added before descending and removed afterwards, so only a
 * container reached again through itself is replaced by a fixed repeat marker. Integers are
 * written as four bytes in the reverse of BitConverter's native order, which is big-endian on
 * little-endian hosts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Fields;
using LanvoDex.Security;
using LanvoDex.Widget;

/// <summary>
/// The visited list lives on the instance and is passed down every recursive call, so one instance
/// should not compute two identifiers at the same time.
/// </summary>
internal class PdfIdCalculator
{
    //Fields
    private List<object> visited;
    /// <summary>
    /// Supplies the one-byte type tags, the zero and boolean bytes, and the four-byte repeat marker
    /// used by every encoding below, so changing any of its values changes every identifier
    /// produced.
    /// </summary>
    private MarkerSource markers;

    //Constructor
    internal PdfIdCalculator()
    {
        // Starts empty; the add and remove pairs below bring it back to empty after a call that
        // completes normally.
        visited = new List<object>();
        markers = default(MarkerSource);
    }

    //Methods
    public byte[] ComputeDocumentId(PdfDocumentBase doc)
    {
        TableHeader mId = default(TableHeader);
        byte[] buffer = null;
        int length = 0;

        // A null document is rejected before any digest work starts.
        if (doc == null)
            throw new ArgumentNullException("doc");

        TableHeader eid2 = default(TableHeader);
        // mId collects the final identifier, and eid2 is reused for each section, reset with
        // default and MD5Init before each new use.
        Md5Helper.MD5Init(ref mId);
        Md5Helper.MD5Init(ref eid2);
        PdfCatalog catalog = doc.Catalog;
        // Catalog entries are hashed into their own section, and only that section's digest
        // reaches mId.
        AppendEntry(catalog, "", ref eid2, visited, false, false);
        AppendEntry(catalog, "", ref eid2, visited, false, false);
        AppendEntry(catalog, "", ref eid2, visited, false, false);
        Md5Helper.MD5Final(ref eid2);
        buffer = eid2.Checksum;
        length = buffer.Length;
        Md5Helper.MD5Update(ref mId, buffer, length);

        eid2 = default(TableHeader);
        Md5Helper.MD5Init(ref eid2);
        // The document information dictionary forms the second section, built the same way as the
        // catalog section.
        PdfDictionary dictionary = doc.DocumentInformation.Dictionary;
        AppendEntry(dictionary, "", ref eid2, visited, false, false);
        AppendEntry(dictionary, "", ref eid2, visited, false, false);
        AppendEntry(dictionary, "", ref eid2, visited, false, false);
        AppendEntry(dictionary, "", ref eid2, visited, false, false);
        Md5Helper.MD5Final(ref eid2);
        buffer = eid2.Checksum;
        length = buffer.Length;
        Md5Helper.MD5Update(ref mId, buffer, length);

        // This third section receives no data, so its digest is a constant that does not depend on
        // the document.
        eid2 = default(TableHeader);
        Md5Helper.MD5Init(ref eid2);
        Md5Helper.MD5Final(ref eid2);
        buffer = eid2.Checksum;
        length = buffer.Length;
        Md5Helper.MD5Update(ref mId, buffer, length);

        // Page data contributes only for a PdfNewDocument; for any other document type the
        // identifier comes from the three section digests alone.
        PdfNewDocument newDocument = doc as PdfNewDocument;
        if (newDocument != null)
        {
            AppendPages(newDocument.Pages, ref mId, visited);
            // buffer still holds the constant digest of the empty third section, so it is fed in
            // again after the pages block and again after the page-entries block.
            Md5Helper.MD5Update(ref mId, buffer, length);
            AppendPageEntries(newDocument.Pages, ref mId, visited);
            Md5Helper.MD5Update(ref mId, buffer, length);
        }

        Md5Helper.MD5Final(ref mId);
        return mId.Checksum;
    }
    /// <summary>
    /// Returns sixteen zero bytes when the page is null or has no annotations array; otherwise
    /// returns a digest built from that page's signature fields.
    /// </summary>
    public byte[] ComputePageId(PdfNewPage page)
    {
        byte[] buffer = new byte[0x10];
        if (page != null)
        {
            PdfNewPage page2 = page;
            // Only annotations that resolve to PdfSignature count; any other annotation
            // contributes nothing.
            PdfArray pds = page2.Annotations.Annotations;
            if (pds != null)
            {
                TableHeader dVar = default(TableHeader);
                Md5Helper.MD5Init(ref dVar);
                int count = pds.GetCount();
                // eVar gathers the fields, and its digest is hashed once more into dVar. A page
                // that has an annotations array but no signatures therefore gets a fixed non-zero
                // digest rather than zeros.
                TableHeader eVar = default(TableHeader);
                Md5Helper.MD5Init(ref eVar);
                for (int i = 0; i < count; i++)
                {
                    object item = pds.GetItem(i);
                    // Indirect references are resolved first so the type test sees the real
                    // object.
                    if (item is PdfReference)
                        item = (item as PdfReference).GetObject();

                    if (item is PdfSignature)
                    {
                        PdfSignature sig = item as PdfSignature;
                        AppendField(sig.Field, ref eVar, visited);
                    }
                }
                Md5Helper.MD5Final(ref eVar);
                byte[] bytes = eVar.Checksum;
                int bytelenght = bytes.Length;
                Md5Helper.MD5Update(ref dVar, bytes, bytelenght);
                Md5Helper.MD5Final(ref dVar);
                buffer = dVar.Checksum;
            }
        }
        return buffer;
    }
    /// <summary>
    /// Appends one dictionary entry as a name tag, a four-byte key length, the key bytes and then
    /// the value. It returns 1 when the key is present and 0 otherwise, so callers can add up the
    /// results to count the keys present.
    /// </summary>
    private int AppendKeyedEntry(PdfDictionary PdfDic, string Key, ref TableHeader mId, List<object> vistedSigs)
    {
        object ipdfPrimitive = PdfDic.GetValue(Key);
        if (ipdfPrimitive != null)
        {
            if (ipdfPrimitive is PdfReference)
                ipdfPrimitive = (ipdfPrimitive as PdfReference).GetObject();

            Md5Helper.MD5Update(ref mId, markers.ValueFour(), 1);
            int sigLen = Key.Length;

            // For "Type", this writes 00 00 00 04 and then the four key bytes.
            Md5Helper.MD5Update(ref mId, ReverseBytes(BitConverter.GetBytes(sigLen)), 4);
            byte[] buffer = PdfString.ToBytes(Key);
            // The byte count passed here is the key's character count, not the length of the
            // converted buffer.
            Md5Helper.MD5Update(ref mId, buffer, sigLen);

            AppendObject(ipdfPrimitive, ref mId, vistedSigs);

            return 1;
        }
        return 0;
    }
    /// <summary>
    /// Appends the value stored under Key and returns whether anything was appended. With isSigned,
    /// a missing key falls back to the "Annots" entry, which is hashed only if it resolves to a
    /// dictionary.
    /// </summary>
    private bool AppendEntry(PdfDictionary PdfDic, string Key, ref TableHeader xmdf, List<object> vistedSigs, bool isSigned, bool isPage)
    {
        bool flag = false;
        object obj2 = PdfDic.GetValue(Key);
        if (PdfDic != null)
        {
            if (obj2 == null && isSigned)
            {
                obj2 = PdfDic.GetValue("Annots");
                if (obj2 is PdfReference)
                    obj2 = (obj2 as PdfReference).GetObject();

                if (obj2 is PdfDictionary)
                {
                    PdfDic = obj2 as PdfDictionary;
                }
                else
                {
                    PdfDic = null;
                }
            }
            // Only a found value is hashed; with isPage, a missing value still writes a zero byte,
            // so an absent entry changes the digest.
            if (PdfDic != null && obj2 != null)
            {
                if (obj2 is PdfReference)
                    obj2 = (obj2 as PdfReference).GetObject();

                flag = true;

                AppendObject(obj2, ref xmdf, vistedSigs);
            }
        }
        if (!flag && isPage)
            Md5Helper.MD5Update(ref xmdf, markers.ZeroByte(), 1);
        return flag;
    }
    /// <summary>
    /// Dispatches on the resolved runtime type, and each kind gets its own leading tag byte so that
    /// values of different types never encode alike. Objects that match none of the branches are
    /// skipped and add no bytes.
    /// </summary>
    private void AppendObject(object obj_0, ref TableHeader xmdf, List<object> vistedSigs)
    {
        if (obj_0 is PdfReference)
            obj_0 = (obj_0 as PdfReference).GetObject();

        if (obj_0 is PdfNullValue)
        {
            Md5Helper.MD5Update(ref xmdf, markers.ZeroByte(), 1);//it's NULL
        }
        else if (obj_0 is PdfNewPage)
        {
            AppendPage(obj_0 as PdfNewPage, ref xmdf, vistedSigs);
        }
        else if (obj_0 is NumericPrimitive)
        {
            // Integers are written as the tag followed by a four-byte big-endian value; for
            // example, 5 becomes 00 00 00 05.
            NumericPrimitive number = obj_0 as NumericPrimitive;
            if (number.IsInteger())
            {
                Md5Helper.MD5Update(ref xmdf, markers.ValueOne(), 1);
                byte[] buffer = BitConverter.GetBytes(number.IntValue());
                buffer = ReverseBytes(buffer);
                Md5Helper.MD5Update(ref xmdf, buffer, 4);
            }
            else
            {
                Md5Helper.MD5Update(ref xmdf, markers.ValueTwo(), 1);
                // Non-integers are written under a different tag, using the result of Priority
                // cast to int.
                int value = (int)number.Priority();
                byte[] buffer = BitConverter.GetBytes(value);
                buffer = ReverseBytes(buffer);
                Md5Helper.MD5Update(ref xmdf, buffer, 4);
            }
        }
        else if (obj_0 is PdfBoolean)
        {
            // A boolean is written as its tag followed by one byte that tells true from false.
            Md5Helper.MD5Update(ref xmdf, markers.ValueThree(), 1);
            if ((obj_0 as PdfBoolean).GetValue())
                Md5Helper.MD5Update(ref xmdf, markers.ValueOneUnchecked(), 1);
            else
                Md5Helper.MD5Update(ref xmdf, markers.SingleZeroByte(), 1);
        }
        else if (obj_0 is PdfName)
        {
            Md5Helper.MD5Update(ref xmdf, markers.ValueFour(), 1);
            string name = (obj_0 as PdfName).GetValue();
            // The length prefix counts characters, while the bytes that follow come from
            // PdfString.ToBytes.
            int nameLength = name.Length;
            byte[] buffer = BitConverter.GetBytes(nameLength);
            buffer = ReverseBytes(buffer);
            Md5Helper.MD5Update(ref xmdf, buffer, 4);
            buffer = PdfString.ToBytes(name);
            Md5Helper.MD5Update(ref xmdf, buffer, buffer.Length);
        }
        else if (obj_0 is PdfString)
        {
            // Strings follow the same layout as names but use their own tag, so a name and a
            // string with the same text hash differently.
            Md5Helper.MD5Update(ref xmdf, markers.ValueFive(), 1);
            string text = (obj_0 as PdfString).GetValue();
            int keyLen = text.Length;
            byte[] buffer = BitConverter.GetBytes(keyLen);
            buffer = ReverseBytes(buffer);
            Md5Helper.MD5Update(ref xmdf, buffer, 4);
            buffer = PdfString.ToBytes(text);
            Md5Helper.MD5Update(ref xmdf, buffer, buffer.Length);
        }
        else if (obj_0 is PdfArray)
        {
            TableHeader mId = default(TableHeader);
            Md5Helper.MD5Update(ref mId, markers.ValueSeven(), 1);
            // An array already on the current path gets the repeat marker instead of its count and
            // contents, which stops endless recursion on cycles.
            if (vistedSigs.Contains(obj_0))
            {
                Md5Helper.MD5Update(ref mId, markers.MaxUInt32Bytes(), 4);
            }
            else
            {
                TableHeader tmd5 = default(TableHeader);
                Md5Helper.MD5Init(ref tmd5);
                PdfArray array = obj_0 as PdfArray;
                int len = array.GetCount();

                byte[] bits = BitConverter.GetBytes(len);
                bits = ReverseBytes(bits);
                Md5Helper.MD5Update(ref mId, bits, 4);
                // The array is marked as visited before its elements are walked, so an element
                // that leads back to this array hits the marker.
                vistedSigs.Add(obj_0);
                for (int i = 0; i < len; i++)
                    AppendObject(array.GetItem(i), ref tmd5, vistedSigs);
                Md5Helper.MD5Final(ref tmd5);
                byte[] bytes = tmd5.Checksum;
                int bytelenght = bytes.Length;
                Md5Helper.MD5Update(ref mId, bytes, bytelenght);
                // Removing the array afterwards means the same array reached through two sibling
                // paths is hashed in full both times; only true cycles are cut short.
                vistedSigs.Remove(obj_0);
            }
            Md5Helper.MD5Final(ref mId);
            byte[] bytes2 = mId.Checksum;
            int bytelenght2 = bytes2.Length;
            Md5Helper.MD5Update(ref xmdf, bytes2, bytelenght2);
        }
        else if (obj_0 is PdfDictionary)
        {
            // A dictionary is encoded as its tag, a four-byte entry count and then the digest of
            // all its entries.
            TableHeader id = default(TableHeader);
            Md5Helper.MD5Init(ref id);
            Md5Helper.MD5Update(ref id, markers.ValueSix(), 1);
            if (vistedSigs.Contains(obj_0))
            {
                Md5Helper.MD5Update(ref id, markers.MaxUInt32Bytes(), 4);
            }
            else
            {
                TableHeader entries = default(TableHeader);
                Md5Helper.MD5Init(ref entries);
                vistedSigs.Add(obj_0);
                PdfDictionary PdfDic = obj_0 as PdfDictionary;
                int count = PdfDic.GetCount();
                byte[] bits = BitConverter.GetBytes(count);
                bits = ReverseBytes(bits);
                Md5Helper.MD5Update(ref id, bits, 4);
                // Entries are hashed in the order GetKeys returns them, so the digest depends on
                // that order as well as on the contents.
                ArrayList keys = new ArrayList();
                keys.AddRange(PdfDic.GetKeys());
                for (int i = 0; i < count; i++)
                {
                    // Each key is encoded like a PdfName, that is tag, length and bytes, and then
                    // its value follows.
                    Md5Helper.MD5Update(ref entries, markers.ValueFour(), 1);
                    PdfName key = keys[i] as PdfName;
                    string keyName = key.GetValue();
                    byte[] keyBytes = BitConverter.GetBytes(keyName.Length);
                    keyBytes = ReverseBytes(keyBytes);
                    Md5Helper.MD5Update(ref entries, keyBytes, 4);
                    keyBytes = PdfString.ToBytes(keyName);
                    Md5Helper.MD5Update(ref entries, keyBytes, keyBytes.Length);
                    AppendObject(PdfDic.GetValue(key), ref entries, vistedSigs);
                }
                Md5Helper.MD5Final(ref entries);
                byte[] bytes = entries.Checksum;
                int bytelenght = bytes.Length;
                Md5Helper.MD5Update(ref id, bytes, bytelenght);
                vistedSigs.Remove(obj_0);
            }
            Md5Helper.MD5Final(ref id);
            byte[] bytes1 = id.Checksum;
            int bytelenght1 = bytes1.Length;
            Md5Helper.MD5Update(ref xmdf, bytes1, bytelenght1);
        }
        else if (obj_0 is ContentStream)
        {
            PdfDictionary PdfDic = obj_0 as PdfDictionary;
            ContentStream stream = obj_0 as ContentStream;
            TableHeader id = default(TableHeader);
            Md5Helper.MD5Update(ref id, markers.ValueEight(), 1);
            // A repeated stream writes the repeat marker directly into the parent digest and
            // returns, skipping the stream's own sub-digest.
            if (vistedSigs.Contains(obj_0))
            {
                Md5Helper.MD5Update(ref xmdf, markers.MaxUInt32Bytes(), 4);
                return;
            }
            int lenth = 0;
            TableHeader eid3 = default(TableHeader);
            Md5Helper.MD5Init(ref eid3);
            vistedSigs.Add(obj_0);
            // Only these four keys are hashed, followed by a count of how many were present; for
            // example, a stream that has only Type and Length yields a count of 2.
            lenth = AppendKeyedEntry(PdfDic, "Type", ref eid3, vistedSigs)
            + AppendKeyedEntry(PdfDic, "Subtype", ref eid3, vistedSigs)
            + AppendKeyedEntry(PdfDic, "FT", ref eid3, vistedSigs)
            + AppendKeyedEntry(PdfDic, "Length", ref eid3, vistedSigs);
            Md5Helper.MD5Update(ref eid3, ReverseBytes(BitConverter.GetBytes(lenth)), 4);
            Md5Helper.MD5Final(ref eid3);
            byte[] bytes = eid3.Checksum;
            int bytelenght = bytes.Length;
            Md5Helper.MD5Update(ref id, bytes, bytelenght);
            vistedSigs.Remove(obj_0);

            // The stream's data is prefixed with its byte length, so moving bytes between adjacent
            // data cannot give the same digest.
            byte[] buffer = stream.DataBytes();
            byte[] buffer2 = BitConverter.GetBytes(stream.DataBytes().Length);
            buffer2 = ReverseBytes(buffer2);

            Md5Helper.MD5Update(ref id, buffer2, buffer2.Length);
            Md5Helper.MD5Update(ref id, buffer, buffer.Length);
            Md5Helper.MD5Final(ref id);
            byte[] bytes1 = id.Checksum;
            int bytelenght1 = bytes1.Length;
            Md5Helper.MD5Update(ref xmdf, bytes1, bytelenght1);

            // After the stream digest, the Type entry is appended once more, this time directly
            // into the parent.
            AppendEntry(PdfDic, "Type", ref xmdf, vistedSigs, false, false);
        }
    }
    /// <summary>
    /// Hashes a fixed list of page entries, in a fixed order, into a page sub-digest that is then
    /// fed into xmdf.
    /// </summary>
    private void AppendPage(PdfPageBase page, ref TableHeader xmdf, List<object> vistedSigs)
    {
        // The page stays in the visited list while its own entries are being walked.
        vistedSigs.Add(page);
        TableHeader mId = default(TableHeader);
        Md5Helper.MD5Init(ref mId);
        AppendEntry(page.Dictionary, "", ref mId, vistedSigs, true, false);
        // When the first Contents lookup appends nothing, the same lookup is repeated.
        if (!AppendEntry(page.Dictionary, "Contents", ref mId, vistedSigs, true, false))
        {
            AppendEntry(page.Dictionary, "Contents", ref mId, vistedSigs, true, false);
        }

        // These calls pass isPage as true, so a missing Contents, Annots or Thumb entry still
        // writes a zero byte.
        AppendEntry(page.Dictionary, "Contents", ref mId, vistedSigs, true, true);
        AppendEntry(page.Dictionary, "Annots", ref mId, vistedSigs, false, true);
        AppendEntry(page.Dictionary, "Thumb", ref mId, vistedSigs, true, true);
        AppendEntry(page.Dictionary, "B", ref mId, vistedSigs, false, false);
        Md5Helper.MD5Final(ref mId);
        byte[] buffer = mId.Checksum;
        int length = buffer.Length;
        Md5Helper.MD5Update(ref xmdf, buffer, length);

        vistedSigs.Remove(page);
    }
    /// <summary>
    /// For each page in collection order, the page digest goes into xmdf and is followed by that
    /// page's signature field digests.
    /// </summary>
    private void AppendPages(PdfPageCollection Pages, ref TableHeader xmdf, List<object> vistedSigs)
    {
        int i = 0;
        int len = Pages.Count;
        while (i < len)
        {
            AppendPage(Pages[i], ref xmdf, vistedSigs);
            AppendPageSignatures(Pages[i], ref xmdf, vistedSigs);
            i += 1;
        }
    }
    /// <summary>
    /// Builds one digest for a form field from selected entries in a fixed order; a null field adds
    /// nothing.
    /// </summary>
    private void AppendField(PdfField Field, ref TableHeader xmdf, List<object> vistedSigs)
    {
        if (Field != null)
        {
            TableHeader mId = default(TableHeader);
            Md5Helper.MD5Init(ref mId);
            PdfDictionary page_Dictionary = Field.Dictionary;
            AppendObject(page_Dictionary.GetValue("F"), ref mId, vistedSigs);
            AppendObject(page_Dictionary.GetValue("Rect"), ref mId, vistedSigs);
            // A missing FT becomes a PdfNullValue so that a placeholder byte is still written and
            // the later entries keep their positions.
            object o = page_Dictionary.GetValue("FT");
            if (o == null)
                o = new PdfNullValue();
            AppendObject(o, ref mId, vistedSigs);
            // This extra value is appended only when the field has no Kids entry.
            if (page_Dictionary.GetValue("Kids") == null)
            {
                o = page_Dictionary.GetValue("");
                if (o == null)
                    o = page_Dictionary.GetValue("");
                if (o == null)
                    o = new PdfNullValue();
                AppendObject(o, ref mId, vistedSigs);
            }

            o = page_Dictionary.GetValue("");
            if (o is PdfReference)
                o = (o as PdfReference).GetObject();
            if (o is PdfDictionary)
                AppendDictionaryEntries(o as PdfDictionary, ref mId, vistedSigs);

            o = page_Dictionary.GetValue("Ff");
            if (o is NumericPrimitive)
            {
                // Masking with -2 clears the lowest flag bit; for example, Ff 3 becomes 2, and the
                // masked value goes to FloatValue on the same object before it is appended.
                int flags = (int)(o as NumericPrimitive).Priority();
                flags &= -2;
                (o as NumericPrimitive).FloatValue(flags);
            }
            else
            {
                // A missing Ff is hashed as the number 0 so the sequence keeps its shape.
                o = new NumericPrimitive(0);
            }
            AppendObject(o, ref mId, vistedSigs);

            o = page_Dictionary.GetValue("F");
            if (o is NumericPrimitive)
            {
                int visibility = (int)(o as NumericPrimitive).Priority();
                // Only the low seven bits of F are kept; for example, 0x84 becomes 0x04.
                visibility &= 0x7F;
                (o as NumericPrimitive).FloatValue(visibility);
            }
            else
            {
                o = new NumericPrimitive(0);
            }
            AppendObject(o, ref mId, vistedSigs);

            // Ap is hashed only when it resolves to a dictionary; otherwise nothing is written for
            // it.
            o = page_Dictionary.GetValue("Ap");
            if (o is PdfReference)
                o = (o as PdfReference).GetObject();
            if (o is PdfDictionary)
                AppendObject(o, ref mId, vistedSigs);

            Md5Helper.MD5Final(ref mId);
            byte[] buffer0 = mId.Checksum;
            int length0 = buffer0.Length;
            Md5Helper.MD5Update(ref xmdf, buffer0, length0);
        }
    }
    /// <summary>
    /// Runs a fixed series of sixteen lookups into one sub-digest. isPage is false for all of them,
    /// so absent entries add nothing.
    /// </summary>
    private void AppendDictionaryEntries(PdfDictionary PdfDic, ref TableHeader xmdf, List<object> vistedSigs)
    {
        TableHeader mId = default(TableHeader);
        Md5Helper.MD5Init(ref mId);
        AppendEntry(PdfDic, "", ref mId, vistedSigs, false, false);
        AppendEntry(PdfDic, "", ref mId, vistedSigs, false, false);
        AppendEntry(PdfDic, "", ref mId, vistedSigs, false, false);
        AppendEntry(PdfDic, "", ref mId, vistedSigs, false, false);
        AppendEntry(PdfDic, "", ref mId, vistedSigs, false, false);
        AppendEntry(PdfDic, "", ref mId, vistedSigs, false, false);
        AppendEntry(PdfDic, "", ref mId, vistedSigs, false, false);
        AppendEntry(PdfDic, "", ref mId, vistedSigs, false, false);
        AppendEntry(PdfDic, "", ref mId, vistedSigs, false, false);
        AppendEntry(PdfDic, "", ref mId, vistedSigs, false, false);
        AppendEntry(PdfDic, "", ref mId, vistedSigs, false, false);
        AppendEntry(PdfDic, "", ref mId, vistedSigs, false, false);
        AppendEntry(PdfDic, "", ref mId, vistedSigs, false, false);
        AppendEntry(PdfDic, "", ref mId, vistedSigs, false, false);
        AppendEntry(PdfDic, "", ref mId, vistedSigs, false, false);
        AppendEntry(PdfDic, "", ref mId, vistedSigs, false, false);
        // Only the sub-digest reaches xmdf, and it is written even when none of the lookups found
        // a value.
        Md5Helper.MD5Final(ref mId);
        byte[] buffer = mId.Checksum;
        int length = buffer.Length;
        Md5Helper.MD5Update(ref xmdf, buffer, length);
    }
    /// <summary>
    /// Appends the digests of the signature fields found in a page's annotations; a page with no
    /// annotations array writes nothing.
    /// </summary>
    private void AppendPageSignatures(PdfPageBase page, ref TableHeader xmdf, List<object> vistedSigs)
    {
        PdfArray annotations = null;
        // The annotations array is read from a different member depending on the page type.
        if (page is PdfNewPage)
            annotations = (page as PdfNewPage).Annotations.Annotations;
        else
            annotations = (page as PdfPageWidget).AnnotationsWidget.Annotations;

        if (annotations == null)
            return;

        for (int i = 0; i < annotations.GetCount(); i++)
        {
            object item = annotations.GetItem(i);
            if (item is PdfReference)
                item = (item as PdfReference).GetObject();

            if (item is PdfSignature)
            {
                PdfSignature sig = item as PdfSignature;
                AppendField(sig.Field, ref xmdf, vistedSigs);
            }
        }
    }
    /// <summary>
    /// Walks all pages and adds each page's nested value, found by a two-level lookup, to one
    /// shared sub-digest.
    /// </summary>
    private void AppendPageEntries(PdfPageCollection Pages, ref TableHeader xmdf, List<object> vistedSigs)
    {
        TableHeader mId = default(TableHeader);
        Md5Helper.MD5Init(ref mId);
        int len = Pages.Count;
        for (int i = 0; i < len; i++)
        {
            object entry = Pages[i].Dictionary.GetValue("");
            if (entry == null)
                continue;
            if (entry is PdfReference)
                entry = (entry as PdfReference).GetObject();
            // A page is skipped when the first level is missing or is not a dictionary, or when
            // the second level is missing.
            if (!(entry is PdfDictionary))
                continue;
            entry = (entry as PdfDictionary).GetValue("");
            if (entry == null)
                continue;
            // The value is put into the visited list before AppendObject runs, so an array or
            // dictionary reached here is treated as already visited.
            vistedSigs.Add(entry);
            AppendObject(entry, ref mId, vistedSigs);
            vistedSigs.Remove(entry);
        }
        // The combined digest is written even when no page contributed, so an empty collection
        // still adds a constant block.
        Md5Helper.MD5Final(ref mId);
        byte[] buffer = mId.Checksum;
        int length = buffer.Length;
        Md5Helper.MD5Update(ref xmdf, buffer, length);
    }
    /// <summary>
    /// Returns a new array with the bytes in reverse order and leaves the input unchanged; for
    /// example, 01 00 00 00 becomes 00 00 00 01.
    /// </summary>
    private byte[] ReverseBytes(byte[] i)
    {
        byte[] returnArray = null;
        if (i != null)
        {
            int size = i.Length;
            returnArray = new byte[size];
            int pointer = size - 1;
            int rev_pointer = pointer;
            while (rev_pointer >= 0)
            {
                returnArray[pointer - rev_pointer] = i[rev_pointer];
                rev_pointer--;
            }
            i = returnArray;
        }
        // A null input is returned as null.
        return i;
    }
}
