/*
 * Reads a binary document's streams into a Document model. Load runs in a fixed order: fonts,
 * shapes and background, styles, lists, frame, settings, route slip, page setup and sections,
 * properties, protection, string tables, dropdowns, CompObj and VBA storages, the body, then
 * custom XML parts. Only Load assigns xlu, xlv, bodyReader and shapeManager, so BuildNumbering,
 * ApplyStyle, ReadCharacterFormat and the shape lookups need Load to have run first. The
 * font-index and list-name maps are created on first use and shared by the style, list and
 * character-format readers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.Specialized;

using Spire.License;

using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Documents;

using DocumentObjectModel = WelriTec;

internal class DocumentContext5 : DocumentBase
{
    private readonly Document document;
    /// <summary>
    /// Built in the constructor from the document, the options and this instance, and returned
    /// unchanged by Context.
    /// </summary>
    private readonly TextOutput textOutput;
    private BodyReader bodyReader;
    private ShapeManager shapeManager;
    /// <summary>
    /// Changed only through SetModified and reported by Modified; no other code in this class
    /// touches it.
    /// </summary>
    private bool modified;
    private readonly ReaderOptions options;
    /// <summary>
    /// Created on first use by FontIndexes and handed to the style, list and character readers, so
    /// they all share one map.
    /// </summary>
    private Dictionary<string, int> fontIndexes;
    private Dictionary<int, string> listNames;

    internal DocumentContext5(OleStorage storage, string streamName, Document doc, ReaderOptions readerOptions) : base(storage, streamName)
    {
        document = doc;
        textOutput = new ContextLoader(doc, readerOptions, this);
        options = readerOptions;
    }

    /// <summary>
    /// Uses a fresh default ReaderOptions when the caller gives none.
    /// </summary>
    internal DocumentContext5(OleStorage storage, string streamName, Document doc) : this(storage, streamName, doc, 
        new ReaderOptions())
    {
    }

    internal void Load()
    {
        {
            WriterContext writerContext;
            StyleLoader styleLoader;
            ListStyleSerializer listSerializer;
            PageSetup2 pageSetup;
            SectionLoader sectionLoader;
            PropertiesLoader propertiesLoader;
            DropdownLoader dropdownLoader;

            BinaryDocumentWriter importOptionParser;

            // Passed to BookmarkStart.b to build the one storage name used for both the CompObj
            // and the VbaMacros lookups.
            const int kDefaultOleStart = 10;


            // Fonts load first because the style, list and character writers built below all take
            // document.FontInfoList.
            FontLoader.ohi(document.FontInfoList, tgc(), tga(), tfy());
            writerContext = new WriterContext(tgc(), tga());
            xlu = new spr1015(writerContext);
            xlv = new CharacterPropertyWriter(document.FontInfoList, writerContext);
            // Receives tgc().rai, the same value tested against 217 near the end of Load.
            bodyReader = new BodyReader(tgb(), writerContext, tgc().rai, this);
            shapeManager = new ShapeManager(document);

            // Shapes are read before styles so that the background check below can use hzg.
            shapeManager.hzf(tga(), tgc().rcp.oez.afeh, tgc().rcp.oez.afei, tfy());

            // A Background is created only when rc accepts the hzg shape; otherwise
            // document.Background is left as it was.
            if (ShapeObject.rc(shapeManager.hzg()))
            {
                document.Background = new Background(document, shapeManager.hzg());
            }

            styleLoader = new StyleLoader(document.FontInfoList, writerContext, document.Styles);
            styleLoader.jsj(tga(), tgc(), FontIndexes());
            listSerializer = new ListStyleSerializer(document.FontInfoList, writerContext, document.ListStyles, document.ListOverrides);
            listSerializer.Read(tgc(), tga(), FontIndexes(), ListNames());

            // Needs document.ListStyles, so it must come after listSerializer.Read.
            document.Frame = FrameLoader.ahkh(tgc(), tga(), document.ListStyles);

            // Settings must be read before the route slip and sectionLoader, which use
            // Settings.zif and Settings.zft.
            DocumentSettingsCodec.ReadDocumentSettings(tga(), tgc().rcp.oeg, document);

            if (tgc().rcp.ogx())
            {
                document.RouteSlip = new PageHeader(tgc(), tga(), document.Settings.zif);
            }

            pageSetup = new PageSetup2();
            pageSetup.hwq(tga(), tgc().rcp.ofv.afeh, tgc().rcp.ofv.afei);
            sectionLoader = new SectionLoader();
            sectionLoader.xln(tga(), tgc(), pageSetup, document.Settings.zft);
            tgp().abym(pageSetup, document.FileName);

            propertiesLoader = new PropertiesLoader();
            propertiesLoader.rem(tfx().Root(), document.BuiltinDocumentProperties, document.CustomDocumentProperties);

            // Each of these three readers returns early when its stored length (afei) is zero.
            ReadUnicodeSetting();
            ReadProtection();
            ReadStringTableCount();
            // Across Load, each afeh/afei pair serves as a stream position and a byte count; here
            // the raw bytes are kept as DropdownStrings.
            tga().BaseStream.Position = tgc().rcp.oeu.afeh;
            document.DropdownStrings = tga().ReadBytes(tgc().rcp.oeu.afei);

            // The stream is positioned before the loader is built, and qcz is given the length to
            // read from there.
            tga().BaseStream.Position = tgc().rcp.odz.afeh;
            dropdownLoader = new DropdownLoader();
            dropdownLoader.qcz(tga(), tgc().rcp.odz.afei, document);

            ReaderUtil.djw(tgc(), tga(), document);

            //Import the CompObj infromation.
            document.CompObj = tfx().Root().aexr(BookmarkStart.b("", kDefaultOleStart));

            //Import the VBA Macros infromation.
            document.VbaMacros = tfx().Root().aexq(BookmarkStart.b("", kDefaultOleStart)); 

            // The body is imported after styles, lists, settings and sections are in place; the
            // writer receives this context.
            importOptionParser = new BinaryDocumentWriter(this);
            importOptionParser.WriteDocumentBody();

            // For rai at or below 217, each section's properties are also passed to Settings.zig.
            // For example, 217 collects them and 218 skips this step.
            if (tgc().rai <= 217)
            {
                CollectSectionLayouts();
            }

            XmlPartLoader.xnp(tfx(), document.CustomXmlParts);
        }
    }


    /// <summary>
    /// Copies a color fill, or a picture fill together with its color, into document.Background.
    /// Any other fill type leaves the background untouched.
    /// </summary>
    private void ApplyBackgroundFill(ShapeObject shape) 
    {
        if (shape.Fill.FillType == LanguageId.Color) 
        {
            document.Background.Color = shape.Fill.ColorInternal;
            document.Background.Type = BackgroundType.Color;
            return ;
        }
        else if (shape.Fill.FillType == LanguageId.Picture) 
        {
            document.Background.Color = shape.Fill.ColorInternal;
            document.Background.ImageBytes = shape.Fill.ImageBytes;
            document.Background.Type = BackgroundType.Picture;
            return ;
        }
    }

    private void CollectSectionLayouts() 
    {
        foreach (DocumentObjectModel.Section sct in document.Sections) 
        {
            document.Settings.zig.dbw(sct.SectPr);
        }
    }
   
    private void ReadUnicodeSetting()
    {
        // A zero length means the setting is absent and leaves Settings.zia unchanged.
        if (tgc().rcs.xkj.afei == 0)
        {
            return;
        }
        tga().BaseStream.Position = tgc().rcs.xkj.afeh;
        byte[] objName = tga().ReadBytes(tgc().rcs.xkj.afei);
        // The bytes are decoded as UTF-16 little-endian through Encoding.Unicode.
        document.Settings.zia = Encoding.Unicode.GetString(objName);
    }

    private void ReadProtection()
    {
        StringCollection strs;
        if (tgc().rcp.oeh.afei == 0)
        {
            return;
        }
        // Parses the string table at oeh. Missing entries come back as empty strings through
        // GetStringAt, so a short table does not throw.
        strs = new StringCollection();
        spr9844.pzz(tga(), tgc().rcp.oeh, strs);
        document.Settings.zfm = GetStringAt(strs, ErrorCode3.DocPassword);
        // The document is protected only when rau is set, with NoProtection as the type and the
        // RandKeyRWD entry as the key.
        if (!tgc().rau)
        {
            return;
        }
        string documentProtectionKey = GetStringAt(strs, ErrorCode3.RandKeyRWD);
        document.Protect(WelriTec.ProtectionType.NoProtection, documentProtectionKey);
    }

    /// <summary>
    /// Uses the enum value as a position. For example, with two strings an index of 2 is past the
    /// end and gives "" instead of throwing.
    /// </summary>
    private string GetStringAt(StringCollection strs, ErrorCode3 key) 
    {
        int index;
        index = (int)key;
        if (index < 0 || index > strs.Count - 1)
        {
            return "";
        }
        return strs[index];
    }

    /// <summary>
    /// Only the number of strings is kept in Settings.ziv; the strings themselves are thrown away.
    /// </summary>
    private void ReadStringTableCount() 
    {
        if (tgc().rcp.ogq.afei == 0)
        {
            return;
        }
        StringCollection strs = new StringCollection();
        StringListCodec.pzz(tga(), tgc().rcp.ogq, strs);

        document.Settings.ziv = strs.Count;
    }

    internal SectionProperties BuildNumbering(int charIndex) 
    {
        int prmIndex;
        RecordHeader cpmtReader;
        SectionProperties newSpanInfo;

        // A negative index means there is no property record for this character, and the method
        // returns null.
        prmIndex = tgk().dmd(charIndex);
        if (prmIndex < 0)
        {
            return null;
        }
        cpmtReader = tgk().abyq(prmIndex);

        newSpanInfo = new SectionProperties(Document());

        // When the record has no payload, properties are taken from the piece that holds the
        // character just before the next range starts. For example, if dmo gives 500, the lookup
        // is made at 499.
        if (cpmtReader.Payload == null)        {
            int nextCharIndex;
            int nextPrmIndex;
            PieceInfo prmReader;

            nextCharIndex = tgk().dmo(prmIndex + 1);
            nextPrmIndex = tgd().tio(nextCharIndex - 1);

            // If no piece holds that character, the caller gets an empty SectionProperties rather
            // than null.
            if (nextPrmIndex == -1) 
            {
                return newSpanInfo;
            }
            
            prmReader = tgd().tip(nextPrmIndex);
            xlu.mhu(prmReader.okc().jsq(), newSpanInfo);

            return newSpanInfo;
        }

        xlu.mhu(cpmtReader.Payload.jsq(), newSpanInfo);

        return newSpanInfo;
    }

    internal bool IsLastFlagged()
    {
        // Tests whether the final record has LengthIndex 1; with no records it returns false.
        if (tgk().dmh() > 0) 
        {
            RecordHeader cpmtReader = tgk().abyq(tgk().dmh() - 1);
            return cpmtReader.LengthIndex == 1; 
        }
        return false;
    }

    internal FormatSet ApplyStyle(int charIndex, ByteBlock block) 
    {
        int pieceIndex;
        pieceIndex = tgl().dmm(charIndex);
        // Parses the piece's data and the block's data together; the FormatSet is read from the
        // reader after this call.
        bodyReader.afdt(tgl().aadn(pieceIndex), block.Data, document);

        return new FormatSet(bodyReader.afdu(), bodyReader.afdt(), bodyReader.afdv());
    }

    internal int ReadCharacterFormat(int charIndex, ByteBlock block, out CharacterFormat format, out ShadingState shading)
    {
        SerializedBlob cpmdReader;
        int pieceIndex;

        pieceIndex = tgm().dmm(charIndex);
        cpmdReader = tgm().aadm(pieceIndex);

        format = new CharacterFormat(document);
        shading = new ShadingState();
        // The piece's stored formatting is applied first and block.Data second, so values from the
        // block can replace those from the piece.
        xlv.SetFormatting(cpmdReader.jsq(), format, shading, FontIndexes());
        xlv.SetFormatting(block.Data, format, shading, FontIndexes());
        
        // Returns dmo for the next piece index, the same boundary lookup that BuildNumbering uses.
        return tgm().dmo(pieceIndex + 1);
    }

    internal ShapeBase ReplaceShape(int shapeId, Choice choice) 
    {
        ShapeBase shape;

        // The shape is fetched before hzf runs with the same id and choice.
        shape = shapeManager.hze(shapeId, choice);
        shapeManager.hzf(shapeId, choice);

        return shape;
        
    }

    internal WelriTec.Fields.ShapeObject GetShapeObject(int shapeId) 
    {
        return ShapeFinder.aafn(shapeManager, tgb(), shapeId);
    }

    internal EmbeddedObjectInfo FindBookmarkById(int objectId) 
    {
        const int kObjectPoolStart = 3;
        ClassIdentifier objectPool;
        int bkmStart;
        string bkmName;

        // Searches the storage named from kObjectPoolStart; when that storage is absent, the
        // method returns null.
        objectPool = tfx().Root().aexq(BookmarkStart.b("", kObjectPoolStart));
        
        if (objectPool != null)
        {
            foreach (System.Collections.DictionaryEntry item in objectPool)
            {
                bkmName = item.Key as string;
                // Leading underscores are stripped before conversion, so "__7" becomes "7".
                bkmName = bkmName.TrimStart(new char[] { '_' });
                bkmStart = ValueConverter.adey(bkmName);

                // int.MinValue marks a name that adey could not convert, and that entry is
                // skipped.
                if (bkmStart != int.MinValue && objectId == bkmStart) 
                {
                    EmbeddedObjectInfo aCopartners = new EmbeddedObjectInfo(objectId, (ClassIdentifier)item.Value);
                    return aCopartners;
                }
            }
        }
        
        return null;
    }

    internal Document Document()
    {
        return document;
    }

    internal TextOutput Context()
    {
        return textOutput;
    }

    internal bool Modified() 
    {
        return modified;
    }

    internal ShapeManager Shapes() 
    {
        return shapeManager;
    }

    internal void SetModified(bool value) 
    {
        modified = value;
    }

    /// <summary>
    /// Created on first call, so callers always get the same non-null map.
    /// </summary>
    internal Dictionary<string,int> FontIndexes() 
    {
        if (fontIndexes == null) 
        {
            fontIndexes = new Dictionary<string, int>();
        }
        return fontIndexes;
    }

    internal Dictionary<int, string> ListNames() 
    {
        if (listNames == null) 
        {
            listNames = new Dictionary<int, string>();
        }
        return listNames;
    }
}
