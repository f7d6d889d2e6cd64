/*
 * Computes MD5-based fingerprints of a PDF document and of one page's signature fields by turning
 * PDF objects into a type-tagged byte stream. ComputeDocumentHash hashes the catalog, the
 * information dictionary and an empty part, each in its own state, and feeds each part's digest
 * into an outer state. For new documents it then adds page and page-entry digests. HashObject is
 * the recursive core: each PDF type writes a tag byte from byteConstants and big-endian lengths
 * via ReverseBytes, and nested containers are hashed into inner states whose digests go to the
 * parent. The shared visitedObjects list holds the containers on the current recursion path, so a
 * cycle writes a marker instead of recursing again.
 */
using System;

	internal class DocumentHasher {
		/// <summary>
		/// Containers and pages on the current recursion path. Each Add is undone by a Remove once
		/// the nested hash finishes, so the list is empty between top-level calls unless an
		/// exception escapes. Because it is an instance field, concurrent calls on one instance
		/// share it.
		/// </summary>
		private System.Collections.Generic.List<object> visitedObjects;
		/// <summary>
		/// Source of the one-byte type tags and the four-byte cycle marker written into the hash
		/// stream.
		/// </summary>
		private ByteConstants byteConstants;

		internal DocumentHasher()
		{
			visitedObjects = new System.Collections.Generic.List<object>();
			byteConstants = default(ByteConstants);
		}

		/// <summary>
		/// Throws ArgumentNullException for a null document. Otherwise returns the final digest of
		/// the outer state, which has received one digest per part in a fixed order.
		/// </summary>
		public byte[] ComputeDocumentHash(LanvoDex.PdfDocumentBase document)
		{
			if(document==null)
			{
				throw new ArgumentNullException("@");
			}
			// The outer state receives only finished part digests, so each part adds a fixed-size
			// block no matter how much data the part held.
			Md5State documentState = new Md5State();
			Md5Hasher.MD5Init(ref documentState);
			Md5State partState = new Md5State();
			Md5Hasher.MD5Init(ref partState);
			DocumentCatalog catalog = document.Catalog;
			HashEntry(catalog, "", ref partState, this.visitedObjects, false, false);
			HashEntry(catalog, "", ref partState, this.visitedObjects, false, false);
			HashEntry(catalog, "", ref partState, this.visitedObjects, false, false);
			Md5Hasher.MD5Final(ref partState);
			byte[] digest = partState.Digest;
			int digestLength = digest.Length;
			Md5Hasher.MD5Update(ref documentState, digest, digestLength);
			// Each part restarts from a new, initialized state, so its digest covers only that
			// part's input.
			partState = new Md5State();
			Md5Hasher.MD5Init(ref partState);
			PdfDictionary information = document.DocumentInformation.Dictionary;
			HashEntry(information, "", ref partState, this.visitedObjects, false, false);
			HashEntry(information, "", ref partState, this.visitedObjects, false, false);
			HashEntry(information, "", ref partState, this.visitedObjects, false, false);
			HashEntry(information, "", ref partState, this.visitedObjects, false, false);
			Md5Hasher.MD5Final(ref partState);
			digest = partState.Digest;
			digestLength = digest.Length;
			Md5Hasher.MD5Update(ref documentState, digest, digestLength);
			// This part takes no input, but its digest is still fed to the outer state. That keeps
			// the outer stream at three part digests before any page data.
			partState = new Md5State();
			Md5Hasher.MD5Init(ref partState);
			Md5Hasher.MD5Final(ref partState);
			digest = partState.Digest;
			digestLength = digest.Length;
			Md5Hasher.MD5Update(ref documentState, digest, digestLength);
			// Only PdfNewDocument instances add page data. Any other document type stops after the
			// three part digests.
			LanvoDex.PdfNewDocument newDocument = document as LanvoDex.PdfNewDocument;
			if(newDocument!=null)
			{
				HashPages(newDocument.Pages, ref documentState, this.visitedObjects);
				// The digest of the empty part is fed again after the page block, and again after
				// the page-entry block.
				Md5Hasher.MD5Update(ref documentState, digest, digestLength);
				HashPageEntries(newDocument.Pages, ref documentState, this.visitedObjects);
				Md5Hasher.MD5Update(ref documentState, digest, digestLength);
			}
			Md5Hasher.MD5Final(ref documentState);
			return documentState.Digest;
		}

		/// <summary>
		/// Returns sixteen zero bytes when the page is null or has no annotations array. Otherwise
		/// the signature fields are hashed into fieldState, and that digest is hashed once more
		/// into pageState. A page that has annotations but no signatures therefore gets a nonzero
		/// hash: the MD5 of the digest of empty input.
		/// </summary>
		public byte[] ComputePageHash(LanvoDex.PdfNewPage page)
		{
			byte[] hash = new byte[16];
			if(page==null)
			{
				return hash;
			}
			PdfArray annotations = page.Annotations.Annotations;
			if(annotations!=null)
			{
				Md5State pageState = new Md5State();
				Md5Hasher.MD5Init(ref pageState);
				int count = annotations.GetCount();
				Md5State fieldState = new Md5State();
				Md5Hasher.MD5Init(ref fieldState);
				int index = 0;
				while(index<count)
				{
					object annotation = annotations.GetItem(index);
					// Annotation entries may be indirect references, so they are resolved before
					// the type test.
					if(annotation is PdfReference)
					{
						annotation = (annotation as PdfReference).Resolve();
					}
					if(annotation is LanvoDex.Security.PdfSignature)
					{
						this.HashField((annotation as LanvoDex.Security.PdfSignature).Field, ref fieldState, this.visitedObjects);
					}
					index++;
				}
				Md5Hasher.MD5Final(ref fieldState);
				byte[] fieldDigest = fieldState.Digest;
				int fieldDigestLength = fieldDigest.Length;
				Md5Hasher.MD5Update(ref pageState, fieldDigest, fieldDigestLength);
				Md5Hasher.MD5Final(ref pageState);
				hash = pageState.Digest;
			}
			return hash;
		}

		/// <summary>
		/// Returns 1 when the key is present and 0 otherwise, so a caller can add the results to
		/// count how many entries were present. A present entry writes a tag, the key length as
		/// four big-endian bytes, the key bytes, and then the resolved value.
		/// </summary>
		private int HashKeyedEntry(PdfDictionary dictionary, string key, ref Md5State state, System.Collections.Generic.List<object> visited)
		{
			object value = dictionary.GetValue(key);
			if(value==null)
			{
				return 0;
			}
			if(value is PdfReference)
			{
				value = (value as PdfReference).Resolve();
			}
			Md5Hasher.MD5Update(ref state, this.byteConstants.FourByte(), 1);
			int keyLength = key.Length;
			// On a little-endian host BitConverter gives the low byte first, and reversing yields
			// big-endian. A length of 5 becomes 05 00 00 00 and then 00 00 00 05.
			Md5Hasher.MD5Update(ref state, this.ReverseBytes(System.BitConverter.GetBytes(keyLength)), 4);
			byte[] keyBytes = PdfString.StringToBytes(key);
			Md5Hasher.MD5Update(ref state, keyBytes, keyLength);
			this.HashObject(value, ref state, visited);
			return 1;
		}

		/// <summary>
		/// Hashes the resolved value and returns true when the key is present. When it is absent
		/// and inherit is set, the loop follows a linked entry. If that resolves to a dictionary,
		/// the next pass hashes it and reports found; any other result ends the loop. With
		/// markMissing set, a miss writes a zero tag so later fields keep their position in the
		/// stream.
		/// </summary>
		private bool HashEntry(PdfDictionary dictionary, string key, ref Md5State state, System.Collections.Generic.List<object> visited, bool inherit, bool markMissing)
		{
			bool found = false;
			object value = dictionary.GetValue(key);
			while(dictionary!=null)
			{
				if(value!=null)
				{
					if(value is PdfReference)
					{
						value = (value as PdfReference).Resolve();
					}
					found = true;
					this.HashObject(value, ref state, visited);
					break;
				}
				if(!inherit)
				{
					break;
				}
				value = dictionary.GetValue("");
				if(value is PdfReference)
				{
					value = (value as PdfReference).Resolve();
				}
				dictionary = value as PdfDictionary;
			}
			if(!found && markMissing)
			{
				Md5Hasher.MD5Update(ref state, this.byteConstants.ZeroByte(), 1);
			}
			return found;
		}

		/// <summary>
		/// References are resolved first, then the value is dispatched on its type. A value that
		/// matches no branch, including null, writes nothing.
		/// </summary>
		private void HashObject(object value, ref Md5State state, System.Collections.Generic.List<object> visited)
		{
			if(value is PdfReference)
			{
				value = (value as PdfReference).Resolve();
			}
			// ObjectState stands in for a missing value, as HashField supplies it. It writes only
			// a zero tag, so absence still shifts the stream by one byte.
			if(value is ObjectState)
			{
				Md5Hasher.MD5Update(ref state, this.byteConstants.ZeroByte(), 1);
				return;
			}
			if(value is LanvoDex.PdfNewPage)
			{
				this.HashPage(value as LanvoDex.PdfNewPage, ref state, visited);
				return;
			}
			if(value is PdfNumber)
			{
				PdfNumber number = value as PdfNumber;
				// An integer writes a tag and then four big-endian bytes, so 258 becomes 00 00 01
				// 02.
				if(number.IsInteger())
				{
					Md5Hasher.MD5Update(ref state, this.byteConstants.OneByte(), 1);
					int intValue = number.GetIntValue();
					byte[] intBytes = System.BitConverter.GetBytes(intValue);
					intBytes = this.ReverseBytes(intBytes);
					Md5Hasher.MD5Update(ref state, intBytes, 4);
				}
				else
				{
					Md5Hasher.MD5Update(ref state, this.byteConstants.TwoByte(), 1);
					// The cast truncates toward zero, so 2.9 and 2.1 both write 2. Only the tag
					// separates them from the integer 2.
					int truncatedValue = (int)number.GetFloatValue();
					byte[] truncatedBytes = System.BitConverter.GetBytes(truncatedValue);
					truncatedBytes = this.ReverseBytes(truncatedBytes);
					Md5Hasher.MD5Update(ref state, truncatedBytes, 4);
				}
				return;
			}
			if(value is PdfBoolean)
			{
				Md5Hasher.MD5Update(ref state, this.byteConstants.ThreeByte(), 1);
				PdfBoolean boolean = value as PdfBoolean;
				if(boolean.GetValue())
				{
					Md5Hasher.MD5Update(ref state, this.byteConstants.OneByteAlt(), 1);
				}
				else
				{
					Md5Hasher.MD5Update(ref state, this.byteConstants.ZeroByteSingle(), 1);
				}
				return;
			}
			// A name writes a tag, its character count as four big-endian bytes, and then its
			// bytes.
			if(value is PdfName2)
			{
				Md5Hasher.MD5Update(ref state, this.byteConstants.FourByte(), 1);
				string name = (value as PdfName2).GetName();
				int nameLength = name.Length;
				byte[] nameBytes = System.BitConverter.GetBytes(nameLength);
				nameBytes = this.ReverseBytes(nameBytes);
				Md5Hasher.MD5Update(ref state, nameBytes, 4);
				nameBytes = PdfString.StringToBytes(name);
				Md5Hasher.MD5Update(ref state, nameBytes, nameBytes.Length);
				return;
			}
			// A string uses the same layout as a name but a different tag, so a name and a string
			// with the same text hash differently.
			if(value is PdfString)
			{
				Md5Hasher.MD5Update(ref state, this.byteConstants.FiveByte(), 1);
				string text = (value as PdfString).GetValue();
				int textLength = text.Length;
				byte[] textBytes = System.BitConverter.GetBytes(textLength);
				textBytes = this.ReverseBytes(textBytes);
				Md5Hasher.MD5Update(ref state, textBytes, 4);
				textBytes = PdfString.StringToBytes(text);
				Md5Hasher.MD5Update(ref state, textBytes, textBytes.Length);
				return;
			}
			// An array writes a tag, then either the cycle marker or its item count, then the
			// digest of its items computed in a separate state.
			if(value is PdfArray)
			{
				Md5State arrayState = new Md5State();
				Md5Hasher.MD5Update(ref arrayState, this.byteConstants.SevenByte(), 1);
				if(visited.Contains(value))
				{
					Md5Hasher.MD5Update(ref arrayState, this.byteConstants.MaxUInt32Bytes(), 4);
				}
				else
				{
					Md5State itemsState = new Md5State();
					Md5Hasher.MD5Init(ref itemsState);
					PdfArray array = value as PdfArray;
					int count = array.GetCount();
					byte[] countBytes = System.BitConverter.GetBytes(count);
					countBytes = this.ReverseBytes(countBytes);
					Md5Hasher.MD5Update(ref arrayState, countBytes, 4);
					// The array is added before recursing so that a self-reference inside it is
					// detected. It is removed afterwards so that the same array in sibling
					// positions is hashed in full each time.
					visited.Add(value);
					for(int index = 0; index<count; index++)
					{
						this.HashObject(array.GetItem(index), ref itemsState, visited);
					}
					Md5Hasher.MD5Final(ref itemsState);
					byte[] itemsDigest = itemsState.Digest;
					int itemsDigestLength = itemsDigest.Length;
					Md5Hasher.MD5Update(ref arrayState, itemsDigest, itemsDigestLength);
					visited.Remove(value);
				}
				Md5Hasher.MD5Final(ref arrayState);
				byte[] arrayDigest = arrayState.Digest;
				int arrayDigestLength = arrayDigest.Length;
				Md5Hasher.MD5Update(ref state, arrayDigest, arrayDigestLength);
				return;
			}
			// Uses the same scheme as arrays. Each entry writes a tag, the key length, the key
			// bytes and the value into a separate entries state.
			if(value is PdfDictionary)
			{
				Md5State dictionaryState = new Md5State();
				Md5Hasher.MD5Init(ref dictionaryState);
				Md5Hasher.MD5Update(ref dictionaryState, this.byteConstants.SixByte(), 1);
				if(visited.Contains(value))
				{
					Md5Hasher.MD5Update(ref dictionaryState, this.byteConstants.MaxUInt32Bytes(), 4);
				}
				else
				{
					Md5State entriesState = new Md5State();
					Md5Hasher.MD5Init(ref entriesState);
					visited.Add(value);
					PdfDictionary dictionary = value as PdfDictionary;
					int count = dictionary.Count();
					byte[] countBytes = System.BitConverter.GetBytes(count);
					countBytes = this.ReverseBytes(countBytes);
					Md5Hasher.MD5Update(ref dictionaryState, countBytes, 4);
					System.Collections.ArrayList keys = new System.Collections.ArrayList();
					// Entries are hashed in the order Keys() returns them, so the digest depends
					// on that enumeration order as well as on the content.
					keys.AddRange(dictionary.Keys());
					for(int index = 0; index<count; index++)
					{
						Md5Hasher.MD5Update(ref entriesState, this.byteConstants.FourByte(), 1);
						PdfName2 key = keys[index] as PdfName2;
						string keyName = key.GetName();
						byte[] keyBytes = System.BitConverter.GetBytes(keyName.Length);
						keyBytes = this.ReverseBytes(keyBytes);
						Md5Hasher.MD5Update(ref entriesState, keyBytes, 4);
						keyBytes = PdfString.StringToBytes(keyName);
						Md5Hasher.MD5Update(ref entriesState, keyBytes, keyBytes.Length);
						this.HashObject(dictionary.GetValue(key), ref entriesState, visited);
					}
					Md5Hasher.MD5Final(ref entriesState);
					byte[] entriesDigest = entriesState.Digest;
					int entriesDigestLength = entriesDigest.Length;
					Md5Hasher.MD5Update(ref dictionaryState, entriesDigest, entriesDigestLength);
					visited.Remove(value);
				}
				Md5Hasher.MD5Final(ref dictionaryState);
				byte[] dictionaryDigest = dictionaryState.Digest;
				int dictionaryDigestLength = dictionaryDigest.Length;
				Md5Hasher.MD5Update(ref state, dictionaryDigest, dictionaryDigestLength);
				return;
			}
			// A stream hashes up to four keyed entries and the number present, then the data
			// length and the raw data bytes.
			if(value is PdfStream)
			{
				PdfDictionary streamDictionary = value as PdfDictionary;
				PdfStream stream = value as PdfStream;
				Md5State streamState = new Md5State();
				Md5Hasher.MD5Update(ref streamState, this.byteConstants.EightByte(), 1);
				if(visited.Contains(value))
				{
					Md5Hasher.MD5Update(ref state, this.byteConstants.MaxUInt32Bytes(), 4);
					return;
				}
				Md5State entriesState = new Md5State();
				Md5Hasher.MD5Init(ref entriesState);
				visited.Add(value);
				// Each HashKeyedEntry call returns 0 or 1, so the sum counts the entries present,
				// from 0 to 4. That count is hashed after them.
				int entryCount = this.HashKeyedEntry(streamDictionary, "", ref entriesState, visited)+this.HashKeyedEntry(streamDictionary, "", ref entriesState, visited)+this.HashKeyedEntry(streamDictionary, "", ref entriesState, visited)+this.HashKeyedEntry(streamDictionary, "", ref entriesState, visited);
				Md5Hasher.MD5Update(ref entriesState, this.ReverseBytes(System.BitConverter.GetBytes(entryCount)), 4);
				Md5Hasher.MD5Final(ref entriesState);
				byte[] entriesDigest = entriesState.Digest;
				int entriesDigestLength = entriesDigest.Length;
				Md5Hasher.MD5Update(ref streamState, entriesDigest, entriesDigestLength);
				// Only the entry hashing is inside the visited window. The stream data is plain
				// bytes and cannot recurse.
				visited.Remove(value);
				byte[] data = stream.GetBytes();
				byte[] lengthBytes = System.BitConverter.GetBytes(stream.GetBytes().Length);
				lengthBytes = this.ReverseBytes(lengthBytes);
				Md5Hasher.MD5Update(ref streamState, lengthBytes, lengthBytes.Length);
				Md5Hasher.MD5Update(ref streamState, data, data.Length);
				Md5Hasher.MD5Final(ref streamState);
				byte[] streamDigest = streamState.Digest;
				int streamDigestLength = streamDigest.Length;
				Md5Hasher.MD5Update(ref state, streamDigest, streamDigestLength);
				// One more stream entry is hashed directly into the caller's state, after the
				// stream digest.
				this.HashEntry(streamDictionary, "", ref state, visited, false, false);
			}
		}

		/// <summary>
		/// The page stays in visited while its dictionary entries are hashed, so a reference back
		/// to it inside them is seen as already visited. Several entries inherit through the linked
		/// chain. Some write a zero tag when missing so that later entries keep their offsets.
		/// </summary>
		private void HashPage(LanvoDex.PdfPageBase page, ref Md5State state, System.Collections.Generic.List<object> visited)
		{
			visited.Add(page);
			Md5State pageState = new Md5State();
			Md5Hasher.MD5Init(ref pageState);
			this.HashEntry(page.Dictionary, "", ref pageState, visited, true, false);
			// A third entry is hashed only when the second is absent everywhere in the chain.
			if(!this.HashEntry(page.Dictionary, "", ref pageState, visited, true, false))
			{
				this.HashEntry(page.Dictionary, "", ref pageState, visited, true, false);
			}
			this.HashEntry(page.Dictionary, "", ref pageState, visited, true, true);
			this.HashEntry(page.Dictionary, "", ref pageState, visited, false, true);
			this.HashEntry(page.Dictionary, "", ref pageState, visited, true, true);
			this.HashEntry(page.Dictionary, "", ref pageState, visited, false, false);
			Md5Hasher.MD5Final(ref pageState);
			byte[] pageDigest = pageState.Digest;
			int pageDigestLength = pageDigest.Length;
			Md5Hasher.MD5Update(ref state, pageDigest, pageDigestLength);
			visited.Remove(page);
		}

		/// <summary>
		/// For each page in collection order, the page digest is followed by its signature fields.
		/// Reordering pages therefore changes the result.
		/// </summary>
		private void HashPages(LanvoDex.Widget.PdfPageCollection pages, ref Md5State state, System.Collections.Generic.List<object> visited)
		{
			int index = 0;
			int count = pages.Count;
			while(index<count)
			{
				this.HashPage(pages[index], ref state, visited);
				this.HashPageSignatures(pages[index], ref state, visited);
				index++;
			}
		}

		/// <summary>
		/// A null field adds nothing. Otherwise the field's values go into their own state, and
		/// only the final digest reaches the caller's state.
		/// </summary>
		private void HashField(LanvoDex.Fields.PdfField field, ref Md5State state, System.Collections.Generic.List<object> visited)
		{
			if(field!=null)
			{
				Md5State fieldState = new Md5State();
				Md5Hasher.MD5Init(ref fieldState);
				PdfDictionary dictionary = field.Dictionary;
				// A missing FT or V resolves to null and writes nothing, unlike DV below.
				this.HashObject(dictionary.GetValue("FT"), ref fieldState, visited);
				this.HashObject(dictionary.GetValue("V"), ref fieldState, visited);
				// A missing DV is replaced by ObjectState, so it writes a zero tag rather than
				// nothing.
				object value = dictionary.GetValue("DV");
				if(value==null)
				{
					value = new ObjectState();
				}
				this.HashObject(value, ref fieldState, visited);
				if(dictionary.GetValue("")==null)
				{
					value = dictionary.GetValue("");
					if(value==null)
					{
						value = dictionary.GetValue("");
					}
					if(value==null)
					{
						value = new ObjectState();
					}
					this.HashObject(value, ref fieldState, visited);
				}
				value = dictionary.GetValue("AP");
				if(value is PdfReference)
				{
					value = (value as PdfReference).Resolve();
				}
				// Appearance data is summarized by a fixed set of lookups in
				// HashDictionaryEntries, not by hashing the whole dictionary.
				if(value is PdfDictionary)
				{
					this.HashDictionaryEntries(value as PdfDictionary, ref fieldState, visited);
				}
				if(dictionary.GetValue("FT") is PdfNumber)
				{
					int flags = (int)(value as PdfNumber).GetFloatValue();
					flags = flags&-2;
					(value as PdfNumber).SetFloatValue(flags);
				}
				else
				{
					value = new PdfNumber(0);
				}
				this.HashObject(value, ref fieldState, visited);
				if(dictionary.GetValue("FT") is PdfNumber)
				{
					int flags = (int)(value as PdfNumber).GetFloatValue();
					flags = flags&127;
					(value as PdfNumber).SetFloatValue(flags);
				}
				else
				{
					value = new PdfNumber(0);
				}
				this.HashObject(value, ref fieldState, visited);
				value = dictionary.GetValue("");
				if(value is PdfReference)
				{
					value = (value as PdfReference).Resolve();
				}
				if(value is PdfDictionary)
				{
					this.HashObject(value, ref fieldState, visited);
				}
				Md5Hasher.MD5Final(ref fieldState);
				byte[] fieldDigest = fieldState.Digest;
				int fieldDigestLength = fieldDigest.Length;
				Md5Hasher.MD5Update(ref state, fieldDigest, fieldDigestLength);
			}
		}

		/// <summary>
		/// Runs a fixed series of lookups into a separate state and feeds its digest to the caller.
		/// With markMissing off, missing entries add nothing.
		/// </summary>
		private void HashDictionaryEntries(PdfDictionary dictionary, ref Md5State state, System.Collections.Generic.List<object> visited)
		{
			Md5State entriesState = new Md5State();
			Md5Hasher.MD5Init(ref entriesState);
			this.HashEntry(dictionary, "", ref entriesState, visited, false, false);
			this.HashEntry(dictionary, "", ref entriesState, visited, false, false);
			this.HashEntry(dictionary, "", ref entriesState, visited, false, false);
			this.HashEntry(dictionary, "", ref entriesState, visited, false, false);
			this.HashEntry(dictionary, "", ref entriesState, visited, false, false);
			this.HashEntry(dictionary, "", ref entriesState, visited, false, false);
			this.HashEntry(dictionary, "", ref entriesState, visited, false, false);
			this.HashEntry(dictionary, "", ref entriesState, visited, false, false);
			this.HashEntry(dictionary, "", ref entriesState, visited, false, false);
			this.HashEntry(dictionary, "", ref entriesState, visited, false, false);
			this.HashEntry(dictionary, "", ref entriesState, visited, false, false);
			this.HashEntry(dictionary, "", ref entriesState, visited, false, false);
			this.HashEntry(dictionary, "", ref entriesState, visited, false, false);
			this.HashEntry(dictionary, "", ref entriesState, visited, false, false);
			this.HashEntry(dictionary, "", ref entriesState, visited, false, false);
			this.HashEntry(dictionary, "", ref entriesState, visited, false, false);
			Md5Hasher.MD5Final(ref entriesState);
			byte[] entriesDigest = entriesState.Digest;
			int entriesDigestLength = entriesDigest.Length;
			Md5Hasher.MD5Update(ref state, entriesDigest, entriesDigestLength);
		}

		/// <summary>
		/// Any page that is not a PdfNewPage is treated as a PdfPageWidget. Signature fields are
		/// hashed straight into the caller's state, with no extra wrapping digest as in
		/// ComputePageHash.
		/// </summary>
		private void HashPageSignatures(LanvoDex.PdfPageBase page, ref Md5State state, System.Collections.Generic.List<object> visited)
		{
			PdfArray annotations = null;
			object annotation;
			if(page is LanvoDex.PdfNewPage)
			{
				annotations = (page as LanvoDex.PdfNewPage).Annotations.Annotations;
			}
			else
			{
				annotations = (page as LanvoDex.PdfPageWidget).AnnotationsWidget.Annotations;
			}
			if(annotations!=null)
			{
				int index = 0;
				// The count is read again on each pass rather than cached.
				while(index<annotations.GetCount())
				{
					annotation = annotations.GetItem(index);
					if(annotation is PdfReference)
					{
						annotation = (annotation as PdfReference).Resolve();
					}
					if(annotation is LanvoDex.Security.PdfSignature)
					{
						LanvoDex.Security.PdfSignature signature = annotation as LanvoDex.Security.PdfSignature;
						this.HashField(signature.Field, ref state, visited);
					}
					index++;
				}
			}
		}

		/// <summary>
		/// For each page, follows a page entry to a dictionary and hashes one value from it. All
		/// pages share one state, and its digest is added to the caller's state once.
		/// </summary>
		private void HashPageEntries(LanvoDex.Widget.PdfPageCollection pages, ref Md5State state, System.Collections.Generic.List<object> visited)
		{
			Md5State pagesState = new Md5State();
			Md5Hasher.MD5Init(ref pagesState);
			int count = pages.Count;
			int index = 0;
			object entry;
			while(index<count)
			{
				entry = pages[index].Dictionary.GetValue("");
				if(entry!=null)
				{
					if(entry is PdfReference)
					{
						entry = (entry as PdfReference).Resolve();
					}
					if(entry is PdfDictionary)
					{
						entry = (entry as PdfDictionary).GetValue("");
						if(entry!=null)
						{
							visited.Add(entry);
							this.HashObject(entry, ref pagesState, visited);
							visited.Remove(entry);
						}
					}
				}
				index++;
			}
			Md5Hasher.MD5Final(ref pagesState);
			byte[] pagesDigest = pagesState.Digest;
			int pagesDigestLength = pagesDigest.Length;
			Md5Hasher.MD5Update(ref state, pagesDigest, pagesDigestLength);
		}

		/// <summary>
		/// Returns a new array with the bytes in reverse order and leaves the input unchanged. A
		/// null input is returned as null. An empty input gives an empty array. For example, 01 02
		/// 03 04 becomes 04 03 02 01.
		/// </summary>
		private byte[] ReverseBytes(byte[] bytes)
		{
			if(bytes!=null)
			{
				int length = bytes.Length;
				byte[] reversed = new byte[length];
				int last = length-1;
				for(int index = last; index>=0; index--)
				{
					reversed[last-index] = bytes[index];
				}
				bytes = reversed;
			}
			return bytes;
		}
	}
