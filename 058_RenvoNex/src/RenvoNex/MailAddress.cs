/*
 * Holds an e-mail address as raw text, as a local part and host split at '@', and as a display
 * name kept in both decoded and encoded form, with an optional encoding. Strict constructors and
 * the Address setter run Parse: ParseAddress pulls out a quoted or angle-bracketed name and the
 * address, then SetDefaultEncoding derives encodedDisplayName from displayName. Tolerant paths
 * skip parsing and only split at '@'. displayName must be assigned before Parse, because
 * ParseAddress keeps an existing name and SetDefaultEncoding reads it. The DisplayName and Address
 * getters fill null fields lazily, and ToString, Equals, GetHashCode and ToEncodedHeader all
 * depend on whether encodedDisplayName is empty.
 */
using System;
using System.Linq;
using System.Text;

namespace RenvoNex
{
    /// <summary>
    /// Represents an e-mail address.
    /// </summary>
    public class MailAddress : IMailAddress
    {
		#region Fields

		/// <summary>
		/// Decoded friendly name; SetDefaultEncoding strips one pair of surrounding quotes and
		/// trims it.
		/// </summary>
		private string displayName;

		/// <summary>
		/// Stays null for plain ASCII names; SetDefaultEncoding switches it to UTF-8 when a
		/// non-ASCII name has to be encoded.
		/// </summary>
		private Encoding encoding;

		/// <summary>
		/// Header form of the name; when it is empty, ToString and ToEncodedHeader print the
		/// address alone.
		/// </summary>
		private string encodedDisplayName;

		/// <summary>
		/// When null, the Address getter rebuilds it from localAddress and host.
		/// </summary>
		private string address;

		/// <summary>
		/// Text before the first '@'; left untouched when the address has no '@'.
		/// </summary>
		private string localAddress;

		private string host;

		#endregion
        /// <summary>
        /// Initializes a new instance of the MailAddress with the specified address.
        /// </summary>
        /// <param name="address">The string representing the address of an e-mail sender or recipient.</param>
        public MailAddress(string address)
            : this(address, null, null)
        {
        }

		/// <summary>
        /// Initializes a new instance of the MailAddress with the specified address and display name.
        /// </summary>
        public MailAddress(string address, string displayName)
            : this(address, displayName, null)
        {
        }

        /// <summary>
        /// Passes an empty display name, so SetDefaultEncoding returns early and no encoded name is
        /// set.
        /// </summary>
        internal MailAddress(string address, bool tolerant)
            : this(address, string.Empty, tolerant)
        {
        }

        internal MailAddress(string address, string displayName, bool tolerant)
        {
            // Tolerant mode never throws: null becomes empty and nothing is parsed, so "bob" with
            // no '@' leaves User and Host null.
            if (tolerant)
            {
                if (address == null)
                {
                    address = String.Empty;
                }

                this.encoding = null;
                this.displayName = displayName;
                this.encodedDisplayName = null;
                this.address = address;
                SetUserAndHost(address);
                SetDefaultEncoding(this.encoding);
            }
            else
            {
                // The caller's display name is stored before Parse, so it wins over any name
                // embedded in the address text.
                if (string.IsNullOrEmpty(address))
                {
                    throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "address"), "address");
                }

                this.encoding = null;
                this.displayName = displayName;
                Parse(address, this.encoding);
            }
        }

        internal MailAddress(string address, string displayName, Encoding encoding, bool tolerant)
        {
            this.encoding = encoding;
            this.displayName = displayName;

            // With a non-null encoding, SetDefaultEncoding runs EncodeWords even for an ASCII
            // name, since its shortcut needs encoding to be null.
            if (tolerant)
            {
                if (address == null)
                {
                    address = String.Empty;
                }

                this.address = address;
                SetUserAndHost(address);
                SetDefaultEncoding(encoding);
            }
            else
            {
                if (string.IsNullOrEmpty(address))
                {
                    throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "address"), "address");
                }

                Parse(address, encoding);
            }
        }

		/// <summary>
		/// Null and empty input raise different exception types, unlike the tolerant constructors.
		/// </summary>
		internal MailAddress(string address, string displayName, Encoding encoding)
		{
			if (address == null)
			{
				throw new ArgumentNullException("address");
			}
			else if (address == string.Empty)
			{
				throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "address"), "address");
			}

			this.encoding = encoding;
			this.displayName = displayName;

			Parse(address, encoding);
		}

		internal MailAddress(string address, string displayName, uint nonsense)
		{
			// The incoming name is treated as already encoded, and the address is only split at
			// '@', never parsed.
			this.encodedDisplayName = displayName;
			this.address = address;
			// ExtractEncoding takes the name by ref, so DecodeWords on the next line receives
			// whatever value it leaves there.
			this.encoding = Bootstrap.IsReady ? AsciiValidator.GetStringEncoding(displayName) : AsciiValidator.ExtractEncoding(ref displayName);
			this.displayName = AsciiValidator.DecodeWords(displayName);
			SetUserAndHost(address);
		}

		internal MailAddress(EmailAddressType headerValue)
		{
			if (headerValue == null)
			{
				throw new ArgumentNullException("emailAddress");
			}

			// The address and name are copied, then User, Host and the encoded name are derived
			// from them.
			this.address = headerValue.EmailAddress;
			this.displayName = headerValue.DisplayName;
			SetUserAndHost(this.address);
			SetDefaultEncoding(this.encoding);
		}

		private MailAddress()
		{
		}

		#region Properties
		public string DisplayName
		{
			get
			{
				// Decoded lazily from the encoded form; with no encoded name the result is an
				// empty string, never null.
				if (displayName == null)
				{
					this.displayName = !string.IsNullOrEmpty(this.encodedDisplayName) ? 
					            		AsciiValidator.DecodeWords(this.encodedDisplayName) 
					            		: string.Empty;
				}
				return displayName;
			}
			set
			{
				// The stale encoded form is cleared first, then SetDefaultEncoding derives a new
				// one from the assigned name.
				this.encodedDisplayName = null;
				this.displayName = value;
				SetDefaultEncoding(this.encoding);
			}
		}
		
		public string User 
		{
		    get { return this.localAddress; } 
		}
		
		public string Host 
		{ 
			get { return this.host; } 
		}
		
		public string Address
		{
			get
			{
				// The rebuild only happens when both User and Host are set, so the result can
				// still be null.
				if (this.address == null)
				{
					ReconstructEmailAddress();
				}

				return this.address;
			}
			set
			{
				// Both parts are cleared before reparsing, because SetUserAndHost leaves them
				// unchanged when the new value has no '@'.
				this.host = null;
				this.localAddress = null;
				Parse(value, this.encoding);
			}
		}

		internal string SmtpAddress
		{
			get
			{
				StringBuilder smtpAddress = new StringBuilder();
				smtpAddress.Append('<');
				smtpAddress.Append(Address);
				smtpAddress.Append('>');
				return smtpAddress.ToString();
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Defines an implicit conversion of a string to a <see cref="MailAddress"/>.
		/// </summary>
		/// <param name="address">The e-mail address.</param>
		/// <returns>An instance of a <see cref="MailAddress"/> class.</returns>
		/// <exception cref="ArgumentNullException">Thrown when address is null or empty.</exception>
		public static implicit operator MailAddress(string address)
		{
			if (string.IsNullOrEmpty(address))
			{
				throw new ArgumentNullException("address");
			}

			return new MailAddress(address);
		}

		/// <summary>
		/// Defines an implicit conversion of a <see cref="MailAddressCollection"/> to a <see cref="MailAddress"/>.
		/// </summary>
		/// <param name="addresses">The mailbox address collection.</param>
		/// <returns>The first instance of the <see cref="MailAddress"/> class.</returns>
		/// <exception cref="ArgumentNullException">Thrown when <see cref="MailAddressCollection"/> is null or empty.</exception>
		public static implicit operator MailAddress(MailAddressCollection addresses)
		{
			if (addresses == null)
			{
				throw new ArgumentNullException("addresses");
			}

			if (addresses.Count < 1)
			{
				throw new ArgumentNullException("addresses");
			}

			// Returns a copy of the first entry, so changes to the result do not reach the
			// collection's item.
			return addresses[0].Clone();
		}

		/// <summary>
		/// Gets the friendly name (if any) followed by the address.
		/// </summary>
		/// <returns>The string to render.</returns>
		public override string ToString()
		{
			if (string.IsNullOrEmpty(this.encodedDisplayName))
			{
				return Address;
			}

			StringBuilder sb = new StringBuilder();
			sb.Append('"');
			sb.Append(DisplayName);
			sb.Append("\"");

			if (!string.IsNullOrEmpty(Address))
			{
				sb.Append(" <");
				sb.Append(Address);
				sb.Append('>');
			}

			return sb.ToString();
		}

		/// <summary>
		/// Determines whether the specified <see cref="MailAddress"/> is equal to this one.
		/// </summary>
		/// <param name="value">The specified <see cref="MailAddress"/> to compare.</param>
		/// <returns><c>true</c> if the address and friendly name are both equal, otherwise <c>false</c>.</returns>
		public override bool Equals(object value)
		{
			if (value == null)
			{
				return false;
			}

			// Compares rendered strings case-insensitively, so the display name matters and any
			// object whose ToString matches counts as equal.
			return this.ToString().Equals(value.ToString(), StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Gets the hash code.
		/// </summary>
		/// <returns>The hash code value.</returns>
		public override int GetHashCode()
		{
			// Uses the same comparer and string as Equals, so instances that are equal also share
			// a hash code.
			return StringComparer.InvariantCultureIgnoreCase.GetHashCode(ToString());
		}

		/// <summary>
		/// Never throws on malformed input: if parsing fails, the raw text is kept and split at
		/// '@'.
		/// </summary>
		internal static MailAddress CreateFromParts(string address, string displayName, bool tolerant)
		{
			if (string.IsNullOrEmpty(address))
			{
				address = String.Empty;
			}
			MailAddress mAddress = new MailAddress();
			mAddress.encoding = null;
			mAddress.displayName = displayName;
			if (address.Length > 0)
			{
				try
				{
					mAddress.Parse(address, null);
				}
				catch
				{
					mAddress.address = address;
					mAddress.SetUserAndHost(address);
					mAddress.SetDefaultEncoding(null);
				}
			}
			else
			{
				mAddress.address = address;
				mAddress.SetUserAndHost(address);
				mAddress.SetDefaultEncoding(null);
			}

			return mAddress;
		}

		/// <summary>
		/// Same fallback as CreateFromParts, but the given encoding is stored and used to encode
		/// the name.
		/// </summary>
		internal static MailAddress CreateWithEncoding(string address, string displayName, bool tolerant, Encoding encoding)
		{
			if (string.IsNullOrEmpty(address))
			{
				address = String.Empty;
			}
			MailAddress mAddress = new MailAddress();
			mAddress.encoding = encoding;
			mAddress.displayName = displayName;
			if (address.Length > 0)
			{
				try
				{
					mAddress.Parse(address, encoding);
				}
				catch
				{
					mAddress.address = address;
					mAddress.SetUserAndHost(address);
					mAddress.SetDefaultEncoding(encoding);
				}
			}
			else
			{
				mAddress.address = address;
				mAddress.SetUserAndHost(address);
				mAddress.SetDefaultEncoding(encoding);
			}

			return mAddress;
		}

		internal MailAddress Clone()
		{
			// Field-by-field copy with no reparsing; the Encoding instance is shared by reference.
			return new MailAddress
				{
                    displayName = this.displayName,
					encoding = this.encoding,
					encodedDisplayName = this.encodedDisplayName,
                    address = this.address,
                    localAddress = this.localAddress,
					host = this.host
				};
		}

		/// <summary>
		/// Overwrites every field with the source's values, nulls included.
		/// </summary>
		internal void CopyFrom(MailAddress address)
		{
			this.address = address.address;
			this.encoding = address.encoding;
			this.encodedDisplayName = address.encodedDisplayName;
			this.displayName = address.displayName;
			this.localAddress = address.localAddress;
			this.host = address.host;
		}

		internal void ApplyEncoding(Encoding encoding)
		{
			// Does nothing when the name is null or ASCII, so the encoding stays as it was.
			if (this.displayName == null)
			{
				return;
			}

			if (AsciiValidator.IsAscii(this.displayName, false))
			{
				return;
			}

			try
			{
				this.encoding = encoding;
				SetDefaultEncoding(this.encoding);
				// SetDefaultEncoding picks UTF-8 only when the trimmed name is non-empty, so this
				// covers a name that trimmed down to nothing.
				if (this.encoding == null)
				{
					this.encoding = Encoding.GetEncoding("utf-8");
				}
			}
			catch
			{
				// When setting the encoding or re-encoding throws, UTF32Encoding is the fallback.
				this.encoding = new UTF32Encoding();
			}
		}

		internal string ToEncodedHeader()
		{
			string s;

			if (string.IsNullOrEmpty(this.encodedDisplayName))
			{
				s = Address;
			}
			else
			{
				StringBuilder sb = new StringBuilder();
				try
				{
					// If folding the stored encoded name throws, the name is re-encoded from
					// displayName and folded again.
					AddressParser.NormalizeFolding(this.encodedDisplayName, sb);
				}
				catch
				{
					sb = new StringBuilder();
					this.encodedDisplayName = AsciiValidator.EncodeWords(this.displayName, this.encoding, AsciiValidator.GetEncodingType(this.encoding));
					AddressParser.NormalizeFolding(this.encodedDisplayName, sb);
				}
				// Turns backslash-escaped CR and LF pairs back into a plain CRLF.
				sb.Replace("\\\r\\\n", "\r\n");

				if (!string.IsNullOrEmpty(this.address))
				{
					sb.Append(" <");
					sb.Append(Address);
					sb.Append('>');
				}
				s = sb.ToString();
			}

			// An address with special characters replaces the whole result with "Name <address>"
			// (or just the address), encoded and folded as one value.
			if (!string.IsNullOrEmpty(this.address) && HasSpecialCharacters(this.address))
			{
				string displayLabel;
				if (!string.IsNullOrEmpty(DisplayName))
				{
					displayLabel = string.Format("{0} <{1}>", DisplayName, Address);
				}
				else
				{
					displayLabel = Address;
				}
				StringBuilder encoded = new StringBuilder();
				string words = AsciiValidator.EncodeWords(displayLabel, this.encoding, AsciiValidator.GetEncodingType(this.encoding));
				AddressParser.NormalizeFolding(words, encoded);
				s = encoded.ToString();
			}

			return s;
		}

		/// <summary>
		/// Reads the raw fields rather than the Address getter, so a null address is not rebuilt
		/// here.
		/// </summary>
		internal EmailAddressType ToEmailAddressRecord()
		{
			return new EmailAddressType()
				{
					EmailAddress = address,
					DisplayName = displayName
				};
		}

		private void Parse(string address, Encoding encoding)
		{
			// Parsing comes first, because SetDefaultEncoding works on the displayName that
			// ParseAddress may fill in.
			ParseAddress(address);
			SetDefaultEncoding(encoding);
		}

		private void SetDefaultEncoding(Encoding encoding)
		{
			if (!string.IsNullOrEmpty(this.displayName))
			{
				// Length > 1 stops a lone '"' from counting as both the opening and closing quote;
				// "\" Bob \"" becomes "Bob".
				if (this.displayName.Length > 1 && this.displayName[0] == '"' && this.displayName[this.displayName.Length - 1] == '"')
				{
					this.displayName = this.displayName.Substring(1, this.displayName.Length - 2);
				}
				this.displayName = this.displayName.Trim();
			}

			if (string.IsNullOrEmpty(this.displayName))
			{
				return;
			}

			// An ASCII name with no encoding is used directly as its own encoded form.
			if (AsciiValidator.IsAscii(this.displayName, false) && this.encoding == null)
			{
				this.encodedDisplayName = this.displayName;
				return;
			}

			if (this.encoding == null)
			{
				this.encoding = Encoding.GetEncoding("utf-8");
			}

			this.encodedDisplayName = AsciiValidator.EncodeWords(this.displayName, this.encoding, AsciiValidator.GetEncodingType(this.encoding));
			StringBuilder sb = new StringBuilder();
			int i = 0;
			// Soft breaks ("=" plus newline) are removed before folding, and the "= " plus newline
			// sequences that folding produces are then turned back into "=" plus newline.
			AddressParser.NormalizeFoldingHeaderValue(this.encodedDisplayName.Replace("=" + Environment.NewLine, string.Empty), ref i, sb, true);
		    this.encodedDisplayName = sb.ToString().Replace("= " + Environment.NewLine, "=" + Environment.NewLine);
		}

		private bool HasSpecialCharacters(string text)
		{
			foreach (char ch in text)
			{
				if (AddressParser.IsSpecialCharacter(ch))
				{
					return true;
				}
			}
			return false;
		}

		#region Parse
		private void SetUserAndHost(string address)
		{
			if (address == null)
			{
				return;
			}

			// Splits at the first '@': "a@b@c" gives User "a" and Host "b@c".
			int index = address.IndexOf('@');
			if (index > -1)
			{
				this.localAddress = address.Substring(0, index);
				this.host = address.Substring(index + 1);
			}
		}

		private void ParseAddress(string address)
		{
			string name = null;
			int index = address.IndexOf('"');

			// A quote is only allowed as the first character; one found later throws.
			if (index > 0)
			{
				throw new FormatException("Invalid email address.");
			}

			if (index == 0)
			{
				index = address.IndexOf('"', 1);
				if (index < 0)
				{
					throw new FormatException("Invalid email address.");
				}

				name = address.Substring(1, index - 1);
				if (address.Length == index + 1)
				{
					throw new FormatException("Invalid email address.");
				}
				address = address.Substring(index + 1);
			}

			if (name == null)
			{
				index = address.IndexOf('<');
				if (index > 0)
				{
					name = address.Substring(0, index);
					address = address.Substring(index);
				}
			}

			// A name already set by the caller is kept over the embedded one.
			if (this.displayName == null)
			{
				this.displayName = name;
			}

			index = 0;
			// DecodeDomain returns the address and writes encodedDisplayName through its out
			// parameter; SetDefaultEncoding then overwrites it when the display name is non-empty.
			this.address = AddressParser.DecodeDomain(address, ref index, out this.encodedDisplayName);
			SetUserAndHost(this.address);
		}

		private void ReconstructEmailAddress()
		{
			// Folds the local part and the domain separately and joins them with '@'.
			if (this.localAddress != null && this.host != null)
			{
				StringBuilder emailAddress = new StringBuilder();
				AddressParser.NormalizeFolding(this.User, emailAddress);
				emailAddress.Append('@');
				AddressParser.DomainNormalizeFolding(this.Host, emailAddress);
				this.address = emailAddress.ToString();
			}
		}
		#endregion

		#endregion
	}
}
