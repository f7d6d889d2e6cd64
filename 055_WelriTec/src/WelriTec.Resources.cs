using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Reflection;

using Spire.License;

/// <summary>
/// Provides the license schema from the embedded resources
/// </summary>
internal class LicenseResources : cd
{
    //Resources path
    protected const string ResourcePath = "WelriTec.Resources";

    #region Get Resources
    /// <summary>
    /// Gets the license schema
    /// </summary>
    public static XmlSchema GetLicenseSchema()
    {
        Stream s = GetResourceStream("xlicense2." + "xsd");
        return XmlSchema.Read(s, new ValidationEventHandler(ᜀ));
    }

    /// <summary>
    /// Gets the license schema loaded through an xml document
    /// </summary>
    public XmlSchema ReadLicenseSchema()
    {
        Stream s = GetResourceStream("xlicense2." + "xsd");
        XmlDocument licenseInfo = ᜀ(s);
        return ᜀ(licenseInfo);
    }

    /// <summary>
    /// Gets resource stream 
    /// </summary>
    protected static Stream GetResourceStream(string A_0)
    {
        Assembly executingAssembly = Assembly.GetExecutingAssembly();
        return executingAssembly.GetManifestResourceStream(ResourcePath + A_0);
    }

    /// <summary>
    /// Gets namespace resource stream 
    /// </summary>
    /// <param name="A_0">Namespace</param>
    /// <param name="A_1">Element</param>
    protected override Stream ᜀ(string A_0, string A_1)
    {
        //Checks element
        if (A_1 == "xsd")
        {
            //Gets stream of XML schema types 
            return GetResourceStream(A_0);
        }

        //Called method from the base class
        return base.ᜀ(A_0, A_1);
    }
    #endregion
}
