/*
 * Gathers document metadata. The constructor registers four child readers; as each one is visited,
 * its result is wrapped in a tagged dictionary record and appended to the current ResourceOwner.
 * ProcessChildren calls the inherited ᜀ with 0 and passes the position it returns to base.ᜁ. Reset
 * or SetOwner must supply an owner before any visit, because Visit dereferences it.
 */
using System.Text;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class ResourceSet : ContainerBase
{
    #region Constructors

    public ResourceSet(DocumentContext document)
        : base(document, null)
    {
        //Prepare children docs
        base.ᜀ(new ChildNode[] { new BinaryResource(document, this), new PageResource(document, this),
                        new sprỉ(document, this), new sprᵤ(document, this)});
        //Entries restrictions
        fhi = new byte[][] { Encoding.ASCII.GetBytes("/Subtype /XML") };
        // Both are stored in inherited fields as ASCII bytes, with one pattern per array.
        fhh = new byte[][] { Encoding.ASCII.GetBytes("/Metadata") };
    }

    #endregion

    #region Public stuff

    public byte[] GetContentBytes()
    {
        return _rawXmp;
    }

    public void SetContentBytes(byte[] value)
    {
        _rawXmp = value;
    }

    public ResourceOwner GetOwner()
    {
        return _metadata;
    }

    public void SetOwner(ResourceOwner value)
    {
        _metadata = value;
    }

    public void ProcessChildren()
    {
        byte[] xmp;
        int position;
        // If the inherited lookup fails, nothing is processed. Otherwise the same variable
        // receives the position that base.ᜁ reports.
        if (!ᜀ(0, out xmp, out position))
        {
            return;
        }
        base.ᜁ(position, out position);
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Инициализация
    /// </summary>
    public override void Reset()
    {
        //Создаём необходимые объекты
        _metadata = new ResourceOwner();
        // A new owner is created so that Visit adds its records to a fresh object rather than to
        // the one from before the reset.
        _rawXmp = null;

        //И отдаём управление дальше. 
        base.Reset();
    }

    protected override void ApplyIndex(int position)
    {
        base.ApplyIndex(position);
    }

    public override void Visit(object result)
    {
        sprᵤ prod;
        BinaryResource cat;
        sprỉ xl;
        PageResource doc;
        // Dispatch is by runtime type. sprᵤ passes its value straight to the owner, BinaryResource
        // and sprỉ each add one tagged record (CAT, XL), PageResource adds two (DOC, PROD), and
        // any other type adds nothing before base.Visit.
        if ((prod = result as sprᵤ) != null)
        {
            GetOwner().ᜀ().ᜀ(prod.ᜀ());
        }
        else if ((cat = result as BinaryResource) != null)
        {
            //CatalogInfo
            var metcats = new sprᵣ();
            metcats.ᜀ("CAT");
            metcats.ᜀ((object)cat.ᜀ());
            metcats.ᜀ(ObjectTypeEnum.Dictionary);
            GetOwner().ᜀ().ᜀ(metcats);
        }
        else if ((xl = result as sprỉ) != null)
        {
            //Description
            var xldxs = new sprᵣ();
            xldxs.ᜀ("XL");
            xldxs.ᜀ((object)xl.ᜀ());
            xldxs.ᜀ(ObjectTypeEnum.Dictionary);
            GetOwner().ᜀ().ᜀ(xldxs);
        }
        else if ((doc = result as PageResource) != null)
        {
            //DocInfo
            var metdocs = new sprᵣ();
            metdocs.ᜀ("DOC");
            metdocs.ᜀ((object)doc.ᜀ());
            metdocs.ᜀ(ObjectTypeEnum.Dictionary);
            GetOwner().ᜀ().ᜀ(metdocs);

            //ProdInfo
            var metprods = new sprᵣ();
            metprods.ᜀ("PROD");
            metprods.ᜀ((object)doc.ᜃ());
            metprods.ᜀ(ObjectTypeEnum.Dictionary);
            GetOwner().ᜀ().ᜀ(metprods);
        }
        base.Visit(result);
    }

    #endregion

    #region Fields

    private byte[] _rawXmp;

    private ResourceOwner _metadata;

    #endregion
}
