namespace LanvoDex.Attachments
{
	using System;
	using System.IO;

	using LanvoDex.Actions;
	using LanvoDex.General;

	/// <summary>
	/// Represents a collection of PdfAttachment objects.
	/// </summary>
	public class PdfAttachmentCollection : PdfCollection, IProvider2
	{
		string m_fileName;
		PdfArray2 m_namesArray = new PdfArray2();
		PdfObjectDictionary m_emnames = new PdfObjectDictionary();

		/// <summary>
		/// Initializes a new instance of the PdfAttachmentCollection class.
		/// </summary>
		public PdfAttachmentCollection()
		{
			m_emnames.PutEntry("$(0)", m_namesArray);
		}

		internal PdfAttachmentCollection(PdfObjectDictionary element, PdfCrossTable crossTable)
		{
			m_emnames = element;
			IndirectObjectEntry embeddedFiles = m_emnames.GetEntry("$(7)") as IndirectObjectEntry;
			if (embeddedFiles != null)
			{
				PdfObjectDictionary names = embeddedFiles.GetOrCreateObject() as PdfObjectDictionary;
				m_namesArray = names.GetEntry("$(7)") as PdfArray2;
				if (m_namesArray.ItemCount() == 0)
					return;
				int i = 1;
				for (int index = 0; index < m_namesArray.ItemCount() / 2; index++, i += 2)
				{
					if (!(m_namesArray.ItemAt(i) is IndirectObjectEntry))
						continue;
					IndirectObjectEntry pdfReference = m_namesArray.ItemAt(i) as IndirectObjectEntry;
					PdfObjectDictionary pdfDictionary = pdfReference.GetOrCreateObject() as PdfObjectDictionary;
					PdfStream pdfStream = new PdfStream();
					if (pdfDictionary.ContainsName("$(7)"))
					{
						PdfObjectDictionary embeddedFile = pdfDictionary.GetEntry("$(7)") as PdfObjectDictionary;
						IndirectObjectEntry streamReference = embeddedFile.GetEntry("$(7)") as IndirectObjectEntry;
						if (streamReference != null)
							pdfStream = streamReference.GetOrCreateObject() as PdfStream;
					}
					if (pdfStream != null)
						pdfStream.WriteReferencedObjects();
					string fileName;
					if (pdfDictionary.ContainsName("$(8)"))
						fileName = (pdfDictionary.GetEntry("$(7)") as PdfString).GetText();
					else
						fileName = (pdfDictionary.GetEntry("$(7)") as PdfString).GetText();
					PdfAttachment attachment;
					if (pdfStream == null)
						attachment = new PdfAttachment(fileName);
					else
					{
						attachment = new PdfAttachment(fileName, pdfStream.Bytes);
						if (pdfDictionary.ContainsName("$(7)"))
							attachment.Description = (pdfDictionary.GetEntry("$(7)") as PdfString).GetText();
						SetModificationDate(attachment, pdfStream);
					}
					List.Add(attachment);
				}
			}
		}

		/// <summary>
		/// Gets the file attachment at the specified index.
		/// </summary>
		public PdfAttachment this[int index]
		{
			get
			{
				return List[index] as PdfAttachment;
			}
		}

		/// <summary>
		/// Adds the specified attachment.
		/// </summary>
		/// <param name="attachment">The attachment to add.</param>
		/// <returns>The index at which the item has been added.</returns>
		public int Add(PdfAttachment attachment)
		{
			if (attachment == null)
				throw new ArgumentNullException("$(10)");
			int num = this.InsertSorted(attachment);
			this.m_emnames.MarkDirty();
			return num;
		}

		/// <summary>
		/// Inserts the attachment to the specified position.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="attachment">The attachment.</param>
		public void Insert(int index, PdfAttachment attachment)
		{
			if (attachment == null)
				throw new ArgumentNullException("$(4)");
			this.InsertAttachment(index, attachment);
		}

		/// <summary>
		/// Removes the specified attachment.
		/// </summary>
		/// <param name="attachment">The attachment to remove.</param>
		public void Remove(PdfAttachment attachment)
		{
			if (attachment == null)
				throw new ArgumentNullException("$(4)");
			this.RemoveAttachment(attachment);
		}

		/// <summary>
		/// Removes attachment at the specified position.
		/// </summary>
		/// <param name="index">The index of attachment to remove.</param>
		public void RemoveAt(int index)
		{
			this.RemoveAttachmentAt(index);
		}

		/// <summary>
		/// Returns the zero-based index of the specified attachment.
		/// </summary>
		/// <param name="attachment">The PdfAttachment to locate in the collection.</param>
		/// <returns>
		/// The zero-based index of the attachment to locate in the collection. If item is not found, -1 is returned.
		/// </returns>
		public int IndexOf(PdfAttachment attachment)
		{
			if (attachment == null)
				throw new ArgumentNullException("$(19)");
			else
				return List.IndexOf(attachment);
		}

		/// <summary>
		/// Determines whether the collection contains specified attachment or not.
		/// </summary>
		/// <param name="attachment">The attachment to check for.</param>
		public bool Contains(PdfAttachment attachment)
		{
			if (attachment == null)
				throw new ArgumentNullException("$(14)");
			else
				return List.Contains(attachment);
		}

		/// <summary>
		/// Clears the attachments collection.
		/// </summary>
		public void Clear()
		{
			this.ClearAttachments();
		}

		private int InsertSorted(PdfAttachment fileName)
		{
			string strA = null;
			int index1 = 0;
			while (index1 < m_namesArray.ItemCount())
			{
				strA = (m_namesArray.ItemAt(index1) as PdfString).GetText();
				if (string.Compare(fileName.FileName, strA, StringComparison.Ordinal) > 0)
					index1 += 2;
				else
					break;
			}
			if (index1 >= m_namesArray.ItemCount())
			{
				m_namesArray.Add(new PdfString(fileName.FileName));
				m_namesArray.Add(new IndirectObjectEntry(fileName));
				return List.Add(fileName);
			}
			m_namesArray.Insert(index1, new IndirectObjectEntry(fileName));
			m_namesArray.Insert(index1, new PdfString(fileName.FileName));
			List.Insert(index1 / 2, fileName);
			return index1 / 2;
		}

		private void InsertAttachment(int index, PdfAttachment fileName)
		{
			this.m_namesArray.Insert(2 * index, new PdfString(fileName.FileName));
			this.m_namesArray.Insert(2 * index + 1, new IndirectObjectEntry(fileName));
			this.List.Insert(index, fileName);
		}

		private void RemoveAttachment(PdfAttachment fileName)
		{
			int index = this.List.IndexOf(fileName);
			this.m_namesArray.RemoveAt(2 * index);
			this.m_namesArray.RemoveAt(2 * index);
			this.List.Remove(fileName);
		}

		private void RemoveAttachmentAt(int index)
		{
			this.m_namesArray.RemoveAt(2 * index);
			this.m_namesArray.RemoveAt(2 * index);
			this.List.RemoveAt(index);
		}

		private void ClearAttachments()
		{
			this.List.Clear();
			this.m_namesArray.Clear();
		}

		private void SetModificationDate(PdfAttachment attachment, PdfObjectDictionary parameters)
		{
			if (parameters == null)
				throw new ArgumentNullException("$(13)");
			if (attachment == null)
				throw new ArgumentNullException("$(13)");
			if (parameters.ContainsName("$(13)"))
			{
				string mimeType = (parameters.GetEntry("$(13)") as PdfName).Encoded;
				if (mimeType.Contains("$(13)"))
					mimeType = mimeType.Replace("$(13)", "$(13)");
				attachment.MimeType = mimeType;
			}
			if (!parameters.ContainsName("$(13)"))
				return;
			PdfObjectDictionary dictionary = parameters.GetEntry("$(13)") as PdfObjectDictionary;
			if (dictionary == null)
				return;
			if (dictionary.ContainsName("$(18)"))
				attachment.CreationDate = dictionary.GetDate(dictionary.GetEntry("$(18)") as PdfString);
			if (!dictionary.ContainsName("$(13)"))
				return;
			attachment.ModificationDate = dictionary.GetDate(dictionary.GetEntry("$(13)") as PdfString);
		}

		IEnabledState IProvider2.Content()
		{
			{
				return this.m_emnames;
			}
		}
	}

	#region PdfAttachment

	/// <summary>
	/// Represents PDF file atttachments.
	/// </summary>
	public class PdfAttachment : PdfEmbeddedFileSpecification
	{
		/// <summary>
		/// Initializes a new instance of the PdfAttachment class.
		/// </summary>
		/// <param name="fileName">The file name.</param>
		public PdfAttachment(string fileName)
			: base(fileName)
		{
		}

		/// <summary>
		/// Initializes a new instance of the PdfAttachment class.
		/// </summary>
		/// <param name="fileName">The file name.</param>
		/// <param name="data">The atttachment data.</param>
		public PdfAttachment(string fileName, byte[] data)
			: base(fileName, data)
		{
		}

		/// <summary>
		/// Initializes a new instance of the PdfAttachment class.
		/// </summary>
		/// <param name="fileName">The file name.</param>
		/// <param name="stream">File stream.</param>
		public PdfAttachment(string fileName, Stream stream)
			: base(fileName, stream)
		{
		}
	}
	#endregion
}
