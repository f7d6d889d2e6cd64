/*
 * Finds the font names in font files, builds render fonts from files or file collections, and
 * turns the current render font into a GDI+ font so text can be measured. ReadFontNames and
 * CollectFontNames fill a Hashtable that maps each font name to the first path it was found in.
 * CreateFontAtSize and CopyFontMetrics share the CurrentFont and CurrentFontReader state: the
 * reader is built once from CurrentFont's tables and metrics, then stored in a font cache under
 * GetCurrentPair(). CreateFontAtSize also serializes a font, loads it into privateFonts and
 * returns the newest family at the requested size.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Collections;
using System.Drawing.Drawing2D;
using System.IO;
using System.Drawing.Text;
using System.Windows.Forms;

using LanvoDex.General.Render.Font;
using LanvoDex.Graphics.Fonts;


internal partial class TextOperandParser
{
    /// <summary>
    /// Adds the names of the fonts in file A_1 to A_0, mapped to A_1, and skips any name already
    /// present, so the first file scanned for a name keeps it. The reader is disposed in the
    /// finally block even when it returns early.
    /// </summary>
    private static void ReadFontNames(Hashtable A_0, string A_1)
    {
        FileSource fileSource = new FileSource(A_1);
        BigEndianReader reader = new BigEndianReader(fileSource);
        try
        {
            // A file whose first four characters read back as null or empty adds nothing.
            string tag = reader.ReadEncodedString(4, "");
            bool flag = string.IsNullOrEmpty(tag);
            if (flag)
            {
                return;
            }
            string codes = string.Empty;
            // Each character's numeric code is appended in decimal with no separator. For example,
            // a tag "ABCD" gives "65666768".
            for (int num = 0; num < tag.Length; num++)
            {
                codes += ((int)tag[num]).ToString();
            }
            bool flag2 = codes == LanvoDex.Actions.PdfNamedAction.b("", 16) || codes == LanvoDex.Actions.PdfNamedAction.b("", 16);
            if (flag2)
            {
                // The single font is parsed from the same reader, which has already moved past the
                // tag.
                FontSource source = new FontSource(SharedRegistry.Context(), fileSource);
                TrueTypeRenderFont font = XpselneTraHost.ᜀ().ᜃ().ᜀ(source, reader);
                bool flag3 = A_0.ContainsKey(font.Name());
                if (!flag3)
                {
                    A_0.Add(font.Name(), A_1);
                }
            }
            else
            {
                bool flag4 = tag.ToLower() == "98CC";
                if (flag4)
                {
                    TextOperandParser.CollectFontNamesFrom(A_0, fileSource, reader, A_1);
                }
            }
        }
        finally
        {
            if (reader != null)
            {
                ((IDisposable)reader).Dispose();
            }
        }
    }

    /// <summary>
    /// Like ReadFontNames, but it tries only the string comparison on the lowercased tag and skips
    /// the numeric-code check.
    /// </summary>
    private static void CollectFontNames(Hashtable A_0, string A_1)
    {
        FileSource fileSource = new FileSource(A_1);
        BigEndianReader reader = new BigEndianReader(fileSource);
        try
        {
            string tag = reader.ReadEncodedString(4, "");
            bool flag = tag.ToLower() == "98CC";
            if (flag)
            {
                TextOperandParser.CollectFontNamesFrom(A_0, fileSource, reader, A_1);
            }
        }
        finally
        {
            if (reader != null)
            {
                ((IDisposable)reader).Dispose();
            }
        }
    }

    /// <summary>
    /// The StreamDocument is built on the reader that the caller has already moved past the tag.
    /// Each item in it becomes a font whose ᜁ() value is the key. Duplicate names keep the path
    /// that was stored first.
    /// </summary>
    private static void CollectFontNamesFrom(Hashtable A_0, FileSource A_1, BigEndianReader A_2, string A_3)
    {
        StreamDocument provider = new StreamDocument(A_1, A_2);
        FontSource[] array = provider.GetItems();
        for (int i = 0; i < array.Length; i++)
        {
            sprᜳ font = (sprᜳ)XpselneTraHost.ᜀ().ᜃ().ᜀ(array[i]);
            bool flag = A_0.ContainsKey(font.ᜁ());
            if (!flag)
            {
                A_0.Add(font.ᜁ(), A_3);
            }
        }
    }

    /// <summary>
    /// Scans every item in file A_0 for one whose FirstText equals A_1. There is no break, so when
    /// several items match, the last one wins. With no match it falls back to item 0. A file with
    /// no items throws on that index.
    /// </summary>
    public static TrueTypeRenderFont FindRenderFont(string A_0, string A_1)
    {
        StreamDocument provider = new StreamDocument(new FileSource(A_0));
        sprᜳ font = null;
        FontSource[] array = provider.GetItems();
        for (int i = 0; i < array.Length; i++)
        {
            FontSource source = array[i];
            bool flag = source.FirstText == A_1;
            if (flag)
            {
                font = (sprᜳ)XpselneTraHost.ᜀ().ᜃ().ᜀ(source);
            }
        }
        bool flag2 = font == null;
        if (flag2)
        {
            font = (sprᜳ)XpselneTraHost.ᜀ().ᜃ().ᜀ(provider.GetItems()[0]);
        }
        return font;
    }

    /// <summary>
    /// Builds the font at index A_1. An index outside the item array throws instead of returning
    /// null.
    /// </summary>
    public static TrueTypeRenderFont GetRenderFontAt(string A_0, int A_1)
    {
        StreamDocument provider = new StreamDocument(new FileSource(A_0));
        sprᜳ font = null;
        font = (sprᜳ)XpselneTraHost.ᜀ().ᜃ().ᜀ(provider.GetItems()[A_1]);
        return font;
    }

    /// <summary>
    /// Treats file A_0 as a single font source rather than a collection and builds it through a new
    /// ObjectFactory2.
    /// </summary>
    public static TrueTypeRenderFont CreateRenderFont(string A_0)
    {
        ObjectFactory2 factory = new ObjectFactory2();
        SourceFile sourceFile = new SourceFile(new FileSource(A_0));
        FontSource item = new FontSource(SharedRegistry.Context(), sourceFile);
        return (sprᜳ)factory.ᜀ(item);
    }

    /// <summary>
    /// Returns a GDI+ font of size A_0. Once privateFonts holds a family, later calls reuse the
    /// newest family without rebuilding anything. Otherwise it needs page and page.Document to be
    /// set, because the cache from GetDocumentFontCache is used without a null check.
    /// </summary>
    private System.Drawing.Font CreateFontAtSize(float A_0)
    {
        byte[] array = null;
        byte[] data;
        uint offset;
        uint length;
        bool flag = privateFonts.Families.Length != 0;
        if (flag)
        {
            return new System.Drawing.Font(privateFonts.Families[privateFonts.Families.Length - 1], A_0);
        }
        // CurrentFont is fetched again on every uncached call, and a null result makes the method
        // return null.
        CurrentFont = FontViewer.GetRenderTTFont();
        bool flag2 = CurrentFont == null;
        if (flag2)
        {
            return null;
        }
        // CurrentFontReader is built only once. On later calls it is reused as it is, and only the
        // serialization below runs again.
        bool flag3 = CurrentFontReader == null;
        if (flag3)
        {
            CurrentFontReader = new sprᜳ();
            bool flag4 = CurrentFont is sprᜳ;
            if (flag4)
            {
                sprᜳ font = (CurrentFont as sprᜳ);
                // The cvt, prep and fpgm-style tables are copied as raw bytes into new loaders
                // owned by the reader's table set, so the reader does not share the source's
                // loader objects.
                CurrentFontReader.ᜀ(font.Tables().Next.Font);
                bool flag5 = font.Tables().Width != null;
                if (flag5)
                {
                    CurrentFontReader.Tables().Width = new CvtTableLoader(CurrentFontReader.Tables());
                    font.Tables().Width.ReadRawTable(out data, out offset, out length);
                    CurrentFontReader.Tables().Width.tableData = data;
                }
                bool flag6 = font.Tables().Align != null;
                if (flag6)
                {
                    CurrentFontReader.Tables().Align = new PrepProgram(CurrentFontReader.Tables());
                    font.Tables().Align.ReadRawTable(out data, out offset, out length);
                    CurrentFontReader.Tables().Align.Instructions = data;
                }
                bool flag7 = font.Tables().Height != null;
                if (flag7)
                {
                    CurrentFontReader.Tables().Height = new FpgmTableReader(CurrentFontReader.Tables());
                    font.Tables().Height.ReadRawTable(out data, out offset, out length);
                    CurrentFontReader.Tables().Height.program = data;
                }
                bool flag8 = font.Tables().Parent != null;
                if (flag8)
                {
                    // Only the six limit fields are copied here. Other fields of the Parent table
                    // on the reader stay as they were.
                    CurrentFontReader.Tables().Parent.MaxStorage = font.Tables().Parent.MaxStorage;
                    CurrentFontReader.Tables().Parent.MaxFunctionDefs = font.Tables().Parent.MaxFunctionDefs;
                    CurrentFontReader.Tables().Parent.MaxInstructionDefs = font.Tables().Parent.MaxInstructionDefs;
                    CurrentFontReader.Tables().Parent.MaxStackElements = font.Tables().Parent.MaxStackElements;
                    CurrentFontReader.Tables().Parent.MaxSizeOfInstructions = font.Tables().Parent.MaxSizeOfInstructions;
                    CurrentFontReader.Tables().Parent.MaxTwilightPoints = font.Tables().Parent.MaxTwilightPoints;
                }
            }
            CurrentFontReader.Metrics().Count = CurrentFont.Metrics().Count;
            CurrentFontReader.Metrics().Descent = CurrentFont.Metrics().Descent;
            CurrentFontReader.Metrics().Weight = CurrentFont.Metrics().Weight;
            CurrentFontReader.ᜄ(GetCurrentPair().Value);
            array = this.SerializeFont(array);
        }
        // This is reached with a null array when the reader already existed, so the font is
        // serialized again for this call.
        bool flag9 = array == null;
        if (flag9)
        {
            array = this.SerializeFont(array);
        }
        // The family just added becomes the last one in privateFonts, which is why the return
        // below indexes Families.Length - 1.
        this.RegisterMemoryFont(array);
        PdfFontCache fontCache = this.GetDocumentFontCache();
        string key = GetCurrentPair().Key;
        fontCache.ᜀ(key, GetCurrentPair().Value, CurrentFontReader);
        return new System.Drawing.Font(privateFonts.Families[privateFonts.Families.Length - 1], A_0);
    }

    /// <summary>
    /// Builds CurrentFontReader the same way CreateFontAtSize does, but only when it is null and
    /// CurrentFont is available. The metrics copy below runs unconditionally, so a CurrentFont that
    /// is still null throws there.
    /// </summary>
    internal void CopyFontMetrics(PdfFontCache A_0)
    {
        byte[] data;
        uint offset;
        uint length;
        bool flag = CurrentFont == null;
        if (flag)
        {
            CurrentFont = FontViewer.GetRenderTTFont();
        }
        bool flag2 = CurrentFontReader == null && CurrentFont != null;
        if (flag2)
        {
            CurrentFontReader = new sprᜳ();
            bool flag3 = CurrentFont is sprᜳ;
            if (flag3)
            {
                sprᜳ font = (CurrentFont as sprᜳ);
                CurrentFontReader.ᜀ(font.Tables().Next.Font);
                bool flag4 = font.Tables().Width != null;
                if (flag4)
                {
                    CurrentFontReader.Tables().Width = new CvtTableLoader(CurrentFontReader.Tables());
                    font.Tables().Width.ReadRawTable(out data, out offset, out length);
                    CurrentFontReader.Tables().Width.tableData = data;
                }
                bool flag5 = font.Tables().Align != null;
                if (flag5)
                {
                    CurrentFontReader.Tables().Align = new PrepProgram(CurrentFontReader.Tables());
                    font.Tables().Align.ReadRawTable(out data, out offset, out length);
                    CurrentFontReader.Tables().Align.Instructions = data;
                }
                bool flag6 = font.Tables().Height != null;
                if (flag6)
                {
                    CurrentFontReader.Tables().Height = new FpgmTableReader(CurrentFontReader.Tables());
                    font.Tables().Height.ReadRawTable(out data, out offset, out length);
                    CurrentFontReader.Tables().Height.program = data;
                }
                bool flag7 = font.Tables().Parent != null;
                if (flag7)
                {
                    CurrentFontReader.Tables().Parent.MaxStorage = font.Tables().Parent.MaxStorage;
                    CurrentFontReader.Tables().Parent.MaxFunctionDefs = font.Tables().Parent.MaxFunctionDefs;
                    CurrentFontReader.Tables().Parent.MaxInstructionDefs = font.Tables().Parent.MaxInstructionDefs;
                    CurrentFontReader.Tables().Parent.MaxStackElements = font.Tables().Parent.MaxStackElements;
                    CurrentFontReader.Tables().Parent.MaxSizeOfInstructions = font.Tables().Parent.MaxSizeOfInstructions;
                    CurrentFontReader.Tables().Parent.MaxTwilightPoints = font.Tables().Parent.MaxTwilightPoints;
                }
            }
        }
        CurrentFontReader.Metrics().Count = CurrentFont.Metrics().Count;
        CurrentFontReader.Metrics().Descent = CurrentFont.Metrics().Descent;
        CurrentFontReader.Metrics().Weight = CurrentFont.Metrics().Weight;
        CurrentFontReader.ᜄ(GetCurrentPair().Value);
        // Unlike CreateFontAtSize, this path also calls ᜀ(true) on the reader before it is stored.
        CurrentFontReader.ᜀ(true);
        // When no cache is passed in, the reader is stored through FontFactory2.ᜂ() under the same
        // key and value instead.
        bool flag8 = A_0 != null;
        if (flag8)
        {
            PdfFontCache fontCache = A_0;
            string key = GetCurrentPair().Key;
            fontCache.ᜀ(key, GetCurrentPair().Value, CurrentFontReader);
        }
        else
        {
            FontFactory2 factory = FontFactory2.ᜂ();
            string key = GetCurrentPair().Key;
            factory.ᜀ(key, GetCurrentPair().Value, CurrentFontReader);
        }
    }

    /// <summary>
    /// Copies the bytes into unmanaged memory, registers them with privateFonts, and then frees
    /// that memory.
    /// </summary>
    private void RegisterMemoryFont(byte[] A_0)
    {
        IntPtr intPtr = Marshal.AllocCoTaskMem(A_0.Length);
        Marshal.Copy(A_0, 0, intPtr, A_0.Length);
        privateFonts.AddMemoryFont(intPtr, A_0.Length);
        Marshal.FreeCoTaskMem(intPtr);
    }

    internal void Initialize()
    {
    }

    /// <summary>
    /// Returns null when page or page.Document is null. Otherwise it returns that document's
    /// DocumentFontCache.
    /// </summary>
    internal PdfFontCache GetDocumentFontCache()
    {
        bool flag = page != null;
        PdfFontCache result;
        if (flag)
        {
            bool flag2 = page.Document != null;
            if (flag2)
            {
                result = page.Document.DocumentFontCache;
                return result;
            }
        }
        result = null;
        return result;
    }

    /// <summary>
    /// Reads the full stream of the font the cache returns for that literal in the Regular style.
    /// It parses the bytes and renames the font to GetCurrentPair().Value, so the output font
    /// carries that name. The result is then written back out through StreamProcessor. The incoming
    /// A_0 is replaced by the written bytes.
    /// </summary>
    private byte[] SerializeFont(byte[] A_0)
    {
        PdfFontCache fontCache = this.GetDocumentFontCache();
        StreamSource serializer = fontCache.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 3), System.Drawing.FontStyle.Regular, string.Empty).Parent;
        // OpenStream is called once to size the buffer and again to read into it.
        byte[] array = new byte[serializer.OpenStream().Length];
        serializer.OpenStream().Read(array, 0, array.Length);
        sprᜳ font = (sprᜳ)XpselneTraHost.ᜀ().ᜃ().ᜀ(SharedRegistry.Context(), new XpsByteSource(array));
        font.Tables().Previous.SetFontName(GetCurrentPair().Value);
        MemoryStream memoryStream = new MemoryStream();
        try
        {
            StreamProcessor writer = StreamProcessor.Create(font, memoryStream);
            writer.Process();
            A_0 = memoryStream.ToArray();
        }
        finally
        {
            if (memoryStream != null)
            {
                ((IDisposable)memoryStream).Dispose();
            }
        }
        return A_0;
    }

    /// <summary>
    /// Measures the width of A_1 in points on a 1x1 bitmap, using typographic formatting so no
    /// padding is added.
    /// </summary>
    internal float MeasureTextWidth(System.Drawing.Font A_0, string A_1)
    {
        float num = 0f;
        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = System.Drawing.GraphicsUnit.Point;
                StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
                stringFormat.Alignment = System.Drawing.StringAlignment.Near;
                stringFormat.LineAlignment = System.Drawing.StringAlignment.Near;
                stringFormat.FormatFlags = (System.Drawing.StringFormatFlags.FitBlackBox | System.Drawing.StringFormatFlags.NoWrap | System.Drawing.StringFormatFlags.LineLimit | System.Drawing.StringFormatFlags.NoClip);
                // On this path, spaces are measured separately from the text. The text is measured
                // with the spaces removed, then one space is measured with MeasureTrailingSpaces
                // and multiplied by the number of split gaps. For example, "ab  cd" splits into
                // three parts, so the result is width("abcd") + 2 × width(" ").
                bool flag = A_1.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 2)) >= 0;
                if (flag)
                {
                    string[] array = A_1.Split(new char[]
					{
						' '
					});
                    string text = string.Join("", array);
                    float width = graphics.MeasureString(text, A_0, new PointF(0f, 0f), stringFormat).Width;
                    stringFormat.FormatFlags = System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
                    float num2 = graphics.MeasureString(" ", A_0, new PointF(0f, 0f), stringFormat).Width * (array.Length - 1);
                    num += width + num2;
                }
                else
                {
                    num += graphics.MeasureString(A_1, A_0, new PointF(0f, 0f), stringFormat).Width;
                }
            }
        }
        return num;
    }
}
