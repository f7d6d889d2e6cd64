/*
 * Computes MD5 fingerprints of a PDF document, and of one page's signature fields, by feeding a
 * fixed serialization of chosen PDF objects into nested MD5 contexts. ComputeHash hashes catalog
 * entries and document-information entries into separate part digests and folds each into one
 * document context; for a PdfNewDocument it also walks every page. HashObject does the recursive
 * work: each value becomes a one-byte MarkerTable tag followed by a big-endian length or value,
 * and arrays, dictionaries and streams are hashed in their own inner contexts whose digests are
 * folded into the caller's. The shared visitedObjects list holds the containers on the current
 * recursion path, so a cycle emits a cycle marker instead of recursing without end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;

/// <summary>
/// Instances hold per-walk state in visitedObjects, so one instance should not run two fingerprints
/// at the same time.
/// </summary>
internal class DocumentFingerprint
{
	/// <summary>
	/// Containers and pages on the current recursion path; every Add in this class is paired with a
	/// Remove after the nested hashing, so the list is empty again once a top-level call returns
	/// without throwing.
	/// </summary>
	private	List<object>	visitedObjects;
	/// <summary>
	/// Source of the one-byte type tags that separate value kinds in the hashed stream, so that,
	/// for example, the integer 1 and the boolean true never produce the same bytes.
	/// </summary>
	private	MarkerTable	markers;
	internal DocumentFingerprint()
	{
		this.visitedObjects = new List<object>();
		this.markers = new MarkerTable();
	}

	/// <summary>
	/// Builds the result from three part digests (catalog, document information, and an empty
	/// part), each finalized and then fed into documentContext. For a PdfNewDocument, the page walk
	/// and the per-page entries are added after them. A null document throws ArgumentNullException
	/// before any hashing starts.
	/// </summary>
	public byte[] ComputeHash(PdfDocumentBase document)
	{
		if (document == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("\u0086ǘ", 6));
		}
		// documentContext accumulates the part digests; partContext is reused for one section at a
		// time and is reset between sections.
		CipherHeader documentContext = default(CipherHeader);
		CipherHeader partContext = default(CipherHeader);
		Md5Hasher.MD5Init(ref documentContext);
		Md5Hasher.MD5Init(ref partContext);
		PdfAcroForm catalog = document.Catalog;
		// With inheritable and markMissing both false, a catalog entry that is absent adds
		// nothing, so a document missing it hashes the same as one whose other entries alone are
		// present.
		this.HashInheritableEntry((PdfDictionary)catalog, PdfNamedAction.DecodeString("\u0086ǘ", 6), ref partContext, this.visitedObjects, false, false);
		this.HashInheritableEntry((PdfDictionary)catalog, PdfNamedAction.DecodeString("\u0086ǘ", 6), ref partContext, this.visitedObjects, false, false);
		this.HashInheritableEntry((PdfDictionary)catalog, PdfNamedAction.DecodeString("\u0086ǘ", 6), ref partContext, this.visitedObjects, false, false);
		Md5Hasher.MD5Final(ref partContext);
		// After MD5Final the context's Iv holds the finished digest, which is read here and hashed
		// as plain bytes into the outer context.
		byte[] digest = partContext.Iv;
		int length = digest.Length;
		Md5Hasher.MD5Update(ref documentContext, digest, length);
		// Resetting to default and calling MD5Init again gives the information section a fresh
		// state, so its digest does not depend on the catalog section.
		partContext = default(CipherHeader);
		Md5Hasher.MD5Init(ref partContext);
		PdfDictionary information = document.DocumentInformation.Dictionary;
		this.HashInheritableEntry(information, PdfNamedAction.DecodeString("\u0086ǘ", 6), ref partContext, this.visitedObjects, false, false);
		this.HashInheritableEntry(information, PdfNamedAction.DecodeString("\u0086ǘ", 6), ref partContext, this.visitedObjects, false, false);
		this.HashInheritableEntry(information, PdfNamedAction.DecodeString("\u0086ǘ", 6), ref partContext, this.visitedObjects, false, false);
		this.HashInheritableEntry(information, PdfNamedAction.DecodeString("\u0086ǘ", 6), ref partContext, this.visitedObjects, false, false);
		Md5Hasher.MD5Final(ref partContext);
		digest = partContext.Iv;
		length = digest.Length;
		Md5Hasher.MD5Update(ref documentContext, digest, length);
		partContext = default(CipherHeader);
		// This part is initialized and finalized with no input in between, so it contributes the
		// digest of empty input. digest and length keep that value for the page section below.
		Md5Hasher.MD5Init(ref partContext);
		Md5Hasher.MD5Final(ref partContext);
		digest = partContext.Iv;
		length = digest.Length;
		Md5Hasher.MD5Update(ref documentContext, digest, length);
		// Only PdfNewDocument instances get the page walk; any other PdfDocumentBase is
		// fingerprinted by its catalog and information entries alone.
		PdfNewDocument newDocument = document as PdfNewDocument;
		if (newDocument != null)
		{
			this.HashPages(newDocument.Pages, ref documentContext, this.visitedObjects);
			// The empty-part digest still held in digest is appended after the page walk and after
			// the page entries, separating the two sections in the hashed stream.
			Md5Hasher.MD5Update(ref documentContext, digest, length);
			this.HashPageEntries(newDocument.Pages, ref documentContext, this.visitedObjects);
			Md5Hasher.MD5Update(ref documentContext, digest, length);
		}
		Md5Hasher.MD5Final(ref documentContext);
		return documentContext.Iv;
	}

	/// <summary>
	/// Returns MD5(MD5(signature fields)): every signature annotation's field goes into
	/// signatureContext, and that digest is then hashed once into pageContext. Annotations of any
	/// other type are skipped, so a page with annotations but no signatures still returns the
	/// digest of the empty-input digest, not zeros.
	/// </summary>
	public byte[] ComputePageHash(PdfNewPage page)
	{
		// Sixteen bytes is the MD5 digest size; this all-zero array is returned unchanged when the
		// page is null or has no annotation array.
		byte[] result = new byte[16];
		if (page == null)
		{
			return result;
		}
		PdfArray annotations = page.Annotations.Annotations;
		if (annotations == null)
		{
			return result;
		}
		CipherHeader pageContext = default(CipherHeader);
		Md5Hasher.MD5Init(ref pageContext);
		int count = annotations.GetCount();
		CipherHeader signatureContext = default(CipherHeader);
		Md5Hasher.MD5Init(ref signatureContext);
		for (int index = 0; index < count; index++)
		{
			// Annotation entries may be indirect, so each is resolved before the type test;
			// without this, referenced signatures would not match the type check.
			object item = annotations.GetItem(index);
			if (item is PdfReference)
			{
				item = (item as PdfReference).Resolve();
			}
			if (item is LanvoDex.Security.PdfSignature)
			{
				LanvoDex.Security.PdfSignature signature = item as LanvoDex.Security.PdfSignature;
				this.HashField(signature.Field, ref signatureContext, this.visitedObjects);
			}
		}
		Md5Hasher.MD5Final(ref signatureContext);
		byte[] digest = signatureContext.Iv;
		int length = digest.Length;
		Md5Hasher.MD5Update(ref pageContext, digest, length);
		Md5Hasher.MD5Final(ref pageContext);
		result = pageContext.Iv;
		return result;
	}

	/// <summary>
	/// Returns 1 when the key is present and 0 otherwise, writing nothing for an absent key; the
	/// stream branch of HashObject sums these returns. A present entry is written as name marker,
	/// 4-byte big-endian key length (a 6-character key gives 00 00 00 06), key bytes, then the
	/// resolved value through HashObject.
	/// </summary>
	private int HashEntry(PdfDictionary dictionary, string key, ref CipherHeader context, List<object> visited)
	{
		object value = dictionary.GetValue(key);
		if (value == null)
		{
			return 0;
		}
		if (value is PdfReference)
		{
			value = (value as PdfReference).Resolve();
		}
		Md5Hasher.MD5Update(ref context, this.markers.GetNameMarker(), 1);
		int length = key.Length;
		Md5Hasher.MD5Update(ref context, this.ReverseBytes(BitConverter.GetBytes(length)), 4);
		byte[] keyBytes = PdfStringObject.ToBytes(key);
		Md5Hasher.MD5Update(ref context, keyBytes, length);
		this.HashObject(value, ref context, visited);
		return 1;
	}

	/// <summary>
	/// Returns whether a value was found and hashed. A present value is resolved and hashed, and
	/// the loop stops. With inheritable false, an absent key stops the search at once. Otherwise
	/// the walk continues through the entry read below, resolving any reference, and ends when
	/// nothing is left that is a dictionary.
	/// </summary>
	private bool HashInheritableEntry(PdfDictionary dictionary, string key, ref CipherHeader context, List<object> visited, bool inheritable, bool markMissing)
	{
		bool found = false;
		object value = dictionary.GetValue(key);
		while (dictionary != null)
		{
			if (value != null)
			{
				if (value is PdfReference)
				{
					value = (value as PdfReference).Resolve();
				}
				found = true;
				this.HashObject(value, ref context, visited);
				break;
			}
			if (!inheritable)
			{
				break;
			}
			value = dictionary.GetValue(PdfNamedAction.DecodeString("\u0086ǘ", 17));
			if (value is PdfReference)
			{
				value = (value as PdfReference).Resolve();
			}
			dictionary = value as PdfDictionary;
		}
		// markMissing lets an absent entry still change the digest with a single null-marker byte,
		// so "absent" and "present but empty" are told apart.
		if (!found && markMissing)
		{
			Md5Hasher.MD5Update(ref context, this.markers.GetNullMarker(), 1);
		}
		return found;
	}

	/// <summary>
	/// The order of the type tests matters: PdfDirectObject is checked first and writes only the
	/// null marker, which HashField relies on as its placeholder for a missing value. A null value
	/// or any type not listed writes nothing at all.
	/// </summary>
	private void HashObject(object value, ref CipherHeader context, List<object> visited)
	{
		if (value is PdfReference)
		{
			value = (value as PdfReference).Resolve();
		}
		if (value is PdfDirectObject)
		{
			Md5Hasher.MD5Update(ref context, this.markers.GetNullMarker(), 1);
			return;
		}
		if (value is PdfNewPage)
		{
			this.HashPage(value as PdfNewPage, ref context, visited);
			return;
		}
		if (value is PdfNumber)
		{
			PdfNumber number = value as PdfNumber;
			// Integers are written as marker plus 4 big-endian bytes; for example, 300 becomes 00
			// 00 01 2C.
			if (number.IsInteger())
			{
				Md5Hasher.MD5Update(ref context, this.markers.GetIntegerMarker(), 1);
				int intValue = number.GetIntValue();
				byte[] intBytes = BitConverter.GetBytes(intValue);
				intBytes = this.ReverseBytes(intBytes);
				Md5Hasher.MD5Update(ref context, intBytes, 4);
			}
			else
			{
				Md5Hasher.MD5Update(ref context, this.markers.GetRealMarker(), 1);
				// Reals are cast to int before encoding, which truncates toward zero: 2.75 and 2.2
				// both write 00 00 00 02 after the real marker. Only the marker tells them apart
				// from the integer 2.
				int realValue = (int)number.GetFloatValue();
				byte[] realBytes = BitConverter.GetBytes(realValue);
				realBytes = this.ReverseBytes(realBytes);
				Md5Hasher.MD5Update(ref context, realBytes, 4);
			}
			return;
		}
		if (value is PdfBoolean)
		{
			// A boolean costs two marker bytes: the boolean tag, then the true or false tag.
			Md5Hasher.MD5Update(ref context, this.markers.GetBooleanMarker(), 1);
			PdfBoolean boolean = value as PdfBoolean;
			if (boolean.GetValue())
			{
				Md5Hasher.MD5Update(ref context, this.markers.GetTrueMarker(), 1);
			}
			else
			{
				Md5Hasher.MD5Update(ref context, this.markers.GetFalseMarker(), 1);
			}
			return;
		}
		if (value is PdfName)
		{
			// The 4-byte prefix is the character count of the encoded name, while the whole byte
			// array from ToBytes is hashed after it.
			Md5Hasher.MD5Update(ref context, this.markers.GetNameMarker(), 1);
			string name = (value as PdfName).GetEncodedValue();
			int nameLength = name.Length;
			byte[] nameBytes = BitConverter.GetBytes(nameLength);
			nameBytes = this.ReverseBytes(nameBytes);
			Md5Hasher.MD5Update(ref context, nameBytes, 4);
			nameBytes = PdfStringObject.ToBytes(name);
			Md5Hasher.MD5Update(ref context, nameBytes, nameBytes.Length);
			return;
		}
		if (value is PdfStringObject)
		{
			// Strings follow the same layout as names but use their own marker, so a name and a
			// string with the same text give different bytes.
			Md5Hasher.MD5Update(ref context, this.markers.GetStringMarker(), 1);
			string text = (value as PdfStringObject).Value;
			int textLength = text.Length;
			byte[] textBytes = BitConverter.GetBytes(textLength);
			textBytes = this.ReverseBytes(textBytes);
			Md5Hasher.MD5Update(ref context, textBytes, 4);
			textBytes = PdfStringObject.ToBytes(text);
			Md5Hasher.MD5Update(ref context, textBytes, textBytes.Length);
			return;
		}
		// An array is hashed as marker, element count and the digest of its items, built in a
		// separate context. An array already on the current path gets the cycle marker instead of
		// its contents.
		if (value is PdfArray)
		{
			CipherHeader arrayContext = default(CipherHeader);
			Md5Hasher.MD5Update(ref arrayContext, this.markers.GetArrayMarker(), 1);
			if (visited.Contains(value))
			{
				Md5Hasher.MD5Update(ref arrayContext, this.markers.GetCycleMarker(), 4);
			}
			else
			{
				CipherHeader itemsContext = default(CipherHeader);
				Md5Hasher.MD5Init(ref itemsContext);
				PdfArray array = value as PdfArray;
				int count = array.GetCount();
				byte[] countBytes = BitConverter.GetBytes(count);
				countBytes = this.ReverseBytes(countBytes);
				Md5Hasher.MD5Update(ref arrayContext, countBytes, 4);
				// The array stays in visited only while its items are hashed. The same array
				// appearing twice side by side is therefore hashed in full both times; only a true
				// ancestor counts as a cycle.
				visited.Add(value);
				for (int index = 0; index < count; index++)
				{
					this.HashObject(array.GetItem(index), ref itemsContext, visited);
				}
				Md5Hasher.MD5Final(ref itemsContext);
				byte[] itemsDigest = itemsContext.Iv;
				Md5Hasher.MD5Update(ref arrayContext, itemsDigest, itemsDigest.Length);
				visited.Remove(value);
			}
			Md5Hasher.MD5Final(ref arrayContext);
			byte[] arrayDigest = arrayContext.Iv;
			Md5Hasher.MD5Update(ref context, arrayDigest, arrayDigest.Length);
			return;
		}
		// Dictionaries follow the array pattern: marker and entry count go into dictionaryContext,
		// and every key and value goes into a separate entriesContext whose digest is appended.
		if (value is PdfDictionary)
		{
			CipherHeader dictionaryContext = default(CipherHeader);
			Md5Hasher.MD5Init(ref dictionaryContext);
			Md5Hasher.MD5Update(ref dictionaryContext, this.markers.GetDictionaryMarker(), 1);
			if (visited.Contains(value))
			{
				Md5Hasher.MD5Update(ref dictionaryContext, this.markers.GetCycleMarker(), 4);
			}
			else
			{
				CipherHeader entriesContext = default(CipherHeader);
				Md5Hasher.MD5Init(ref entriesContext);
				visited.Add(value);
				PdfDictionary dictionary = value as PdfDictionary;
				int count = dictionary.GetCount();
				byte[] countBytes = BitConverter.GetBytes(count);
				countBytes = this.ReverseBytes(countBytes);
				Md5Hasher.MD5Update(ref dictionaryContext, countBytes, 4);
				// Keys are copied in the order GetKeys returns them, and entries are hashed in
				// that order, so the digest depends on the dictionary's key order as well as its
				// contents.
				ArrayList keys = new ArrayList();
				keys.AddRange(dictionary.GetKeys());
				for (int index = 0; index < count; index++)
				{
					Md5Hasher.MD5Update(ref entriesContext, this.markers.GetNameMarker(), 1);
					PdfName key = keys[index] as PdfName;
					string keyText = key.GetEncodedValue();
					byte[] keyBytes = BitConverter.GetBytes(keyText.Length);
					keyBytes = this.ReverseBytes(keyBytes);
					Md5Hasher.MD5Update(ref entriesContext, keyBytes, 4);
					keyBytes = PdfStringObject.ToBytes(keyText);
					Md5Hasher.MD5Update(ref entriesContext, keyBytes, keyBytes.Length);
					this.HashObject(dictionary.GetValue(key), ref entriesContext, visited);
				}
				Md5Hasher.MD5Final(ref entriesContext);
				byte[] entriesDigest = entriesContext.Iv;
				Md5Hasher.MD5Update(ref dictionaryContext, entriesDigest, entriesDigest.Length);
				visited.Remove(value);
			}
			Md5Hasher.MD5Final(ref dictionaryContext);
			byte[] dictionaryDigest = dictionaryContext.Iv;
			Md5Hasher.MD5Update(ref context, dictionaryDigest, dictionaryDigest.Length);
			return;
		}
		// A stream's digest covers four selected dictionary entries plus the count of those
		// present (two of four present gives 00 00 00 02), then the 4-byte data length and the raw
		// data. One more entry is then hashed straight into the caller's context.
		if (value is PdfStream)
		{
			PdfDictionary streamDictionary = value as PdfDictionary;
			PdfStream stream = value as PdfStream;
			CipherHeader streamContext = default(CipherHeader);
			Md5Hasher.MD5Update(ref streamContext, this.markers.GetStreamMarker(), 1);
			if (visited.Contains(value))
			{
				// For a stream already on the path, the cycle marker goes straight into the
				// caller's context and nothing else is written for it.
				Md5Hasher.MD5Update(ref context, this.markers.GetCycleMarker(), 4);
				return;
			}
			CipherHeader entriesContext = default(CipherHeader);
			Md5Hasher.MD5Init(ref entriesContext);
			visited.Add(value);
			int entryCount = this.HashEntry(streamDictionary, PdfNamedAction.DecodeString("\u0086ǘ", 12), ref entriesContext, visited);
			entryCount += this.HashEntry(streamDictionary, PdfNamedAction.DecodeString("\u0086ǘ", 12), ref entriesContext, visited);
			entryCount += this.HashEntry(streamDictionary, PdfNamedAction.DecodeString("\u0086ǘ", 12), ref entriesContext, visited);
			entryCount += this.HashEntry(streamDictionary, PdfNamedAction.DecodeString("\u0086ǘ", 12), ref entriesContext, visited);
			Md5Hasher.MD5Update(ref entriesContext, this.ReverseBytes(BitConverter.GetBytes(entryCount)), 4);
			Md5Hasher.MD5Final(ref entriesContext);
			byte[] streamDigest = entriesContext.Iv;
			int digestLength = streamDigest.Length;
			Md5Hasher.MD5Update(ref streamContext, streamDigest, digestLength);
			// The stream leaves visited before its data is hashed, because raw data bytes cannot
			// lead back into the object graph.
			visited.Remove(value);
			byte[] data = stream.GetData();
			byte[] dataLength = BitConverter.GetBytes(stream.GetData().Length);
			dataLength = this.ReverseBytes(dataLength);
			Md5Hasher.MD5Update(ref streamContext, dataLength, dataLength.Length);
			Md5Hasher.MD5Update(ref streamContext, data, data.Length);
			Md5Hasher.MD5Final(ref streamContext);
			streamDigest = streamContext.Iv;
			digestLength = streamDigest.Length;
			Md5Hasher.MD5Update(ref context, streamDigest, digestLength);
			this.HashInheritableEntry(streamDictionary, PdfNamedAction.DecodeString("\u0086ǘ", 12), ref context, visited, false, false);
		}
	}

	/// <summary>
	/// The page is put on the path for the whole call, so a page reachable from its own entries
	/// hashes as a cycle instead of recursing. Its entries go into a private pageContext whose
	/// digest is appended to the caller's context.
	/// </summary>
	private void HashPage(PdfPageBase page, ref CipherHeader context, List<object> visited)
	{
		visited.Add(page);
		CipherHeader pageContext = default(CipherHeader);
		Md5Hasher.MD5Init(ref pageContext);
		this.HashInheritableEntry(page.Dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 3), ref pageContext, visited, true, false);
		// The boolean result of this lookup decides whether the next one runs, so the next entry
		// counts only as a fallback when this one is absent everywhere it is searched.
		if (!this.HashInheritableEntry(page.Dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 3), ref pageContext, visited, true, false))
		{
			this.HashInheritableEntry(page.Dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 3), ref pageContext, visited, true, false);
		}
		// These lookups pass markMissing true, so an absent entry still adds a null-marker byte
		// and keeps later entries from shifting position in the hashed stream.
		this.HashInheritableEntry(page.Dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 3), ref pageContext, visited, true, true);
		this.HashInheritableEntry(page.Dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 3), ref pageContext, visited, false, true);
		this.HashInheritableEntry(page.Dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 3), ref pageContext, visited, true, true);
		this.HashInheritableEntry(page.Dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 3), ref pageContext, visited, false, false);
		Md5Hasher.MD5Final(ref pageContext);
		byte[] digest = pageContext.Iv;
		int length = digest.Length;
		Md5Hasher.MD5Update(ref context, digest, length);
		visited.Remove(page);
	}

	/// <summary>
	/// Pages are processed in collection order, each page digest followed directly by its signature
	/// fields, so reordering pages changes the document hash.
	/// </summary>
	private void HashPages(LanvoDex.Widget.PdfPageCollection pages, ref CipherHeader context, List<object> visited)
	{
		int index = 0;
		int count = pages.Count;
		while (index < count)
		{
			this.HashPage(pages[index], ref context, visited);
			this.HashPageSignatures(pages[index], ref context, visited);
			index++;
		}
	}

	/// <summary>
	/// A null field writes nothing. Otherwise the chosen field entries are hashed into fieldContext
	/// and only the final digest reaches the caller. Some entries are hashed as they are, so
	/// absence writes nothing. Others are swapped for a PdfDirectObject when missing, so absence
	/// writes a null marker.
	/// </summary>
	private void HashField(LanvoDex.Fields.PdfField field, ref CipherHeader context, List<object> visited)
	{
		if (field == null)
		{
			return;
		}
		CipherHeader fieldContext = default(CipherHeader);
		Md5Hasher.MD5Init(ref fieldContext);
		PdfDictionary dictionary = field.Dictionary;
		this.HashObject(dictionary.GetValue(PdfNamedAction.DecodeString("\u0086ǘ", 2)), ref fieldContext, visited);
		this.HashObject(dictionary.GetValue(PdfNamedAction.DecodeString("\u0086ǘ", 2)), ref fieldContext, visited);
		// Putting a PdfDirectObject in place of a missing value makes HashObject write the null
		// marker, keeping a fixed slot in the stream for this entry.
		object value = dictionary.GetValue(PdfNamedAction.DecodeString("\u0086ǘ", 2));
		if (value == null)
		{
			value = new PdfDirectObject();
		}
		this.HashObject(value, ref fieldContext, visited);
		// When the first entry is absent, up to two further lookups are tried in order, and the
		// first one found is hashed. If all are missing, the null-marker placeholder is used
		// instead.
		if (dictionary.GetValue(PdfNamedAction.DecodeString("\u0086ǘ", 2)) == null)
		{
			value = dictionary.GetValue(PdfNamedAction.DecodeString("\u0086ǘ", 2));
			if (value == null)
			{
				value = dictionary.GetValue(PdfNamedAction.DecodeString("\u0086ǘ", 2));
				if (value == null)
				{
					value = new PdfDirectObject();
				}
			}
			this.HashObject(value, ref fieldContext, visited);
		}
		value = dictionary.GetValue(PdfNamedAction.DecodeString("\u0086ǘ", 2));
		if (value is PdfReference)
		{
			value = (value as PdfReference).Resolve();
		}
		// A dictionary value here is reduced to its sixteen chosen entries by HashFieldDictionary
		// instead of being hashed in full.
		if (value is PdfDictionary)
		{
			this.HashFieldDictionary(value as PdfDictionary, ref fieldContext, visited);
		}
		if (dictionary.GetValue(PdfNamedAction.DecodeString("\u0086ǘ", 2)) is PdfNumber)
		{
			// Clearing bit 0 with -2 turns 7 into 6, so that bit does not affect the digest. The
			// masked result is written back with SetFloatValue into that PdfNumber object, and the
			// object keeps it after hashing. When the entry is not a number, PdfNumber(0) is
			// hashed instead.
			int flags = (int)(value as PdfNumber).GetFloatValue();
			flags &= -2;
			(value as PdfNumber).SetFloatValue((float)flags);
		}
		else
		{
			value = new PdfNumber(0);
		}
		this.HashObject(value, ref fieldContext, visited);
		if (dictionary.GetValue(PdfNamedAction.DecodeString("\u0086ǘ", 2)) is PdfNumber)
		{
			// Masking with 127 keeps only the low seven bits: 200 (binary 11001000) becomes 72
			// (01001000). Like the previous mask, it is written back into the number object.
			int flags = (int)(value as PdfNumber).GetFloatValue();
			flags &= 127;
			(value as PdfNumber).SetFloatValue((float)flags);
		}
		else
		{
			value = new PdfNumber(0);
		}
		this.HashObject(value, ref fieldContext, visited);
		value = dictionary.GetValue(PdfNamedAction.DecodeString("\u0086ǘ", 2));
		if (value is PdfReference)
		{
			value = (value as PdfReference).Resolve();
		}
		// This last entry is hashed only when it resolves to a dictionary; any other value adds
		// nothing.
		if (value is PdfDictionary)
		{
			this.HashObject(value, ref fieldContext, visited);
		}
		Md5Hasher.MD5Final(ref fieldContext);
		byte[] digest = fieldContext.Iv;
		int length = digest.Length;
		Md5Hasher.MD5Update(ref context, digest, length);
	}

	/// <summary>
	/// Hashes sixteen non-inherited entries of a field's sub-dictionary into one digest. Absent
	/// entries add nothing, so only the entries that are present, in this fixed order, shape the
	/// result.
	/// </summary>
	private void HashFieldDictionary(PdfDictionary dictionary, ref CipherHeader context, List<object> visited)
	{
		CipherHeader dictionaryContext = default(CipherHeader);
		Md5Hasher.MD5Init(ref dictionaryContext);
		this.HashInheritableEntry(dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 2), ref dictionaryContext, visited, false, false);
		this.HashInheritableEntry(dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 2), ref dictionaryContext, visited, false, false);
		this.HashInheritableEntry(dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 2), ref dictionaryContext, visited, false, false);
		this.HashInheritableEntry(dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 2), ref dictionaryContext, visited, false, false);
		this.HashInheritableEntry(dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 2), ref dictionaryContext, visited, false, false);
		this.HashInheritableEntry(dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 2), ref dictionaryContext, visited, false, false);
		this.HashInheritableEntry(dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 2), ref dictionaryContext, visited, false, false);
		this.HashInheritableEntry(dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 2), ref dictionaryContext, visited, false, false);
		this.HashInheritableEntry(dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 2), ref dictionaryContext, visited, false, false);
		this.HashInheritableEntry(dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 2), ref dictionaryContext, visited, false, false);
		this.HashInheritableEntry(dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 2), ref dictionaryContext, visited, false, false);
		this.HashInheritableEntry(dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 2), ref dictionaryContext, visited, false, false);
		this.HashInheritableEntry(dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 2), ref dictionaryContext, visited, false, false);
		this.HashInheritableEntry(dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 2), ref dictionaryContext, visited, false, false);
		this.HashInheritableEntry(dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 2), ref dictionaryContext, visited, false, false);
		this.HashInheritableEntry(dictionary, PdfNamedAction.DecodeString("\u0086ǘ", 2), ref dictionaryContext, visited, false, false);
		Md5Hasher.MD5Final(ref dictionaryContext);
		byte[] digest = dictionaryContext.Iv;
		int length = digest.Length;
		Md5Hasher.MD5Update(ref context, digest, length);
	}

	/// <summary>
	/// Pages that are not PdfNewPage are cast to PdfPageWidget to reach their annotations. Unlike
	/// ComputePageHash, signature fields here go straight into the caller's context with no extra
	/// digest around them.
	/// </summary>
	private void HashPageSignatures(PdfPageBase page, ref CipherHeader context, List<object> visited)
	{
		PdfArray annotations = null;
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
		// The count is read again on each pass rather than cached, so the loop bound follows the
		// array's current size.
		for (int index = 0; index < annotations.GetCount(); index++)
		{
			object item = annotations.GetItem(index);
			if (item is PdfReference)
			{
				item = (item as PdfReference).Resolve();
			}
			if (item is LanvoDex.Security.PdfSignature)
			{
				LanvoDex.Security.PdfSignature signature = item as LanvoDex.Security.PdfSignature;
				this.HashField(signature.Field, ref context, visited);
			}
		}
	}

	/// <summary>
	/// For every page, reads a dictionary-valued entry and then a nested entry inside it; pages
	/// missing either one, or whose first value is not a dictionary, are skipped without any
	/// marker. All found values share one pagesContext whose digest is appended once.
	/// </summary>
	private void HashPageEntries(LanvoDex.Widget.PdfPageCollection pages, ref CipherHeader context, List<object> visited)
	{
		CipherHeader pagesContext = default(CipherHeader);
		Md5Hasher.MD5Init(ref pagesContext);
		int count = pages.Count;
		for (int index = 0; index < count; index++)
		{
			object value = pages[index].Dictionary.GetValue(PdfNamedAction.DecodeString("\u0086ǘ", 16));
			if (value == null)
			{
				continue;
			}
			if (value is PdfReference)
			{
				value = (value as PdfReference).Resolve();
			}
			if (!(value is PdfDictionary))
			{
				continue;
			}
			value = (value as PdfDictionary).GetValue(PdfNamedAction.DecodeString("\u0086ǘ", 16));
			if (value == null)
			{
				continue;
			}
			// The value is kept on the visited path only while it is being hashed, then removed,
			// so the next page starts with the same path.
			visited.Add(value);
			this.HashObject(value, ref pagesContext, visited);
			visited.Remove(value);
		}
		Md5Hasher.MD5Final(ref pagesContext);
		byte[] digest = pagesContext.Iv;
		int length = digest.Length;
		Md5Hasher.MD5Update(ref context, digest, length);
	}

	/// <summary>
	/// Returns a new array in reverse order, or null for null input. Applied to BitConverter output
	/// on a little-endian host it gives big-endian bytes: 1 becomes 01 00 00 00 and then 00 00 00
	/// 01. The reversal does not depend on BitConverter.IsLittleEndian.
	/// </summary>
	private byte[] ReverseBytes(byte[] bytes)
	{
		if (bytes == null)
		{
			return bytes;
		}
		int length = bytes.Length;
		byte[] reversed = new byte[length];
		int last = length - 1;
		for (int index = last; index >= 0; index--)
		{
			reversed[last - index] = bytes[index];
		}
		return reversed;
	}
}
