/*
 * Turns HTML named character entities in a markup string into numeric character references, and
 * loads a fragment into a new whitespace-preserving XmlDocument against an embedded XHTML 1.0
 * schema. The schema is picked by the owning document's validation option. XML parsers know only
 * the five predefined entities, so a name such as &nbsp; fails to parse while its numeric form
 * &#160; always parses. The two rewrite methods cover overlapping ranges, and running both in
 * either order gives the same result, because a name that has been replaced no longer appears.
 * Validation stores its result in the shared usb field through the class's LoadXml.
 */
using System;
using System.Xml;
using WelriTec.Collections;
using System.Reflection;
using System.IO;
using System.Xml.Schema;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Fields.Shapes;
using System.Xml.XPath;

internal partial class BorderStyleParser : ConverterBase, IDisposable
{
    #region Private Methods
    /// <summary>
    /// Rewrites the Latin-1 entities from &amp;nbsp; through &amp;Oacute; into decimal references,
    /// one ordinal, case-sensitive String.Replace per name. For example, "a&amp;nbsp;b&amp;copy;"
    /// becomes "a&amp;#160;b&amp;#169;". Names outside this list, including &amp;Ocirc; onward, are
    /// left as they are. An empty input returns empty.
    /// </summary>
    private string NormalizeMarkup(string strFragment)
    {
        // Each numeric value is the Unicode code point of the named character, so the replacement
        // text means the same character once parsed.
        strFragment = strFragment.Replace("&nbsp;", "&#160;");
        strFragment = strFragment.Replace("&iexcl;", "&#161;");
        strFragment = strFragment.Replace("&cent;", "&#162;");
        strFragment = strFragment.Replace("&pound;", "&#163;");
        strFragment = strFragment.Replace("&curren;", "&#164;");
        strFragment = strFragment.Replace("&yen;", "&#165;");
        strFragment = strFragment.Replace("&brvbar;", "&#166;");
        strFragment = strFragment.Replace("&sect;", "&#167;");
        strFragment = strFragment.Replace("&uml;", "&#168;");
        strFragment = strFragment.Replace("&copy;", "&#169;");
        strFragment = strFragment.Replace("&ordf;", "&#170;");
        strFragment = strFragment.Replace("&laquo;", "&#171;");
        strFragment = strFragment.Replace("&not;", "&#172;");
        strFragment = strFragment.Replace("&shy;", "&#173;");
        strFragment = strFragment.Replace("&reg;", "&#174;");
        strFragment = strFragment.Replace("&macr;", "&#175;");
        strFragment = strFragment.Replace("&deg;", "&#176;");
        strFragment = strFragment.Replace("&plusmn;", "&#177;");
        strFragment = strFragment.Replace("&sup2;", "&#178;");
        strFragment = strFragment.Replace("&sup3;", "&#179;");
        strFragment = strFragment.Replace("&acute;", "&#180;");
        strFragment = strFragment.Replace("&micro;", "&#181;");
        strFragment = strFragment.Replace("&para;", "&#182;");
        strFragment = strFragment.Replace("&middot;", "&#183;");
        strFragment = strFragment.Replace("&cedil;", "&#184;");
        strFragment = strFragment.Replace("&sup1;", "&#185;");
        strFragment = strFragment.Replace("&ordm;", "&#186;");
        strFragment = strFragment.Replace("&raquo;", "&#187;");
        strFragment = strFragment.Replace("&frac14;", "&#188;");
        strFragment = strFragment.Replace("&frac12;", "&#189;");
        strFragment = strFragment.Replace("&frac34;", "&#190;");
        strFragment = strFragment.Replace("&iquest;", "&#191;");
        strFragment = strFragment.Replace("&Agrave;", "&#192;");
        strFragment = strFragment.Replace("&Aacute;", "&#193;");
        strFragment = strFragment.Replace("&Acirc;", "&#194;");
        strFragment = strFragment.Replace("&Atilde;", "&#195;");
        strFragment = strFragment.Replace("&Auml;", "&#196;");
        strFragment = strFragment.Replace("&Aring;", "&#197;");
        strFragment = strFragment.Replace("&AElig;", "&#198;");
        strFragment = strFragment.Replace("&Ccedil;", "&#199;");
        strFragment = strFragment.Replace("&Egrave;", "&#200;");
        strFragment = strFragment.Replace("&Eacute;", "&#201;");
        strFragment = strFragment.Replace("&Ecirc;", "&#202;");
        strFragment = strFragment.Replace("&Euml;", "&#203;");
        strFragment = strFragment.Replace("&Igrave;", "&#204;");
        strFragment = strFragment.Replace("&Iacute;", "&#205;");
        strFragment = strFragment.Replace("&Icirc;", "&#206;");
        strFragment = strFragment.Replace("&Iuml;", "&#207;");
        strFragment = strFragment.Replace("&ETH;", "&#208;");
        strFragment = strFragment.Replace("&Ntilde;", "&#209;");
        strFragment = strFragment.Replace("&Ograve;", "&#210;");
        strFragment = strFragment.Replace("&Oacute;", "&#211;");
        return strFragment;
    }

    /// <summary>
    /// Despite its name, this removes nothing: it rewrites named entities into decimal references
    /// just as NormalizeMarkup does. It covers the two card-suit names and the accented letters
    /// from &amp;Agrave; through &amp;ouml;.
    /// </summary>
    private string RemoveLegacyTokens(string strFragment)
    {
        // These two map to code points above Latin-1, 9829 and 9830, unlike the rest of the list.
        strFragment = strFragment.Replace("&hearts;", "&#9829;");
        strFragment = strFragment.Replace("&diams;", "&#9830;");
        // From here to &Oacute; the pairs repeat NormalizeMarkup's. A second pass finds nothing
        // left to replace, so the overlap does not change the output.
        strFragment = strFragment.Replace("&Agrave;", "&#192;");
        strFragment = strFragment.Replace("&Aacute;", "&#193;");
        strFragment = strFragment.Replace("&Acirc;", "&#194;");
        strFragment = strFragment.Replace("&Atilde;", "&#195;");
        strFragment = strFragment.Replace("&Auml;", "&#196;");
        strFragment = strFragment.Replace("&Aring;", "&#197;");
        strFragment = strFragment.Replace("&AElig;", "&#198;");
        strFragment = strFragment.Replace("&Ccedil;", "&#199;");
        strFragment = strFragment.Replace("&Egrave;", "&#200;");
        strFragment = strFragment.Replace("&Eacute;", "&#201;");
        strFragment = strFragment.Replace("&Ecirc;", "&#202;");
        strFragment = strFragment.Replace("&Euml;", "&#203;");
        strFragment = strFragment.Replace("&Igrave;", "&#204;");
        strFragment = strFragment.Replace("&Iacute;", "&#205;");
        strFragment = strFragment.Replace("&Icirc;", "&#206;");
        strFragment = strFragment.Replace("&Iuml;", "&#207;");
        strFragment = strFragment.Replace("&ETH;", "&#208;");
        strFragment = strFragment.Replace("&Ntilde;", "&#209;");
        strFragment = strFragment.Replace("&Ograve;", "&#210;");
        strFragment = strFragment.Replace("&Oacute;", "&#211;");
        // Matching is case-sensitive, so &Ouml; here and &ouml; further down are separate entries
        // with different code points, 214 and 246.
        strFragment = strFragment.Replace("&Ocirc;", "&#212;");
        strFragment = strFragment.Replace("&Otilde;", "&#213;");
        strFragment = strFragment.Replace("&Ouml;", "&#214;");
        strFragment = strFragment.Replace("&times;", "&#215;");
        strFragment = strFragment.Replace("&Oslash;", "&#216;");
        strFragment = strFragment.Replace("&Ugrave;", "&#217;");
        strFragment = strFragment.Replace("&Uacute;", "&#218;");
        strFragment = strFragment.Replace("&Ucirc;", "&#219;");
        strFragment = strFragment.Replace("&Uuml;", "&#220;");
        strFragment = strFragment.Replace("&Yacute;", "&#221;");
        strFragment = strFragment.Replace("&THORN;", "&#222;");
        strFragment = strFragment.Replace("&szlig;", "&#223;");
        // The lowercase run maps each letter to its uppercase counterpart's code point plus 32.
        // For example, &agrave; becomes &#224; against &Agrave;'s &#192;.
        strFragment = strFragment.Replace("&agrave;", "&#224;");
        strFragment = strFragment.Replace("&aacute;", "&#225;");
        strFragment = strFragment.Replace("&acirc;", "&#226;");
        strFragment = strFragment.Replace("&atilde;", "&#227;");
        strFragment = strFragment.Replace("&auml;", "&#228;");
        strFragment = strFragment.Replace("&aring;", "&#229;");
        strFragment = strFragment.Replace("&aelig;", "&#230;");
        strFragment = strFragment.Replace("&ccedil;", "&#231;");
        strFragment = strFragment.Replace("&egrave;", "&#232;");
        strFragment = strFragment.Replace("&eacute;", "&#233;");
        strFragment = strFragment.Replace("&ecirc;", "&#234;");
        strFragment = strFragment.Replace("&euml;", "&#235;");
        strFragment = strFragment.Replace("&igrave;", "&#236;");
        strFragment = strFragment.Replace("&iacute;", "&#237;");
        strFragment = strFragment.Replace("&icirc;", "&#238;");
        strFragment = strFragment.Replace("&iuml;", "&#239;");
        strFragment = strFragment.Replace("&eth;", "&#240;");
        strFragment = strFragment.Replace("&ntilde;", "&#241;");
        strFragment = strFragment.Replace("&ograve;", "&#242;");
        strFragment = strFragment.Replace("&oacute;", "&#243;");
        strFragment = strFragment.Replace("&ocirc;", "&#244;");
        strFragment = strFragment.Replace("&otilde;", "&#245;");
        strFragment = strFragment.Replace("&ouml;", "&#246;");
        return strFragment;
    }

    /// <summary>
    /// Checks a fragment by loading it into a fresh usb document, with the schema picked from the
    /// owning document's XHTMLValidateOption. Rewriting strFragment here changes only this local
    /// copy of the reference, not the caller's string.
    /// </summary>
    private void ValidateXhtml(string strFragment)
    {
        Assembly myAssembly = Assembly.GetExecutingAssembly();
        XmlSchema schema = null;
        // Only &quot; is rewritten here, to its numeric form &#34;. Any other named entity the
        // caller left in place reaches the parser unchanged.
        strFragment = strFragment.Replace("&quot;", "&#34;");
        XHTMLValidationType validationtype = bodyRegions.Document.XHTMLValidateOption;

        // Only Strict and Transitional load a schema. Any other option value leaves schema null
        // when it is passed to LoadXml.
        switch (validationtype)
        {
            case XHTMLValidationType.Strict:
                // The XSD is read from a resource embedded in the executing assembly, so the
                // resource name must match the embedded file's namespace path exactly.
                Stream myStream1 = myAssembly.GetManifestResourceStream("WelriTec.Documents.XHTML1-strict.xsd");
                // Problems found while reading the schema itself are reported to
                // HandleValidationError, not thrown from here.
                schema = XmlSchema.Read(myStream1, new ValidationEventHandler(HandleValidationError));
                break;
            case XHTMLValidationType.Transitional:
                Stream myStream3 = myAssembly.GetManifestResourceStream("WelriTec.Documents.XHTML1-transitional.xsd");
                schema = XmlSchema.Read(myStream3, new ValidationEventHandler(HandleValidationError));
                break;
        }

        try
        {
            // A new XmlDocument replaces whatever usb held before, so each call starts from an
            // empty document. Keeping whitespace preserves text nodes that hold only spaces or
            // line breaks in the fragment.
            usb = new XmlDocument();
            usb.PreserveWhitespace = true;
            //Use XMLSchema object for XML Validation
            LoadXml(strFragment, schema);
        }
        catch (XmlException xe)
        {
            // Only XmlException is translated. The original exception is kept as the inner
            // exception, so its line and position details stay available, and other exception
            // types pass through unchanged.
            throw new NotSupportedException("XHTML String is not well formed. Load XHTML string failed. Detail Info: Error Message:" + xe.Message, xe);
        }
    }
    #endregion
}
