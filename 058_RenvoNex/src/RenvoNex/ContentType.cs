/*
 * Parses and rebuilds a MIME content-type value, split into media type, subtype and a parameter
 * collection. The constructor normalises and stores the raw string and ParseValue splits it; edits
 * through properties or parameters mark the value changed, so ToString rebuilds the raw string
 * from the parts. WriteHeader and SetRawValue push that string into an Outlook header collection,
 * with isWritten recording whether the header holds the current value.
 */
using System;
using System.Collections.Specialized;
using System.Text;

namespace RenvoNex
{
	public class ContentType
	{
		public ContentType() : this("application/octet-stream")
		{
		}

		public ContentType(string contentType)
		{
			if (contentType != null)
			{
				if (contentType == string.Empty)
				{
					throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "contentType"), "contentType");
				}
				// Surrounding spaces are stripped, a leading tab trims tabs from both ends, and a
				// value starting with ';' gets "text/plain" in front, so " ; charset=x" becomes
				// "text/plain; charset=x".
				if (contentType.StartsWith(" ") || contentType.EndsWith(" "))
				{
					contentType = contentType.Trim();
				}
				if (contentType.StartsWith("\t"))
				{
					contentType = contentType.Trim(new char[]
					{
						'\t'
					});
				}
				if (contentType.StartsWith(";"))
				{
					contentType = string.Format("text/plain{0}", contentType);
				}
				this.isModified = true;
				// A bare "text", in any case, is widened to "text/plain" because ParseValue
				// requires a '/' after the media type.
				if (string.Equals(contentType, "text", StringComparison.InvariantCultureIgnoreCase))
				{
					this.rawValue = "text/plain";
				}
				else
				{
					this.rawValue = contentType;
				}
				this.ParseValue();
				return;
			}
			throw new ArgumentNullException("contentType");
		}

		public string Boundary
		{
			get
			{
				return this.Parameters["boundary"];
			}
			set
			{
				if (value != null)
				{
					if (value != string.Empty)
					{
						this.Parameters["boundary"] = value;
						return;
					}
				}
				this.Parameters.Remove("boundary");
			}
		}

		public string CharSet
		{
			get
			{
				return this.Parameters["charset"];
			}
			set
			{
				if (value != null)
				{
					if (value != string.Empty)
					{
						this.Parameters["charset"] = value;
						return;
					}
				}
				this.Parameters.Remove("charset");
			}
		}

		public string MediaType
		{
			get
			{
				return this.mediaType + "/" + this.subType;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				if (value == string.Empty)
				{
					throw new ArgumentException("This property can not be an empty string.", "value");
				}
				// The value must be a token, a '/', then a token with nothing left over, so
				// "text/html" is accepted while "text" or "text/" throw FormatException.
				int index = 0;
				this.mediaType = AddressParser.ReadToken(value, ref index, null);
				if (this.mediaType.Length == 0)
				{
					throw new FormatException("Invalid media type.");
				}
				if (index >= value.Length)
				{
					throw new FormatException("Invalid media type.");
				}
				if (value[index++] != '/')
				{
					throw new FormatException("Invalid media type.");
				}
				this.subType = AddressParser.ReadToken(value, ref index, null);
				if (this.subType.Length == 0)
				{
					throw new FormatException("Invalid media type.");
				}
				if (index < value.Length)
				{
					throw new FormatException("Invalid media type.");
				}
				// Only the parts change here; the next ToString rebuilds rawValue because
				// IsChanged is now true, and WriteHeader will emit again.
				this.isModified = true;
				this.isWritten = false;
			}
		}

		public string Name
		{
			get
			{
				string text = this.Parameters["name"];
				if (text == null)
				{
					text = string.Empty;
				}
				if (AsciiValidator.IsAscii(text))
				{
					return AsciiValidator.Decode(text);
				}
				return text;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					this.Parameters.Remove("name");
					return;
				}
				// ASCII names are stored as given; others are encoded with UTF-8 and the transfer
				// encoding AsciiValidator picks for it.
				if (AsciiValidator.IsAscii(value, true))
				{
					this.Parameters["name"] = value;
					return;
				}
				Encoding encoding = Encoding.GetEncoding("utf-8");
				this.Parameters["name"] = AsciiValidator.EncodeWord(value, encoding, AsciiValidator.GetTransferEncoding(encoding));
			}
		}

		public StringDictionary Parameters
		{
			get
			{
				// A collection is created on demand only when there is no raw value; once a raw
				// value is set, ParseValue has already supplied one.
				if (this.parameterCollection == null && this.rawValue == null)
				{
					this.parameterCollection = new ParameterCollection();
				}
				return this.parameterCollection;
			}
		}

		internal bool IsChanged
		{
			get
			{
				if (this.isModified)
				{
					return true;
				}
				if (this.parameterCollection == null)
				{
					return false;
				}
				return this.parameterCollection.IsModified;
			}
		}

		public override string ToString()
		{
			// The cached raw string is returned unless it was never set or a part was edited;
			// rebuilding clears both change flags and isWritten.
			if (this.rawValue == null || this.IsChanged)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append(this.mediaType);
				sb.Append('/');
				sb.Append(this.subType);
				foreach (string text in this.Parameters.Keys)
				{
					sb.Append("; ");
					sb.Append(text);
					sb.Append('=');
					try
					{
						AddressParser.AppendToken(this.parameterCollection[text], sb);
					}
					catch (FormatException)
					{
					}
				}
				this.rawValue = sb.ToString();
				this.isModified = false;
				this.parameterCollection.IsModified = false;
				this.isWritten = false;
			}
			return this.rawValue;
		}

		public override bool Equals(object rparam)
		{
			// Comparison is on the rendered strings, ignoring case, so any object whose ToString
			// matches counts as equal; GetHashCode uses the same case-insensitive comparer to stay
			// consistent.
			return rparam != null && string.Compare(this.ToString(), rparam.ToString(), StringComparison.OrdinalIgnoreCase) == 0;
		}

		public override int GetHashCode()
		{
			return StringComparer.OrdinalIgnoreCase.GetHashCode(this.ToString());
		}

		/// <summary>
		/// Replaces the value with one read from elsewhere, reparses it and writes the rebuilt
		/// string straight into the headers, marking it written.
		/// </summary>
		internal void SetRawValue(string value, Outlook.OutlookHeaderCollection headers)
		{
			this.rawValue = value;
			this.ParseValue();
			headers.SetHeader(HeaderNames.GetName(ErrorCode4.ContentType), this.ToString());
			this.isWritten = true;
		}

		internal void WriteHeader(Outlook.OutlookHeaderCollection headers, bool force)
		{
			// Writes only when something changed, nothing has been written yet, or the caller
			// forces it.
			if (this.IsChanged || !this.isWritten || force)
			{
				headers.SetHeader(HeaderNames.GetName(ErrorCode4.ContentType), this.ToString());
				this.isWritten = true;
			}
		}

		internal ContentType Clone()
		{
			// The parameterless constructor supplies a fresh parameter collection, into which this
			// instance's parameters are copied key by key after the scalar fields.
			ContentType contentType = new ContentType();
			contentType.mediaType = this.mediaType;
			contentType.subType = this.subType;
			contentType.rawValue = this.rawValue;
			contentType.isModified = this.isModified;
			contentType.isWritten = this.isWritten;
			foreach (string text in this.parameterCollection.Keys)
			{
				contentType.parameterCollection[text] = this.parameterCollection[text];
			}
			return contentType;
		}

		private void ParseValue()
		{
			int index = 0;
			Exception ex = null;
			this.parameterCollection = new ParameterCollection();
			try
			{
				this.mediaType = AddressParser.ReadToken(this.rawValue, ref index, null);
				// For "image" the token is read but no '/' follows, so ex is set and the subtype
				// and parameters are not parsed.
				if (string.IsNullOrEmpty(this.mediaType) || index >= this.rawValue.Length || this.rawValue[index++] != '/')
				{
					ex = new FormatException("Invalid content type.");
				}
				if (ex == null)
				{
					this.subType = AddressParser.ReadToken(this.rawValue, ref index, null);
					if (string.IsNullOrEmpty(this.subType))
					{
						ex = new FormatException("Invalid content type.");
					}
				}
				if (ex == null)
				{
					this.parameterCollection.Parse(this.rawValue, index);
				}
				this.parameterCollection.IsModified = false;
			}
			catch (FormatException)
			{
				// Format errors, whether thrown by the parser or found above, surface only when
				// Bootstrap.IsReady; otherwise they are ignored and the fields keep whatever was
				// parsed so far.
				if (Bootstrap.IsReady)
				{
					throw new FormatException("Invalid content type.");
				}
				return;
			}
			if (ex != null && Bootstrap.IsReady)
			{
				throw new FormatException("Invalid content type.");
			}
		}

		private const string DefaultMediaType = "application/octet-stream";

		internal ParameterCollection parameterCollection;

		private string mediaType;

		private string subType;

		private bool isModified;

		private string rawValue;

		private bool isWritten;
	}
}
