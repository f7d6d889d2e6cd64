using System;
using System.IO;

namespace RenvoNex
{
	/// <summary>
	/// A thin wrapper that passes data, content id, content type and disposition fields through to
	/// a single AttachmentPart.
	/// </summary>
	public class Attachment : IDisposable
	{
		internal Attachment(AttachmentPart part)
		{
			this.part = part;
		}

		public Attachment(string filePath)
		{
			this.part = new AttachmentPart(filePath);
		}

		public Attachment(Stream stream)
		{
			// A stream given with no name gets an empty name.
			this.part = new AttachmentPart(stream, string.Empty);
		}

		public Attachment(Stream stream, string name)
		{
			this.part = new AttachmentPart(stream, name);
		}

		public Attachment(string filePath, ContentType contentType)
		{
			this.part = new AttachmentPart(filePath, contentType);
		}

		public Attachment(Stream stream, ContentType contentType)
		{
			this.part = new AttachmentPart(stream, contentType);
		}

		public Stream Data
		{
			get
			{
				return this.part.GetData();
			}
			set
			{
				this.part.SetData(value);
			}
		}

		public string ContentId
		{
			get
			{
				return this.part.GetContentId();
			}
			set
			{
				this.part.SetContentId(value);
			}
		}

		public ContentType ContentType
		{
			get
			{
				return this.part.GetContentType();
			}
			set
			{
				this.part.SetContentType(value);
			}
		}

		public string DispositionType
		{
			get
			{
				// Disposition type and size are stored on the part's disposition; the file name is
				// written there too and read with the content type's name as the fallback.
				return this.part.Disposition.GetDispositionType();
			}
			set
			{
				this.part.Disposition.SetDispositionType(value);
			}
		}

		public string FileName
		{
			get
			{
				// The part's name: the disposition's file name, else the content type's name (a new
				// attachment and one read from a .msg carry only the latter until the part is written).
				return this.part.Name;
			}
			set
			{
				this.part.Disposition.SetFileName(value);
			}
		}

		public long Size
		{
			get
			{
				return this.part.Disposition.GetSize();
			}
			set
			{
				this.part.Disposition.SetSize(value);
			}
		}

		internal Attachment Copy()
		{
			// The copy wraps a clone of the part, so it can be disposed on its own.
			return new Attachment(this.part.Clone());
		}

		internal AttachmentPart GetStore()
		{
			return this.part;
		}

		public void Dispose()
		{
			// Disposing is passed on to the part; calling it more than once relies on the part
			// allowing that.
			if (this.part != null)
			{
				this.part.Dispose();
			}
		}

		private AttachmentPart part;
	}
}
