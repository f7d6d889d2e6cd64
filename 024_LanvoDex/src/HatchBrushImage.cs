/// <summary>
/// Describes a System.Drawing HatchBrush as an 8×8 two-colour image. The static constructor loads a
/// table of 8-byte row patterns once. The instance constructor copies the brush's row pattern and
/// its background and foreground colours into the base-class fields. When either colour is not
/// fully opaque, a 64-byte per-pixel alpha table is also built; otherwise that table is left empty.
/// The cache key joins both colours with MD5 digests of the pattern and alpha bytes.
/// </summary>
internal class HatchBrushImage : BrushImageBase
{
    private readonly System.Drawing.Drawing2D.HatchBrush brush;
    private static readonly byte[] hatchPatterns;

    private HatchBrushImage()
    {
    }

    internal HatchBrushImage(System.Drawing.Drawing2D.HatchBrush A_0)
    {
        brush = A_0;
        // brush must be assigned before this call, because BuildPattern and the transparency check
        // both read it.
        BuildPattern();
    }

    private void BuildPattern()
    {
        lda = new byte[8];
        // Each hatch style owns 8 consecutive bytes in the table, one per row, so the style's enum
        // value times 8 is its offset.
        System.Array.Copy((System.Array)hatchPatterns, (int)brush.HatchStyle * 8, (System.Array)lda, 0, 8);
        ldc = new System.Drawing.Color[2];
        ldc[0] = brush.BackgroundColor;
        ldc[1] = brush.ForegroundColor;

        if (!__n5feceb66ffc86f38d952786c())
        {
            // Opaque brushes get an empty alpha table, which ComputeCacheKey then leaves out of
            // the key.
            ldb = new byte[0];
            return;
        }

        ldb = new byte[64];
        for (int row = 0; row < 8; row++)
        {
            for (int column = 0; column < 8; column++)
            {
                // Shift binds tighter than &, so bit 7 maps to column 0. For a row byte of 129,
                // columns 0 and 7 take the foreground alpha and columns 1 to 6 take the background
                // alpha.
                int colorIndex = (lda[row] & 128 >> column) > 0 ? 1 : 0;
                ldb[column + row * 8] = ldc[colorIndex].A;
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.Image GetImage()
    {
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetWidth()
    {
        return 8;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetHeight()
    {
        return 8;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int __n4e07408562bedb8b60ce05c1()
    {
        return 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override ColorModel3 __nef2d127de37b942baad06145()
    {
        return ColorModel3.aabo();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool __n5feceb66ffc86f38d952786c()
    {
        System.Drawing.Color backgroundColor = brush.BackgroundColor;
        // With a fully opaque background, the result depends only on the foreground alpha; any
        // translucent background returns true at once.
        if (backgroundColor.A >= byte.MaxValue)
        {
            return brush.ForegroundColor.A < byte.MaxValue;
        }

        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsOpaque()
    {
        return !__n5feceb66ffc86f38d952786c();
    }

    static HatchBrushImage()
    {
        hatchPatterns = LoadResourceBytes();
    }

    internal static byte[] LoadResourceBytes()
    {
        int num = 14;
        byte[] result;
        System.IO.Stream stream = ProductState.apwd(LanvoDex.Actions.PdfNamedAction.b("", num));
        try
        {
            result = StringUtil.aaxl(stream);
        }
        finally
        {
            // The stream is disposed even when reading it throws.
            if (stream != null)
            {
                ((System.IDisposable)stream).Dispose();
            }
        }

        return result;
    }

    internal override string ComputeCacheKey()
    {
        int num = 2;
        string text = string.Empty;
        System.Drawing.Color backgroundColor = brush.BackgroundColor;
        text = text + LanvoDex.Actions.PdfNamedAction.b("", num) + backgroundColor.ToString();
        System.Drawing.Color foregroundColor = brush.ForegroundColor;
        text = text + LanvoDex.Actions.PdfNamedAction.b("", num) + foregroundColor.ToString();
        System.Security.Cryptography.MD5 mD = new System.Security.Cryptography.MD5CryptoServiceProvider();
        mD.Initialize();

        // The MD5 digest bytes are turned into text through ASCII so they can be appended to the
        // key.
        if (lda != null && lda.Length > 0)
        {
            text += LanvoDex.Actions.PdfNamedAction.b("", num) + System.Text.Encoding.ASCII.GetString(mD.ComputeHash(lda));
        }

        if (ldb != null && ldb.Length > 0)
        {
            text += LanvoDex.Actions.PdfNamedAction.b("", num) + System.Text.Encoding.ASCII.GetString(mD.ComputeHash(ldb));
        }

        return text;
    }
}
