using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using System.IO;


#if WELRITEC_HIT_DOCUMENTLAYOUTER_UNUSED // the metafile export-job half of DocumentLayouter (over LayoutBase2, declared nowhere); its other halves DocumentLayouter*.cs are out; named only by IHasSource.cs, out
internal partial class DocumentLayouter : LayoutBase2, IDisposable
{
	internal class ExportJob : LayoutBase2
	{
		private DocumentLayouter exporter;

		private bool isMetafile;

		private int itemIndex;

		public int ItemIndex
		{
			get { return itemIndex; }
			set { itemIndex = value; }
		}

		public DocumentLayouter Exporter
		{
			get { return exporter; }
		}

		public bool IsMetafile
		{
			get { return isMetafile; }
		}

		public ExportJob(DocumentLayouter exporter, bool isMetafile)
		{
			this.exporter = exporter;
			this.isMetafile = isMetafile;
		}

		public bool MeasureBounds(out RectangleF first, out RectangleF second, ref int index, ref bool handled, bool force)
		{
			if (isMetafile)
			{
				return exporter.TryGetFooterBounds(out first, out second);
			}
			return exporter.TryGetHeaderBounds(out first, out second);
		}

		public void RenderNode(LayoutBlock node)
		{
			if (!isMetafile)
			{
				exporter.AppendItem(node);
				return;
			}
			exporter.InsertFloatingItem(node);
		}

		public bool CanContinue(ChildWindow window, LayoutState state, LayoutBlock node, ref bool handled)
		{
			return false;
		}

		public void Initialize(LayoutBlock node)
		{
		}
	}

	internal void ResetTextWrapping(LayoutBlock block)
	{
		for (int i = 0; i < block.Children().Count; i++)
		{
			LayoutBlock child = block.Children()[i];
			if (child == null)
			{
				continue;
			}
			if (child.Owner() is Table)
			{
				Table table = child.Owner() as Table;
				if (table.TableFormat.WrapTextAround)
				{
					table.TableFormat.WrapTextAround = false;
				}
				if (table.IsTextBox && table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
				{
					table.TableFormat.WrapTextAround = false;
				}
			}
			if (child.Owner() is DocPicture)
			{
				DocPicture picture = child.Owner() as DocPicture;
				if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
				{
					picture.TextWrappingStyle = TextWrappingStyle.Square;
				}
			}
			ResetTextWrapping(child);
		}
	}

	internal void ExportImage(Image image, int index, bool asMetafile)
	{
		if (image == null)
		{
			return;
		}
		string date = DateTime.Now.ToShortDateString().Replace("'", "").Replace("'", "").Replace("'", "");
		string baseDirectory = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
		string directory = string.Concat(baseDirectory, "\\", date, "\\");
		if (!Directory.Exists(directory))
		{
			Directory.CreateDirectory(directory);
		}
		string time = DateTime.Now.ToLongTimeString().Replace(":", "");
		if (!asMetafile)
		{
			using (FileStream pngStream = new FileStream(string.Concat(new string[]
			{
				directory,
				"'",
				date,
				time,
				"'",
				index.ToString(),
				"'"
			}), FileMode.Create))
			{
				image.Save(pngStream, ImageFormat.Png);
			}
			return;
		}
		if (image is Metafile)
		{
			string path = string.Concat(new string[]
			{
				directory,
				"'",
				date,
				time,
				"'",
				index.ToString(),
				"'"
			});
			SaveMetafile(image as Metafile, path);
			return;
		}
		using (FileStream fileStream = new FileStream(string.Concat(new string[]
		{
			directory,
			"'",
			date,
			time,
			"'",
			index.ToString(),
			"'"
		}), FileMode.Create))
		{
			Graphics graphics = null;
			Metafile metafile = null;
			Bitmap bitmap = new Bitmap(image);
			try
			{
				graphics = Graphics.FromImage(bitmap);
				IntPtr hdc = graphics.GetHdc();
				metafile = new Metafile(fileStream, hdc);
				graphics.ReleaseHdc(hdc);
				graphics.Dispose();
				graphics = Graphics.FromImage(metafile);
				graphics.DrawImage(bitmap, 0, 0);
			}
			finally
			{
				if (graphics != null)
				{
					graphics.Dispose();
				}
				if (metafile != null)
				{
					metafile.Dispose();
				}
			}
		}
	}

	private void SaveMetafile(Metafile metafile, string path)
	{
		Metafile copy = metafile.Clone() as Metafile;
		try
		{
			IntPtr handle = copy.GetHenhmetafile();
			int metafileHandle = handle.ToInt32();
			int size = GetEnhMetaFileBits(metafileHandle, 0, null);
			byte[] bits = new byte[size];
			if (GetEnhMetaFileBits(metafileHandle, size, bits) <= 0)
			{
				throw new SystemException("");
			}
			using (FileStream fileStream = File.Open(path, FileMode.Create))
			{
				fileStream.Write(bits, 0, size);
			}
			if (!DeleteEnhMetaFile(metafileHandle))
			{
				throw new SystemException("");
			}
		}
		finally
		{
			if (copy != null)
			{
				copy.Dispose();
			}
		}
	}

	static DocumentLayouter()
	{
		IsReady = true;
	}
}
#endif

#if WELRITEC_HIT_PAGELAYOUTCACHE_UNUSED // the page-rendered event data again (page sizes, image, hotspot and bounds maps, page list): a repeat of PageDescriptor (twin DocumentLayouter.2.3 ItemEventArgs); named only by NotifyHandler.cs (out); its page list type BlockList is declared nowhere
internal class PageLayoutCache
{
	private int lineCount;

	private SizeF[] elementSizes;

	private Image preview;

	private List<Dictionary<string, LayoutFragment>> fragmentMaps;

	private List<Dictionary<string, RectangleF>> boundsMaps;

	private int depth;

	private BlockList options;

	public int LineCount
	{
		get { return lineCount; }
		set { lineCount = value; }
	}

	public SizeF[] ElementSizes
	{
		get { return elementSizes; }
		set { elementSizes = value; }
	}

	public Image Preview
	{
		get { return preview; }
		set { preview = value; }
	}

	public List<Dictionary<string, LayoutFragment>> FragmentMaps
	{
		get { return fragmentMaps; }
		set { fragmentMaps = value; }
	}

	public List<Dictionary<string, RectangleF>> BoundsMaps
	{
		get { return boundsMaps; }
		set { boundsMaps = value; }
	}

	public int Depth
	{
		get { return depth; }
		set { depth = value; }
	}

	public BlockList Options
	{
		get { return options; }
		set { options = value; }
	}
}
#endif

internal class LayoutFragment
{
	private RectangleF bounds;

	private RectangleF paddedBounds;

	private int startOffset;

	private int endOffset;

	private string text;

	private string fontName;

	private int level;

	private string label;

	public RectangleF Bounds
	{
		get { return bounds; }
		set { bounds = value; }
	}

	public RectangleF PaddedBounds
	{
		get { return paddedBounds; }
		set { paddedBounds = value; }
	}

	public int StartOffset
	{
		get { return startOffset; }
		set { startOffset = value; }
	}

	public int EndOffset
	{
		get { return endOffset; }
		set { endOffset = value; }
	}

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public string FontName
	{
		get { return fontName; }
		set { fontName = value; }
	}

	public LayoutFragment()
	{
		Bounds = default(RectangleF);
		PaddedBounds = default(RectangleF);
		StartOffset = 0;
		EndOffset = 0;
		Text = string.Empty;
		FontName = string.Empty;
	}

	public int Level
	{
		get { return level; }
		set { level = value; }
	}

	public string Label
	{
		get { return label; }
		set { label = value; }
	}
}

internal class WrapSettings
{
	private TextWrappingStyle wrapStyle;

	private TextWrappingType wrapType = TextWrappingType.Left;

	public TextWrappingStyle WrapStyle
	{
		get { return wrapStyle; }
		set { wrapStyle = value; }
	}

	public TextWrappingType WrapType
	{
		get { return wrapType; }
		set { wrapType = value; }
	}

	// Names the wrap-region callers (ShapeRegion.GetStyle()) use for the two settings.
	internal TextWrappingStyle icn() { return wrapStyle; }
	internal TextWrappingStyle GetTextWrapping() { return wrapStyle; }
	internal void ico(TextWrappingStyle value) { wrapStyle = value; }
	internal void ico(TextWrappingType value) { wrapType = value; }
	internal void SetWrapping(TextWrappingStyle value) { wrapStyle = value; }
	internal void SetWrapping(TextWrappingType value) { wrapType = value; }

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		if (!(obj is WrapSettings))
		{
			return false;
		}
		if ((obj as WrapSettings).WrapStyle != WrapStyle)
		{
			return false;
		}
		if ((obj as WrapSettings).WrapType != WrapType)
		{
			return false;
		}
		return true;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
