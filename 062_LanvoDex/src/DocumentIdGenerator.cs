/*
 * Computes MD5-based identifiers for a PDF document and for a single page by walking PDF object
 * graphs and feeding a typed, length-prefixed byte encoding of each value into MD5 contexts. The
 * generic CompositeGetBytes overload encodes scalars directly, and recurses into arrays,
 * dictionaries and content streams. Each container is hashed in its own MD5 context, and its
 * 16-byte digest is folded into the caller's context, so every level sees only fixed-size
 * summaries of its children. The tables list is shared by every call on this instance; it holds
 * the containers on the current traversal path so that cycles end in a marker instead of endless
 * recursion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Security;
using LanvoDex.Actions;


/// <summary>
/// Each public method starts from a fresh MD5 context, but both write into the same tables list
/// held by the instance, so the list has to be back to its earlier contents after every push and
/// pop.
/// </summary>
internal class DocumentIdGenerator
{
    #region private Fields

    /// <summary>
    /// Holds the containers currently being hashed; each is added before its children are visited
    /// and removed afterwards, so a shared (non-cyclic) object is still fully hashed each time it
    /// is reached.
    /// </summary>
    private List<Object> tables;
    /// <summary>
    /// Supplies the fixed byte buffers used as type tags and markers; only the first byte (or first
    /// four, for the all-ones marker) of each buffer is hashed.
    /// </summary>
    private ConstantBytes typeTags;

    #endregion
    #region Constructors

    /// <summary>
    /// Leaves the traversal list empty and the tag source in its default state; no other setup is
    /// needed before either Compute method is called.
    /// </summary>
    internal DocumentIdGenerator()
    {
        tables = new List<Object>();
        typeTags = default(ConstantBytes);
    }

    #endregion
    #region Objectid generation

    /// <summary>
    /// Result is the MD5 of four inner digests (catalog lookups, information-dictionary lookups, an
    /// empty MD5, and for PdfNewDocument the page data), fed in that fixed order.
    /// </summary>
    public byte[] ComputeFileId(PdfDocumentBase doc)
    {
        // A null document is rejected at once; the parameter name reported is "PdfDocument".
        if (doc == null)
            throw new ArgumentNullException("PdfDocument");

        // context collects the final result, while part is reused to hash each group of lookups
        // separately before its digest is folded into context.
        MD5Context context = new MD5Context();
        MD5Context part = new MD5Context();
        MD5Core.MD5Init(ref context);
        MD5Core.MD5Init(ref part);

        // Each lookup hashes only the value (not the key), and missing keys add nothing because
        // markAbsent is false.
        PdfDictionary catalog = doc.Catalog;
        CompositeGetBytes(catalog, PdfNamedAction.DecryptString("", 18), ref part, tables, false, false);
        CompositeGetBytes(catalog, PdfNamedAction.DecryptString("", 18), ref part, tables, false, false);
        CompositeGetBytes(catalog, PdfNamedAction.DecryptString("", 18), ref part, tables, false, false);
        // Finalizing part and feeding its 16-byte digest into context means the catalog group
        // contributes a fixed-size summary, whatever its size.
        MD5Core.MD5Final(ref part);
        byte[] digest = part.Digest;
        int digestLength = digest.Length;
        MD5Core.MD5Update(ref context, digest, digestLength);

        // part is replaced and re-initialized so the information-dictionary digest does not carry
        // over any state from the catalog group.
        part = new MD5Context();
        MD5Core.MD5Init(ref part);
        PdfDictionary info = doc.DocumentInformation.Dictionary;
        CompositeGetBytes(info, PdfNamedAction.DecryptString("", 18), ref part, tables, false, false);
        CompositeGetBytes(info, PdfNamedAction.DecryptString("", 18), ref part, tables, false, false);
        CompositeGetBytes(info, PdfNamedAction.DecryptString("", 18), ref part, tables, false, false);
        CompositeGetBytes(info, PdfNamedAction.DecryptString("", 18), ref part, tables, false, false);
        MD5Core.MD5Final(ref part);
        digest = part.Digest;
        digestLength = digest.Length;
        MD5Core.MD5Update(ref context, digest, digestLength);

        // This group finalizes an MD5 of no input, so it always folds the same constant digest
        // into context.
        part = new MD5Context();
        MD5Core.MD5Init(ref part);
        MD5Core.MD5Final(ref part);
        digest = part.Digest;
        digestLength = digest.Length;
        MD5Core.MD5Update(ref context, digest, digestLength);

        // Page data is hashed only for a PdfNewDocument; other document types get an ID from the
        // three groups above alone.
        PdfNewDocument document = doc as PdfNewDocument;
        if (document != null)
        {
            // Page hashes and the signature-field hashes of each page go straight into context, so
            // page order changes the resulting ID.
            CompositeGetBytes(document.Pages, ref context, tables);
            MD5Core.MD5Update(ref context, digest, digestLength);
            CompositeGetPageEntryBytes(document.Pages, ref context, tables);
            MD5Core.MD5Update(ref context, digest, digestLength);
        }

        // The returned array is the digest of context after all groups have been added.
        MD5Core.MD5Final(ref context);
        return context.Digest;
    }

    /// <summary>
    /// Returns 16 zero bytes when there is no page or no annotations array; otherwise the MD5 of a
    /// single digest that covers the signature fields of the page's annotations.
    /// </summary>
    public byte[] ComputePageId(PdfNewPage pagex)
    {
        // The zeroed default has the same length as an MD5 digest, so callers always get 16 bytes.
        byte[] key = new byte[16];
        if (pagex == null)
            return key;
        PdfNewPage a = pagex;
        PdfArray annots = a.Annotations.Annotations;
        if (annots == null)
            return key;

        // ctx is the outer context; annotCtx gathers all signature-field bytes first, so the outer
        // hash sees only one 16-byte digest.
        MD5Context ctx = new MD5Context();
        MD5Core.MD5Init(ref ctx);

        int n = annots.Count;
        MD5Context annotCtx = new MD5Context();
        MD5Core.MD5Init(ref annotCtx);
        // Annotations are visited in array order, and entries that are not PdfSignature after
        // resolving are skipped without contributing bytes.
        for (int i = 0; i < n; ++i)
        {
            Object obj = annots.GetAt(i);
            if (obj is PdfReference)
                obj = (obj as PdfReference).Resolve();

            if (obj is PdfSignature)
                CompositeGetBytes((obj as PdfSignature).Field, ref annotCtx, tables);
        }
        // With no signature annotations annotCtx is finalized empty, so the page ID is then the
        // MD5 of the empty-input digest, not the zero key.
        MD5Core.MD5Final(ref annotCtx);
        byte[] digest = annotCtx.Digest;
        MD5Core.MD5Update(ref ctx, digest, digest.Length);

        MD5Core.MD5Final(ref ctx);
        key = ctx.Digest;
        return key;
    }

    /// <summary>
    /// Hashes a key/value pair and returns 1 if the key is present, or 0 if absent with nothing
    /// written; callers add the results to count how many of their keys were found.
    /// </summary>
    private int CompositeGetBytes(PdfDictionary top, string key, ref MD5Context ctx, List<Object> tables)
    {
        // The key is read from this dictionary only; there is no lookup in parent dictionaries
        // here.
        Object obj = top.Get(key);
        if (obj == null)
            return 0;
        if (obj is PdfReference)
            obj = (obj as PdfReference).Resolve();

        // The key is encoded like a name (tag, big-endian length, Latin bytes), matching the way
        // dictionary keys are hashed in the generic overload.
        MD5Core.MD5Update(ref ctx, typeTags.FourBuffer(), 1);

        // The length written is the character count of the key, and exactly that many Latin bytes
        // are hashed next.
        int len1 = key.Length;
        MD5Core.MD5Update(ref ctx, reverseBytes(BitConverter.GetBytes(len1)), 4);

        byte[] data = PdfString.GetLatinBytes(key);

        MD5Core.MD5Update(ref ctx, data, len1);

        // The resolved value follows the key; a PdfReference is resolved here so the referenced
        // object, not the reference, is hashed.
        CompositeGetBytes(obj, ref ctx, tables);
        return 1;
    }

    /// <summary>
    /// Hashes only the value for key and reports whether it was found; with markAbsent set, a
    /// missing value still writes one zero-tag byte so later fields keep their positions in the
    /// byte stream.
    /// </summary>
    private bool CompositeGetBytes(PdfDictionary top, string key, ref MD5Context ctx, List<Object> tables, bool inherited, bool markAbsent)
    {
        bool ret = false;
        Object obj = top.Get(key);

        // With inherited false the loop runs at most once: a found value is resolved, hashed and
        // true is returned, and a missing value ends the loop with false.
        while (top != null)
        {
            if (obj != null)
            {
                if (obj is PdfReference)
                    obj = (obj as PdfReference).Resolve();
                ret = true;
                CompositeGetBytes(obj, ref ctx, tables);
                break;
            }
            if (!inherited)
                break;

            obj = top.Get(PdfNamedAction.DecryptString("", 10));
            if (obj is PdfReference)
                obj = (obj as PdfReference).Resolve();
            if (obj is PdfDictionary)
                top = obj as PdfDictionary;
            else
                top = null;
        }

        // Without this marker an absent entry and an empty input would feed identical bytes; with
        // it, an absent entry adds exactly one byte.
        if (!ret && markAbsent)
            MD5Core.MD5Update(ref ctx, typeTags.ZeroBuffer(), 1);

        return ret;
    }

    /// <summary>
    /// Dispatches on the runtime type; the order of the type tests decides which branch an object
    /// matching several types takes, and objects matching none add no bytes.
    /// </summary>
    private void CompositeGetBytes(Object obj, ref MD5Context ctx, List<Object> tables)
    {
        if (obj is PdfReference)
            obj = (obj as PdfReference).Resolve();

        // PrimitiveState acts as the placeholder for a missing value and is encoded as a single
        // zero-tag byte.
        if (obj is PrimitiveState)
        {
            MD5Core.MD5Update(ref ctx, typeTags.ZeroBuffer(), 1);
            return;
        }
        // A page object is hashed through the page overload, which adds the page to tables for the
        // time it is visited.
        if (obj is PdfNewPage)
        {
            PdfPageBase page = obj as PdfNewPage;
            CompositeGetBytes(page, ref ctx, tables);
            return;
        }
        // Every number is a one-byte tag plus four big-endian bytes, so integers and non-integers
        // with equal four-byte values still hash differently through their tags.
        if (obj is PdfNumber)
        {
            PdfNumber number = obj as PdfNumber;
            // Integers use the value from GetStatus(); for example 5 is written as tag then 00 00
            // 00 05.
            if (number.IsInteger())
            {
                MD5Core.MD5Update(ref ctx, typeTags.OneBuffer(), 1);
                int value = number.GetStatus();
                byte[] bs = reverseBytes(BitConverter.GetBytes(value));
                MD5Core.MD5Update(ref ctx, bs, 4);
            }
            else
            {
                // Non-integers hash the value of GetIndex() cast to int, under a different tag.
                MD5Core.MD5Update(ref ctx, typeTags.TwoBuffer(), 1);
                int value = (int)number.GetIndex();
                byte[] bs = reverseBytes(BitConverter.GetBytes(value));
                MD5Core.MD5Update(ref ctx, bs, 4);
            }
            return;
        }
        // Booleans are two bytes: the boolean tag followed by one byte chosen by Value.
        if (obj is PdfBoolean)
        {
            MD5Core.MD5Update(ref ctx, typeTags.ThreeBuffer(), 1);
            PdfBoolean flag = obj as PdfBoolean;
            if (flag.Value)
                MD5Core.MD5Update(ref ctx, typeTags.OneBufferSecond(), 1);
            else
                MD5Core.MD5Update(ref ctx, typeTags.ZeroBufferSecond(), 1);
            return;
        }
        // Names are tag, big-endian character count, then the Latin bytes of the value; for a name
        // of three characters the length bytes are 00 00 00 03.
        if (obj is PdfName)
        {
            MD5Core.MD5Update(ref ctx, typeTags.FourBuffer(), 1);
            string name = (obj as PdfName).GetValue();
            int len = name.Length;
            byte[] bs = reverseBytes(BitConverter.GetBytes(len));
            MD5Core.MD5Update(ref ctx, bs, 4);
            bs = PdfString.GetLatinBytes(name);
            MD5Core.MD5Update(ref ctx, bs, bs.Length);
            return;
        }
        // Strings use the same layout as names but a different tag, so a name and a string with
        // equal text do not collide.
        if (obj is PdfString)
        {
            MD5Core.MD5Update(ref ctx, typeTags.FiveBuffer(), 1);
            string text = (obj as PdfString).Text;
            int len = text.Length;
            byte[] bs = reverseBytes(BitConverter.GetBytes(len));
            MD5Core.MD5Update(ref ctx, bs, 4);
            bs = PdfString.GetLatinBytes(text);
            MD5Core.MD5Update(ref ctx, bs, bs.Length);
            return;
        }
        // An array hashes as tag, element count, and the digest of its elements, into its own
        // context whose digest is then folded into ctx.
        if (obj is PdfArray)
        {
            MD5Context arrayCtx = new MD5Context();
            MD5Core.MD5Update(ref arrayCtx, typeTags.SevenBuffer(), 1);

            // An array already on the traversal path is not expanded again; four marker bytes
            // stand in for it, which ends cyclic references.
            if (tables.Contains(obj))
            {
                MD5Core.MD5Update(ref arrayCtx, typeTags.AllOnesBuffer(), 4);
            }
            else
            {
                // Elements are hashed into itemsCtx, so the array's own context receives only the
                // count and one 16-byte digest.
                MD5Context itemsCtx = new MD5Context();
                MD5Core.MD5Init(ref itemsCtx);
                PdfArray ary = obj as PdfArray;
                int size = ary.Count;
                byte[] sizeB = reverseBytes(BitConverter.GetBytes(size));
                MD5Core.MD5Update(ref arrayCtx, sizeB, 4);
                // The array is marked as in progress before its elements are visited, so an
                // element referring back to it hits the marker branch.
                tables.Add(obj);

                for (int i = 0; i < size; i++)
                {
                    Object obj2 = ary.GetAt(i);
                    CompositeGetBytes(obj2, ref itemsCtx, tables);
                }

                MD5Core.MD5Final(ref itemsCtx);
                byte[] itemsDigest = itemsCtx.Digest;
                MD5Core.MD5Update(ref arrayCtx, itemsDigest, itemsDigest.Length);
                // Removing it after its elements are hashed lets a later, non-cyclic reference to
                // the same array be hashed in full.
                tables.Remove(obj);
            }

            MD5Core.MD5Final(ref arrayCtx);
            byte[] arrayDigest = arrayCtx.Digest;
            MD5Core.MD5Update(ref ctx, arrayDigest, arrayDigest.Length);
            return;
        }
        // A dictionary hashes as tag, entry count, and the digest of all key/value pairs, with the
        // same in-progress marking as arrays.
        if (obj is PdfDictionary)
        {
            MD5Context dicCtx = new MD5Context();
            MD5Core.MD5Init(ref dicCtx);
            MD5Core.MD5Update(ref dicCtx, typeTags.SixBuffer(), 1);

            // A dictionary already being visited contributes the four-byte marker instead of its
            // entries.
            if (tables.Contains(obj))
            {
                MD5Core.MD5Update(ref dicCtx, typeTags.AllOnesBuffer(), 4);
            }
            else
            {
                MD5Context entriesCtx = new MD5Context();
                MD5Core.MD5Init(ref entriesCtx);
                tables.Add(obj);
                PdfDictionary d = obj as PdfDictionary;
                // The count comes from GetCount() while the loop indexes into the GetKeys() list,
                // so both have to agree for every entry to be reached.
                int keyl = d.GetCount();
                byte[] bs = reverseBytes(BitConverter.GetBytes(keyl));
                MD5Core.MD5Update(ref dicCtx, bs, 4);

                // Entries are hashed in the order GetKeys returns them, so the same entries in a
                // different order give a different digest.
                ArrayList keys = new ArrayList();
                keys.AddRange(d.GetKeys());
                for (int i = 0; i < keyl; i++)
                {
                    // Each key is written like a name (tag, big-endian length, Latin bytes) and
                    // its value follows directly.
                    MD5Core.MD5Update(ref entriesCtx, typeTags.FourBuffer(), 1);
                    PdfName name = keys[i] as PdfName;
                    string key = name.GetValue();
                    byte[] data = reverseBytes(BitConverter.GetBytes(key.Length));
                    MD5Core.MD5Update(ref entriesCtx, data, 4);
                    data = PdfString.GetLatinBytes(key);
                    MD5Core.MD5Update(ref entriesCtx, data, data.Length);
                    Object value = d.Get(name);
                    CompositeGetBytes(value, ref entriesCtx, tables);
                }

                MD5Core.MD5Final(ref entriesCtx);
                byte[] entriesDigest = entriesCtx.Digest;
                MD5Core.MD5Update(ref dicCtx, entriesDigest, entriesDigest.Length);
                // Popping the dictionary keeps tables equal to the current traversal path once
                // this branch returns.
                tables.Remove(obj);
            }

            // Only this dictionary's final digest reaches the caller's context.
            MD5Core.MD5Final(ref dicCtx);
            byte[] dicDigest = dicCtx.Digest;
            MD5Core.MD5Update(ref ctx, dicDigest, dicDigest.Length);
            return;
        }
        // A content stream hashes a digest of selected dictionary entries plus the stream's byte
        // length and bytes, then hashes one more entry directly into ctx.
        if (obj is ContentStream)
        {
            PdfDictionary dic = obj as PdfDictionary;
            ContentStream strm = obj as ContentStream;
            MD5Context strmCtx = new MD5Context();
            MD5Core.MD5Update(ref strmCtx, typeTags.EightBuffer(), 1);

            // A stream already on the traversal path writes the four marker bytes straight into
            // ctx and returns early.
            if (tables.Contains(obj))
            {
                MD5Core.MD5Update(ref ctx, typeTags.AllOnesBuffer(), 4);
                return;
            }

            // The dictionary lookups go into their own context while the stream is marked as in
            // progress.
            MD5Context dicCtx = new MD5Context();
            MD5Core.MD5Init(ref dicCtx);
            tables.Add(obj);
            // Each call adds 1 when its key is present, so found ends between 0 and 4 and is
            // hashed as a big-endian count.
            int found = CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 7), ref dicCtx, tables);
            found += CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 7), ref dicCtx, tables);
            found += CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 7), ref dicCtx, tables);
            found += CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 7), ref dicCtx, tables);
            MD5Core.MD5Update(ref dicCtx, reverseBytes(BitConverter.GetBytes(found)), 4);
            MD5Core.MD5Final(ref dicCtx);
            byte[] dicDigest = dicCtx.Digest;
            MD5Core.MD5Update(ref strmCtx, dicDigest, dicDigest.Length);
            tables.Remove(obj);

            // The byte length comes before the bytes themselves, so streams whose bytes run
            // together in different splits still hash differently.
            byte[] data1 = strm.ToBytes();
            byte[] bs1 = reverseBytes(BitConverter.GetBytes(strm.ToBytes().Length));
            MD5Core.MD5Update(ref strmCtx, bs1, bs1.Length);
            MD5Core.MD5Update(ref strmCtx, data1, data1.Length);
            MD5Core.MD5Final(ref strmCtx);
            byte[] strmDigest = strmCtx.Digest;
            MD5Core.MD5Update(ref ctx, strmDigest, strmDigest.Length);

            // This value goes directly into ctx after the stream digest, and nothing is written if
            // it is missing.
            CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 7), ref ctx, tables, false, false);
        }
    }

    /// <summary>
    /// Hashes a page's selected entries into a private context and folds its digest into ctx; the
    /// page stays in tables for the whole visit.
    /// </summary>
    void CompositeGetBytes(PdfPageBase page, ref MD5Context ctx, List<Object> tables)
    {
        tables.Add(page);

        MD5Context cc = new MD5Context();
        MD5Core.MD5Init(ref cc);

        // Arguments set to true allow inheritance; for the calls with markAbsent set, a missing
        // value writes a zero-tag byte.
        CompositeGetBytes(page.Dictionary, PdfNamedAction.DecryptString("", 11), ref cc, tables, true, false);
        // The next lookup runs only when this one finds nothing, so at most one of the two values
        // ends up in the page hash.
        if (!CompositeGetBytes(page.Dictionary, PdfNamedAction.DecryptString("", 11), ref cc, tables, true, false))
            CompositeGetBytes(page.Dictionary, PdfNamedAction.DecryptString("", 11), ref cc, tables, true, false);
        CompositeGetBytes(page.Dictionary, PdfNamedAction.DecryptString("", 11), ref cc, tables, true, true);
        CompositeGetBytes(page.Dictionary, PdfNamedAction.DecryptString("", 11), ref cc, tables, false, true);
        CompositeGetBytes(page.Dictionary, PdfNamedAction.DecryptString("", 11), ref cc, tables, true, true);
        CompositeGetBytes(page.Dictionary, PdfNamedAction.DecryptString("", 11), ref cc, tables, false, false);

        // Finalizing cc gives each page a fixed 16-byte contribution, however many entries were
        // found.
        MD5Core.MD5Final(ref cc);

        byte[] cc_Digest = cc.Digest;
        int Digest_len = cc_Digest.Length;
        MD5Core.MD5Update(ref ctx, cc_Digest, Digest_len);

        // Removing the page restores tables for the next page.
        tables.Remove(page);
    }

    /// <summary>
    /// Visits pages by index, hashing each page and then that page's signature fields into the same
    /// ctx, so one page's data never mixes with the next one's.
    /// </summary>
    void CompositeGetBytes(PdfPageCollection pages, ref MD5Context ctx, List<Object> tables)
    {
        int n = pages.Count;
        for (int i = 0; i < n; ++i)
        {
            CompositeGetBytes(pages[i], ref ctx, tables);

            // Signature fields are hashed right after their page, so moving a signature to another
            // page changes the result.
            CompositeGetSignatureBytes(pages[i], ref ctx, tables);
        }
    }

    /// <summary>
    /// Hashes selected entries of a form field into a private context; missing entries are mostly
    /// replaced by placeholders or zeros, so each field writes the same series of slots.
    /// </summary>
    void CompositeGetBytes(PdfField field, ref MD5Context ctx, List<Object> tables)
    {
        // A null field adds no bytes, not even an empty digest.
        if (field == null)
            return;

        MD5Context annotCtx = new MD5Context();
        MD5Core.MD5Init(ref annotCtx);

        PdfDictionary merged = field.Dictionary;

        Object v = null;

        // These two values are hashed as found; a missing value adds no bytes, because a null
        // object matches no branch.
        CompositeGetBytes((Object)merged.Get(PdfNamedAction.DecryptString("", 1)), ref annotCtx, tables);
        CompositeGetBytes((Object)merged.Get(PdfNamedAction.DecryptString("", 1)), ref annotCtx, tables);

        // A missing value becomes a PrimitiveState, which writes one zero-tag byte.
        v = merged.Get(PdfNamedAction.DecryptString("", 1));
        if (v == null)
            v = new PrimitiveState();
        CompositeGetBytes(v, ref annotCtx, tables);

        // Only when this lookup is null are further lookups tried; the first non-null result, or a
        // PrimitiveState placeholder, is hashed.
        if (merged.Get(PdfNamedAction.DecryptString("", 1)) == null)
        {
            v = merged.Get(PdfNamedAction.DecryptString("", 1));
            if (v == null)
            {
                v = merged.Get(PdfNamedAction.DecryptString("", 1));
                if (v == null)
                    v = new PrimitiveState();
            }
            CompositeGetBytes(v, ref annotCtx, tables);
        }

        // This value is hashed through the fixed-key dictionary routine, not in full, and only
        // when it resolves to a dictionary.
        v = merged.Get(PdfNamedAction.DecryptString("", 1));
        if (v is PdfReference)
            v = (v as PdfReference).Resolve();
        if (v is PdfDictionary)
            CompositeGetEntryBytes(v as PdfDictionary, ref annotCtx, tables);

        v = merged.Get(PdfNamedAction.DecryptString("", 1));
        if (v is PdfNumber)
        {
            int flags = (int)(v as PdfNumber).GetIndex();
            // Masking with -2 clears only the lowest bit; for example 5 becomes 4.
            flags &= -2;
            (v as PdfNumber).AsFloat(flags);
        }
        else
        {
            v = new PdfNumber(0);
        }
        CompositeGetBytes(v, ref annotCtx, tables);

        // A missing or non-number value is hashed as PdfNumber(0), so absence and zero give the
        // same bytes here.
        v = merged.Get(PdfNamedAction.DecryptString("", 1));
        if (v is PdfNumber)
        {
            int fieldFlags = (int)(v as PdfNumber).GetIndex();
            // Masking with 127 keeps the low seven bits; for example 200 becomes 72.
            fieldFlags &= 127;
            (v as PdfNumber).AsFloat(fieldFlags);
        }
        else
        {
            v = new PdfNumber(0);
        }
        CompositeGetBytes(v, ref annotCtx, tables);

        // This value is hashed in full through the generic overload, but only when it resolves to
        // a dictionary.
        v = merged.Get(PdfNamedAction.DecryptString("", 1));
        if (v is PdfReference)
            v = (v as PdfReference).Resolve();
        if (v is PdfDictionary)
            CompositeGetBytes(v, ref annotCtx, tables);

        // The field contributes one 16-byte digest to the caller's context.
        MD5Core.MD5Final(ref annotCtx);
        byte[] annotCtx_Digest = annotCtx.Digest;
        int Digest_len = annotCtx_Digest.Length;
        MD5Core.MD5Update(ref ctx, annotCtx_Digest, Digest_len);
    }

    /// <summary>
    /// Hashes up to sixteen lookups from dic into a private context; missing keys add nothing, and
    /// the resulting digest is folded into ctx.
    /// </summary>
    void CompositeGetEntryBytes(PdfDictionary dic, ref MD5Context ctx, List<Object> tables)
    {
        MD5Context cc = new MD5Context();
        MD5Core.MD5Init(ref cc);

        // Each call passes false for inheritance and for absence marking, so only present values
        // add bytes and keys are not hashed.
        CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 12), ref cc, tables, false, false);
        CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 12), ref cc, tables, false, false);
        CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 12), ref cc, tables, false, false);
        CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 12), ref cc, tables, false, false);
        CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 12), ref cc, tables, false, false);
        CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 12), ref cc, tables, false, false);
        CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 12), ref cc, tables, false, false);
        CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 12), ref cc, tables, false, false);
        CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 12), ref cc, tables, false, false);
        CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 12), ref cc, tables, false, false);
        CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 12), ref cc, tables, false, false);
        CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 12), ref cc, tables, false, false);
        CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 12), ref cc, tables, false, false);
        CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 12), ref cc, tables, false, false);
        CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 12), ref cc, tables, false, false);
        CompositeGetBytes(dic, PdfNamedAction.DecryptString("", 12), ref cc, tables, false, false);

        // Even when no lookup finds anything, the digest of empty input is still folded into ctx.
        MD5Core.MD5Final(ref cc);
        byte[] cc_Digest = cc.Digest;
        int Digest_len = cc_Digest.Length;
        MD5Core.MD5Update(ref ctx, cc_Digest, Digest_len);
    }

    /// <summary>
    /// Hashes the signature fields of a page's annotations into ctx in annotation order.
    /// </summary>
    void CompositeGetSignatureBytes(PdfPageBase page, ref MD5Context ctx, List<Object> tables)
    {
        PdfArray annots = null;
        // Pages that are not PdfNewPage are cast to PdfPageWidget to reach their annotations.
        if (page is PdfNewPage)
            annots = (page as PdfNewPage).Annotations.Annotations;
        else
            annots = (page as PdfPageWidget).AnnotationsWidget.Annotations;

        // A page with no annotations array adds nothing at all.
        if (annots == null)
            return;

        for (int i = 0; i < annots.Count; i++)
        {
            Object obj = annots.GetAt(i);
            if (obj is PdfReference)
                obj = (obj as PdfReference).Resolve();

            // Only PdfSignature annotations count; each one's field is hashed through the field
            // overload.
            if (obj is PdfSignature)
                CompositeGetBytes((obj as PdfSignature).Field, ref ctx, tables);
        }
    }

    /// <summary>
    /// For each page, follows an entry to a dictionary and hashes a value read from it; the values
    /// of all pages are gathered in cc, whose digest is then folded into ctx.
    /// </summary>
    void CompositeGetPageEntryBytes(PdfPageCollection pages, ref MD5Context ctx, List<Object> tables)
    {
        MD5Context cc = new MD5Context();
        MD5Core.MD5Init(ref cc);

        int n = pages.Count;
        for (int i = 0; i < n; ++i)
        {
            // Pages lacking the entry, or whose entry does not resolve to a dictionary, are
            // skipped.
            Object entry = pages[i].Dictionary.Get(PdfNamedAction.DecryptString("", 17));
            if (entry == null)
                continue;
            if (entry is PdfReference)
                entry = (entry as PdfReference).Resolve();
            if (!(entry is PdfDictionary))
                continue;

            // The inner value is passed on unresolved; the generic overload resolves references
            // itself.
            entry = (entry as PdfDictionary).Get(PdfNamedAction.DecryptString("", 17));
            if (entry == null)
                continue;

            // The value is added before hashing and removed after, so tables is back to its
            // previous contents for the next page.
            tables.Add(entry);
            CompositeGetBytes(entry, ref cc, tables);
            tables.Remove(entry);
        }

        // If every page is skipped, cc is still finalized and its empty-input digest is added.
        MD5Core.MD5Final(ref cc);
        byte[] cc_Digest = cc.Digest;
        int Digest_len = cc_Digest.Length;
        MD5Core.MD5Update(ref ctx, cc_Digest, Digest_len);
    }

    #endregion
    #region withdraw

    /// <summary>
    /// Returns a new array with the bytes in reverse order; on a little-endian machine this turns
    /// BitConverter output into big-endian, for example 5 becomes 00 00 00 05 instead of 05 00 00
    /// 00.
    /// </summary>
    private byte[] reverseBytes(byte[] revBytes)
    {
        // A null input is returned unchanged instead of throwing.
        if (revBytes == null)
            return revBytes;
        byte[] revBytes2 = null;
        int size;
        int pos;
        size = revBytes.Length;
        revBytes2 = new byte[size];
        pos = size - 1;
        for (int i = 0; i < size; i++)
        {
            // Index i takes the byte from the mirrored position, so the first and last bytes swap,
            // and so on inward.
            revBytes2[i] = revBytes[pos - i];
        }
        return revBytes2;
    }
    #endregion
}
