/*
 * Turns a parsed list of contact-card properties into typed parts and builds such a list again
 * when saving. The internal constructor takes a HeaderList, removes each group of properties it
 * hands to a typed part, and keeps whatever is left as text in ExtraValues. The Load overloads
 * check their argument, parse with CsvFile.Read and pass the result to that constructor. Every
 * Save overload ends in Save(Stream, TransportHolder), which writes the list from BuildProperties
 * through CsvFile.Write.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;

internal sealed class VCard2
{
	/// <summary>
	/// Creates empty envelope, organization, name and profile parts, while the four collections
	/// come from the field initializers. Geo, mailer and time zone stay null, so BuildProperties
	/// skips them.
	/// </summary>
	public VCard2()
	{
		this.organization = new VCard();
		this.envelope = new VCard3();
		this.contactName = new ContactName();
		this.profile = new KeyClassInfo();
	}

	/// <summary>
	/// Changes the caller's list: each property is removed once read, so the last loop copies only
	/// what the earlier steps and the three part constructors left. A null list skips all of this
	/// and throws ArgumentNullException with the name "properties".
	/// </summary>
	internal VCard2(HeaderList A_0)
	{
		// Replaces the instances made by the field initializers with new empty collections.
		this.addresses = new RecordCollection2();
		this.phones = new ItemCollection2();
		this.emails = new EmailCollection();
		this.extraValues = new StringCollection();
		if (A_0 != null)
		{
			// BEGIN and END are removed first, so they never reach VCard3 or ExtraValues.
			A_0.RemoveItem("BEGIN");
			A_0.RemoveItem("END");
			// VCard3 gets the list while ADR, TEL, EMAIL and the other properties are still in it.
			this.envelope = new VCard3(A_0);
			VCardProperty[] array = A_0.GetHeaders("ADR");
			for (int i = 0; i < array.Length; i++)
			{
				this.addresses.Add(new AddressProperty(array[i]));
			}
			A_0.RemoveItem("ADR");
			// LABEL lines are dropped without being read, so they are not kept in ExtraValues
			// either.
			A_0.RemoveItem("LABEL");
			VCardProperty[] array2 = A_0.GetHeaders("TEL");
			for (int i = 0; i < array2.Length; i++)
			{
				this.phones.Add(new TelephoneProperty(array2[i]));
			}
			A_0.RemoveItem("TEL");
			VCardProperty[] array3 = A_0.GetHeaders("EMAIL");
			for (int i = 0; i < array3.Length; i++)
			{
				this.emails.Add(new EmailProperty(array3[i]));
			}
			A_0.RemoveItem("EMAIL");
			// MAILER, TZ and GEO are read as single values with GetHeader, unlike the repeating
			// ADR, TEL and EMAIL groups.
			if (A_0.Contains("MAILER"))
			{
				this.mailer = A_0.GetHeader("MAILER").GetEncodedValue();
				A_0.Remove("MAILER");
			}
			if (A_0.Contains("TZ"))
			{
				this.timeZoneName = A_0.GetHeader("TZ").GetEncodedValue();
				A_0.Remove("TZ");
			}
			if (A_0.Contains("GEO"))
			{
				this.geo = new GeoProperty(A_0.GetHeader("GEO"));
				A_0.Remove("GEO");
			}
			this.contactName = new ContactName(A_0);
			this.organization = new VCard(A_0);
			this.profile = new KeyClassInfo(A_0);
			// Index loop over the remaining properties, each stored in its ToString form; an empty
			// remainder gives an empty ExtraValues.
			for (int i = 0; i < A_0.Count; i++)
			{
				this.extraValues.Add(A_0.GetHeader(i).ToString());
			}
			return;
		}
		throw new ArgumentNullException("properties");
	}

	public VCard3 Envelope
	{
		get
		{
			return this.envelope;
		}
		set
		{
			this.envelope = value;
		}
	}

	public RecordCollection2 Addresses
	{
		get
		{
			return this.addresses;
		}
		set
		{
			this.addresses = value;
		}
	}

	public ItemCollection2 Phones
	{
		get
		{
			return this.phones;
		}
		set
		{
			this.phones = value;
		}
	}

	public EmailCollection Emails
	{
		get
		{
			return this.emails;
		}
		set
		{
			this.emails = value;
		}
	}

	public string Mailer
	{
		get
		{
			return this.mailer;
		}
		set
		{
			this.mailer = value;
		}
	}

	public string TimeZoneName
	{
		get
		{
			return this.timeZoneName;
		}
		set
		{
			this.timeZoneName = value;
		}
	}

	public GeoProperty Geo
	{
		get
		{
			return this.geo;
		}
		set
		{
			this.geo = value;
		}
	}

	public ContactName ContactName
	{
		get
		{
			return this.contactName;
		}
		set
		{
			this.contactName = value;
		}
	}

	public VCard Organization
	{
		get
		{
			return this.organization;
		}
		set
		{
			this.organization = value;
		}
	}

	public KeyClassInfo Profile
	{
		get
		{
			return this.profile;
		}
		set
		{
			this.profile = value;
		}
	}

	public StringCollection ExtraValues
	{
		get
		{
			return this.extraValues;
		}
		set
		{
			this.extraValues = value;
		}
	}

	/// <summary>
	/// A null or empty path throws ArgumentException naming "filePath" before any read.
	/// </summary>
	public static VCard2 Load(string A_0)
	{
		if (string.IsNullOrEmpty(A_0))
		{
			throw new ArgumentException("filePath is null or empty string", "filePath");
		}
		return new VCard2(CsvFile.Read(A_0));
	}

	public static VCard2 Load(string A_0, Encoding A_1)
	{
		if (string.IsNullOrEmpty(A_0))
		{
			throw new ArgumentException("filePath is null or empty string", "filePath");
		}
		return new VCard2(CsvFile.Read(A_0, A_1));
	}

	/// <summary>
	/// The stream is checked for null and then for CanRead before CsvFile.Read is called.
	/// </summary>
	public static VCard2 Load(Stream A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (!A_0.CanRead)
		{
			throw new NotSupportedException("stream does not support reading");
		}
		return new VCard2(CsvFile.Read(A_0));
	}

	public static VCard2 Load(Stream A_0, Encoding A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (!A_0.CanRead)
		{
			throw new NotSupportedException("stream does not support reading");
		}
		return new VCard2(CsvFile.Read(A_0, A_1));
	}

	/// <summary>
	/// Uses WriteOptions.CreateDefault, so callers who pass no options get the default settings.
	/// </summary>
	public void Save(string A_0)
	{
		WriteOptions outParameters = WriteOptions.CreateDefault();
		this.Save(A_0, outParameters);
	}

	/// <summary>
	/// Any kind other than Vcf throws before a file is opened.
	/// </summary>
	public void Save(string A_0, StorageKind A_1)
	{
		if (A_1 != StorageKind.Vcf)
		{
			throw new NotSupportedException("the specified save format is not supported");
		}
		WriteOptions outParameters = WriteOptions.CreateDefault();
		this.Save(A_0, outParameters);
	}

	/// <summary>
	/// FileMode.Create truncates an existing file. The file is opened before Save(Stream,
	/// TransportHolder) checks the options, so if those checks throw, the file is left truncated.
	/// </summary>
	public void Save(string A_0, TransportHolder A_1)
	{
		if (string.IsNullOrEmpty(A_0))
		{
			throw new ArgumentException("filePath is null or empty string", "filePath");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("outParameters");
		}
		using (FileStream stream = new FileStream(A_0, FileMode.Create, FileAccess.Write))
		{
			this.Save(stream, A_1);
		}
	}

	public void Save(Stream A_0)
	{
		WriteOptions outParameters = WriteOptions.CreateDefault();
		this.Save(A_0, outParameters);
	}

	public void Save(Stream A_0, StorageKind A_1)
	{
		if (A_1 != StorageKind.Vcf)
		{
			throw new NotSupportedException("the specified save format is not supported");
		}
		WriteOptions outParameters = WriteOptions.CreateDefault();
		this.Save(A_0, outParameters);
	}

	/// <summary>
	/// Checks run in order: null stream, CanWrite, null options, Link() must return Vcf, then the
	/// options must be a WriteOptions. Nothing is written until all of them pass.
	/// </summary>
	public void Save(Stream A_0, TransportHolder A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (!A_0.CanWrite)
		{
			throw new NotSupportedException("stream does not support writing");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("outParameters");
		}
		StorageKind storageKind = A_1.Link();
		if (storageKind != StorageKind.Vcf)
		{
			throw new NotSupportedException("the format is not supported");
		}
		WriteOptions writeOptions = A_1 as WriteOptions;
		if (writeOptions == null)
		{
			throw new ArgumentException("Incorrect save parameters");
		}
		CsvFile.Write(A_0, this.BuildProperties(), writeOptions);
	}

	/// <summary>
	/// Null parts and empty mailer or time-zone strings are skipped. Repeating properties use Add,
	/// while GEO, MAILER and TZ use SetHeader by name, which keeps each of them single.
	/// </summary>
	private HeaderList BuildProperties()
	{
		HeaderList headerList = new HeaderList();
		if (this.envelope != null)
		{
			this.envelope.ToProperties(headerList);
		}
		if (this.addresses != null)
		{
			foreach (AddressProperty address in this.addresses)
			{
				// Each address adds two lines, from ToContentLine(false) and ToContentLine(true),
				// so three addresses give six lines.
				headerList.Add(address.ToContentLine(false));
				headerList.Add(address.ToContentLine(true));
			}
		}
		if (this.emails != null)
		{
			foreach (EmailProperty email in this.emails)
			{
				headerList.Add(email.ToVCardLine());
			}
		}
		if (this.organization != null)
		{
			this.organization.WriteTo(headerList);
		}
		if (this.geo != null)
		{
			headerList.SetHeader("GEO", this.geo.ToGeoProperty());
		}
		if (!string.IsNullOrEmpty(this.mailer))
		{
			VCardProperty mailerProperty = new VCardProperty();
			mailerProperty.SetName("MAILER");
			mailerProperty.SetEncodedValue(this.mailer);
			headerList.SetHeader("MAILER", mailerProperty);
		}
		if (this.contactName != null)
		{
			this.contactName.WriteTo(headerList);
		}
		if (this.profile != null)
		{
			this.profile.WriteTo(headerList);
		}
		if (this.phones != null)
		{
			foreach (TelephoneProperty phone in this.phones)
			{
				headerList.Add(phone.ToVCardLine());
			}
		}
		if (!string.IsNullOrEmpty(this.timeZoneName))
		{
			VCardProperty timeZoneProperty = new VCardProperty();
			timeZoneProperty.SetName("TZ");
			timeZoneProperty.SetEncodedValue(this.timeZoneName);
			headerList.SetHeader("TZ", timeZoneProperty);
		}
		return headerList;
	}

	private VCard3 envelope;

	private string mailer;

	private string timeZoneName;

	private GeoProperty geo;

	private ContactName contactName;

	private VCard organization;

	private KeyClassInfo profile;

	/// <summary>
	/// These initializers run before either constructor body, so the public constructor starts with
	/// empty collections.
	/// </summary>
	private RecordCollection2 addresses = new RecordCollection2();

	private ItemCollection2 phones = new ItemCollection2();

	private EmailCollection emails = new EmailCollection();

	private StringCollection extraValues = new StringCollection();
}
