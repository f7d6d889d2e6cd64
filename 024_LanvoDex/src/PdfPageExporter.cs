/*
 * Renders a range of PDF pages to SVG text and either writes each page to its own file, bundles
 * them into one container file, or returns their bytes. Font data for the whole document is
 * prepared first, then the chosen pages are queued, converted in order and named from the target
 * file name. SvgRenderer's static fields are reset after every conversion, so conversions share
 * that state and should not overlap.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;

internal class PdfPageExporter
{
	/// <summary>
	/// Fonts are prepared for every page in the document, even when only some pages are exported.
	/// </summary>
	public static void SaveDocumentPages(PdfDocumentBase document, string fileName, bool packed, int startIndex, int endIndex)
	{
		int pageCount = document.Pages.Count;
		PrepareFonts(document, pageCount);
		Queue<PageFile> files = CreatePageFiles(document, fileName, packed, startIndex, endIndex);
		WriteQueue(files, fileName, packed);
	}

	/// <summary>
	/// The index range is inclusive, so startIndex 0 and endIndex 2 converts three pages.
	/// </summary>
	private static Queue<PageFile> CreatePageFiles(PdfDocumentBase document, string fileName, bool packed, int startIndex, int endIndex)
	{
		Queue<Canvas4> queue = new Queue<Canvas4>();
		for (int i = startIndex; i <= endIndex; i++)
		{
			queue.Enqueue(document.bim(i));
		}
		return ConvertPages(queue, fileName, packed, true, document.WriteWarning, document.ConvertOptions.SvgWidthPixel, document.ConvertOptions.SvgHeightPixel);
	}

	/// <summary>
	/// With writeFiles set and a target that has a directory, pages go straight to disk and are
	/// left out of the returned list.
	/// </summary>
	internal static List<byte[]> RenderPages(PdfDocumentBase document, string fileName, bool writeFiles, int startIndex, int endIndex)
	{
		int pageCount = document.Pages.Count;
		Queue<Canvas4> queue = new Queue<Canvas4>();
		PrepareFonts(document, pageCount);
		for (int i = startIndex; i <= endIndex; i++)
		{
			queue.Enqueue(document.bim(i));
		}
		Queue<PageFile> queue2 = ConvertPages(queue, fileName, false, writeFiles, document.WriteWarning, document.ConvertOptions.SvgWidthPixel, document.ConvertOptions.SvgHeightPixel);
		List<byte[]> list = new List<byte[]>();
		foreach (PageFile pageFile in queue2)
		{
			list.Add(pageFile.Data);
		}
		return list;
	}

	public static List<byte[]> RenderAllPages(PdfDocumentBase document, string fileName, bool writeFiles)
	{
		// For a document with no pages, endIndex is -1, the loop never runs and an empty list is
		// returned.
		return RenderPages(document, fileName, writeFiles, 0, document.Pages.Count - 1);
	}

	private static void WriteArchive(Queue<PageFile> files, string fileName)
	{
		// The old file is deleted first, so the container is written into a new file.
		File.Delete(fileName);
		using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
		{
			ParentContainer container = new ParentContainer(fileStream);
			while (files.Count > 0)
			{
				PageFile pageFile = files.Dequeue();
				// Entries are stored under the bare file name, with the directory part removed.
				container.afbu(Path.GetFileName(pageFile.FileName), pageFile.Data);
			}
			// The parameterless call comes after the last entry and before the stream is disposed.
			container.afbu();
		}
	}

	private static void WriteFiles(Queue<PageFile> files)
	{
		while (files.Count > 0)
		{
			PageFile pageFile = files.Dequeue();
			File.WriteAllBytes(pageFile.FileName, pageFile.Data);
		}
	}

	protected static void WriteQueue(Queue<PageFile> files, string fileName, bool packed)
	{
		if (packed)
		{
			WriteArchive(files, fileName);
			return;
		}
		WriteFiles(files);
	}

	private static Queue<PageFile> ConvertPages(Queue<Canvas4> pages, string fileName, bool packed, bool writeFiles, bool writeWarning, float width, float height)
	{
		Queue<PageFile> queue = new Queue<PageFile>();
		string extension = packed ? PdfNamedAction.b("", 2) : Path.GetExtension(fileName);
		string directory = Path.GetDirectoryName(fileName);
		if (!string.IsNullOrEmpty(directory))
		{
			directory += PdfNamedAction.b("", 2);
		}
		int number = 0;
		string path = directory + Path.GetFileNameWithoutExtension(fileName) + extension;
		int count = pages.Count;
		while (pages.Count > 0)
		{
			number++;
			// A single page keeps the base path. With three pages, the names end in the numbers 1,
			// 2 and 3.
			if (count > 1)
			{
				path = directory + Path.GetFileNameWithoutExtension(fileName) + PdfNamedAction.b("", 2) + number.ToString() + extension;
			}
			Canvas4 page = pages.Dequeue();
			string text = RenderPage(ref page, fileName, writeFiles, writeWarning, width, height);
			byte[] data = Encoding.UTF8.GetBytes(text);
			if (writeFiles && directory != "")
			{
				using (FileStream fileStream = new FileStream(path, FileMode.Create))
				{
					fileStream.Write(data, 0, data.Length);
				}
			}
			else
			{
				queue.Enqueue(new PageFile(path, data));
			}
		}
		// These shared static fields are reset so the next conversion starts from zero.
		SvgRenderer.ainv = 0;
		SvgRenderer.ainz = 0;
		return queue;
	}

	private static string RenderPage(ref Canvas4 page, string fileName, bool writeFiles, bool writeWarning, float width, float height)
	{
		return SvgRenderer.aiod(ref page, true, writeFiles, writeWarning, width, height);
	}

	private static void PrepareFonts(PdfDocumentBase document, int pageCount)
	{
		FontCache2 documentFontCache = document.DocumentFontCache;
		documentFontCache.xcs();
		for (int i = 0; i < pageCount; i++)
		{
			document.bik(i, false);
		}
		// Every cached font that resolves to an object is saved to a byte array and stored back
		// under its key. The cast throws if that object is not a TrueTypeFont.
		foreach (string current in documentFontCache.xcn().Values)
		{
			if (documentFontCache.__nef2d127de37b942baad06145(current) != null)
			{
				TrueTypeFont font = (TrueTypeFont)documentFontCache.__nef2d127de37b942baad06145(current);
				using (MemoryStream memoryStream = new MemoryStream())
				{
					ContentWriter writer = ContentWriter.aeun((ContentStream4)font, memoryStream);
					writer.aeun();
					documentFontCache.xcq(current, memoryStream.ToArray(), true);
				}
			}
		}
		documentFontCache.xcp();
	}

	protected class PageFile
	{
		internal byte[] Data;

		internal string FileName = string.Empty;

		internal PageFile(string fileName, byte[] data)
		{
			FileName = fileName;
			// The array is cloned, so later changes to the caller's array do not reach the stored
			// data. A null array stays null.
			Data = data != null ? (byte[])data.Clone() : null;
		}
	}
}
