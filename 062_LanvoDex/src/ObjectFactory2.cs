/// <summary>
/// Creates font faces. Create and CreateWithOptions resolve a loader from the source's Target
/// through ServiceRegistry's resolver and delegate to it; on any exception they log a description
/// of the source through the reporter obtained in the constructor and rethrow. CreateFromFile wraps
/// a stream in a FontSource and goes through Create, and CreateFromSource returns null when the
/// catalog finds no source. CreateFromPath and CreateDerived accept only the type equal to
/// SharedRegistry.Context() and throw NotSupportedException otherwise. When the flag is enabled and
/// the token is an sprᩨ, CreateDerived copies its raw Width, Align and Height tables and its
/// Parent's Max limits; otherwise it returns a new empty sprᩨ.
/// </summary>
internal class ObjectFactory2 : sprᴫ
{
    private IErrorReporter reporter;

    public ObjectFactory2()
    {
        reporter = (IErrorReporter)LoggerFactory.kip().kiq().CreateSink();
    }

    public IFontFace CreateWithOptions(FontSource charProcs, BigEndianReader resDic)
    {
        try
        {
            IFontLoader charStringsZalnenorExecutor = ServiceRegistry.Instance().Resolver().ᜀ(charProcs.Target);
            return charStringsZalnenorExecutor.LoadWithOptions(charProcs, resDic);
        }
        catch (System.Exception ex)
        {
            reporter.LogError(string.Format("Fail to run program {0}",
                    ActionFormatter.BuildDescription(charProcs)), ex);
            throw;
        }
    }

    public IFontFace Create(FontSource charProcs)
    {
        try
        {
            IFontLoader charStringsZalnenorExecutor = ServiceRegistry.Instance().Resolver().ᜀ(charProcs.Target);
            return charStringsZalnenorExecutor.Load(charProcs);
        }
        catch (System.Exception ex)
        {
            reporter.LogError(string.Format("Fail to run program {0}", ActionFormatter.BuildDescription(charProcs)), ex);
            throw;
        }
    }

    public IFontFace CreateFromFile(KeyedItem objectType, StreamSource operandList)
    {
        ResourceFile charStringsValueConvertor = new ResourceFile(operandList);
        FontSource val = new FontSource(objectType, charStringsValueConvertor);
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
            if (!resDic.IsEnabled)
            {
                return cIDFontCharStringToken;
            }
            if (!(token is sprᩨ))
            {
                return cIDFontCharStringToken;
            }
            sourceToken = (sprᩨ)token;
            cIDFontCharStringToken.ᜀ(sourceToken.Tables().Next.Font);
            if (sourceToken.Tables().Width != null)
            {
                cIDFontCharStringToken.Tables().Width = new ImageStreamWriter(cIDFontCharStringToken.Tables());
                sourceToken.Tables().Width.ReadRawTable(out ctFetched, out resourceID, out categoryID);
                cIDFontCharStringToken.Tables().Width.tableData = ctFetched;
            }
            if (sourceToken.Tables().Align != null)
            {
                cIDFontCharStringToken.Tables().Align = new PrepTable(cIDFontCharStringToken.Tables());
                sourceToken.Tables().Align.ReadRawTable(out ctFetched, out resourceID, out categoryID);
                cIDFontCharStringToken.Tables().Align.Instructions = ctFetched;
            }
            if (sourceToken.Tables().Height != null)
            {
                cIDFontCharStringToken.Tables().Height = new FontProgramTable(cIDFontCharStringToken.Tables());
                sourceToken.Tables().Height.ReadRawTable(out ctFetched, out resourceID, out categoryID);
                cIDFontCharStringToken.Tables().Height.program = ctFetched;
            }
            if (sourceToken.Tables().Parent != null)
            {
                cIDFontCharStringToken.Tables().Parent.MaxStorage = sourceToken.Tables().Parent.MaxStorage;
                cIDFontCharStringToken.Tables().Parent.MaxFunctionDefs = sourceToken.Tables().Parent.MaxFunctionDefs;
                cIDFontCharStringToken.Tables().Parent.MaxInstructionDefs = sourceToken.Tables().Parent.MaxInstructionDefs;
                cIDFontCharStringToken.Tables().Parent.MaxStackElements = sourceToken.Tables().Parent.MaxStackElements;
                cIDFontCharStringToken.Tables().Parent.MaxSizeOfInstructions = sourceToken.Tables().Parent.MaxSizeOfInstructions;
                cIDFontCharStringToken.Tables().Parent.MaxTwilightPoints = sourceToken.Tables().Parent.MaxTwilightPoints;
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
        FontSource charProcs = ServiceRegistry.Instance().Catalog().Find(srcCsFormat);
        if (charProcs != null)
        {
            return Create(charProcs);
        }
        return null;
    }
}
