using System;
using System.Text.RegularExpressions;

namespace RenvoNex.Outlook
{
	/// <summary>
	/// Represents the AddressEntry object.
	/// </summary>
	public sealed class OutlookEmailAddress
	{
		private string displayAs;
		private string addressType;
		private string emailAddress;
		private string faxNumber;
		private string displayName;

		#region Constructors
		///<summary>
		///Constructs a new instance of the <see cref="OutlookEmailAddress"/> class.
		///</summary>
		public OutlookEmailAddress()
		{
		}

		/// <summary>
		/// Constructs a new instance of the <see cref="OutlookEmailAddress"/> class.
		/// </summary>
		/// <param name="displayName">The display name of email address to be created.</param>
		/// <param name="displayAs">The specific intended usage of email address to be created.</param>
		/// <param name="addressType">The address type of the email address to be created.</param>
		/// <param name="emailAddress">The email address of the email address to be created.</param>
		public OutlookEmailAddress(string displayName, string displayAs, string addressType, string emailAddress)
		{
			// An empty address is refused, but this constructor stores it without the format
			// checks done by the EmailAddress setter.
			if(string.IsNullOrEmpty(emailAddress))
			{
				throw new ArgumentException("emailAddress");
			}
			else
			{
				DisplayAs = displayAs;
				DisplayName = displayName;
				this.emailAddress = emailAddress;
				this.addressType = addressType;
			}
		}

		/// <summary>
		/// Constructs a new instance of the <see cref="OutlookEmailAddress"/> class.
		/// </summary>
		/// <param name="displayAs">The specific intended usage of email address to be created.</param>
		/// <param name="addressType">The address type of the email address to be created.</param>
		/// <param name="emailAddress">The email address of the email address to be created.</param>
		public OutlookEmailAddress(string displayAs, string addressType, string emailAddress)
		{
			if(string.IsNullOrEmpty(emailAddress))
			{
				throw new ArgumentException("emailAddress");
			}
			else
			{
				// DisplayName stays null with this constructor.
				this.displayAs = displayAs;
				this.emailAddress = emailAddress;
				this.addressType = addressType;
			}
		}

		/// <summary>
		/// Construct a new instance of the <see cref="OutlookEmailAddress"/> class.
		/// </summary>
		/// <param name="emailAddress">The email address of the email address to be created.</param>
		public OutlookEmailAddress(string emailAddress):this(string.Empty, emailAddress)
		{
		}

		/// <summary>
		/// The one-argument public constructor passes an empty fax number here; no address type is
		/// set, so EmailAddress setter checks would fall to the generic rule.
		/// </summary>
		internal OutlookEmailAddress(string faxNumber, string emailAddress)
		{
			if(string.IsNullOrEmpty(emailAddress))
			{
				throw new ArgumentException("emailAddress");
			}
			else
			{
				this.faxNumber = faxNumber;
				this.emailAddress = emailAddress;
			}
		}
		#endregion

		#region Operators overload
		/// <summary>
		/// Define an implicit conversion of email address.
		/// </summary>
		/// <param name="emailAddress">the email address to be converted.</param>
		/// <returns>A new instance of <see cref="OutlookEmailAddress"/>, has been assigned a value of email address.</returns>
		public static implicit operator OutlookEmailAddress(string emailAddress)
		{
			// Null or empty strings convert to null rather than throwing, unlike the constructors.
			return string.IsNullOrEmpty(emailAddress) ? null : new OutlookEmailAddress(emailAddress);
		}
		#endregion

		/// <summary>
		/// Gets if the email address is empty.
		/// </summary>
		public bool IsEmpty
		{
			// Null and whitespace-only fields count as empty; FaxNumber is not considered.
			get { return (displayAs == null?string.Empty : displayAs).Trim() == string.Empty && (addressType == null?string.Empty : addressType).Trim() == string.Empty 
					&& (emailAddress == null?string.Empty : emailAddress).Trim() == string.Empty &&
					 (displayName == null?string.Empty : displayName).Trim() == string.Empty; }
		}

		#region Properties
		/// <summary>
		/// Gets or sets the specific intended usage of email address.
		/// </summary>
		/// <value>
		/// The specific intended usage of email address. For example, an address could be identified as used as a fax number, 
		/// mobile number or EMS but also used to send mail.
		/// </value>
		public string DisplayAs
		{
			get
			{
				return displayAs;
			}
			set
			{
				displayAs = value;
			}
		}

		/// <summary>
		/// Gets or sets the display name of the email address.
		/// </summary>
		public string DisplayName
		{
			get
			{
				return displayName;
			}
			set
			{
				displayName = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the address type of the email address used in a mail exchange.
		/// </summary>
		/// <value>
		/// The address type of the email address used in a mail exchange. For example, EX or SMTP.
		/// </value>
		public string AddressType
		{
			get
			{
				return addressType;
			}
			set
			{
				addressType = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the email address.
		/// </summary>
		public string EmailAddress
		{
			get
			{
				return emailAddress;
			}
			set
			{
				if (!string.IsNullOrEmpty(value))
				{
					// Validation depends on AddressType, so set the type before the address;
					// changing the type later does not recheck the stored address. Type names are
					// compared ignoring case.
					if (string.Compare(addressType, "fax", true) == 0)
					{
						// Spaces are stripped before matching, so "name@+1 (555) 123" is checked
						// as "name@+1(555)123".
						if (!Regex.IsMatch(value.Replace(" ", string.Empty), "\\w+([-+.]\\w+)*@\\+?\\d*\\(?\\d+\\s?\\d*\\)?(\\s?-?\\d+\\s?\\d+)*$"))
							throw new ArgumentException("Invalid email address");
					}
					else if (string.Compare(addressType, "smtp", true) == 0)
					{
						if (!RtfCompression.IsEmailAddress(value))
							throw new ArgumentException("Invalid email address");
					}
					else if (string.Compare(addressType, "ex", true) == 0)
					{
						// Accepts a sequence of "/key=value" parts with keys of one to three word
						// characters, e.g. "/o=Org/cn=User"; an empty string also matches.
						if (!Regex.IsMatch(value, "^(/\\w{1,3}=[^/=]+)*$"))
							throw new ArgumentException("Invalid email address");
					}
					else if (!RtfCompression.IsEmailAddress(value))
					{
						throw new ArgumentException("Invalid email address");
					}
				}
				// Null or empty values skip validation and are stored as given.
				emailAddress = value;
			}
		}

		internal string FaxNumber
		{
			get
			{
				return faxNumber;
			}
			set
			{
				faxNumber = value;
			}
		}
		#endregion
	}
}
