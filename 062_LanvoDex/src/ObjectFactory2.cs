internal class ObjectFactory2 : sprᴫ
{
    private sprẔ reporter;

    public ObjectFactory2()
    {
        reporter = ComponentFactory.ᜀ().ᜂ().ᜀ();
    }

    public IFontFace CreateWithOptions(spr᫃ charProcs, BigEndianReader resDic)
    {
        try
        {
            IFontLoader charStringsZalnenorExecutor = ServiceRegistry.Instance().Resolver().ᜀ(charProcs.ᜁ());
            return charStringsZalnenorExecutor.LoadWithOptions(charProcs, resDic);
        }
        catch (System.Exception ex)
        {
            reporter.ReportError(string.Format("Fail to run program {0}",
                    sprᩳ.ᜀ(charProcs)), ex);
            throw;
        }
    }

    public IFontFace Create(spr᫃ charProcs)
    {
        try
        {
            IFontLoader charStringsZalnenorExecutor = ServiceRegistry.Instance().Resolver().ᜀ(charProcs.ᜁ());
            return charStringsZalnenorExecutor.Load(charProcs);
        }
        catch (System.Exception ex)
        {
            reporter.ReportError(string.Format("Fail to run program {0}", sprᩳ.ᜀ(charProcs)), ex);
            throw;
        }
    }

    public IFontFace CreateFromFile(KeyedItem objectType, sprẘ operandList)
    {
        ResourceFile charStringsValueConvertor = new ResourceFile(operandList);
        spr᫃ val = new spr᫃(objectType, charStringsValueConvertor);
        return Create(val);
    }

    public IFontFace CreateFromPath(KeyedItem objectType)
    {
        if (objectType == SharedRegistry.Context())
        {
            return new sprᩨ();
        }

        throw new System.NotSupportedException();
    }

    public IFontFace CreateDerived(KeyedItem objectType, IFontFace token, FlagHolder resDic)
    {
        sprᩨ cIDFontCharStringToken = null;
        sprᩨ sourceToken;
        byte[] ctFetched;
        uint resourceID, categoryID;
        if (objectType == SharedRegistry.Context())
        {
            cIDFontCharStringToken = new sprᩨ();
            if (!resDic.Enabled())
            {
                return cIDFontCharStringToken;
            }
            if (!(token is sprᩨ))
            {
                return cIDFontCharStringToken;
            }
            sourceToken = (sprᩨ)token;
            cIDFontCharStringToken.ᜀ(sourceToken.ᜍ().ᜁ().Source());
            if (sourceToken.ᜍ().ᜉ() != null)
            {
                cIDFontCharStringToken.ᜍ().ᜀ(new ImageStreamWriter(cIDFontCharStringToken.ᜍ()));
                sourceToken.ᜍ().ᜉ().GetTableData(out ctFetched, out resourceID, out categoryID);
                cIDFontCharStringToken.ᜍ().ᜉ().buffer = ctFetched;
            }
            if (sourceToken.ᜍ().ᜍ() != null)
            {
                cIDFontCharStringToken.ᜍ().ᜀ(new PrepTable(cIDFontCharStringToken.ᜍ()));
                sourceToken.ᜍ().ᜍ().GetTableData(out ctFetched, out resourceID, out categoryID);
                cIDFontCharStringToken.ᜍ().ᜍ().program = ctFetched;
            }
            if (sourceToken.ᜍ().ᜌ() != null)
            {
                cIDFontCharStringToken.ᜍ().ᜀ(new FontProgramTable(cIDFontCharStringToken.ᜍ()));
                sourceToken.ᜍ().ᜌ().GetTableData(out ctFetched, out resourceID, out categoryID);
                cIDFontCharStringToken.ᜍ().ᜌ().fontData = ctFetched;
            }
            if (sourceToken.ᜍ().ᜇ() != null)
            {
                cIDFontCharStringToken.ᜍ().ᜇ().ᜄ(sourceToken.ᜍ().ᜇ().ᜈ());
                cIDFontCharStringToken.ᜍ().ᜇ().ᜁ(sourceToken.ᜍ().ᜇ().ᜌ());
                cIDFontCharStringToken.ᜍ().ᜇ().ᜃ(sourceToken.ᜍ().ᜇ().ᜍ());
                cIDFontCharStringToken.ᜍ().ᜇ().ᜇ(sourceToken.ᜍ().ᜇ().ᜉ());
                cIDFontCharStringToken.ᜍ().ᜇ().ᜆ(sourceToken.ᜍ().ᜇ().ᜅ());
                cIDFontCharStringToken.ᜍ().ᜇ().ᜅ(sourceToken.ᜍ().ᜇ().ᜆ());
            }
        }
        else
        {
            throw new System.NotSupportedException();
        }
        return cIDFontCharStringToken;
    }

    public IFontFace CreateFromSource(FindCriteria srcCsFormat)
    {
        spr᫃ charProcs = ServiceRegistry.Instance().Catalog().ᜀ(srcCsFormat);
        if (charProcs != null)
        {
            return Create(charProcs);
        }
        return null;
    }
}
