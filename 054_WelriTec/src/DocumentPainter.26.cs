/*
 * Holds the GDI+ drawing surface and the per-run layout collections used to paint a document,
 * along with character tables and a colour list that each constructor fills the same way. The
 * parameterless constructor draws into a private 1x1 bitmap measured in points, while the other
 * two adopt a caller's Graphics and set its page unit. Most collections are created on first read,
 * so a null backing field means "empty". FlushPages paints the buffered page blocks in ascending
 * key order and then clears them. ReleaseManaged disposes the bitmap, canvas and font loader and
 * drops the collections, and both release paths go through it.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

internal partial class DocumentPainter : DocumentLayouter, IDisposable
{
  private const float LineSpacingFactor = 1.5f;
  private const float ParagraphSpacing = 0.2f;
  private const char RecordSeparatorChar = '\x001E';
  private const char SoftHyphen = '\u00AD';
  internal const char Space = ' ';
  private const char NoBreakSpace = '\u00A0';
  private const char SynchronousIdleChar = '\x0016';
  private const string WidthProbeText = "W";
  private const string NarrowProbeText = "i";
  /// <summary>
  /// Each constructor sets this to a one-character string holding a plain space, and
  /// noBreakSpaceText to one holding U+00A0.
  /// </summary>
  private string leadingText;
  private string noBreakSpaceText;
  private Graphics canvas;
  private LayoutBase2 context;
  private Bitmap scratchBitmap;
  /// <summary>
  /// The dirty and measured flags are only stored and read through their properties here; nothing
  /// in this class sets them after construction.
  /// </summary>
  private bool isDirty;
  private bool isMeasured;
  internal Paragraph CurrentParagraph;
  internal TextRange CurrentRange;
  internal RectangleF DefaultBounds;
  private bool IsListFormatted;
  /// <summary>
  /// Starts at 1 in every constructor and is put back to 1 by FlushPages after each flush.
  /// </summary>
  internal int zoomLevel;
  private bool isRunning;
  /// <summary>
  /// Created once by the constructors and exposed through Regions, which has no setter, so callers
  /// can change its contents but never replace the list.
  /// </summary>
  private List<Dictionary<string, RectangleF>> bookmarkRegions;
  private string collectedText;
  private List<LineInfo> lines;
  private LineInfo currentLine;
  private List<Dictionary<string, LayoutFragment>> sections;
  /// <summary>
  /// Holds 13 opaque colours filled identically by each constructor, and is cleared and set to null
  /// on release.
  /// </summary>
  private List<Color> ExcludedColors;
  /// <summary>
  /// Page blocks keyed by an integer, created lazily by Pages; FlushPages paints them in ascending
  /// key order.
  /// </summary>
  private Dictionary<int, LayoutBlock> pages;
  private BoundsLayout formatter;
  private SizeF blockSize;
  /// <summary>
  /// Filled with opening brackets, opening quotes and currency signs in both ASCII and full-width
  /// forms; KeepTogetherChars holds closing brackets, closing quotes and trailing punctuation.
  /// </summary>
  private List<char> LineBreakChars;
  private List<char> KeepTogetherChars;
  private LayoutLineList resources;
  private FontLoader fontCollection;

  public BoundsLayout Formatter
  {
    get { return this.formatter; }
    set { this.formatter = value; }
  }

  /// <summary>
  /// Created on first read, so assigning null just makes the next read produce a new empty list.
  /// Sections and Lines follow the same rule.
  /// </summary>
  internal LayoutLineList Resources
  {
    get
    {
      if (this.resources == null)
        this.resources = new LayoutLineList();
      return this.resources;
    }
    set { this.resources = value; }
  }

  internal LayoutBase2 Context
  {
    get { return this.context; }
    set { this.context = value; }
  }

  internal bool IsRunning
  {
    get { return this.isRunning; }
    set { this.isRunning = value; }
  }

  /// <summary>
  /// Returns true only while running and when Context is an ExportJob whose IsMetafile returns
  /// true. The type test comes before the cast, so any other Context type gives false instead of an
  /// invalid cast, and short-circuiting means IsMetafile is not called when the painter is not
  /// running.
  /// </summary>
  internal bool ShouldFlush()
  {
    return this.IsRunning && (object) this.Context is DocumentLayouter.ExportJob && ((DocumentLayouter.ExportJob) (object) this.Context).IsMetafile();
  }

  internal bool IsMeasured
  {
    get { return this.isMeasured; }
    set { this.isMeasured = value; }
  }

  internal bool IsDirty
  {
    get { return this.isDirty; }
    set { this.isDirty = value; }
  }

  internal List<Dictionary<string, LayoutFragment>> Sections
  {
    get
    {
      if (this.sections == null)
        this.sections = new List<Dictionary<string, LayoutFragment>>();
      return this.sections;
    }
    set { this.sections = value; }
  }

  internal List<LineInfo> Lines
  {
    get
    {
      if (this.lines == null)
        this.lines = new List<LineInfo>();
      return this.lines;
    }
    set { this.lines = value; }
  }

  internal LineInfo CurrentLine
  {
    get { return this.currentLine; }
    set { this.currentLine = value; }
  }

  /// <summary>
  /// Assigning the instance already held does nothing. Assigning a different one replaces the
  /// reference without disposing the previous Graphics, so whoever swaps canvases must release the
  /// old one.
  /// </summary>
  internal Graphics Canvas
  {
    get { return this.canvas; }
    set
    {
      if (this.canvas == value)
        return;
      this.canvas = value;
    }
  }

  public List<Dictionary<string, RectangleF>> Regions
  {
    get { return this.bookmarkRegions; }
  }

  /// <summary>
  /// Has no setter and is recreated on the next read even after ReleaseManaged has set the field to
  /// null.
  /// </summary>
  internal Dictionary<int, LayoutBlock> Pages
  {
    get
    {
      if (this.pages == null)
        this.pages = new Dictionary<int, LayoutBlock>();
      return this.pages;
    }
  }

  /// <summary>
  /// Builds an offscreen surface for measuring: a 1x1 bitmap with a Graphics drawing on it and a
  /// page unit of points. The bitmap must stay alive as long as that Graphics, which is why it is
  /// kept in a field and disposed with the canvas.
  /// </summary>
  internal DocumentPainter()
  {
    this.leadingText = ' '.ToString();
    this.noBreakSpaceText = '\u00A0'.ToString();
    this.DefaultBounds = new RectangleF();
    this.zoomLevel = 1;
    this.bookmarkRegions = new List<Dictionary<string, RectangleF>>();
    this.collectedText = "";
    this.lines = new List<LineInfo>();
    this.sections = new List<Dictionary<string, LayoutFragment>>();
    // This table and both character lists are repeated verbatim in all three constructors, so a
    // change to one copy must be made in the other two as well.
    this.ExcludedColors = new List<Color>((IEnumerable<Color>) new Color[13]
    {
      Color.FromArgb((int) byte.MaxValue, 38, 38, 38),
      Color.FromArgb((int) byte.MaxValue, 13, 13, 13),
      Color.FromArgb((int) byte.MaxValue, 12, 12, 12),
      Color.FromArgb((int) byte.MaxValue, 29, 27, 17),
      Color.FromArgb((int) byte.MaxValue, 23, 54, 93),
      Color.FromArgb((int) byte.MaxValue, 15, 36, 62),
      Color.FromArgb((int) byte.MaxValue, 36, 64, 97),
      Color.FromArgb((int) byte.MaxValue, 99, 36, 35),
      Color.FromArgb((int) byte.MaxValue, 64, 49, 82),
      Color.FromArgb((int) byte.MaxValue, 192, 0, 0),
      Color.FromArgb((int) byte.MaxValue, 0, 32, 96),
      Color.FromArgb((int) byte.MaxValue, 0, 0, (int) byte.MaxValue),
      Color.FromArgb((int) byte.MaxValue, 0, 0, 0)
    });
    this.LineBreakChars = new List<char>()
    {
      '$',
      '(',
      '[',
      '{',
      '£',
      '¥',
      '«',
      '·',
      '‘',
      '“',
      '〈',
      '《',
      '「',
      '『',
      '【',
      '〔',
      '〖',
      '〝',
      '﹙',
      '﹛',
      '﹝',
      '＄',
      '（',
      '．',
      '［',
      '｛',
      '￡',
      '￥'
    };
    this.KeepTogetherChars = new List<char>()
    {
      '!',
      '%',
      ')',
      ',',
      '.',
      ':',
      ';',
      '>',
      ';',
      '?',
      ']',
      '}',
      '¢',
      '¨',
      '°',
      '·',
      '»',
      'ˇ',
      'ˉ',
      '―',
      '‖',
      '’',
      '”',
      '…',
      '‰',
      '′',
      '″',
      '›',
      '℃',
      '∶',
      '、',
      '。',
      '〃',
      '〉',
      '》',
      '」',
      '』',
      '】',
      '〕',
      '〗',
      '〞',
      '︶',
      '︺',
      '︾',
      '﹀',
      '﹄',
      '﹚',
      '﹜',
      '﹞',
      '！',
      '＂',
      '％',
      '＇',
      '）',
      '，',
      '．',
      '：',
      '；',
      '？',
      '］',
      '｀',
      '｜',
      '｝',
      '～',
      '￠'
    };
    this.fontCollection = new FontLoader();
    this.scratchBitmap = new Bitmap(1, 1);
    this.Canvas = Graphics.FromImage((Image) this.scratchBitmap);
    this.scratchBitmap.SetResolution(120f, 120f);
    this.Canvas.PageUnit = GraphicsUnit.Point;
  }

  /// <summary>
  /// Uses the caller's Graphics directly and creates no scratch bitmap. The null check runs only
  /// after the lists are built, and it throws an ArgumentException with an empty message.
  /// </summary>
  internal DocumentPainter(Graphics graphics, GraphicsUnit unit)
  {
    this.leadingText = ' '.ToString();
    this.noBreakSpaceText = '\u00A0'.ToString();
    this.DefaultBounds = new RectangleF();
    this.zoomLevel = 1;
    this.bookmarkRegions = new List<Dictionary<string, RectangleF>>();
    this.collectedText = "";
    this.lines = new List<LineInfo>();
    this.sections = new List<Dictionary<string, LayoutFragment>>();
    this.ExcludedColors = new List<Color>((IEnumerable<Color>) new Color[13]
    {
      Color.FromArgb((int) byte.MaxValue, 38, 38, 38),
      Color.FromArgb((int) byte.MaxValue, 13, 13, 13),
      Color.FromArgb((int) byte.MaxValue, 12, 12, 12),
      Color.FromArgb((int) byte.MaxValue, 29, 27, 17),
      Color.FromArgb((int) byte.MaxValue, 23, 54, 93),
      Color.FromArgb((int) byte.MaxValue, 15, 36, 62),
      Color.FromArgb((int) byte.MaxValue, 36, 64, 97),
      Color.FromArgb((int) byte.MaxValue, 99, 36, 35),
      Color.FromArgb((int) byte.MaxValue, 64, 49, 82),
      Color.FromArgb((int) byte.MaxValue, 192, 0, 0),
      Color.FromArgb((int) byte.MaxValue, 0, 32, 96),
      Color.FromArgb((int) byte.MaxValue, 0, 0, (int) byte.MaxValue),
      Color.FromArgb((int) byte.MaxValue, 0, 0, 0)
    });
    this.LineBreakChars = new List<char>()
    {
      '$',
      '(',
      '[',
      '{',
      '£',
      '¥',
      '«',
      '·',
      '‘',
      '“',
      '〈',
      '《',
      '「',
      '『',
      '【',
      '〔',
      '〖',
      '〝',
      '﹙',
      '﹛',
      '﹝',
      '＄',
      '（',
      '．',
      '［',
      '｛',
      '￡',
      '￥'
    };
    this.KeepTogetherChars = new List<char>()
    {
      '!',
      '%',
      ')',
      ',',
      '.',
      ':',
      ';',
      '>',
      ';',
      '?',
      ']',
      '}',
      '¢',
      '¨',
      '°',
      '·',
      '»',
      'ˇ',
      'ˉ',
      '―',
      '‖',
      '’',
      '”',
      '…',
      '‰',
      '′',
      '″',
      '›',
      '℃',
      '∶',
      '、',
      '。',
      '〃',
      '〉',
      '》',
      '」',
      '』',
      '】',
      '〕',
      '〗',
      '〞',
      '︶',
      '︺',
      '︾',
      '﹀',
      '﹄',
      '﹚',
      '﹜',
      '﹞',
      '！',
      '＂',
      '％',
      '＇',
      '）',
      '，',
      '．',
      '：',
      '；',
      '？',
      '］',
      '｀',
      '｜',
      '｝',
      '～',
      '￠'
    };
    this.fontCollection = new FontLoader();
    if (graphics == null)
      throw new ArgumentException("");
    this.canvas = graphics;
    // Changes the page unit on the caller's own Graphics object, and that change stays in effect
    // for the caller after construction.
    this.canvas.PageUnit = unit;
  }

  /// <summary>
  /// Same setup as the Graphics and unit overload, and it also stores the given size in blockSize.
  /// </summary>
  internal DocumentPainter(Graphics graphics, GraphicsUnit unit, SizeF size)
  {
    this.leadingText = ' '.ToString();
    this.noBreakSpaceText = '\u00A0'.ToString();
    this.DefaultBounds = new RectangleF();
    this.zoomLevel = 1;
    this.bookmarkRegions = new List<Dictionary<string, RectangleF>>();
    this.collectedText = "";
    this.lines = new List<LineInfo>();
    this.sections = new List<Dictionary<string, LayoutFragment>>();
    this.ExcludedColors = new List<Color>((IEnumerable<Color>) new Color[13]
    {
      Color.FromArgb((int) byte.MaxValue, 38, 38, 38),
      Color.FromArgb((int) byte.MaxValue, 13, 13, 13),
      Color.FromArgb((int) byte.MaxValue, 12, 12, 12),
      Color.FromArgb((int) byte.MaxValue, 29, 27, 17),
      Color.FromArgb((int) byte.MaxValue, 23, 54, 93),
      Color.FromArgb((int) byte.MaxValue, 15, 36, 62),
      Color.FromArgb((int) byte.MaxValue, 36, 64, 97),
      Color.FromArgb((int) byte.MaxValue, 99, 36, 35),
      Color.FromArgb((int) byte.MaxValue, 64, 49, 82),
      Color.FromArgb((int) byte.MaxValue, 192, 0, 0),
      Color.FromArgb((int) byte.MaxValue, 0, 32, 96),
      Color.FromArgb((int) byte.MaxValue, 0, 0, (int) byte.MaxValue),
      Color.FromArgb((int) byte.MaxValue, 0, 0, 0)
    });
    this.LineBreakChars = new List<char>()
    {
      '$',
      '(',
      '[',
      '{',
      '£',
      '¥',
      '«',
      '·',
      '‘',
      '“',
      '〈',
      '《',
      '「',
      '『',
      '【',
      '〔',
      '〖',
      '〝',
      '﹙',
      '﹛',
      '﹝',
      '＄',
      '（',
      '．',
      '［',
      '｛',
      '￡',
      '￥'
    };
    this.KeepTogetherChars = new List<char>()
    {
      '!',
      '%',
      ')',
      ',',
      '.',
      ':',
      ';',
      '>',
      ';',
      '?',
      ']',
      '}',
      '¢',
      '¨',
      '°',
      '·',
      '»',
      'ˇ',
      'ˉ',
      '―',
      '‖',
      '’',
      '”',
      '…',
      '‰',
      '′',
      '″',
      '›',
      '℃',
      '∶',
      '、',
      '。',
      '〃',
      '〉',
      '》',
      '」',
      '』',
      '】',
      '〕',
      '〗',
      '〞',
      '︶',
      '︺',
      '︾',
      '﹀',
      '﹄',
      '﹚',
      '﹜',
      '﹞',
      '！',
      '＂',
      '％',
      '＇',
      '）',
      '，',
      '．',
      '：',
      '；',
      '？',
      '］',
      '｀',
      '｜',
      '｝',
      '～',
      '￠'
    };
    this.fontCollection = new FontLoader();
    if (graphics == null)
      throw new ArgumentException("");
    this.canvas = graphics;
    this.canvas.PageUnit = unit;
    this.blockSize = size;
  }

  /// <summary>
  /// Paths that do not exist are skipped silently, so a missing font gives no error. A null list
  /// throws on the foreach.
  /// </summary>
  internal void LoadFontFiles(List<string> fontFiles)
  {
    foreach (string path in fontFiles)
    {
      if (File.Exists(path))
        this.fontCollection.AddFontFile(path);
    }
  }

  /// <summary>
  /// ReleaseManaged runs first, and the base release sits in the finally so it still runs if
  /// releasing managed state throws.
  /// </summary>
  protected override void ReleaseUnmanaged()
  {
    try
    {
      this.ReleaseManaged();
    }
    finally
    {
      base.ReleaseUnmanaged();
    }
  }

  /// <summary>
  /// The base release runs first, then each field is checked for null before it is released and
  /// nulled, so a second call skips what this class already freed. The canvas is disposed even when
  /// it came from a constructor argument. The lines, sections and bookmark region lists and the
  /// collected text are not cleared here.
  /// </summary>
  public override void ReleaseManaged()
  {
    base.ReleaseManaged();
    if (this.scratchBitmap != null)
    {
      this.scratchBitmap.Dispose();
      this.scratchBitmap = (Bitmap) null;
    }
    if (this.canvas != null)
    {
      this.canvas.Dispose();
      this.canvas = (Graphics) null;
    }
    if (this.resources != null)
    {
      this.resources.Clear();
      this.resources = (LayoutLineList) null;
    }
    if (this.fontCollection != null)
    {
      this.fontCollection.Dispose();
      this.fontCollection = (FontLoader) null;
    }
    if (this.context != null)
      this.context = (LayoutBase2) null;
    this.CurrentParagraph = (Paragraph) null;
    this.CurrentRange = (TextRange) null;
    this.DefaultBounds = RectangleF.Empty;
    if (this.ExcludedColors != null)
    {
      this.ExcludedColors.Clear();
      this.ExcludedColors = (List<Color>) null;
    }
    if (this.pages != null)
    {
      this.pages.Clear();
      this.pages = (Dictionary<int, LayoutBlock>) null;
    }
    if (this.LineBreakChars != null)
    {
      this.LineBreakChars.Clear();
      this.LineBreakChars = (List<char>) null;
    }
    if (this.KeepTogetherChars != null)
    {
      this.KeepTogetherChars.Clear();
      this.KeepTogetherChars = (List<char>) null;
    }
  }

  /// <summary>
  /// Releases managed state and suppresses finalization, but it does not call ReleaseUnmanaged.
  /// </summary>
  public override void Dispose2()
  {
    this.ReleaseManaged();
    GC.SuppressFinalize((object) this);
  }

  /// <summary>
  /// Copies the keys into a list so they can be sorted: keys 3, 1 and 2 are painted as 1, 2 then 3,
  /// and each block gets this painter as its target. Afterwards the dictionary is emptied and the
  /// zoom level goes back to 1. That reset happens even when there were no pages to paint.
  /// </summary>
  internal void FlushPages()
  {
    List<int> intList = new List<int>((IEnumerable<int>) this.Pages.Keys);
    intList.Sort();
    foreach (int current in intList)
      this.Pages[current].Paint(this);
    this.Pages.Clear();
    this.zoomLevel = 1;
  }
}
