/*
 * Holds one WebDAV-style property as a local name, namespace URI and inner XML, built from an
 * element string, a DavProperty or plain strings, and turns it into a tagged binary value.
 * TryWriteTo looks up the name and namespace pair in the static propertyTags table. It uses the
 * low 16 bits of the tag it finds to decide how to parse the decoded inner text, then adds the
 * resulting PropertyValue to a LongKeyDictionary. A property with no table entry, or with text
 * that does not parse, is skipped and the method returns false.
 */
#pragma warning disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;


internal class PropertyDefinition
{
    private string localName;
    private string namespaceUri;
    /// <summary>
    /// Element content as XML text. It is filled only by the element-string constructor, the
    /// constructors that take it directly, and SetInnerXml.
    /// </summary>
    private string innerXml;
    /// <summary>
    /// The element string exactly as it was passed to the string constructor, before the ':0x'
    /// rewrite. The other constructors leave it null.
    /// </summary>
    private string rawXml;
    /// <summary>
    /// Maps name and namespace pairs to long tags. The static constructor fills it once, and every
    /// instance shares it.
    /// </summary>
    internal readonly static Hashtable propertyTags;
    
    internal PropertyDefinition()
    {
    }
    
    /// <summary>
    /// Copies only the name and namespace. Inner and raw XML stay null until they are set.
    /// </summary>
    internal PropertyDefinition(DavProperty A_0) : this()
    {
        this.localName = A_0.GetLocalName();
        this.namespaceUri = A_0.GetNamespaceUri();
    }
    
    internal PropertyDefinition(string A_0) : this()
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("Xml string is null.");
        }
        this.rawXml = A_0;
        // A local name such as '0x1234' after a prefix starts with a digit, which XML names do not
        // allow, so XmlTextReader would reject it. Rewriting ':0x' to ':xxx0' makes the name
        // legal, and the rewrite is undone after reading. The test is > 0, so a match at position
        // 0 is not rewritten.
        bool replaced = false;
        if (A_0.IndexOf(":0x") > 0)
        {
            A_0 = A_0.Replace(":0x", ":xxx0");
            replaced = true;
        }
        StringReader sr = new StringReader(A_0);
        XmlTextReader r = new XmlTextReader(sr);
        // With a null resolver, the reader does not fetch external entities or DTDs.
        r.XmlResolver = null;
        // Whitespace nodes are not reported, so the first Read lands on a content node rather than
        // on leading whitespace.
        r.WhitespaceHandling = WhitespaceHandling.None;
        // Only the first node is read, so the string must start with the property element itself.
        // Its name and namespace come from that node, and ReadInnerXml then consumes its content.
        r.Read();
        this.localName = r.LocalName;
        this.namespaceUri = r.NamespaceURI;
        this.innerXml = r.ReadInnerXml();
        if (replaced)
        {
            // The local name carries no prefix, so 'xxx0' is reverted without the colon. The inner
            // XML still holds prefixed names, so it is reverted using ':xxx0'.
            this.localName = this.localName.Replace("xxx0", "0x");
            this.innerXml = this.innerXml.Replace(":xxx0", ":0x");
        }
    }
    
    internal PropertyDefinition(DavProperty A_0, string A_1) : this()
    {
        this.localName = A_0.GetLocalName();
        this.namespaceUri = A_0.GetNamespaceUri();
        this.innerXml = A_1;
    }
    
    internal PropertyDefinition(string A_0, string A_1) : this()
    {
        this.localName = A_0;
        this.namespaceUri = A_1;
    }
    
    internal PropertyDefinition(string A_0, string A_1, string A_2) : this()
    {
        this.localName = A_0;
        this.namespaceUri = A_1;
        this.innerXml = A_2;
    }
    
    internal string GetLocalName()
    {
        return this.localName;
    }
    
    internal void SetLocalName(string A_0)
    {
        this.localName = A_0;
    }
    
    internal string GetNamespaceUri()
    {
        return this.namespaceUri;
    }
    
    internal void SetNamespaceUri(string A_0)
    {
        this.namespaceUri = A_0;
    }
    
    internal string GetRawXml()
    {
        return this.rawXml;
    }
    
    internal void SetRawXml(string A_0)
    {
        this.rawXml = A_0;
    }
    
    internal string GetInnerXml()
    {
        return this.innerXml;
    }
    
    internal void SetInnerXml(string A_0)
    {
        this.innerXml = A_0;
    }
    
    /// <summary>
    /// Returns true only after adding exactly one entry to A_0. Every false path returns before
    /// Add, so A_0 is left unchanged.
    /// </summary>
    internal bool TryWriteTo(LongKeyDictionary A_0)
    {
        string value;
        long valueType;
        PropertyValue property;
        long tag;
        // A fresh key is built for the lookup, so it only matches if DavProperty treats equal name
        // and namespace strings as an equal key. Names are matched with the case stored in the
        // table, such as 'givenName'.
        DavProperty sn = new DavProperty(this.GetLocalName(), this.GetNamespaceUri());
        if (!propertyTags.Contains(sn))
        {
            return false;
        }
        tag = (long)propertyTags[sn];
        // The inner XML is decoded before parsing, so entity-escaped text such as "&amp;" becomes
        // "&".
        value = HtmlEncoder.Decode(this.GetInnerXml());
        // The low 16 bits of the tag choose the parse. For example, 'subject' gives 3604510 &
        // 65535 = 30, the string branch, and 'bday' gives 977403968 & 65535 = 64, the date branch.
        valueType = tag & 65535L;
        // Types 2 and 11 both parse as a 16-bit integer. The 2 bytes from BitConverter, in machine
        // byte order, are copied to the start of a zeroed 8-byte buffer. For example, '5' gives 05
        // 00 00 00 00 00 00 00 on little-endian hardware, while 'true' or 40000 fails and returns
        // false.
        if (valueType == 2 || valueType == 11)
        {
            short int16Value;
            if (!short.TryParse(value, out int16Value))
            {
                return false;
            }
            byte[] int16Val = new byte[8];
            BitConverter.GetBytes(int16Value).CopyTo(int16Val, 0);
            property = new PropertyValue(tag, int16Val);
        }
        else if (valueType == 3)
        {
            // Type 3 parses as a 32-bit integer and pads its 4 bytes to 8 in the same way.
            // Overflowing or non-numeric text returns false.
            int iVal;
            if (!int.TryParse(value, out iVal))
            {
                return false;
            }
            byte[] intVal = new byte[8];
            BitConverter.GetBytes(iVal).CopyTo(intVal, 0);
            property = new PropertyValue(tag, intVal);
        }
        else if (valueType == 30 || valueType == 4126)
        {
            // Types 30 and 4126 store the text as bytes of Encoding.Default, which depends on the
            // machine, and no terminator is appended. Empty text gives an empty array.
            property = new PropertyValue(tag, Encoding.Default.GetBytes(value));
        }
        else if (valueType == 64)
        {
            // DateTime.TryParse uses the current culture, so the same text can parse on one locale
            // and fail on another. A parsed value is then converted through CreateWithFileTime.
            DateTime dateValue;
            if (!DateTime.TryParse(value, out dateValue))
            {
                return false;
            }
            property = PropertyValue.CreateWithFileTime(tag, dateValue);
        }
        else
        {
            // Any other value in the low 16 bits returns false and nothing is added.
            return false;
        }
        // A_0 is keyed by the full tag, not by the type bits alone.
        A_0.Add(tag, property);
        return true;
    }
    
    /// <summary>
    /// Runs once, before the table is first used. Several tags exceed the int range, for example
    /// 2234843166, which is why the values are long. Hashtable.Add throws on a key equal to one
    /// already present, so a repeated name and namespace pair here would fail type initialization
    /// and make every later use of the class throw. As a trace, 'mailingaddressid' gives 2149711875
    /// &amp; 65535 = 3, which TryWriteTo parses as an int, and 'gender' gives 978124802 &amp; 65535
    /// = 2, a short.
    /// </summary>
    static PropertyDefinition()
    {
        propertyTags = new Hashtable();
        propertyTags.Add(new DavProperty("outlookfolderclass", "http://schemas.microsoft.com/exchange/"), 907214878L);
        propertyTags.Add(new DavProperty("outlookmessageclass", "http://schemas.microsoft.com/exchange/"), 1703966L);
        propertyTags.Add(new DavProperty("billinginformation", "urn:schemas:contacts:"), 2234843166L);
        propertyTags.Add(new DavProperty("homepostaladdress", "urn:schemas:contacts:"), 2149187614L);
        propertyTags.Add(new DavProperty("otherpostaladdress", "urn:schemas:contacts:"), 2149318686L);
        propertyTags.Add(new DavProperty("mailingaddressid", "urn:schemas:contacts:"), 2149711875L);
        propertyTags.Add(new DavProperty("referredby", "urn:schemas:contacts:"), 2148401182L);
        propertyTags.Add(new DavProperty("workaddress", "urn:schemas:contacts:"), 2149253150L);
        propertyTags.Add(new DavProperty("l", "urn:schemas:contacts:"), 2152071198L);
        propertyTags.Add(new DavProperty("co", "urn:schemas:contacts:"), 2152267806L);
        propertyTags.Add(new DavProperty("postalcode", "urn:schemas:contacts:"), 2152202270L);
        propertyTags.Add(new DavProperty("postofficebox", "urn:schemas:contacts:"), 2152333342L);
        propertyTags.Add(new DavProperty("st", "urn:schemas:contacts:"), 2152136734L);
        propertyTags.Add(new DavProperty("street", "urn:schemas:contacts:"), 2152005662L);
        propertyTags.Add(new DavProperty("account", "urn:schemas:contacts:"), 973078558L);
        propertyTags.Add(new DavProperty("secretarycn", "urn:schemas:contacts:"), 976224286L);
        propertyTags.Add(new DavProperty("secretaryphone", "urn:schemas:contacts:"), 976093214L);
        propertyTags.Add(new DavProperty("bday", "urn:schemas:contacts:"), 977403968L);
        propertyTags.Add(new DavProperty("telephonenumber2", "urn:schemas:contacts:"), 974848030L);
        propertyTags.Add(new DavProperty("facsimiletelephonenumber", "urn:schemas:contacts:"), 975437854L);
        propertyTags.Add(new DavProperty("businesshomepage", "urn:schemas:contacts:"), 978386974L);
        propertyTags.Add(new DavProperty("telephoneNumber", "urn:schemas:contacts:"), 973602846L);
        propertyTags.Add(new DavProperty("callbackphone", "urn:schemas:contacts:"), 973209630L);
        propertyTags.Add(new DavProperty("othermobile", "urn:schemas:contacts:"), 975044638L);
        propertyTags.Add(new DavProperty("organizationmainphone", "urn:schemas:contacts:"), 978780190L);
        propertyTags.Add(new DavProperty("o", "urn:schemas:contacts:"), 974520350L);
        propertyTags.Add(new DavProperty("computernetworkname", "urn:schemas:contacts:"), 977862686L);
        propertyTags.Add(new DavProperty("mailingcountry", "urn:schemas:contacts:"), 975568926L);
        propertyTags.Add(new DavProperty("customerid", "urn:schemas:contacts:"), 977928222L);
        propertyTags.Add(new DavProperty("department", "urn:schemas:contacts:"), 974651422L);
        propertyTags.Add(new DavProperty("cn", "urn:schemas:contacts:"), 805371934L);
        propertyTags.Add(new DavProperty("personaltitle", "urn:schemas:contacts:"), 977600542L);
        propertyTags.Add(new DavProperty("ftpsite", "urn:schemas:contacts:"), 978059294L);
        propertyTags.Add(new DavProperty("gender", "urn:schemas:contacts:"), 978124802L);
        propertyTags.Add(new DavProperty("namesuffix", "urn:schemas:contacts:"), 973406238L);
        propertyTags.Add(new DavProperty("givenName", "urn:schemas:contacts:"), 973471774L);
        propertyTags.Add(new DavProperty("governmentid", "urn:schemas:contacts:"), 973537310L);
        propertyTags.Add(new DavProperty("hobbies", "urn:schemas:contacts:"), 977469470L);
        propertyTags.Add(new DavProperty("homephone2", "urn:schemas:contacts:"), 976158750L);
        propertyTags.Add(new DavProperty("homeCity", "urn:schemas:contacts:"), 978911262L);
        propertyTags.Add(new DavProperty("homeCountry", "urn:schemas:contacts:"), 978976798L);
        propertyTags.Add(new DavProperty("homePostalCode", "urn:schemas:contacts:"), 979042334L);
        propertyTags.Add(new DavProperty("homepostofficebox", "urn:schemas:contacts:"), 979238942L);
        propertyTags.Add(new DavProperty("homeState", "urn:schemas:contacts:"), 979107870L);
        propertyTags.Add(new DavProperty("homeStreet", "urn:schemas:contacts:"), 979173406L);
        propertyTags.Add(new DavProperty("homefax", "urn:schemas:contacts:"), 975503390L);
        propertyTags.Add(new DavProperty("homePhone", "urn:schemas:contacts:"), 973668382L);
        propertyTags.Add(new DavProperty("initials", "urn:schemas:contacts:"), 973733918L);
        propertyTags.Add(new DavProperty("internationalisdnnumber", "urn:schemas:contacts:"), 976027678L);
        propertyTags.Add(new DavProperty("language", "urn:schemas:contacts:"), 973864990L);
        propertyTags.Add(new DavProperty("mailingcity", "urn:schemas:contacts:"), 975634462L);
        propertyTags.Add(new DavProperty("location", "urn:schemas:contacts:"), 973930526L);
        propertyTags.Add(new DavProperty("manager", "urn:schemas:contacts:"), 978190366L);
        propertyTags.Add(new DavProperty("dn", "urn:schemas:contacts:"), 974061598L);
        propertyTags.Add(new DavProperty("middlename", "urn:schemas:contacts:"), 977535006L);
        propertyTags.Add(new DavProperty("mobile", "urn:schemas:contacts:"), 974913566L);
        propertyTags.Add(new DavProperty("nickname", "urn:schemas:contacts:"), 978255902L);
        propertyTags.Add(new DavProperty("roomnumber", "urn:schemas:contacts:"), 974716958L);
        propertyTags.Add(new DavProperty("employeenumber", "urn:schemas:contacts:"), 974127134L);
        propertyTags.Add(new DavProperty("othercity", "urn:schemas:contacts:"), 979304478L);
        propertyTags.Add(new DavProperty("othercountry", "urn:schemas:contacts:"), 979370014L);
        propertyTags.Add(new DavProperty("otherpostalcode", "urn:schemas:contacts:"), 979435550L);
        propertyTags.Add(new DavProperty("otherpostofficebox", "urn:schemas:contacts:"), 979632158L);
        propertyTags.Add(new DavProperty("otherstate", "urn:schemas:contacts:"), 979501086L);
        propertyTags.Add(new DavProperty("otherstreet", "urn:schemas:contacts:"), 979566622L);
        propertyTags.Add(new DavProperty("otherTelephone", "urn:schemas:contacts:"), 975110174L);
        propertyTags.Add(new DavProperty("pager", "urn:schemas:contacts:"), 975241246L);
        propertyTags.Add(new DavProperty("personalHomePage", "urn:schemas:contacts:"), 978321438L);
        propertyTags.Add(new DavProperty("mailingpostaladdress", "urn:schemas:contacts:"), 974454814L);
        propertyTags.Add(new DavProperty("mailingpostalcode", "urn:schemas:contacts:"), 975831070L);
        propertyTags.Add(new DavProperty("mailingpostofficebox", "urn:schemas:contacts:"), 975896606L);
        propertyTags.Add(new DavProperty("otherfax", "urn:schemas:contacts:"), 975372318L);
        propertyTags.Add(new DavProperty("profession", "urn:schemas:contacts:"), 977666078L);
        propertyTags.Add(new DavProperty("spousecn", "urn:schemas:contacts:"), 977797150L);
        propertyTags.Add(new DavProperty("mailingstate", "urn:schemas:contacts:"), 975699998L);
        propertyTags.Add(new DavProperty("mailingstreet", "urn:schemas:contacts:"), 975765534L);
        propertyTags.Add(new DavProperty("sn", "urn:schemas:contacts:"), 974192670L);
        propertyTags.Add(new DavProperty("ttytddphone", "urn:schemas:contacts:"), 977993758L);
        propertyTags.Add(new DavProperty("telexnumber", "urn:schemas:contacts:"), 975962142L);
        propertyTags.Add(new DavProperty("title", "urn:schemas:contacts:"), 974585886L);
        propertyTags.Add(new DavProperty("usercertificate", "urn:schemas:contacts:"), 975306782L);
        propertyTags.Add(new DavProperty("weddinganniversary", "urn:schemas:contacts:"), 977338432L);
        propertyTags.Add(new DavProperty("textdescription", "urn:schemas:httpmail:"), 268435486L);
        propertyTags.Add(new DavProperty("displayname", "DAV:"), 284360734L);
        propertyTags.Add(new DavProperty("href", "DAV:"), 1728512030L);
        propertyTags.Add(new DavProperty("isreadonly", "DAV:"), 284557323L);
        propertyTags.Add(new DavProperty("hasattachment", "urn:schemas:httpmail:"), 236650507L);
        propertyTags.Add(new DavProperty("read", "urn:schemas:httpmail:"), 241762315L);
        propertyTags.Add(new DavProperty("creationdate", "DAV:"), 805765184L);
        propertyTags.Add(new DavProperty("getlastmodified", "DAV:"), 805830720L);
        propertyTags.Add(new DavProperty("subject", "urn:schemas:httpmail:"), 3604510L);
    }
}
