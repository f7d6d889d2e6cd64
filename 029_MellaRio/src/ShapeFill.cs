/*
 * Describes a fill that is either one of a fixed set of named preset textures or a user-defined
 * image held as a MetafileImage. It also keeps a state object of one of two kinds and an integer
 * scale that backs transparency. Format and document are kept in step. Choosing a preset drops the
 * document, which GetDocument then rebuilds once from the preset's bytes. Supplying an image or
 * raw bytes derives the preset from the image's payload code or class id, and falls back to
 * UserDefined. The state slot holds either FormatData (plain) or ObjectLayout (rich). Each
 * accessor returns null for the kind not held, and the plain setters switch a rich state back to
 * plain.
 */
using System;

internal class ShapeFill
{
    /// <summary>
    /// Either an image the caller supplied or a cached image built from the current preset; null
    /// makes GetDocument rebuild it for a preset.
    /// </summary>
    internal MetafileImage document;

    internal GradientStops gradientStops;

    internal string title = "";

    private object owner;

    private EvaluationContext context;

    private FormatKind2 format;

    /// <summary>
    /// Starts as an empty FormatData; only FormatData or ObjectLayout is stored here.
    /// </summary>
    private object state;

    /// <summary>
    /// Scale is kept in thousandths of a percent, so 100000 means 100 percent and a transparency of
    /// 0.
    /// </summary>
    private int scale = 100000;

    /// <summary>
    /// The context supplies the extra argument that GetDocument and SetContent pass when building
    /// an image, so it must be set before either is called.
    /// </summary>
    internal ShapeFill(object owner, EvaluationContext context)
    {
        this.context = context;
        this.owner = owner;
        this.state = new FormatData();
    }

    /// <summary>
    /// UserDefined returns the stored document as it is, which may be null. For a preset, the image
    /// is parsed from FormatConverter.svn bytes on first use and cached until SetFormat or
    /// SetDocument replaces it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal MetafileImage GetDocument()
    {
        MetafileImage result;
        if(this.format == FormatKind2.UserDefined)
        {
            result = this.document;
        }
        else
        {
            if(this.document == null)
            {
                this.document = new MetafileImage();
                this.document.Parse(FormatConverter.svn(this.format), this.context.ahgx().fgt());
            }
            result = this.document;
        }
        return result;
    }

    /// <summary>
    /// A null image, or one without a payload, leaves the format at UserDefined. Otherwise the
    /// preset is derived from the image.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetDocument(MetafileImage image)
    {
        this.document = image;
        this.format = FormatKind2.UserDefined;
        if(image != null)
        {
            if(image.Payload() != null)
            {
                this.format = ShapeFill.FormatFromDocument(image);
            }
        }
    }

    /// <summary>
    /// The payload code is tried first; when it maps to no preset, the class id is decoded instead;
    /// when neither matches, the result stays UserDefined.
    /// </summary>
    internal static FormatKind2 FormatFromDocument(MetafileImage image)
    {
        FormatKind2 result = FormatKind2.UserDefined;
        if(image.Payload() != null)
        {
            result = ShapeFill.FormatFromCode(image.Payload().axwc);
        }
        if(result == FormatKind2.UserDefined)
        {
            byte[] classId = image.GetClassId();
            if(classId != null)
            {
                result = FormatDecoder.aodz(classId);
            }
        }
        return result;
    }

    /// <summary>
    /// Codes 0 to 23 map in order onto the preset textures; for example, 9 gives Oak, and any code
    /// from 24 to 255 gives UserDefined.
    /// </summary>
    internal static FormatKind2 FormatFromCode(byte code)
    {
        byte b = code;
        switch(b)
        {
            case 0:
                return FormatKind2.RecycledPaper;
            case 1:
                return FormatKind2.WovenMat;
            case 2:
                return FormatKind2.PaperBag;
            case 3:
                return FormatKind2.MediumWood;
            case 4:
                return FormatKind2.Walnut;
            case 5:
                return FormatKind2.Newsprint;
            case 6:
                return FormatKind2.FishFossil;
            case 7:
                return FormatKind2.PurpleMesh;
            case 8:
                return FormatKind2.GreenMarble;
            case 9:
                return FormatKind2.Oak;
            case 10:
                return FormatKind2.Denim;
            case 11:
                return FormatKind2.Sand;
            case 12:
                return FormatKind2.BrownMarble;
            case 13:
                return FormatKind2.PinkTissuePaper;
            case 14:
                return FormatKind2.Parchment;
            case 15:
                return FormatKind2.Bouquet;
            case 16:
                return FormatKind2.Papyrus;
            case 17:
                return FormatKind2.Stationery;
            case 18:
                return FormatKind2.BlueTissuePaper;
            case 19:
                return FormatKind2.Canvas;
            case 20:
                return FormatKind2.WaterDroplets;
            case 21:
                return FormatKind2.Cork;
            case 22:
                return FormatKind2.Granite;
            case 23:
                return FormatKind2.WhiteMarble;
        }
        return FormatKind2.UserDefined;
    }

    /// <summary>
    /// An existing document is serialized. Without one, a preset returns its preset bytes without
    /// building an image, and UserDefined returns null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal byte[] GetData()
    {
        if(this.document != null)
        {
            return this.document.ToBytes();
        }
        if(this.format == FormatKind2.UserDefined)
        {
            return null;
        }
        return FormatConverter.svn(this.format);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FormatKind2 GetFormat()
    {
        return this.format;
    }

    /// <summary>
    /// Clearing the document makes the next GetDocument rebuild it for the new preset; setting
    /// UserDefined this way leaves GetDocument returning null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetFormat(FormatKind2 value)
    {
        this.format = value;
        this.document = null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] GetContent()
    {
        var image = this.GetDocument();
        if(image == null)
        {
            return null;
        }
        return image.GetImageBytes();
    }

    /// <summary>
    /// Wraps the raw bytes in a new image and takes the preset only from its class id, falling back
    /// to UserDefined. Unlike SetDocument, it does not consult the payload code.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetContent(byte[] content)
    {
        this.document = new MetafileImage(content, this.context.ahgx().fgt());
        var classId = this.document.GetClassId();
        if(classId != null)
        {
            this.format = FormatDecoder.aodz(classId);
            return;
        }
        this.format = FormatKind2.UserDefined;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsRichState()
    {
        return this.state is ObjectLayout;
    }

    /// <summary>
    /// Replaces the state with a fresh, empty object only when the requested kind differs from the
    /// current one; asking for the kind already held keeps its data.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetStateKind(bool rich)
    {
        if(rich)
        {
            if(this.state is FormatData)
            {
                this.state = new ObjectLayout();
                return;
            }
        }
        else
        {
            if(this.state is ObjectLayout)
            {
                this.state = new FormatData();
                return;
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FormatData GetPlainState()
    {
        FormatData result;
        if(this.IsRichState())
        {
            result = null;
        }
        else
        {
            result = (FormatData)this.state;
        }
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPlainState(FormatData value)
    {
        this.state = value;
    }

    internal FormatData FindPlainState()
    {
        FormatData result;
        if(this.IsRichState())
        {
            result = null;
        }
        else
        {
            result = (FormatData)this.state;
        }
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ObjectLayout GetRichState()
    {
        ObjectLayout result;
        if(this.IsRichState())
        {
            result = (ObjectLayout)this.state;
        }
        else
        {
            result = null;
        }
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetRichState(ObjectLayout value)
    {
        this.state = value;
    }

    /// <summary>
    /// Returns the default PacketKind while the state is rich.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public PacketKind GetSpan()
    {
        PacketKind result;
        if(this.GetPlainState() == null)
        {
            result = default(PacketKind);
        }
        else
        {
            result = this.GetPlainState().afqd();
        }
        return result;
    }

    /// <summary>
    /// When the state is rich, it is replaced by a new FormatData, which discards the ObjectLayout
    /// before the value is stored.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetSpan(PacketKind value)
    {
        if(this.GetPlainState() == null)
        {
            this.state = new FormatData();
        }
        this.GetPlainState().afqc(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetOpacityPercent()
    {
        // Falls back to 100.0 while the state is rich.
        return (this.GetPlainState() != null) ? this.GetPlainState().afqe() : 100.0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetOpacityPercent(double value)
    {
        // As in SetSpan, a rich state is discarded in favour of a new plain one.
        if(this.GetPlainState() == null)
        {
            this.state = new FormatData();
        }
        this.GetPlainState().afqc(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetScale()
    {
        return this.scale;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetScaleThousandths(int value)
    {
        this.scale = value;
    }

    /// <summary>
    /// Integer division truncates; for example, a scale of 45500 reads as 45 percent.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetScalePercent()
    {
        return this.scale / 1000;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetScalePercent(int value)
    {
        this.scale = value * 1000;
    }

    /// <summary>
    /// Transparency is the complement of the scale percent. For example, a scale of 75000 gives 75
    /// percent, and (100 - 75) / 100 = 0.25.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public double GetTransparency()
    {
        return Math.Round((double)(100 - this.GetScalePercent()) / 100.0, 2);
    }

    /// <summary>
    /// Accepts 0.0 to 1.0 inclusive. The cast truncates, so 0.25 stores a scale of 75000, while
    /// 0.333 becomes 33, then 67, so it is stored as 67000 and reads back as 0.33.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetTransparency(double value)
    {
        if(value < 0.0 || value > 1.0)
        {
            throw new FormulaException3(ErrorCode.ValueOutOfRange, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("涴㔶吸", 9));
        }
        int data = 100 - (int)(value * 100.0);
        this.SetScalePercent(data);
    }

    /// <summary>
    /// The document reference is shared with the source rather than copied. The state is rebuilt as
    /// a new object of the source's kind and filled from the source's state.
    /// </summary>
    internal void CopyFrom(ShapeFill source)
    {
        this.document = source.document;
        this.format = source.format;
        this.scale = source.scale;
        if(source.state is ObjectLayout)
        {
            this.state = new ObjectLayout();
            ((ObjectLayout)this.state).CopyFrom(source.GetRichState());
            return;
        }
        this.state = new FormatData();
        ((FormatData)this.state).afqc(source.GetPlainState());
    }
}
