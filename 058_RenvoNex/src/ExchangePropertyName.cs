/*
 * Maps a server property, given as a local name and namespace, to a numeric MAPI tag and converts
 * its text value into that tag's byte form. An instance gets its name and inner XML from a
 * QualifiedName, from plain strings, or by parsing one XML element. ExportTo looks the name up in
 * the shared static KnownTags table, which the static constructor fills once before first use. The
 * low 16 bits of the tag pick how the decoded inner text is parsed and encoded, and the result is
 * stored in the caller's LongKeyDictionary under the full tag.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

/// <summary>
/// Qualified name of a server property and its mapping to a MAPI property tag.
/// </summary>
internal class ExchangePropertyName
{
	/// <summary>
	/// Namespace parts of the KnownTags keys; a parsed element's namespace must match one of these
	/// for ExportTo to find a tag.
	/// </summary>
	private const string ExchangeNamespace = "http://schemas.microsoft.com/exchange/";
	private const string ContactsNamespace = "urn:schemas:contacts:";
	private const string HttpMailNamespace = "urn:schemas:httpmail:";
	private const string DavNamespace = "DAV:";

	//variables declaration
	private string localName;
	/// <summary>
	/// Set only by the name-based constructors, the XML constructor or the setter; the two-string
	/// and QualifiedName-only constructors leave innerXml null.
	/// </summary>
	private string namespaceUri;
	private string innerXml;
	/// <summary>
	/// Holds the XML text exactly as passed in, before the ":0x" substitution below.
	/// </summary>
	private string rawXml;

	//static variable for hash table containing MAPI properties
	internal static readonly Hashtable KnownTags;

	//constructor
	internal ExchangePropertyName()
	{}
	
	//qualified name constructor
	internal ExchangePropertyName(QualifiedName A_0) 
	{
		localName=A_0.GetName();
		namespaceUri=A_0.GetNamespaceUri();
	}
	
	//xml string constructor
	internal ExchangePropertyName(string A_0)
	{
		if(A_0==null)
			throw new System.ArgumentNullException("Xml string is null.");
		this.rawXml=A_0;
		bool replaced=false;
		// A local name that starts with a digit, such as "0x8001" in "<e:0x8001>", is not a valid
		// XML name, so the reader would throw; rewriting it to "e:xxx08001" makes it parseable. A
		// match at index 0 is not rewritten.
		if(A_0.IndexOf(":0x")>0)
		{
			// Replace works on the whole string, so any ":0x" in the element's content is
			// rewritten too; the restore step below undoes both.
			A_0=A_0.Replace(":0x",":xxx0");
			replaced=true;
		}

		StringReader  stringReader=new StringReader(A_0);
		XmlTextReader textReader=new XmlTextReader(stringReader);
		// With no resolver, the reader fetches no external DTDs or entities while parsing.
		textReader.XmlResolver=null;
		textReader.WhitespaceHandling=WhitespaceHandling.None;
		// Moves to the first node, which is taken as the property element; ignored whitespace
		// means leading blanks are skipped.
		textReader.Read();
		this.localName=textReader.LocalName;
		this.namespaceUri=textReader.NamespaceURI;
		// Returns the element's content as markup and advances past its end tag; an empty element
		// such as "<d:x/>" gives "".
		this.innerXml=textReader.ReadInnerXml();
		
		// This restores the local name and the inner XML. namespaceUri is kept as parsed.
		if(replaced)
		{
			// For example "xxx08001" becomes "0x8001" again.
			localName=localName.Replace("xxx0","0x");
			innerXml=innerXml.Replace(":xxx0",":0x");
		}
	}
	
	//constructor with a qualified name and the inner xml
	internal ExchangePropertyName(QualifiedName A_0, string A_1)
	{
		localName=A_0.GetName();
		namespaceUri=A_0.GetNamespaceUri();
		innerXml=A_1;
	}

	//constructor with two string parameter
	internal ExchangePropertyName(string A_0, string A_1)
	{
		this.localName= A_0;
		this.namespaceUri=A_1;
	}

	//constructor with three string parameter
	internal ExchangePropertyName(string A_0,string A_1, string A_2)
	{
		this.localName= A_0;
		this.namespaceUri=A_1;
		this.innerXml=A_2;
	}
	
	//returns local name of property
	internal string LocalName()
	{
		return this.localName;
	}
	
	//sets the LocalName of property
	internal void LocalName(string A_0)
	{
		localName=A_0;
	}

	//returns NamespaceUri of property
	internal string NamespaceUri()
	{
		return this.namespaceUri;
	}

	//sets the NamespaceUri of property
	internal void NamespaceUri(string A_0)
	{		
		this.namespaceUri=A_0;
	}
	
	// returns the original xml string
	internal string RawXml()
	{
		return this.rawXml;
	}
	
	/// <summary>
	/// Replaces only the stored text; the name and inner XML are not re-parsed from it.
	/// </summary>
	internal void RawXml(string A_0)
	{
		rawXml=A_0;
	}

	// returns the inner xml of this MAPI property tag
	internal string InnerXml()
	{
		return this.innerXml;
	}

	internal void InnerXml(string A_0)
	{
		this.innerXml=A_0;
	}


	// stores the converted value in the bag; returns false if the property is unknown or its value can't be converted
	internal bool ExportTo(LongKeyDictionary A_0)
	{
		// The key is built from the current name and namespace, so calling the setters changes
		// which tag, if any, is found.
		QualifiedName myPropName=new QualifiedName(this.LocalName(),this.NamespaceUri());
		if(!KnownTags.Contains(myPropName))
			return false;
		// The unboxing cast needs the stored value to be a boxed long; every entry in the static
		// constructor is added with an L suffix, which keeps this valid.
		long myVal = (long)KnownTags[myPropName];
		// The inner XML is entity-decoded before parsing, so "&amp;" is stored as "&".
		string myXXX = HtmlEncoder.Decode(this.InnerXml());
		// The low 16 bits choose the conversion. For example "subject" maps to 3604510 =
		// 0x0037001E, giving 0x1E (string), and "bday" maps to 977403968, whose low bits are 0x40
		// (system time).
		long myParseType = myVal&0xFFFF;
		switch(myParseType)
		{
			// Boolean values are parsed as numbers, so "1" or "0" is accepted while "true" makes
			// TryParse fail and the method returns false.
			case 0x2: //PTShort
			case 0xB: //PTBoolean
			{
				short myValue; 
				if(!Int16.TryParse(myXXX,out myValue))
					return false;
				// The value is written into a zero-filled 8-byte buffer: a short fills the first 2
				// bytes in the machine's byte order and the remaining 6 stay zero.
				byte[] myShortBytes = new byte[8];
				BitConverter.GetBytes(myValue).CopyTo(myShortBytes,0);
				A_0.Set(myVal,new PropertyValue(myVal,myShortBytes));
				return true;
			}
			case 0x3: //PTLong
			{
				int myValue;
				// Text outside the Int32 range, or text that is not a number, fails TryParse, and
				// nothing is stored.
				if(!Int32.TryParse(myXXX,out myValue))
					return false;
				byte[] myLongBytes = new byte[8];
				BitConverter.GetBytes(myValue).CopyTo(myLongBytes,0);
				A_0.Set(myVal,new PropertyValue(myVal,myLongBytes));
				return true;
			}
			case 0x40: //PTSysTime
			{
				DateTime myValue;
				// TryParse uses the current culture. ToFileTime then gives UTC 100-nanosecond
				// intervals since 1601, treating an unspecified-kind result as local time, and it
				// throws for dates before 1601 UTC; that exception is not caught here.
				if(!DateTime.TryParse(myXXX,out myValue))
					return false;
				A_0.Set(myVal,new PropertyValue(myVal,BitConverter.GetBytes(myValue.ToFileTime())));
				return true;
			}
			case 0x1E: //PTString8
			case 0x101E: //PTMVString8
			{
				// ASCII turns each non-ASCII character into '?', and no terminating zero byte is
				// added. A multi-valued string tag is stored as the single decoded string.
				A_0.Set(myVal,new PropertyValue(myVal,System.Text.Encoding.ASCII.GetBytes(myXXX)));
				return true;
			}
			// Any tag whose type bits are not listed above makes the method return false without
			// storing anything.
			default:
				break;
		}
		return false;
	}

	//static constructor
	static ExchangePropertyName()
	{
		// Runs once before the first use of the class. Hashtable.Add throws if an equal key is
		// added twice, so a repeated name in one namespace would fail the type's initialization.
		KnownTags = new Hashtable(); 
		KnownTags.Add(new QualifiedName("outlookfolderclass",ExchangeNamespace),907214878L);
		KnownTags.Add(new QualifiedName("outlookmessageclass",ExchangeNamespace),1703966L);
		KnownTags.Add(new QualifiedName("billinginformation",ContactsNamespace),2234843166L);
		KnownTags.Add(new QualifiedName("homepostaladdress",ContactsNamespace),2149187614L);
		KnownTags.Add(new QualifiedName("otherpostaladdress",ContactsNamespace),2149318686L);
		KnownTags.Add(new QualifiedName("mailingaddressid",ContactsNamespace),2149711875L);
		KnownTags.Add(new QualifiedName("referredby",ContactsNamespace),2148401182L);
		KnownTags.Add(new QualifiedName("workaddress",ContactsNamespace),2149253150L);
		KnownTags.Add(new QualifiedName("l",ContactsNamespace),2152071198L);
		KnownTags.Add(new QualifiedName("co",ContactsNamespace),2152267806L);
		KnownTags.Add(new QualifiedName("postalcode",ContactsNamespace),2152202270L);
		KnownTags.Add(new QualifiedName("postofficebox",ContactsNamespace),2152333342L);
		KnownTags.Add(new QualifiedName("st",ContactsNamespace),2152136734L);
		KnownTags.Add(new QualifiedName("street",ContactsNamespace),2152005662L);
		KnownTags.Add(new QualifiedName("account",ContactsNamespace),973078558L);
		KnownTags.Add(new QualifiedName("secretarycn",ContactsNamespace),976224286L);
		KnownTags.Add(new QualifiedName("secretaryphone",ContactsNamespace),976093214L);
		KnownTags.Add(new QualifiedName("bday",ContactsNamespace),977403968L);
		KnownTags.Add(new QualifiedName("telephonenumber2",ContactsNamespace),974848030L);
		KnownTags.Add(new QualifiedName("facsimiletelephonenumber",ContactsNamespace),975437854L);
		KnownTags.Add(new QualifiedName("businesshomepage",ContactsNamespace),978386974L);
		KnownTags.Add(new QualifiedName("telephoneNumber",ContactsNamespace),973602846L);
		KnownTags.Add(new QualifiedName("callbackphone",ContactsNamespace),973209630L);
		KnownTags.Add(new QualifiedName("othermobile",ContactsNamespace),975044638L);
		KnownTags.Add(new QualifiedName("organizationmainphone",ContactsNamespace),978780190L);
		KnownTags.Add(new QualifiedName("o",ContactsNamespace),974520350L);
		KnownTags.Add(new QualifiedName("computernetworkname",ContactsNamespace),977862686L);
		KnownTags.Add(new QualifiedName("mailingcountry",ContactsNamespace),975568926L);
		KnownTags.Add(new QualifiedName("customerid",ContactsNamespace),977928222L);
		KnownTags.Add(new QualifiedName("department",ContactsNamespace),974651422L);
		KnownTags.Add(new QualifiedName("cn",ContactsNamespace),805371934L);
		KnownTags.Add(new QualifiedName("personaltitle",ContactsNamespace),977600542L);
		KnownTags.Add(new QualifiedName("ftpsite",ContactsNamespace),978059294L);
		KnownTags.Add(new QualifiedName("gender",ContactsNamespace),978124802L);
		KnownTags.Add(new QualifiedName("namesuffix",ContactsNamespace),973406238L);
		KnownTags.Add(new QualifiedName("givenName",ContactsNamespace),973471774L);
		KnownTags.Add(new QualifiedName("governmentid",ContactsNamespace),973537310L);
		KnownTags.Add(new QualifiedName("hobbies",ContactsNamespace),977469470L);
		KnownTags.Add(new QualifiedName("homephone2",ContactsNamespace),976158750L);
		KnownTags.Add(new QualifiedName("homeCity",ContactsNamespace),978911262L);
		KnownTags.Add(new QualifiedName("homeCountry",ContactsNamespace),978976798L);
		KnownTags.Add(new QualifiedName("homePostalCode",ContactsNamespace),979042334L);
		KnownTags.Add(new QualifiedName("homepostofficebox",ContactsNamespace),979238942L);
		KnownTags.Add(new QualifiedName("homeState",ContactsNamespace),979107870L);
		KnownTags.Add(new QualifiedName("homeStreet",ContactsNamespace),979173406L);
		KnownTags.Add(new QualifiedName("homefax",ContactsNamespace),975503390L);
		KnownTags.Add(new QualifiedName("homePhone",ContactsNamespace),973668382L);
		KnownTags.Add(new QualifiedName("initials",ContactsNamespace),973733918L);
		KnownTags.Add(new QualifiedName("internationalisdnnumber",ContactsNamespace),976027678L);
		KnownTags.Add(new QualifiedName("language",ContactsNamespace),973864990L);
		KnownTags.Add(new QualifiedName("mailingcity",ContactsNamespace),975634462L);
		KnownTags.Add(new QualifiedName("location",ContactsNamespace),973930526L);
		KnownTags.Add(new QualifiedName("manager",ContactsNamespace),978190366L);
		KnownTags.Add(new QualifiedName("dn",ContactsNamespace),974061598L);
		KnownTags.Add(new QualifiedName("middlename",ContactsNamespace),977535006L);
		KnownTags.Add(new QualifiedName("mobile",ContactsNamespace),974913566L);
		KnownTags.Add(new QualifiedName("nickname",ContactsNamespace),978255902L);
		KnownTags.Add(new QualifiedName("roomnumber",ContactsNamespace),974716958L);
		KnownTags.Add(new QualifiedName("employeenumber",ContactsNamespace),974127134L);
		KnownTags.Add(new QualifiedName("othercity",ContactsNamespace),979304478L);
		KnownTags.Add(new QualifiedName("othercountry",ContactsNamespace),979370014L);
		KnownTags.Add(new QualifiedName("otherpostalcode",ContactsNamespace),979435550L);
		KnownTags.Add(new QualifiedName("otherpostofficebox",ContactsNamespace),979632158L);
		KnownTags.Add(new QualifiedName("otherstate",ContactsNamespace),979501086L);
		KnownTags.Add(new QualifiedName("otherstreet",ContactsNamespace),979566622L);
		KnownTags.Add(new QualifiedName("otherTelephone",ContactsNamespace),975110174L);
		KnownTags.Add(new QualifiedName("pager",ContactsNamespace),975241246L);
		KnownTags.Add(new QualifiedName("personalHomePage",ContactsNamespace),978321438L);
		KnownTags.Add(new QualifiedName("mailingpostaladdress",ContactsNamespace),974454814L);
		KnownTags.Add(new QualifiedName("mailingpostalcode",ContactsNamespace),975831070L);
		KnownTags.Add(new QualifiedName("mailingpostofficebox",ContactsNamespace),975896606L);
		KnownTags.Add(new QualifiedName("otherfax",ContactsNamespace),975372318L);
		KnownTags.Add(new QualifiedName("profession",ContactsNamespace),977666078L);
		KnownTags.Add(new QualifiedName("spousecn",ContactsNamespace),977797150L);
		KnownTags.Add(new QualifiedName("mailingstate",ContactsNamespace),975699998L);
		KnownTags.Add(new QualifiedName("mailingstreet",ContactsNamespace),975765534L);
		KnownTags.Add(new QualifiedName("sn",ContactsNamespace),974192670L);
		KnownTags.Add(new QualifiedName("ttytddphone",ContactsNamespace),977993758L);
		KnownTags.Add(new QualifiedName("telexnumber",ContactsNamespace),975962142L);
		KnownTags.Add(new QualifiedName("title",ContactsNamespace),974585886L);
		KnownTags.Add(new QualifiedName("usercertificate",ContactsNamespace),975306782L);
		KnownTags.Add(new QualifiedName("weddinganniversary",ContactsNamespace),977338432L);
		KnownTags.Add(new QualifiedName("textdescription",HttpMailNamespace),268435486L);
		KnownTags.Add(new QualifiedName("displayname",DavNamespace),284360734L);
		KnownTags.Add(new QualifiedName("href",DavNamespace),1728512030L);
		KnownTags.Add(new QualifiedName("isreadonly",DavNamespace),284557323L);
		KnownTags.Add(new QualifiedName("hasattachment",HttpMailNamespace),236650507L);
		KnownTags.Add(new QualifiedName("read",HttpMailNamespace),241762315L);
		KnownTags.Add(new QualifiedName("creationdate",DavNamespace),805765184L);
		KnownTags.Add(new QualifiedName("getlastmodified",DavNamespace),805830720L);
		KnownTags.Add(new QualifiedName("subject",HttpMailNamespace),3604510L);
	}
}
