/*
 * Loads a PDF from a path, byte array or stream and builds the cross table, security, catalog and
 * document information from it in LoadDocument. The input is first copied, minus trailing zero
 * bytes, into a memory stream that fon then holds. Form, attachment, bookmark and
 * document-information accessors build their objects on first read and cache them in fields. Save
 * either rebuilds the file around a fresh sprₚ or copies fon's bytes and appends new output after
 * them. The signature helpers find signature fields in the form and read their signed byte ranges
 * back from fon, and ReleaseResources frees pages and fon once, guarded by fot.
 */
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Fields;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using System;
using System.IO;
using System.Collections.Generic;
using LanvoDex.Widget;
using System.Xml;
using LanvoDex.Xmp;

namespace LanvoDex
{
	internal partial class spr᪵ : PdfDocumentBase, IDisposable
	{
		/// <summary>
		/// Returns fpc, which DetectFormFlag sets through ᜄ(true) and then reads to decide whether
		/// its second check is needed.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal bool ᜈ()
		{
			return this.fpc;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void ᜄ(bool value)
		{
			this.fpc = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override LanvoDex.PdfPageNumber __nf49f21b85715087a7275ff65()
		{
			return this.foz;
		}

		/// <summary>
		/// Adds pageNumber to fpa, creating the collection on first use, and sets fpb so that the
		/// next WriteDocument runs fpk before the cross table is written.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public override void ᜀ(LanvoDex.PdfPageNumber pageNumber)
		{
			if (this.fpa == null)
			{
				this.fpa = new PdfPageNumberCollection();
			}

			this.fpb = true;
			this.fpa.Add(pageNumber);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal string ᜏ()
		{
			return this.foy;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void ᜁ(string value)
		{
			this.foy = value;
		}

		/// <summary>
		/// The collection is built once. When GetNamesDictionary finds an object in the catalog, it
		/// is wrapped and registered with Catalog.ᜀ; otherwise fpj creates an empty collection.
		/// Later reads return the cached fox.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public override LanvoDex.Attachments.PdfAttachmentCollection __n01485efd6a05ab365aec7ee8()
		{
			if (this.fox == null)
			{
				sprᝡ names = this.GetNamesDictionary();
				if (names == null)
				{
					this.fpj();
				}
				else
				{
					this.fox = new LanvoDex.Attachments.PdfAttachmentCollection(names, CrossTable);
					if (this.fox != null)
					{
						Catalog.ᜀ(this.fox);
					}
				}
			}

			return this.fox;
		}

		/// <summary>
		/// Only GrayScale, CMYK and RGB are reported; any other value held in fow reads back as
		/// RGB.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public override LanvoDex.Graphics.PdfColorSpace ᜉ()
		{
			if ((
				(fow == LanvoDex.Graphics.PdfColorSpace.GrayScale) || 
				(fow == LanvoDex.Graphics.PdfColorSpace.CMYK) ||
				(fow == LanvoDex.Graphics.PdfColorSpace.RGB)
				))
			{
				return fow;
			}

			return
				LanvoDex.Graphics.PdfColorSpace.RGB;
		}

		/// <summary>
		/// Mirrors the getter: a colour space other than the three supported ones is stored as RGB,
		/// so reading it back gives RGB.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public override void ᜀ(LanvoDex.Graphics.PdfColorSpace colorSpace)
		{
			if ((
				(colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale) || 
				(colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK) ||
				(colorSpace == LanvoDex.Graphics.PdfColorSpace.RGB)
				))
			{
				fow = colorSpace;
			}
			else
			{
				fow = LanvoDex.Graphics.PdfColorSpace.RGB;
			}
		}

		/// <summary>
		/// fpf decides whether the form accessor creates an empty form when the catalog has none.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public bool fpg()
		{
			return this.fpf;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void ᜃ(bool value)
		{
			this.fpf = value;
		}

		/// <summary>
		/// On first read, a PdfFormWidget is built over the object from GetAcroFormDictionary and
		/// registered with the catalog. With no such object, an empty form is created only when
		/// fpg() is true, and it is stored in the catalog wrapped in a sprᥰ. Otherwise fop stays
		/// null, null is returned, and the lookup is repeated on the next read.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public override LanvoDex.Fields.PdfForm __n9ba8e90e2376b82eff7294a5()
		{
			const int low = 16;

			if (this.fop == null)
			{
				sprᝡ acroForm = this.GetAcroFormDictionary();

				if (acroForm != null)
				{
					this.fop = new PdfFormWidget(acroForm, CrossTable);
					Catalog.ᜀ(this.fop);

					// Unless PdfPageBase.qer is set, qga is called on each PdfPageWidget page of
					// the spr᪵ returned by the form's cross table. This happens only after fop has
					// been assigned.
					if (!LanvoDex.PdfPageBase.qer)
					{
						for (int index = 0; index < (this.fop.CrossTable.ᜍ() as spr᪵).Pages.Count; index++)
						{
							if ((this.fop.CrossTable.ᜍ() as spr᪵).Pages[index] is LanvoDex.PdfPageWidget)
							{
								((this.fop.CrossTable.ᜍ() as spr᪵).Pages[index] as LanvoDex.PdfPageWidget).qga();
							}
						}
					}
				}
				else if (this.fpg())
				{
					this.fop = new PdfFormWidget(CrossTable);
					Catalog.ᜁ(PdfNamedAction.b("", low), (ea)new sprᥰ((sprṄ)this.fop));
					Catalog.ᜀ(this.fop);
				}
			}

			return this.fop;
		}

		/// <summary>
		/// When the catalog holds the key, its value is resolved through sprₚ.ᜂ and wrapped in a
		/// PdfBookmarkCollection, and ᜈ is then called on that collection. Otherwise ᜐ creates an
		/// empty collection and puts it in the catalog. Either result is cached in foq.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public override LanvoDex.Bookmarks.PdfBookmarkCollection __n956e6de7a9f35b6174829277()
		{
			const int low = 17;

			if (this.foq == null)
			{
				if (Catalog.ᜆ(PdfNamedAction.b("", low)))
				{
					sprᝡ outlines = sprₚ.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", low))) as sprᝡ;

					this.foq = new PdfBookmarkCollection(outlines, CrossTable);
					this.foq.ᜈ();
				}
				else
				{
					this.foq = this.ᜐ();
				}
			}

			return this.foq;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void ᜀ(PdfConformanceLevel conformance)
		{
			this.fpe = conformance;
		}

		/// <summary>
		/// A level that is already set is returned as is. Otherwise the method scans the catalog
		/// entry first and then the XMP packet. None is stored when nothing matches, so the next
		/// call runs the whole scan again.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public override PdfConformanceLevel ᜍ()
		{
			const int low = 1;

			if (this.fpe != PdfConformanceLevel.None)
			{
				return this.fpe;
			}

			ahi metadata = Catalog.ᜈ(PdfNamedAction.b("", low)) as ahi;

			if (metadata != null)
			{
				// Entries that are not sprᝡ are skipped. The first test that matches sets Pdf_A1B,
				// while the second also needs a version string in the document information before
				// it sets Pdf_X1A2001.
				for (int index = 0; index < metadata.ᜈ(); index++)
				{
					sprᝡ entry = metadata.ᜂ(index) as sprᝡ;
					if (entry == null)
					{
						continue;
					}

					wd type = entry.ᜈ(PdfNamedAction.b("", low)) as wd;

					if (type.ᜅ() == PdfNamedAction.b("", low))
					{
						this.fpe = LanvoDex.PdfConformanceLevel.Pdf_A1B;
						break;
					}

					if (type.ᜅ() == PdfNamedAction.b("", low) &&
						DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", low)))
					{
						gs version = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", low)) as gs;
						if (version.ᜆ() == PdfNamedAction.b("", low))
						{
							this.fpe = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}

			// The method returns here when the catalog entry exists and the scan did not end on
			// Pdf_A1B, so None and Pdf_X1A2001 are returned at once. A missing entry, or a Pdf_A1B
			// result, falls through to the XMP check.
			if (!(metadata == null || this.fpe == LanvoDex.PdfConformanceLevel.Pdf_A1B))
			{
				return this.fpe;
			}

			string versionName = PdfNamedAction.b("", low);
			string partName = PdfNamedAction.b("", low);
			XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
			bool found = false;

			// The XMP check walks two levels below the xmpmeta root. For each node it compares
			// either the attributes or the child elements named versionName and partName with
			// expected values. The first match sets Pdf_A1B, and the found flag breaks out of both
			// loops.
			foreach (XmlNode description in xmpmeta.ChildNodes)
			{
				foreach (XmlNode node in description.ChildNodes)
				{
					XmlAttribute versionAttribute = node.Attributes[versionName];
					XmlAttribute partAttribute = node.Attributes[partName];

					if (versionAttribute != null && partAttribute != null &&
						versionAttribute.Value == PdfNamedAction.b("", low) &&
						partAttribute.Value == PdfNamedAction.b("", low))
					{
						fpe = LanvoDex.PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}

					if (node.InnerXml.Contains(PdfNamedAction.b("", low)) &&
						node[versionName].InnerText == PdfNamedAction.b("", low) &&
						node[partName].InnerText == PdfNamedAction.b("", low))
					{
						fpe = LanvoDex.PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
				}

				if (found) break;
			}

			// Without an XMP match, fpe is reset to None, which also discards a Pdf_A1B found
			// earlier in the catalog scan.
			if (!found)
			{
				this.fpe = PdfConformanceLevel.None;
			}

			return this.fpe;
		}

		/// <summary>
		/// OpenFile supplies the stream, and closeStream is true so the file handle is disposed
		/// once its bytes are copied. Setting fos lets ReleaseResources close fon, and fpd keeps
		/// the path so fph can write the saved bytes back to the file.
		/// </summary>
		public spr᪵(string path)
			: this(OpenFile(path), true)
		{
			this.fos = true;

			this.fpd = path;
		}

		/// <summary>
		/// The chained constructor stores the password in fom for decryption during loading, and ᜁ
		/// then copies it into foy.
		/// </summary>
		public spr᪵(string path, string password)
			: this(OpenFile(path), password)
		{
			this.fos = true;

			this.ᜁ(password);

			this.fpd = path;
		}

		/// <summary>
		/// The bytes are wrapped by CreateStream and copied again during loading, so later changes
		/// to the caller's array do not reach the document.
		/// </summary>
		public spr᪵(byte[] data)
			: this(CreateStream(data), true)
		{
			this.fos = true;
		}

		public spr᪵(byte[] data, string password)
			: this(CreateStream(data), password)
		{
			this.ᜁ(password);

			this.fos = true;
		}

		/// <summary>
		/// fov is a separate scratch stream that fph saves into. The caller's stream is read in
		/// full before it is optionally disposed, so the document never reads from it afterwards.
		/// </summary>
		private spr᪵(Stream stream, bool closeStream)
		{
			this.fov = new MemoryStream();
			const int low = 9;

			if (stream != null)
			{
				Stream content = this.TrimTrailingZeros(stream);

				if (closeStream)
				{
					stream.Dispose();
				}

				this.LoadDocument(content);
			}
			else
			{
				throw new System.ArgumentNullException(PdfNamedAction.b("", low));
			}
		}

		/// <summary>
		/// The caller's stream is copied but never disposed here, and fos is set only after a
		/// successful load. An exception in LoadDocument therefore leaves fos false.
		/// </summary>
		public spr᪵(Stream stream)
		{
			this.fov = new MemoryStream();
			const int low = 1;

			if (stream != null)
			{
				Stream content = this.TrimTrailingZeros(stream);

				this.LoadDocument(content);

				this.fos = true;
			}
			else
			{
				throw new System.ArgumentNullException(PdfNamedAction.b("", low));
			}
		}

		/// <summary>
		/// fom must be set before LoadDocument, because DecryptDocument reads it to open an
		/// encrypted file. A null password is rejected up front.
		/// </summary>
		public spr᪵(System.IO.Stream stream, string password)
		{
			const int low = 13;

			this.fov = new System.IO.MemoryStream();

			if (stream == null)
			{
				throw new System.ArgumentNullException(PdfNamedAction.b("", low));
			}
			else if (password == null)
			{
				throw new System.ArgumentNullException(PdfNamedAction.b("", low));
			}
			else
			{
				this.fom = password;

				Stream content = this.TrimTrailingZeros(stream);

				this.LoadDocument(content);
			}
		}

		/// <summary>
		/// Page renderers are not touched on this path (ReleaseResources gets false). The base
		/// cleanup runs in finally, so it still happens if the release throws.
		/// </summary>
		protected override void __n31947bfb9e0da96472aaac41()
		{
			try
			{
				this.ReleaseResources(false);
			}
			finally
			{
				base.__n31947bfb9e0da96472aaac41();
			}
		}

		/// <summary>
		/// A read-only file is opened for reading. Any other file is first tried with read/write
		/// access that lets others read, and opening falls back to read-only if that throws
		/// IOException, for example while another process holds the file for writing. A missing
		/// file raises ArgumentException.
		/// </summary>
		private static Stream OpenFile(string path)
		{
			const int low = 13;

			if (path == null)
			{
				throw new System.ArgumentNullException(PdfNamedAction.b("", low));
			}

			if (System.IO.File.Exists(path))
			{
				var file = new System.IO.FileInfo(path);
				bool readOnly = (file.Attributes & System.IO.FileAttributes.ReadOnly) != 0;

				if (readOnly)
				{
					FileStream stream = file.OpenRead();

					return stream;
				}
				else
				{
					FileStream stream;
					try
					{
						stream = file.Open(
							System.IO.FileMode.Open,
							System.IO.FileAccess.ReadWrite,
							System.IO.FileShare.Read
						);
					}
					catch (System.IO.IOException)
					{
						stream = file.OpenRead();
					}

					return stream;
				}
			}

			throw new System.ArgumentException(PdfNamedAction.b("", low), PdfNamedAction.b("", low));
		}

		private static Stream CreateStream(byte[] data)
		{
			const int low = 15;

			if (data == null)
			{
				throw new System.ArgumentNullException(PdfNamedAction.b("", low));
			}

			System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
			return stream;
		}
		
		/// <summary>
		/// The document is saved into fov first, and fon must be writable after that. With
		/// incremental update, only WriteDocument's output goes through a writer on fon; otherwise
		/// Save rewrites fon completely.
		/// </summary>
		public void fph()
		{
			this.Save(this.fov);

			if (!this.fon.CanWrite)
			{
				throw new PdfException(PdfNamedAction.b("", 1));
			}

			sprᰝ writer = new sprᰝ(this.fon);
			try
			{
				if (FileStructure.IncrementalUpdate)
				{
					writer.ᜁ(writer.ᜅ());

					this.WriteDocument(writer);
				}
				else
				{
					writer.ᜁ(0L);

					this.Save(this.fon);
				}

				// When the document was opened from a path, the whole of fon is read from position
				// 0 and written into that file.
				if (!string.IsNullOrEmpty(this.fpd))
				{
					FileStream file = new FileStream(this.fpd, System.IO.FileMode.Open, System.IO.FileAccess.Write);
					try
					{
						int length = (int)this.fon.Length;

						this.fon.Position = 0;

						byte[] buffer = new byte[length];

						this.fon.Read(buffer, 0, length);

						file.Write(buffer, 0, length);
						file.Flush();
					}
					finally
					{
						(file as System.IDisposable).Dispose();
					}
				}
			}
			finally
			{
				(writer as System.IDisposable).Dispose(); 
			}
		}

		/// <summary>
		/// This only creates a form when fop is null. The new form is stored in the catalog inside
		/// a sprᥰ and registered, exactly as in the form accessor's fallback branch.
		/// </summary>
		public void fpi()
		{
			if (this.fop == null)
			{
				this.fop = new PdfFormWidget(CrossTable);
				Catalog.ᜁ(PdfNamedAction.b("", 14), (ea)new sprᥰ((sprṄ)this.fop));
				Catalog.ᜀ(this.fop);
			}
		}

		/// <summary>
		/// The named field's signature object is resolved, through ᜅ() when it is held as a sprᥰ,
		/// and the bytes covered by its range array are read from fon and checked through jb. A
		/// field without a signature object gives false. Any exception while checking becomes an
		/// ArgumentException naming the signature.
		/// </summary>
		internal override bool VerifySignature(string signatureName)
		{
			const int low = 0;

			if (signatureName == null || signatureName == "")
			{
				throw new System.ArgumentException(PdfNamedAction.b("", low));
			}

			LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)this.Form;

			if (form != null)
			{
				if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
				{
					throw new System.ApplicationException(PdfNamedAction.b("", low));
				}
			}

			LanvoDex.Widget.PdfSignatureFieldWidget field = this.FindSignatureField(form, signatureName);

			if (field == null)
			{
				throw new System.ApplicationException(string.Format(PdfNamedAction.b("", low), signatureName));
			}

			sprᝡ fieldDictionary = field.Dictionary;
			bool result;

			try
			{
				sprᝡ signature;

				if (fieldDictionary.ᜈ(PdfNamedAction.b("", low)) is sprᥰ)
				{
					signature = ((sprᥰ)fieldDictionary.ᜈ(PdfNamedAction.b("", low))).ᜅ() as sprᝡ;
				}
				else
				{
					signature = fieldDictionary.ᜈ(PdfNamedAction.b("", low)) as sprᝡ;
				}

				if (signature == null)
				{
					result = false;
				}
				else
				{
					// When the range array is missing under the first lookup, a second lookup on
					// the signature object is tried.
					ahi byteRange = signature.ᜈ(PdfNamedAction.b("", low)) as ahi;
					if (byteRange == null)
					{
						byteRange = signature.ᜈ(PdfNamedAction.b("", low)) as ahi;
					}

					byte[] signedContent = this.ReadByteRanges(byteRange);

					LanvoDex.Widget.PdfSignatureFieldWidget nextField = this.FindNextSignatureField(form, signatureName);
					sprᝡ nextDictionary = nextField != null ? nextField.Dictionary : null;

					// If the following signature field carries a different name, its byte ranges
					// are checked instead of this field's. For example, with fields A then B,
					// verifying A checks B's ranges. Verifying the last field, or one followed by
					// a non-signature entry, checks its own ranges.
					if (nextDictionary != null &&
						nextDictionary.ᜈ(PdfNamedAction.b("", low)) != null &&
						(nextDictionary.ᜈ(PdfNamedAction.b("", low)) as gs).ᜆ() != signatureName)
					{
						ahi nextRange = nextDictionary.ᜈ(PdfNamedAction.b("", low)) as ahi;
						if (nextRange == null)
						{
							nextRange = nextDictionary.ᜈ(PdfNamedAction.b("", low)) as ahi;
						}

						byte[] nextContent = this.ReadByteRanges(nextRange);
						result = jb.ᜀ(signature).ᜀ(nextContent);
					}
					else
					{
						result = jb.ᜀ(signature).ᜀ(signedContent);
					}
				}
			}
			catch (System.Exception)
			{
				throw new System.ArgumentException(string.Format(PdfNamedAction.b("", low), signatureName));
			}

			return result;
		}

		/// <summary>
		/// Returns the first signature field whose Signature.SignatureName matches, or whose sprᝡ
		/// holds a gs with that name under the looked-up key. Entries that are not signature fields
		/// are skipped, and null is returned when nothing matches.
		/// </summary>
		private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(
							LanvoDex.Widget.PdfFormWidget form,
							string signatureName)
		{
			const int low = 13;

			LanvoDex.Widget.PdfSignatureFieldWidget field = null;
			int index = 0;

			while (index < form.FieldsWidget.Count)
			{
				field = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
				if (field != null)
				{
					sprᝡ dictionary = field.Dictionary;

					if (field.Signature != null && field.Signature.SignatureName == signatureName)
					{
						return field;
					}

					if (dictionary != null &&
						dictionary.ᜈ(PdfNamedAction.b("", low)) != null &&
						(dictionary.ᜈ(PdfNamedAction.b("", low)) as gs).ᜆ() == signatureName)
					{
						return field;
					}
				}

				index++;
			}

			return null;
		}

		/// <summary>
		/// Returns true as soon as any signature field has a kids array with a kid whose looked-up
		/// entry resolves to the expected string. Otherwise the result depends on whether the
		/// catalog's resolved form object has the tested key, and is false when that object is
		/// missing. A form without fields throws instead of returning false.
		/// </summary>
		internal bool ᜎ()
		{
			const int high = 16;

			LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)this.Form;

			if (form != null)
			{
				if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
				{
					throw new System.ApplicationException(PdfNamedAction.b("", high));
				}
			}

			for (int index = 0; index < form.FieldsWidget.Count; index++)
			{
				LanvoDex.Widget.PdfSignatureFieldWidget field =
					form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;

				if (field == null)
				{
					continue;
				}

				sprᝡ dictionary = field.Dictionary;

				if (!dictionary.ᜆ(PdfNamedAction.b("", high)))
				{
					continue;
				}

				ahi kids = sprₚ.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", high))) as ahi;

				foreach (sprᝡ kid in kids)
				{
					if (kid.ᜆ(PdfNamedAction.b("", high)) &&
						(sprₚ.ᜂ(kid.ᜈ(PdfNamedAction.b("", high))) as gs).ᜆ() == PdfNamedAction.b("", high))
					{
						return true;
					}
				}
			}

			sprᝡ acroForm = sprₚ.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", high))) as sprᝡ;

			if (acroForm == null)
			{
				return false;
			}

			return acroForm.ᜆ(PdfNamedAction.b("", high));
		}

		/// <summary>
		/// Uses the same kid test as ᜎ to pick signature fields and removes them from FieldsWidget.
		/// The tested key is then removed from the catalog's resolved form object when present.
		/// </summary>
		internal void ᜑ()
		{
			const int low = 10;

			LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)this.Form;

			if (form != null)
			{
				if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
				{
					throw new System.ApplicationException(PdfNamedAction.b("", low));
				}
			}

			for (int index = 0; index < form.FieldsWidget.Count; index++)
			{
				LanvoDex.Widget.PdfSignatureFieldWidget field =
					form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;

				if (field == null)
				{
					continue;
				}

				sprᝡ dictionary = field.Dictionary;

				if (!dictionary.ᜆ(PdfNamedAction.b("", low)))
				{
					continue;
				}

				ahi kids = sprₚ.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", low))) as ahi;

				foreach (sprᝡ kid in kids)
				{
					if (kid.ᜆ(PdfNamedAction.b("", low)) &&
						(sprₚ.ᜂ(kid.ᜈ(PdfNamedAction.b("", low))) as gs).ᜆ() == PdfNamedAction.b("", low))
					{
						form.FieldsWidget.Remove(field);
					}
				}
			}

			sprᝡ acroForm = sprₚ.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", low))) as sprᝡ;

			if (acroForm.ᜆ(PdfNamedAction.b("", low)))
			{
				acroForm.ᜇ(PdfNamedAction.b("", low));
			}
		}

		/// <summary>
		/// Matches the named field with the same two tests as FindSignatureField, but tries the
		/// sprᝡ string first. It returns the entry after the match, cast to a signature field, so a
		/// following non-signature entry gives null. A match in the last slot returns the field
		/// itself.
		/// </summary>
		private LanvoDex.Widget.PdfSignatureFieldWidget FindNextSignatureField(
					LanvoDex.Widget.PdfFormWidget form,
					string signatureName)
		{
			const int low = 1;

			LanvoDex.Widget.PdfSignatureFieldWidget field = null;
			int index = 0;

			while (index < form.FieldsWidget.Count)
			{
				field = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
				if (field != null)
				{
					sprᝡ dictionary = field.Dictionary;

					bool found = dictionary != null &&
						dictionary.ᜈ(PdfNamedAction.b("", low)) != null &&
						(dictionary.ᜈ(PdfNamedAction.b("", low)) as gs).ᜆ() == signatureName;

					if (!found)
					{
						found = field.Signature != null && field.Signature.SignatureName == signatureName;
					}

					if (found)
					{
						if (index == form.FieldsWidget.Count - 1)
						{
							return field;
						}

						return form.FieldsWidget[index + 1] as LanvoDex.Widget.PdfSignatureFieldWidget;
					}
				}

				index++;
			}

			return field;
		}

		/// <summary>
		/// Returns jb's ᜄ() result for the first field matched by its sprᝡ string or its
		/// SignatureName. The result is null when that field's looked-up value is a sprẃ.
		/// </summary>
		internal byte[] ᜄ(string signatureName)
		{
			const int low = 6;

			if (signatureName == null || signatureName == "")
			{
				throw new System.ArgumentException(PdfNamedAction.b("", low));
			}

			LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)this.Form;

			if (form != null)
			{
				if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
				{
					throw new System.ApplicationException(PdfNamedAction.b("", low));
				}
			}

			int index = 0;

			while (index < form.FieldsWidget.Count)
			{
				LanvoDex.Widget.PdfSignatureFieldWidget field =
					form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
				// The index is advanced before the tests, so each continue below moves to the next
				// field.
				index++;

				if (field == null)
				{
					continue;
				}

				sprᝡ dictionary = field.Dictionary;

				bool found = dictionary != null &&
					dictionary.ᜈ(PdfNamedAction.b("", low)) != null &&
					(dictionary.ᜈ(PdfNamedAction.b("", low)) as gs).ᜆ() == signatureName;

				if (!found)
				{
					found = field.Signature != null && field.Signature.SignatureName == signatureName;
				}

				if (!found)
				{
					continue;
				}

				try
				{
					sprᝡ signature;

					if (dictionary.ᜈ(PdfNamedAction.b("", low)) is sprᥰ)
					{
						signature = ((sprᥰ)dictionary.ᜈ(PdfNamedAction.b("", low))).ᜅ() as sprᝡ;
					}
					else
					{
						signature = dictionary.ᜈ(PdfNamedAction.b("", low)) as sprᝡ;
					}

					ea contents = signature.ᜈ(PdfNamedAction.b("", low));

					if (contents is sprẃ)
					{
						return null;
					}

					return jb.ᜀ(signature).ᜄ();
				}
				catch
				{
					continue;
				}
			}

			return null;
		}

		/// <summary>
		/// Unlike ᜄ, this matches only on the string stored in the field's sprᝡ and not on
		/// Signature.SignatureName. It returns ᜎ() of the gs held in the signature object, and any
		/// failure there becomes an ArgumentException naming the signature.
		/// </summary>
		internal byte[] ᜃ(string signatureName)
		{
			const int low = 3;

			if (signatureName == null || signatureName == "")
			{
				throw new System.ArgumentException(PdfNamedAction.b("", low));
			}

			Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)this.Form;

			if (form != null)
			{
				if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
				{
					throw new System.ApplicationException(PdfNamedAction.b("", low));
				}
			}

			int index = 0;

			while (index < form.FieldsWidget.Count)
			{
				LanvoDex.Widget.PdfSignatureFieldWidget field =
					form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;

				if (field != null)
				{
					sprᝡ dictionary = field.Dictionary;

					if (dictionary != null &&
						dictionary.ᜈ(PdfNamedAction.b("", low)) != null &&
						(dictionary.ᜈ(PdfNamedAction.b("", low)) as gs).ᜆ() == signatureName)
					{
						try
						{
							sprᝡ signature;

							if (dictionary.ᜈ(PdfNamedAction.b("", low)) is sprᥰ)
							{
								signature = ((sprᥰ)dictionary.ᜈ(PdfNamedAction.b("", low))).ᜅ() as sprᝡ;
							}
							else
							{
								signature = dictionary.ᜈ(PdfNamedAction.b("", low)) as sprᝡ;
							}

							return (signature.ᜈ(PdfNamedAction.b("", low)) as gs).ᜎ();
						}
						catch
						{
							throw new System.ArgumentException(string.Format(PdfNamedAction.b("", low), signatureName));
						}
					}
				}

				index++;
			}

			return null;
		}

		/// <summary>
		/// The array is read as start/length pairs, and an odd trailing element is ignored by the
		/// division by two. The first pass checks every pair against fon's length and sums the
		/// sizes in a long, so the total can be compared with int.MaxValue before allocating. The
		/// second pass copies each range into consecutive positions. Example: [0, 100, 300, 50] on
		/// a 400-byte stream gives 150 bytes, bytes 0–99 followed by bytes 300–349.
		/// </summary>
		private byte[] ReadByteRanges(ahi byteRange)
		{
			long length = 0;
			long streamLength = fon.Length;

			for (int index = 0; index < byteRange.ᜈ() / 2; index++)
			{
				int start = ((wc)byteRange.ᜂ(2 * index)).ᜀ();
				int size = ((wc)byteRange.ᜂ(2 * index + 1)).ᜀ();

				// Casting start to long keeps start + size from overflowing int before it is
				// compared with the stream length.
				if (start < 0 || size < 0 || (long)start + size > streamLength)
				{
					throw new System.ArgumentOutOfRangeException("byteRange");
				}

				length += size;

				if (length > int.MaxValue)
				{
					throw new System.ArgumentOutOfRangeException("byteRange");
				}
			}

			byte[] content = new byte[(int)length];

			int offset = 0;

			for (int index = 0; index < byteRange.ᜈ() / 2; index++)
			{
				int size = ((wc)byteRange.ᜂ(2 * index + 1)).ᜀ();

				this.ReadAt(content, ((wc)byteRange.ᜂ(2 * index)).ᜀ(), offset, size);

				offset += size;
			}

			return content;
		}

		/// <summary>
		/// fon's position is saved and restored around the read, so the caller sees the stream
		/// where it left it.
		/// </summary>
		private int ReadAt(byte[] buffer, int position, int offset, int count)
		{
			long current = fon.Position;

			fon.Seek(position, System.IO.SeekOrigin.Begin);

			int read = fon.Read(buffer, offset, count);

			fon.Seek(current, System.IO.SeekOrigin.Begin);

			return read;
		}

		/// <summary>
		/// Replaces fox with an empty collection and attaches it to the catalog through Catalog.ᜇ
		/// and Catalog.ᜁ().ᜀ.
		/// </summary>
		public LanvoDex.Attachments.PdfAttachmentCollection fpj()
		{
			fox = new LanvoDex.Attachments.PdfAttachmentCollection();
			Catalog.ᜇ();
			Catalog.ᜁ().ᜀ(fox);

			return fox;
		}

		/// <summary>
		/// Replaces foq with an empty collection and stores it in the catalog inside a sprᥰ.
		/// </summary>
		public LanvoDex.Bookmarks.PdfBookmarkCollection ᜐ()
		{
			const int low = 4;

			foq = new PdfBookmarkCollection();

			Catalog.ᜁ(PdfNamedAction.b("", low), (ea)new sprᥰ((sprṄ)foq));

			return foq;
		}

		/// <summary>
		/// ᜧ runs first, and then the method picks a full rebuild or an append. A rebuild is needed
		/// when the encryption state differs from the loaded state in foo, when the document was
		/// loaded encrypted and Security.Encryptor.nun() is true, when incremental update is off,
		/// or when the header version differs from FileStructure.Version.
		/// </summary>
		public override void Save(Stream stream)
		{
			sprₚ crossTable = null;
			sprᰝ writer = new sprᰝ(stream);

			try
			{
				ᜧ();

				// ReadHeaderVersion gets false here, so reading a 1.2 header again during a save
				// cannot switch IncrementalUpdate off.
				bool rebuild = Security.Enabled != foo
					|| (foo && Security.Encryptor.nun())
					|| !FileStructure.IncrementalUpdate
					|| this.ReadHeaderVersion(false) != FileStructure.Version;

				if (rebuild)
				{
					// A new sprₚ built from the current one's ᜉ() and ᜇ() is used only for this
					// write, and finally puts the original back even if writing throws.
					crossTable = CrossTable;
					base.ᜀ(new sprₚ(crossTable.ᜉ(), crossTable.ᜇ()));
					CrossTable.ᜂ(this);

					try
					{
						this.WriteDocument(writer);
					}
					finally
					{
						base.ᜀ(crossTable);
					}
				}
				else
				{
					// For an append, the original bytes of fon are written first and
					// WriteDocument's output follows them.
					this.WriteOriginalContent(writer);

					this.WriteDocument(writer);
				}
			}
			finally
			{
				(writer as System.IDisposable).Dispose();
			}
		}

		/// <summary>
		/// A form is created only when there are fields to add. Each field is then passed to
		/// Form.Fields.ᜀ together with the target page.
		/// </summary>
		internal override void AddFields(PdfDocumentBase document, PdfPageBase page, System.Collections.Generic.List<LanvoDex.Fields.PdfField> fields)
		{
			if (fields.Count > 0 && Form == null)
			{
				fpi();
			}

			int count = fields.Count;

			for (int index = 0; index < count; index++)
			{
				var field = fields[index];
				Form.Fields.ᜀ(field, page);
			}
		}

		internal override PdfPageBase ClonePage(
					PdfDocumentBase document,
					PdfPageBase page,
					System.Collections.Generic.List<ahi> references)
		{
			PdfPageBase clone = Pages.ᜀ(document, page, references);
			return clone;
		}

		/// <summary>
		/// Built on first read from the trailer's entry, resolved through sprₚ.ᜂ, and the base
		/// class's DocumentInformation is used when there is none. If SyncDocumentInformation
		/// already set fou during loading, that cached object is returned.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public override LanvoDex.PdfDocumentInformation __n844e20388dd97f9e974f1348()
		{
			if (fou == null)
			{
				const int low = 10;

				sprᝡ trailer = CrossTable.ᜋ();
				sprᝡ info = sprₚ.ᜂ(trailer.ᜈ(PdfNamedAction.b("", low))) as sprᝡ;

				if (info == null)
				{
					fou = base.DocumentInformation;
				}
				else
				{
					fou = new PdfDocumentInformation(info, Catalog);
				}
			}

			return fou;
		}

		/// <summary>
		/// Makes sure a form exists, creating an empty one through fpi, so the value returned is
		/// the form that fpi created or found.
		/// </summary>
		internal override LanvoDex.Fields.PdfForm GetForm()
		{
			LanvoDex.Widget.PdfFormWidget form = this.Form as LanvoDex.Widget.PdfFormWidget;

			if (form == null)
			{
				this.fpi();
			}

			return this.Form;
		}

		public override void Dispose()
		{
			ReleaseResources(true);
			System.GC.SuppressFinalize(this);
		}

		void System.IDisposable.Dispose() { this.Dispose(); }

		/// <summary>
		/// fot makes the release run once, so later Dispose, Close or finalizer calls return at
		/// once. Page renderers are disposed only when disposing is true, which the finalizer path
		/// never passes. fon is closed only when fos marks it as owned here, but the references are
		/// cleared either way.
		/// </summary>
		private void ReleaseResources(bool disposing)
		{
			if (this.fot)
			{
				return;
			}

			this.fot = true;

			if (disposing && Pages.Count > 0)
			{
				for (int index = 0; index < Pages.Count; index++)
				{
					PdfPageBase page = Pages[index];
					sprℷ renderer = page.RenderPage;

					if (renderer != null)
					{
						renderer.Dispose();
					}
				}
			}

			if (this.fos && fon != null)
			{
				fon.Close();
				fon.Dispose();
			}

			fon = null;
			fop = null;
			MPages = null;
			foq = null;
		}

		/// <summary>
		/// The sections are cleared before base.Close, and Dispose then releases fon and the page
		/// renderers.
		/// </summary>
		public override void Close(bool dispose)
		{
			this.m_sections = null;
			base.Close(dispose);
			this.Dispose();
		}

		/// <summary>
		/// MemberwiseClone is shallow, so the copy shares fon, the catalog and every cached
		/// collection with the original.
		/// </summary>
		public override object Clone()
		{
			return this.MemberwiseClone();
		}

		/// <summary>
		/// Gets or creates an object under the catalog key and puts a new ahi under a key inside
		/// it. It then walks the kids array of the object that CrossTable.ᜄ returns for a catalog
		/// entry.
		/// </summary>
		internal void fpk()
		{
			const int low = 17;

			sprᝡ labels = Catalog.ᜈ(PdfNamedAction.b("", low)) as sprᝡ;

			if (labels == null)
			{
				labels = new sprᝡ();
				Catalog.ᜀ(PdfNamedAction.b("", low), (ea)labels);
			}

			ahi numbers = new ahi();
			labels.ᜀ(PdfNamedAction.b("", low), (ea)numbers);

			ea pagesReference = Catalog.ᜈ(PdfNamedAction.b("", low));
			sprᝡ pages = CrossTable.ᜄ(pagesReference) as sprᝡ;
			ahi kids = pages.ᜈ(PdfNamedAction.b("", low)) as ahi;

			int pageIndex = 0;
			int index = 0;

			// For each kid, numbers.ᜃ receives the running start index and then the serialized
			// PdfPageNumber from the same slot of fpa, with a default PdfPageNumber used when that
			// slot is null. The index then grows by the size of that kid's own kids array.
			// Example: kids holding 3 and then 2 entries give 0, first label, 3, second label.
			while (index < kids.ᜈ())
			{
				LanvoDex.PdfPageNumber pageNumber = fpa[index];

				if (pageNumber == null)
				{
					pageNumber = new LanvoDex.PdfPageNumber();
				}

				numbers.ᜃ((ea)new wc(pageIndex));

				sprᥰ kidReference = kids.ᜂ(index) as sprᥰ;
				sprᝡ kid = CrossTable.ᜄ((ea)kidReference) as sprᝡ;

				ahi kidPages = kid.ᜈ(PdfNamedAction.b("", low)) as ahi;
				pageIndex += kidPages.ᜈ();

				numbers.ᜃ(((sprṄ)pageNumber).ᜀ());

				index++;
			}
		}

		/// <summary>
		/// foo holds DecryptDocument's result, true only when the loaded file had an encryption
		/// object and the password was accepted.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal override bool __nb90eea43b1018d208bd0d121()
		{
			return this.foo;
		}

		/// <summary>
		/// The stream must be readable and seekable. The object store and sections are created
		/// before the sprₚ is built, and when its ᜌ().ᜍ is false, a sprẩ parse of the stream
		/// produces an offset table that is passed back through ᜀ.
		/// </summary>
		private void LoadDocument(System.IO.Stream stream)
		{
			const int low = 3;

			if (!stream.CanRead || !stream.CanSeek)
			{
				throw new System.ArgumentException(PdfNamedAction.b("", low), PdfNamedAction.b("", low));
			}

			this.fon = stream;

			ec objects = new ec();
			base.ᜀ(objects);

			this.m_sections = new LanvoDex.PdfSectionCollection(this);

			sprₚ crossTable = new sprₚ(stream, this);

			if (!crossTable.ᜌ().ᜍ)
			{
				sprẩ parser = new sprẩ(stream, crossTable.ᜌ());

				System.Collections.Generic.Dictionary<long, sprᾭ.ak> offsets = parser.ᜀ();

				crossTable.ᜌ().ᜀ(offsets, crossTable);
			}

			// The cross table must be installed before DecryptDocument, which reads the trailer
			// and encryption entries through CrossTable. Decryption finishes before CreateCatalog
			// and the information and version reads run.
			base.ᜀ(crossTable);

			this.foo = this.DecryptDocument();

			base.ᜀ(this.CreateCatalog());

			this.SyncDocumentInformation();
			this.ReadFileVersion();
			this.ReadTaggedFlag();

			if (Catalog.ᜆ(PdfNamedAction.b("", low)))
			{
				ea entry = Catalog.ᜈ(PdfNamedAction.b("", low));

				if (entry is ui && (entry as ui).ᜃ())
				{
					this.ProcessCatalogFlag();
				}
			}
		}

		private void ProcessCatalogFlag()
		{
		}

		/// <summary>
		/// FileStructure.TaggedPdf is changed only when the looked-up catalog object contains the
		/// key; otherwise it keeps its current value.
		/// </summary>
		private void ReadTaggedFlag()
		{
			const int low = 10;

			sprᝡ markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", low)) as sprᝡ;

			if (markInfo != null && markInfo.ᜆ(PdfNamedAction.b("", low)))
			{
				ui marked = markInfo.ᜈ(PdfNamedAction.b("", low)) as ui;
				FileStructure.TaggedPdf = marked.ᜃ();
			}
		}

		/// <summary>
		/// true lets a 1.2 header turn incremental update off while the document is loading.
		/// </summary>
		private void ReadFileVersion()
		{
			FileStructure.Version = this.ReadHeaderVersion(true);
		}

		/// <summary>
		/// The result defaults to Version1_5. The string from reader.ᜂ() must start with the
		/// looked-up prefix, and the next string read is then matched against eight table entries
		/// that map in order to Version1_0 through Version1_7. A string with no table entry keeps
		/// the default.
		/// </summary>
		private PdfVersion ReadHeaderVersion(bool updateStructure)
		{
			PdfVersion version = PdfVersion.Version1_5;
			sprᰆ reader = new sprᰆ(fon);
			const int low = 11;

			reader.ᜁ(0L);

			string line = reader.ᜂ();
			int index;

			if (line.StartsWith(PdfNamedAction.b("", low)))
			{
				line = reader.ᜂ();

				if (line != null)
				{
					// The table is built on first use and kept in the static sprᯛ.osn, so every
					// document shares it.
					if (sprᯛ.osn == null)
					{
						Dictionary<string, int> versions =
							new Dictionary<string, int>(8);

						versions.Add(PdfNamedAction.b("", low), 0);
						versions.Add(PdfNamedAction.b("", low), 1);
						versions.Add(PdfNamedAction.b("", low), 2);
						versions.Add(PdfNamedAction.b("", low), 3);
						versions.Add(PdfNamedAction.b("", low), 4);
						versions.Add(PdfNamedAction.b("", low), 5);
						versions.Add(PdfNamedAction.b("", low), 6);
						versions.Add(PdfNamedAction.b("", low), 7);

						sprᯛ.osn = versions;
					}

					if (sprᯛ.osn.TryGetValue(line, out index))
					{
						switch (index)
						{
							case 0:
								{
									version = PdfVersion.Version1_0;
									break;
								}

							case 1:
								{
									version = PdfVersion.Version1_1;
									break;
								}

							case 2:
								{
									version = PdfVersion.Version1_2;
									// Only a 1.2 header read with updateStructure true turns
									// IncrementalUpdate off. The other versions leave
									// FileStructure alone.
									if (updateStructure)
									{
										FileStructure.IncrementalUpdate = false;
									}
									break;
								}

							case 3:
								{
									version = PdfVersion.Version1_3;
									break;
								}

							case 4:
								{
									version = PdfVersion.Version1_4;
									break;
								}

							case 5:
								{
									version = PdfVersion.Version1_5;
									break;
								}

							case 6:
								{
									version = PdfVersion.Version1_6;
									break;
								}

							case 7:
								{
									version = PdfVersion.Version1_7;
									break;
								}
						}
					}
				}
			}

			return version;
		}

		/// <summary>
		/// The sprᡊ wraps CrossTable.ᜊ(), and the two are registered as a pair in PdfObjects before
		/// DetectFormFlag inspects the new catalog.
		/// </summary>
		private sprᡊ CreateCatalog()
		{
			sprᡊ catalog = new sprᡊ(this, CrossTable.ᜊ());

			PdfObjects.ᜀ((ea)CrossTable.ᜊ(), (ea)catalog);

			sprᝡ dictionary = catalog;

			if (dictionary != null)
			{
				this.DetectFormFlag(dictionary);
			}

			return catalog;
		}

		/// <summary>
		/// The catalog value may be a sprᥰ resolved with ᜅ() or a sprᝡ held directly. If the
		/// resolved object has a tested key, ᜄ(true) sets fpc. Nothing here clears fpc.
		/// </summary>
		private void DetectFormFlag(sprᝡ catalog)
		{
			const int low = 18;

			if (catalog.ᜆ(PdfNamedAction.b("", low)))
			{
				if (catalog.ᜈ(PdfNamedAction.b("", low)) is sprᥰ)
				{
					sprᝡ dictionary = (catalog.ᜈ(PdfNamedAction.b("", low)) as sprᥰ).ᜅ() as sprᝡ;

					if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("", low)))
					{
						ᜄ(true);
					}
					else if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("", low)))
					{
						ᜄ(true);
					}
				}
				else if (catalog.ᜈ(PdfNamedAction.b("", low)) is sprᝡ)
				{
					sprᝡ dictionary = catalog.ᜈ(PdfNamedAction.b("", low)) as sprᝡ;

					if (dictionary.ᜆ(PdfNamedAction.b("", low)))
					{
						ᜄ(true);
					}
					else if (dictionary.ᜆ(PdfNamedAction.b("", low)))
					{
						ᜄ(true);
					}
				}
			}

			// Once fpc is set, the second block, which has the same shape, is skipped.
			if (ᜈ())
			{
				return;
			}

			if (catalog.ᜆ(PdfNamedAction.b("", low)))
			{
				if (catalog.ᜈ(PdfNamedAction.b("", low)) is sprᥰ)
				{
					sprᝡ dictionary = (catalog.ᜈ(PdfNamedAction.b("", low)) as sprᥰ).ᜅ() as sprᝡ;

					if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("", low)))
					{
						ᜄ(true);
					}
					else if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("", low)))
					{
						ᜄ(true);
					}
				}
				else if (catalog.ᜈ(PdfNamedAction.b("", low)) is sprᝡ)
				{
					sprᝡ dictionary = catalog.ᜈ(PdfNamedAction.b("", low)) as sprᝡ;

					if (dictionary.ᜆ(PdfNamedAction.b("", low)))
					{
						ᜄ(true);
					}
					else if (dictionary.ᜆ(PdfNamedAction.b("", low)))
					{
						ᜄ(true);
					}
				}
			}
		}

		/// <summary>
		/// The trailer entry goes straight to sprₚ.ᜂ when it is a sprᥰ; any other value is first
		/// wrapped in a new sprᥰ.
		/// </summary>
		private void SyncDocumentInformation()
		{
			const int high = 0;

			sprᝡ info = null;
			ea infoEntry = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", high));

			if (infoEntry != null)
			{
				if (infoEntry is sprᥰ)
				{
					info = sprₚ.ᜂ(infoEntry) as sprᝡ;
				}
				else
				{
					sprᥰ reference = new sprᥰ(infoEntry);
					info = sprₚ.ᜂ((ea)reference) as sprᝡ;
				}
			}

			// Only for an encrypted document with catalog XMP metadata, each info entry that
			// exists is replaced by the matching XMP value when that value is non-empty and
			// differs from the stored string. The two dates are written using a format string from
			// PdfNamedAction.b.
			if (info != null && this.foo && Catalog.ᜊ() != null)
			{
				LanvoDex.Xmp.XmpMetadata metadata = Catalog.ᜊ();

				if (info.ᜆ(PdfNamedAction.b("", high)) &&
					metadata.PDFSchema != null &&
					metadata.PDFSchema.ᜅ() != string.Empty &&
					metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", high)) as gs).ᜆ())
				{
					info.ᜀ(PdfNamedAction.b("", high), (ea)new gs(metadata.PDFSchema.ᜅ()));
				}

				if (info.ᜆ(PdfNamedAction.b("", high)) &&
					metadata.DublinCoreSchema.ᜍ().ᜄ() != null &&
					metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty &&
					metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", high)) as gs).ᜆ())
				{
					info.ᜀ(PdfNamedAction.b("", high), (ea)new gs(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
				}

				if (info.ᜆ(PdfNamedAction.b("", high)) &&
					metadata.DublinCoreSchema != null &&
					metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty &&
					metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", high)) as gs).ᜆ())
				{
					info.ᜀ(PdfNamedAction.b("", high), (ea)new gs(metadata.DublinCoreSchema.ᜂ().ᜀ()));
				}

				if (info.ᜆ(PdfNamedAction.b("", high)) &&
					metadata.BasicSchema != null &&
					metadata.BasicSchema.ᜌ() != string.Empty &&
					metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", high)) as gs).ᜆ())
				{
					info.ᜀ(PdfNamedAction.b("", high), (ea)new gs(metadata.BasicSchema.ᜌ()));
				}

				if (info.ᜆ(PdfNamedAction.b("", high)) &&
					metadata.BasicSchema != null &&
					metadata.BasicSchema.ᜅ().ToString() != string.Empty &&
					metadata.BasicSchema.ᜅ().ToString() != (info.ᜈ(PdfNamedAction.b("", high)) as gs).ᜆ())
				{
					DateTime created = metadata.BasicSchema.ᜅ();
					info.ᜀ(PdfNamedAction.b("", high), (ea)new gs(created.ToString(PdfNamedAction.b("", high))));
				}

				if (info.ᜆ(PdfNamedAction.b("", high)) &&
					metadata.BasicSchema != null &&
					metadata.BasicSchema.ᜋ().ToString() != string.Empty &&
					metadata.BasicSchema.ᜋ().ToString() != (info.ᜈ(PdfNamedAction.b("", high)) as gs).ᜆ())
				{
					DateTime modified = metadata.BasicSchema.ᜋ();
					info.ᜀ(PdfNamedAction.b("", high), (ea)new gs(modified.ToString(PdfNamedAction.b("", high))));
				}
			}

			// fou is rebuilt from the info object whether or not it was encrypted, and it is
			// registered in PdfObjects against the info object.
			if (info != null)
			{
				fou = new PdfDocumentInformation(info, Catalog);
				PdfObjects.ᜀ((ea)info, ((sprṄ)fou).ᜀ());
			}
		}

		/// <summary>
		/// Returns false when CrossTable has no encryption object. Otherwise a trailer without the
		/// ID entry throws, and fom becomes string.Empty when no password was given. An aix is set
		/// up from the encryption object, using the looked-up ui value when present, and its ᜀ(fom,
		/// gs from ids.ᜂ(0)) must return true. If it does not, the document is closed and
		/// PdfDocumentException is thrown.
		/// </summary>
		private bool DecryptDocument()
		{
			const int high = 9;

			bool encrypted = false;
			sprᝡ trailer = CrossTable.ᜋ();
			sprᝡ encryptDictionary = CrossTable.ᜇ();

			if (encryptDictionary != null)
			{
				if (this.fom == null)
				{
					this.fom = string.Empty;
				}

				ea idEntry = trailer.ᜈ(PdfNamedAction.b("", high));

				if (idEntry == null)
				{
					throw new PdfDocumentException(PdfNamedAction.b("", high));
				}

				ahi ids = idEntry as ahi;
				gs firstId = ids.ᜂ(0) as gs;

				encrypted = true;

				aix encryptor = new aix();

				if (encryptDictionary.ᜆ(PdfNamedAction.b("", high)))
				{
					encryptor.ᜁ((encryptDictionary.ᜈ(PdfNamedAction.b("", high)) as ui).ᜃ());
				}

				encryptor.ᜁ(encryptDictionary);

				if (!encryptor.ᜀ(this.fom, firstId))
				{
					this.Close(true);
					throw new PdfDocumentException(PdfNamedAction.b("", high));
				}

				// After a successful check, a PdfSecurity holding the encryptor is installed on
				// the base and the encryptor is handed to CrossTable.
				encryptDictionary.ᜃ(false);

				PdfSecurity security = new PdfSecurity();
				security.Encryptor = encryptor;
				base.ᜀ(security);

				this.CrossTable.ᜀ(encryptor);
			}

			return encrypted;
		}

		/// <summary>
		/// Resolves the catalog value through sprₚ.ᜂ. When the catalog has the tested key and the
		/// fields array, taken from that object when it has one, has ᜈ() equal to zero, the object
		/// is resolved again from the catalog.
		/// </summary>
		private sprᝡ GetAcroFormDictionary()
		{
			const int high = 14;

			sprᡊ catalog = this.Catalog;

			sprᝡ acroForm = sprₚ.ᜂ(catalog.ᜈ(PdfNamedAction.b("", high))) as sprᝡ;

			ahi fields = new ahi();

			if (acroForm != null && acroForm.ᜆ(PdfNamedAction.b("", high)))
			{
				fields = acroForm.ᜈ(PdfNamedAction.b("", high)) as ahi;
			}

			if (catalog.ᜆ(PdfNamedAction.b("", high)) && fields.ᜈ() == 0)
			{
				acroForm = sprₚ.ᜂ(catalog.ᜈ(PdfNamedAction.b("", high))) as sprᝡ;
			}

			return acroForm;
		}

		private sprᝡ GetNamesDictionary()
		{
			const int high = 6;

			sprᡊ catalog = this.Catalog;

			sprᝡ names = sprₚ.ᜂ(catalog.ᜈ(PdfNamedAction.b("", high))) as sprᝡ;

			return names;
		}

		/// <summary>
		/// fpk runs only after ᜀ(PdfPageNumber) has set fpb. CrossTable then writes through writer,
		/// and a uj built on the writer is passed to base.ᜀ, the call LoadDocument makes with an
		/// ec.
		/// </summary>
		private void WriteDocument(sprᰝ writer)
		{
			writer.ᜀ((PdfDocumentBase)this);

			if (this.fpb)
			{
				this.fpk();
			}

			CrossTable.ᜅ(writer);
			uj objects = new uj(writer);

			base.ᜀ(objects);
		}

		/// <summary>
		/// The whole of fon is copied from position 0, so appended output follows the original file
		/// bytes unchanged.
		/// </summary>
		private void WriteOriginalContent(sprᰝ writer)
		{
			long length = this.fon.Length;
			byte[] buffer = new byte[length];

			this.fon.Position = 0L;
			this.fon.Read(buffer, 0, (int)length);
			writer.ᜀ(buffer);
		}

		/// <summary>
		/// Reads the entire input from position 0, drops the trailing zero bytes, and returns a new
		/// MemoryStream holding the rest. Example: a 10-byte input ending in three zero bytes gives
		/// a 7-byte stream.
		/// </summary>
		private System.IO.Stream TrimTrailingZeros(System.IO.Stream stream)
		{
			byte[] buffer = new byte[stream.Length];
			stream.Position = 0L;
			stream.Read(buffer, 0, buffer.Length);

			int last = buffer.Length - 1;

			while (buffer[last] == 0)
			{
				last--;
			}

			byte[] content = new byte[last + 1];

			System.Array.Copy(buffer, content, last + 1);

			MemoryStream result = new System.IO.MemoryStream();
			result.Write(content, 0, content.Length);

			buffer = null; content = null;

			return result;
		}
	}
}
