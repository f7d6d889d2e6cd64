using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General;

internal class CaseInsensitiveComparer : IComparer
{
    public static readonly IComparer Instance;

    private CaseInsensitiveComparer()
    {
    }

    public int Compare(object x, object y)
    {
        if (x == y)
        {
            return 0;
        }
        if (x == null)
        {
            return -1;
        }
        if (y == null)
        {
            return 1;
        }
        string text = (string)x;
        string text2 = (string)y;
        int length = text.Length;
        int length2 = text2.Length;
        int num = 0;
        int num2 = 0;
        while (num != length && num2 != length2)
        {
            int c = text[num];
            int c2 = text2[num2];
            if ((c | c2) > 127)
            {
                if (c != c2)
                {
                    c = CharCase.ToUpper((char)c);
                    c2 = CharCase.ToUpper((char)c2);
                    if (c != c2)
                    {
                        c = CharCase.ToLower((char)c);
                        c2 = CharCase.ToLower((char)c2);
                        if (c != c2)
                        {
                            return c - c2;
                        }
                    }
                }
            }
            else
            {
                if (c >= 'a' && c <= 'z')
                {
                    c ^= 32;
                }
                if (c2 >= 'a' && c2 <= 'z')
                {
                    c2 ^= 32;
                }
                if (c != c2)
                {
                    return c - c2;
                }
            }
            num++;
            num2++;
        }
        return length - length2;
    }

    static CaseInsensitiveComparer()
    {
        Instance = new CaseInsensitiveComparer();
    }
}

// The same LongPair is declared in 062 Records.cs (built).
#if LANVODEX_062_LONGPAIR_COPY
internal struct LongPair
{
    public long First;
    public long Second;
}
#endif

internal class StoredFileSpecification : PdfFileSpecificationBase
{
    private string fileName;

    public StoredFileSpecification(string fileName)
        : base(fileName)
    {
        this.fileName = string.Empty;
    }

    public override string GetFileName()
    {
        return this.fileName;
    }

    public override void SetFileName(string value)
    {
        int num = 6;
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        if (value.Length == 0)
        {
            throw new ArgumentException(PdfNamedAction.b("", num));
        }
        if (this.fileName != value)
        {
            this.fileName = value;
        }
    }

    protected override void Initialize()
    {
        int num = 12;
        base.Initialize();
        this.Dictionary.SetProperty(PdfNamedAction.b("", num), new NameValue(PdfNamedAction.b("", num)));
    }

    protected override void Save()
    {
        int num = 6;
        this.Dictionary.SetProperty(PdfNamedAction.b("", num), new FileSpecificationValue(this.FileName));
    }
}

internal class PathFileSpecification : PdfFileSpecificationBase
{
    private string path;

    private PdfFilePathType pathType;

    public PathFileSpecification(string fileName, PdfFilePathType pathType)
        : base(fileName)
    {
        this.path = string.Empty;
        this.pathType = pathType;
        this.FileName = fileName;
    }

    public override string GetPath()
    {
        return this.path;
    }

    public override void SetPath(string value)
    {
        int num = 18;
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        if (value.Length == 0)
        {
            throw new ArgumentException(PdfNamedAction.b("", num));
        }
        if (this.pathType == PdfFilePathType.Absolute)
        {
            this.path = Path.GetFullPath(value);
        }
        else if (this.pathType == PdfFilePathType.Relative)
        {
            this.path = value;
        }
    }

    protected override void Save()
    {
        bool flag = this.pathType == PdfFilePathType.Relative;
        string value = FormatFileName(this.FileName, flag);
        this.Dictionary.SetProperty(PdfNamedAction.b("", 14), new FileSpecificationValue(value));
    }
}

internal class Opacity : AmountTransform
{
    public Opacity()
    {
    }

    public override ArgbColor Apply(ArgbColor color)
    {
        ColorComponents components = new ColorComponents(color);
        components.SetLightness(components.GetLightness() * this.GetAmount().GetValue());
        return new ArgbColor(color.GetAlpha(), components.ToColor());
    }

    protected override AmountTransform Create()
    {
        return new Opacity();
    }
}

internal class HueRotation : BaseTransform
{
    private Angle angle;

    public HueRotation()
    {
    }

    public Angle GetAngle()
    {
        return this.angle;
    }

    public void SetAngle(Angle value)
    {
        this.angle = value;
    }

    public override ArgbColor Apply(ArgbColor color)
    {
        ColorComponents components = new ColorComponents(color);
        components.SetHue(this.GetAngle().GetDegrees() / 360d);
        return new ArgbColor(color.GetAlpha(), components.ToColor());
    }

    public override Transform Clone()
    {
        HueRotation clone = new HueRotation();
        clone.SetAngle(this.GetAngle());
        return clone;
    }
}

internal class Grayscale : BaseTransform
{
    public Grayscale()
    {
    }

    public override ArgbColor Apply(ArgbColor color)
    {
        double gray = 0.299 * color.GetRed() + 0.587 * color.GetGreen() + 0.114 * color.GetBlue();
        return new ArgbColor(color.GetAlpha(), (int)gray, (int)gray, (int)gray);
    }

    public override Transform Clone()
    {
        return new Grayscale();
    }
}

internal class AlphaOffset : AmountTransform
{
    public AlphaOffset()
    {
    }

    public override ArgbColor Apply(ArgbColor color)
    {
        return new ArgbColor(color.GetAlpha() + MathUtil.Round(255d * this.GetAmount().GetValue()), color);
    }

    protected override AmountTransform Create()
    {
        return new AlphaOffset();
    }
}
