/*
 * Keeps a list of PdfAttachment objects in step with a PDF name array in which each file name
 * string is followed by a reference to its attachment, so attachment k sits at array slots 2k and
 * 2k+1. The public constructor starts an empty pair array under the wrapped dictionary. The
 * internal constructor reads an existing Names tree and rebuilds one attachment per file
 * specification. Add keeps the array in ordinal name order, while Insert places items at a
 * position the caller chooses.
 */
using System;
using LanvoDex.General;
using LanvoDex.General.Security;
using LanvoDex.IO;
using LanvoDex.Primitives;
using LanvoDex.Security;


namespace LanvoDex.Attachments
{
	public class PdfAttachmentCollection : PdfCollection, IPdfWrapper
	{
		/// <summary>
		/// Flat name/reference pairs; every edit must change this array and base.List together, or
		/// the two sets of indexes drift apart.
		/// </summary>
		private PdfArray array = new PdfArray();

		private PdfDictionary dictionary = new PdfDictionary();

		public PdfAttachment this[int index]
		{
			get
			{
				return (PdfAttachment)base.List[index];
			}
		}

		public PdfAttachmentCollection()
		{
			dictionary.SetValue("DestributedFiles", array);
		}

		internal PdfAttachmentCollection(PdfDictionary source, PdfDocumentWriter2 writer)
		{
			dictionary = source;
			// Without a Names reference the collection stays empty, and the fresh array is not
			// attached to source.
			PdfReferenceHolder namesHolder = dictionary.GetValue("Names") as PdfReferenceHolder;
			if (namesHolder != null)
			{
				PdfDictionary names = namesHolder.GetObject() as PdfDictionary;
				// The loaded array becomes the live pair store, so later Add or Remove calls edit
				// the document's own names array.
				array = names.GetValue("Names") as PdfArray;
				if (array.Count() == 0)
				{
					return;
				}
				// Starts at 1 and steps by 2 to visit only the value slots; entries that are not
				// references are skipped.
				for (int i = 1; i < array.Count(); i += 2)
				{
					if (!(array.GetItem(i) is PdfReferenceHolder))
					{
						continue;
					}
					PdfReferenceHolder holder = array.GetItem(i) as PdfReferenceHolder;
					PdfDictionary fileSpec = holder.GetObject() as PdfDictionary;
					// The stream stays this empty one when EF or its F reference is missing, and
					// becomes null only when the F reference resolves to something other than a
					// ContentStream.
					ContentStream stream = new ContentStream();
					PdfAttachment item;
					if (fileSpec.ContainsKey("EF"))
					{
						PdfDictionary embeddedFiles = fileSpec.GetValue("EF") as PdfDictionary;
						PdfReferenceHolder streamHolder = embeddedFiles.GetValue("F") as PdfReferenceHolder;
						if (streamHolder != null)
						{
							stream = streamHolder.GetObject() as ContentStream;
						}
					}
					if (stream == null)
					{
						if (fileSpec.ContainsKey("Desc"))
						{
							item = new PdfAttachment((fileSpec.GetValue("Desc") as PdfString).Text);
						}
						else
						{
							item = new PdfAttachment((fileSpec.GetValue("F") as PdfString).Text);
						}
					}
					else
					{
						stream.WriteObjectTree();
						// UF is preferred over F as the file name, and the bytes come from the
						// serialised stream.
						if (fileSpec.ContainsKey("UF"))
						{
							item = new PdfAttachment((fileSpec.GetValue("UF") as PdfString).Text, stream.ToBytes());
						}
						else
						{
							item = new PdfAttachment((fileSpec.GetValue("F") as PdfString).Text, stream.ToBytes());
						}
						if (fileSpec.ContainsKey("Desc"))
						{
							item.Description = (fileSpec.GetValue("Desc") as PdfString).Text;
						}
					}
					List.Add(item);
				}
			}
		}

		public int Add(PdfAttachment attachment)
		{
			if (attachment == null)
			{
				throw new ArgumentNullException("attachment");
			}
			// AddSorted picks the position; Modify then marks the dictionary as changed.
			int result = AddSorted(attachment);
			dictionary.Modify();
			return result;
		}

		public void Insert(int index, PdfAttachment attachment)
		{
			if (attachment == null)
			{
				throw new ArgumentNullException("attachment");
			}
			InsertItem(index, attachment);
		}

		public void Remove(PdfAttachment attachment)
		{
			if (attachment == null)
			{
				throw new ArgumentNullException("attachment");
			}
			RemoveItem(attachment);
		}

		public void RemoveAt(int index)
		{
			RemoveItemAt(index);
		}

		public int IndexOf(PdfAttachment attachment)
		{
			if (attachment == null)
			{
				throw new ArgumentNullException("attachment");
			}
			return base.List.IndexOf(attachment);
		}

		public bool Contains(PdfAttachment attachment)
		{
			if (attachment == null)
			{
				throw new ArgumentNullException("attachment");
			}
			return base.List.Contains(attachment);
		}

		public void Clear()
		{
			ClearItems();
		}

		/// <summary>
		/// Scans the keys at even slots for the first one not ordinally less than the new name and
		/// inserts before it, else appends. For example, with keys a.txt and c.txt, adding b.txt
		/// stops at slot 2 and returns index 1. A name equal to an existing key goes before that
		/// key.
		/// </summary>
		private int AddSorted(PdfAttachment attachment)
		{
			int num = array.Count();
			string text = null;
			for (int i = 0; i < array.Count(); i += 2)
			{
				text = (array.GetItem(i) as PdfString).Text;
				if (string.Compare(attachment.FileName, text, StringComparison.Ordinal) > 0)
				{
					continue;
				}
				num = i;
				break;
			}
			if (num >= array.Count())
			{
				array.Add(new PdfString(attachment.FileName));
				array.Add(new PdfReferenceHolder(attachment));
				return List.Add(attachment);
			}
			// The reference is inserted first and the name at the same slot after it, which pushes
			// the reference to num+1 and leaves the pair in name-then-reference order.
			array.Insert(num, new PdfReferenceHolder(attachment));
			array.Insert(num, new PdfString(attachment.FileName));
			List.Insert(num / 2, attachment);
			return num / 2;
		}

		/// <summary>
		/// Places the pair at slots 2*index and 2*index+1 without regard to name order.
		/// </summary>
		private void InsertItem(int index, PdfAttachment attachment)
		{
			array.Insert(2 * index, new PdfString(attachment.FileName));
			array.Insert(2 * index + 1, new PdfReferenceHolder(attachment));
			List.Insert(index, attachment);
		}

		private void RemoveItem(PdfAttachment attachment)
		{
			int num = List.IndexOf(attachment);
			// The second RemoveAt uses the same slot because removing the name shifts its
			// reference down into it.
			array.RemoveAt(2 * num);
			array.RemoveAt(2 * num);
			List.Remove(attachment);
		}

		private void RemoveItemAt(int index)
		{
			array.RemoveAt(2 * index);
			array.RemoveAt(2 * index);
			List.RemoveAt(index);
		}

		private void ClearItems()
		{
			List.Clear();
			array.Clear();
		}

		PdfObject IPdfWrapper.Element
		{
			get
			{
				return dictionary;
			}
		}
	}
}
