/*
 * Loads a PDF from a file path, byte buffer or stream into an in-memory copy with trailing zero
 * bytes removed, and gives access to its form, attachments, bookmarks, color space and page
 * numbering before writing it back out. Every constructor passes its source through
 * TrimTrailingZeros and hands the trimmed copy to ᜁ. The form and attachment collections are built
 * on first access, registered with the Catalog, and cached for later calls. Save either appends to
 * a full copy of the source or rewrites the whole document against a temporary cross-reference
 * table. Dispose, Close and the finalizer all end in Release, which acts only once.
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

internal partial class spr៊ : PdfDocumentBase
{
		internal bool ᜏ()
		{
			return das;
		}

		internal void ᜄ(bool value)
		{
			das = value;
		}

		public override PdfPageNumber __nb90eea43b1018d208bd0d121()
		{
			return this.dap;
		}

		public override void ᜀ(PdfPageNumber value)
		{
			// The collection is created on the first add, and dar is set so that WriteDocument
			// calls daz before it writes the cross table.
			if (this.daq == null)
			{
				this.daq = new PdfPageNumberCollection();
			}
			this.dar = true;
			this.daq.Add(value);
		}

		internal string ᜍ()
		{
			return this.dao;
		}

		internal void ᜁ(string value)
		{
			this.dao = value;
		}

		public override LanvoDex.Attachments.PdfAttachmentCollection ᜐ()
		{
			// When ᜀ() finds no attachment dictionary, dax installs an empty collection, so
			// callers always get a collection back, never null.
			if (this.dan == null)
			{
				sprᡰ attachments = this.ᜀ();
				if (attachments != null)
				{
					this.dan = new LanvoDex.Attachments.PdfAttachmentCollection(attachments, this.CrossTable);
					Catalog.ᜀ(this.dan);
				}
				else
				{
					this.dax();
				}
			}
			return this.dan;
		}

		public override PdfColorSpace ᜈ()
		{
			// Any value other than RGB, GrayScale or CMYK reads back as RGB. The setter below
			// applies the same rule, so an unsupported enum value is stored as RGB.
			if (this.dam != PdfColorSpace.RGB)
			{
				if (this.dam != PdfColorSpace.GrayScale)
				{
					if (this.dam != PdfColorSpace.CMYK)
					{
						return PdfColorSpace.RGB;
					}
				}
			}
			return this.dam;
		}

		public override void ᜀ(PdfColorSpace value)
		{
			if (value != PdfColorSpace.RGB)
			{
				if (value != PdfColorSpace.GrayScale)
				{
					if (value != PdfColorSpace.CMYK)
					{
						value = PdfColorSpace.RGB;
					}
				}
			}
			this.dam = value;
		}

		public bool daw()
		{
			return this.dav;
		}

		public void ᜃ(bool value)
		{
			this.dav = value;
		}

		public override PdfForm __n01485efd6a05ab365aec7ee8()
		{
			int num = 19;
			if (this.dag == null)
			{
				sprᡰ form = this.ᜁ();
				if (form != null)
				{
					this.dag = new PdfFormWidget(form, this.CrossTable);
					Catalog.ᜀ(this.dag);
					// When PdfPageBase.gqc is false, ᜏ is called on each PdfPageWidget page of the
					// document that owns the form's cross table.
					if (!PdfPageBase.gqc)
					{
						int num2 = 0;
						while (num2 < (this.dag.CrossTable.ᜋ() as spr៊).Pages.Count)
						{
							if ((this.dag.CrossTable.ᜋ() as spr៊).Pages[num2] is PdfPageWidget)
							{
								((this.dag.CrossTable.ᜋ() as spr៊).Pages[num2] as PdfPageWidget).ᜏ();
							}
							num2++;
						}
					}
				}
				else if (this.daw())
				{
					// This branch runs only when the source has no form and the dav flag is set.
					// Otherwise dag stays null and null is returned.
					this.dag = new PdfFormWidget(this.CrossTable);
					Catalog.ᜁ(PdfNamedAction.b("", num), new sprᣮ(this.dag));
					Catalog.ᜀ(this.dag);
				}
			}
			return this.dag;
		}

		public override PdfConformanceLevel ᜌ()
		{
			return PdfNewDocument.ConformanceLevel;
		}

		[System.Security.SecurityCritical]
		public spr៊(string path)
			: this(OpenFile(path), true)
		{
			// dai marks the source stream as owned, so Release closes it. dat keeps the path.
			this.dai = true;
			this.dat = path;
		}

		public spr៊(byte[] buffer) : this(OpenBuffer(buffer), true)
		{
			this.dai = true;
		}

		private spr៊(System.IO.Stream streamor, bool disposeSource)
		{
			this.dal = new System.IO.MemoryStream();
			int num = 18;
			if (streamor == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", num));
			}
			System.IO.Stream stream = this.TrimTrailingZeros(streamor);
			// The opened file or buffer stream can be disposed at once because from here on only
			// the trimmed copy is used.
			if (disposeSource)
			{
				streamor.Dispose();
			}
			this.ᜁ(stream);
		}

		public spr៊(System.IO.Stream stream)
		{
			this.dal = new System.IO.MemoryStream();
			int num = 16;
			if (stream == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", num));
			}
			System.IO.Stream stream2 = this.TrimTrailingZeros(stream);
			this.ᜁ(stream2);
			// dai is set here as well, so Release closes the stream held in dae even though the
			// caller supplied the original stream.
			this.dai = true;
		}

		~spr៊()
		{
			this.Release(false);
		}

		private static System.IO.Stream OpenFile(string path)
		{
			int num = 16;
			if (path == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", num));
			}
			if (!System.IO.File.Exists(path))
			{
				throw new ArgumentException(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			}
			System.IO.FileInfo fileInfo = new System.IO.FileInfo(path);
			// Read-only files are opened for reading. Other files are first opened read/write with
			// shared reads, and if that open fails with an IOException the file is opened
			// read-only instead.
			bool flag = (fileInfo.Attributes & System.IO.FileAttributes.ReadOnly) != 0;
			if (flag)
			{
				return fileInfo.OpenRead();
			}
			try
			{
				return fileInfo.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
			}
			catch (System.IO.IOException)
			{
				return fileInfo.OpenRead();
			}
		}

		private static System.IO.Stream OpenBuffer(byte[] buffer)
		{
			int num = 19;
			if (buffer == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", num));
			}
			System.IO.MemoryStream result = new System.IO.MemoryStream(buffer);
			return result;
		}

		public void ᜑ()
		{
			int num = 5;
			// A new empty form is created and registered only when none exists, so repeated calls
			// leave an existing form alone.
			if (this.dag == null)
			{
				this.dag = new PdfFormWidget(this.CrossTable);
				Catalog.ᜁ(PdfNamedAction.b("", num), new sprᣮ(this.dag));
				Catalog.ᜀ(this.dag);
			}
		}

		private byte[] ReadByteRanges(sprᤡ ranges)
		{
			long sourceLength = this.dae.Length;
			long total = 0L;
			int num3 = 0;
			int num = 0;
			// ranges is a flat list of offset and count pairs. This first pass checks every pair
			// against the source length and keeps the running total within the source length and
			// int.MaxValue before any memory is allocated. For example, [0,100,300,50] over a
			// 400-byte source yields 150 bytes: 0–99 followed by 300–349. An odd trailing element
			// is ignored because of the integer division.
			while (num < ranges.ᜈ() / 2)
			{
				int offset = (ranges[2 * num] as sprᝠ).ᜀ();
				int count = (ranges[2 * num + 1] as sprᝠ).ᜀ();
				if (offset < 0 || count < 0 || (long)offset + count > sourceLength)
				{
					throw new System.IO.InvalidDataException();
				}
				total += count;
				if (total > sourceLength || total > int.MaxValue)
				{
					throw new System.IO.InvalidDataException();
				}
				num++;
			}
			num3 = (int)total;
			byte[] array = new byte[num3];
			num3 = 0;
			num = 0;
			// The second pass copies each range into the next free position of the array.
			while (num < ranges.ᜈ() / 2)
			{
				this.ReadAt(array, (ranges[2 * num] as sprᝠ).ᜀ(), num3, (ranges[2 * num + 1] as sprᝠ).ᜀ());
				num3 += (ranges[2 * num + 1] as sprᝠ).ᜀ();
				num++;
			}
			return array;
		}

		private int ReadAt(byte[] array, int num, int num2, int num3)
		{
			// The stream position is saved and restored, so callers that are parsing sequentially
			// do not lose their place.
			long position = this.dae.Position;
			this.dae.Seek(num, System.IO.SeekOrigin.Begin);
			int result = this.dae.Read(array, num2, num3);
			this.dae.Seek(position, System.IO.SeekOrigin.Begin);
			return result;
		}

		public LanvoDex.Attachments.PdfAttachmentCollection dax()
		{
			// dax replaces any existing attachment collection with an empty one and registers it
			// in the Catalog.
			this.dan = new LanvoDex.Attachments.PdfAttachmentCollection();
			Catalog.ᜆ();
			Catalog.ᜀ().ᜀ(this.dan);
			return this.dan;
		}

		public LanvoDex.Bookmarks.PdfBookmarkCollection ᜎ()
		{
			int num = 10;
			// ᜎ always replaces the bookmarks with a new empty collection, even when some already
			// exist.
			this.dah = new LanvoDex.Bookmarks.PdfBookmarkCollection();
			Catalog.ᜁ(PdfNamedAction.b("", num), new sprᣮ(this.dah));
			return this.dah;
		}

		public override void Save(System.IO.Stream streamor)
		{
			eu wVar = new eu(streamor);
			try
			{
				this.ᜣ();
				// An incremental update needs FileStructure.IncrementalUpdate to be set and the
				// header version of the source to equal FileStructure.Version. ReadVersion is
				// called with false here so the check cannot change IncrementalUpdate.
				if (FileStructure.IncrementalUpdate && this.ReadVersion(false) == FileStructure.Version)
				{
					this.CopySource(wVar);
					this.WriteDocument(wVar);
				}
				else
				{
					sprᣄ crossTable = base.CrossTable;
					// A fresh cross table built from the current one is swapped in for the full
					// rewrite. The finally block restores the original, so the document stays
					// usable after saving.
					base.ᜀ(new sprᣄ(crossTable.ᜇ(), crossTable.ᜅ()));
					base.CrossTable.ᜂ(this);
					try
					{
						this.WriteDocument(wVar);
					}
					finally
					{
						base.ᜀ(crossTable);
					}
				}
			}
			finally
			{
				if (wVar != null)
				{
					((IDisposable)wVar).Dispose();
				}
			}
		}

		internal override void AddFields(PdfDocumentBase pdfDocumentBase, PdfPageBase pdfPage, List<PdfField> pdfFieldList)
		{
			// A form is created only when there are fields to add, so an empty list leaves the
			// document without a form.
			if (pdfFieldList.Count > 0)
			{
				if (this.Form == null)
				{
					this.ᜑ();
				}
			}
			int i = 0;
			int count = pdfFieldList.Count;
			while (i < count)
			{
				PdfField value = pdfFieldList[i];
				this.Form.Fields.ᜀ(value, pdfPage);
				i++;
			}
		}

		internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<sprᤡ> references)
		{
			return base.Pages.ᜀ(document, page, references);
		}

		internal override PdfForm GetForm()
		{
			// When Form is not a PdfFormWidget, ᜑ is called, but ᜑ creates a form only if dag is
			// null.
			PdfFormWidget pdfFormWidget = base.Form as PdfFormWidget;
			if (pdfFormWidget == null)
			{
				this.ᜑ();
			}
			return base.Form;
		}

		public override void Dispose()
		{
			this.Release(true);
			GC.SuppressFinalize(this);
		}

		private void Release(bool disposing)
		{
			// The daj flag makes repeated Dispose or Close calls, and the later finalizer run, do
			// nothing.
			if (this.daj)
			{
				return;
			}
			this.daj = true;
			if (this.dai && this.dae != null)
			{
				this.dae.Close();
				this.dae.Dispose();
			}
			this.dae = null;
			this.dag = null;
			this.MPages = null;
			this.dah = null;
		}

		public override void Close(bool closeStream)
		{
			this.m_sections = null;
			base.Close(closeStream);
			this.Dispose();
		}

		public override object Clone()
		{
			// MemberwiseClone makes a shallow copy, so the clone shares the source stream and the
			// cached collections with this instance.
			return base.MemberwiseClone();
		}

		internal override bool __n8e460346e8391531988bbcb9()
		{
			return this.daf;
		}

		private void LoadVersion()
		{
			FileStructure.Version = this.ReadVersion(true);
		}

		private PdfVersion ReadVersion(bool updateFileStructure)
		{
			int num = 15;
			// Version 1.5 is returned when the header's first token does not match the expected
			// prefix, when no second token follows, or when the second token is not in the table.
			PdfVersion result = PdfVersion.Version1_5;
			sprᢱ wVar = new sprᢱ(this.dae);
			wVar.ᜁ(0L);
			string text = wVar.ᜂ();
			if (!text.StartsWith(PdfNamedAction.b("", num)))
			{
				return result;
			}
			text = wVar.ᜂ();
			if (text == null)
			{
				return result;
			}
			// The token-to-index table is built once and cached in iw.ᝋ for later calls.
			if (iw.ᝋ == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(8)
				{
					{ PdfNamedAction.b("", num), 0 },
					{ PdfNamedAction.b("", num), 1 },
					{ PdfNamedAction.b("", num), 2 },
					{ PdfNamedAction.b("", num), 3 },
					{ PdfNamedAction.b("", num), 4 },
					{ PdfNamedAction.b("", num), 5 },
					{ PdfNamedAction.b("", num), 6 },
					{ PdfNamedAction.b("", num), 7 }
				};
				iw.ᝋ = dictionary;
			}
			int num5;
			if (iw.ᝋ.TryGetValue(text, out num5))
			{
				switch (num5)
				{
				case 0:
					result = PdfVersion.Version1_0;
					break;
				case 1:
					result = PdfVersion.Version1_1;
					break;
				case 2:
					result = PdfVersion.Version1_2;
					// Only a 1.2 header turns off incremental update, and only when the caller
					// asks for the file structure to be updated.
					if (updateFileStructure)
					{
						FileStructure.IncrementalUpdate = false;
					}
					break;
				case 3:
					result = PdfVersion.Version1_3;
					break;
				case 4:
					result = PdfVersion.Version1_4;
					break;
				case 5:
					result = PdfVersion.Version1_5;
					break;
				case 6:
					result = PdfVersion.Version1_6;
					break;
				case 7:
					result = PdfVersion.Version1_7;
					break;
				}
			}
			return result;
		}

		private gs CreateCatalogObject()
		{
			// The catalog is created and registered in PdfObjects under the same CrossTable.ᜈ()
			// value.
			gs gs = new gs(this, base.CrossTable.ᜈ());
			base.PdfObjects.ᜀ(base.CrossTable.ᜈ(), gs);
			sprᡰ catalog = gs;
			if (catalog != null)
			{
				this.ᜀ(catalog);
			}
			return gs;
		}

		private void WriteDocument(eu outputStream)
		{
			outputStream.ᜀ(this);
			if (this.dar)
			{
				this.daz();
			}
			base.CrossTable.ᜅ(outputStream);
			base.ᜀ(new sprᜄ(outputStream));
		}

		private void CopySource(eu outputStream)
		{
			// The whole original file is written first, so an incremental save appends its new
			// objects after the unchanged source bytes.
			long length = this.dae.Length;
			byte[] array = new byte[length];
			this.dae.Seek(0L, System.IO.SeekOrigin.Begin);
			this.dae.Read(array, 0, (int)length);
			outputStream.ᜀ(array);
		}

		private System.IO.Stream TrimTrailingZeros(System.IO.Stream stream)
		{
			// The whole stream is read from the start and trailing zero bytes are dropped. For
			// example, a file ending "%%EOF\n" followed by three zero bytes keeps only the part up
			// to "\n". The returned MemoryStream is left positioned at its end.
			byte[] data = new byte[stream.Length];
			stream.Position = 0L;
			stream.Read(data, 0, data.Length);
			int last = data.Length - 1;
			while (data[last] == 0)
			{
				last--;
			}
			byte[] trimmed = new byte[last + 1];
			Array.Copy(data, trimmed, last + 1);
			System.IO.MemoryStream result = new System.IO.MemoryStream();
			result.Write(trimmed, 0, trimmed.Length);
			data = null;
			trimmed = null;
			return result;
		}
}
