/*
 * Describes the XMP rights-management schema as an XmpSchema subclass reporting
 * XmpSchemaType.RightsManagementSchema. Its prefix, namespace and property names are all encoded
 * strings passed to PdfDocumentActions.b. Property reads and writes go through base-class helpers
 * on the XmpMetadata given to the constructor.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class RightsManagementSchema2 : XmpSchema
{
    public override XmpSchemaType SchemaType
    {
        get { return XmpSchemaType.RightsManagementSchema; }
    }

    protected override string Prefix
    {
        get { return PdfDocumentActions.b("좆좗좚좐좘좓좔좉좊좐좒좍좄", 11); }
    }

    protected override string NamespaceUri
    {
        get { return PdfDocumentActions.b("쵤쵦쵶쵲쵢쵢쵸쵼쵬쵨쵾쵠쵦쵼쵤쵾쵮쵠쵶쵷쵠쵤쵾쵶쵰쵦쵨쵤쵼쵢쵺쵠쵸", 4); }
    }

    public Uri WebStatementUri
    {
        get
        {
            XmpValueNode node =
                ᜆ(PdfDocumentActions.b("祢祶祲祲祼祺祶票祢祮祠祪祢祲祴祰祬祫祩祣祣祱祯", 14));
            return node.ᜁ();
        }
        set
        {
            // Null is rejected with ArgumentNullException before any node is fetched, so a failed
            // set changes nothing; ContactUri follows the same rule.
            if (value == null)
                throw new ArgumentNullException(PdfDocumentActions.b("謲謞謕謆謄謫謾謁謐謎講謖謀謞", 5));
            XmpValueNode node =
                ᜆ(PdfDocumentActions.b("譺譶譟護譒譥警譩譟護譪譯譜譞譤譠譯譲護譵譥護譪譺譤譞譯譨護譶譴譲譪譣譼譺",
                    5));
            node.ᜀ(value);
        }
    }

    public bool Marked
    {
        get
        {
            XmpValueNode node =
                ᜆ(PdfDocumentActions.b("醶醨醧醴醮醳醯醼醦醬醭醷醻醴醪", 14));
            return node.ᜂ();
        }
        set
        {
            XmpValueNode node =
                ᜆ(PdfDocumentActions.b("髤髶髑髰髺髫髥髢髲髰髬髩髠髺", 1));
            node.ᜀ(value);
        }
    }

    public sprṿ Owners
    {
        // Owners is a Bag, the unordered XMP array type.
        get { return ᜀ(PdfDocumentActions.b("닚닮닣닲닪닦닣닳닯", 4), XmpArrayType.Bag); }
    }

    public XmpLangAlt UsageTerms
    {
        // UsageTerms is an XmpLangAlt, which holds XMP's per-language alternative text, rather
        // than a single string.
        get { return ᜄ(PdfDocumentActions.b("較摺摴摨摢摧摢摤摺摩載摴摺摶摽摪摳摽", 18)); }
    }

    public Uri ContactUri
    {
        get
        {
            XmpValueNode node =
                ᜆ(PdfDocumentActions.b("覆覼覡覺覻覶覶覰覹裵觡覡攲襷襷襥襵襻觜襹襮襹觻覹覮", 15));
            return node.ᜁ();
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(PdfDocumentActions.b("譬譯譐譝譋譲譽譐譕譇", 0));
            XmpValueNode node =
                ᜆ(PdfDocumentActions.b("譧譩譍譚譀譱譻譍譒譄", 0));
            node.ᜀ(value);
        }
    }

    protected internal RightsManagementSchema2(XmpMetadata A_0) : base(A_0)
    {
    }
}
