/*
 * Resolves named resources from the page or parent resources and walks the parsed content
 * operators to gather images. RenderImages resets the graphics transform and then takes each
 * ContentOperator in turn. It strips the characters in contentChars from the operator name and
 * maps it through the shared GetOperatorCodes table to an integer code. It then dispatches on that
 * code to change color spaces and colors, save or restore graphics state, apply a matrix, or
 * extract images. SetColorSpace and LoadNamedResources look up an operand name in resource
 * sub-dictionaries; the first paints the entry it finds, the second feeds entries to
 * ProcessOperator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Render.ColorSpace;
using System.Drawing.Drawing2D;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class ContentRenderer : IDisposable, IDrawingOptions
{
	/// <summary>
	/// Lazily built table, shared by every instance, from cleaned operator name to the dispatch
	/// code used by the switch in RenderImages.
	/// </summary>
	private static Dictionary<string, int> operatorCodes;

	/// <summary>
	/// Looks up the operand name in a resource sub-dictionary, resolves that entry's color space
	/// and paints it with ShadingRenderer inside a save/restore pair; it does nothing if there are
	/// no operands, no resources or no entry with that name.
	/// </summary>
	private void SetColorSpace(string[] operands)
	{
		if (operands.Length <= 0)
		{
			return;
		}
		// Slashes are removed, so an operand such as "/X1" is looked up as "X1".
		string text = operands[0].Replace("/", string.Empty);
		Dictionary<string, object> dictionary = null;
		// A dictionary resolved earlier is reused, so after the first success the hidden or page
		// sources are not consulted again.
		if (fontResources != null)
		{
			dictionary = fontResources;
		}
		else
		{
			// Wraps the single parent entry in a temporary PdfDictionary so ToNamedDictionary can
			// read it the same way it reads page resources.
			if (isHidden && parentResources != null)
			{
				PdfDictionary container = new PdfDictionary();
				container.GetItems().Add(new PdfName(PdfNamedAction.b("", 7)), parentResources.GetResource(PdfNamedAction.b("", 7)) as PdfObject);
				dictionary = ToNamedDictionary(container, PdfNamedAction.b("", 7));
			}
			else if (page.Page() != null)
			{
				dictionary = ToNamedDictionary((PdfDictionary)page.Page().GetResources(), PdfNamedAction.b("", 7));
			}
			else
			{
				return;
			}
			fontResources = dictionary;
		}
		if (dictionary == null || !dictionary.ContainsKey(text))
		{
			return;
		}
		// The entry may be stored directly or as an indirect reference; either way a
		// non-dictionary gives null and ends the method.
		PdfDictionary pdfDictionary = dictionary[text] is PdfReference ? (dictionary[text] as PdfReference).GetObject() as PdfDictionary : dictionary[text] as PdfDictionary;
		if (pdfDictionary == null || !pdfDictionary.ContainsKey(PdfNamedAction.b("", 7)))
		{
			return;
		}
		// State is saved before painting so that RestoreGraphicsState at the end undoes whatever
		// the shading renderer changes.
		SaveGraphicsState();
		PdfObject pdfObject = pdfDictionary.GetValue(PdfNamedAction.b("", 7));
		if (pdfObject is PdfReference)
		{
			long objectNumber = (pdfObject as PdfReference).GetReference().ObjectNumber;
			PDFColorSpace colorSpace;
			// Color spaces of indirect objects are cached by object number, so shadings that share
			// one referenced color space build it only once.
			if (colorSpaceCache.ContainsKey(objectNumber))
			{
				colorSpace = colorSpaceCache[objectNumber] as PDFColorSpace;
			}
			else
			{
				// When the reference resolves to a name, the name itself is handed to
				// CreateColorSpace instead of the reference.
				if ((pdfObject as PdfReference).GetObject() is PdfName)
				{
					pdfObject = (pdfObject as PdfReference).GetObject() as PdfName;
				}
				colorSpace = PDFColorSpace.CreateColorSpace(pdfObject, (PdfDictionary)page.Page().GetResources(), resources, parentResources);
			}
			ShadingRenderer shadingRenderer = new ShadingRenderer(GetGraphics(), pdfDictionary, colorSpace);
			shadingRenderer.Paint();
			// The cache entry is added only after Paint returns, so a failed paint leaves nothing
			// cached.
			if (!colorSpaceCache.ContainsKey(objectNumber))
			{
				colorSpaceCache.Add(objectNumber, colorSpace);
			}
		}
		else
		{
			// Direct color space objects have no object number to key on, so they are rebuilt on
			// every call.
			PDFColorSpace currentColorSpace = PDFColorSpace.CreateColorSpace(pdfObject, (PdfDictionary)page.Page().GetResources(), resources, parentResources);
			ShadingRenderer shadingRenderer = new ShadingRenderer(GetGraphics(), pdfDictionary, currentColorSpace);
			shadingRenderer.Paint();
		}
		RestoreGraphicsState();
	}

	/// <summary>
	/// Returns the entry with this name from a page resource sub-dictionary, or null when that
	/// sub-dictionary is absent or the entry is neither a dictionary nor a reference to one.
	/// </summary>
	private PdfDictionary ResolveResourceDictionary(string name)
	{
		Dictionary<string, object> dictionary = ToNamedDictionary((PdfDictionary)page.Page().GetResources(), PdfNamedAction.b("", 17));
		PdfDictionary resourceDictionary = null;
		if (dictionary != null)
		{
			name = name.TrimStart('/');
			if (dictionary[name] is PdfDictionary)
			{
				resourceDictionary = dictionary[name] as PdfDictionary;
			}
			else if (dictionary[name] is PdfReference)
			{
				resourceDictionary = (dictionary[name] as PdfReference).GetObject() as PdfDictionary;
			}
		}
		return resourceDictionary;
	}

	/// <summary>
	/// The rectangle list is discarded; callers get only the images.
	/// </summary>
	internal List<Image> GetImages()
	{
		List<RectangleF> pointList = new List<RectangleF>();
		return RenderImages(false, true, ref pointList);
	}

	/// <summary>
	/// Built on first call and kept in the static field; seventeen entries map to codes 0 through
	/// 16.
	/// </summary>
	private static Dictionary<string, int> GetOperatorCodes()
	{
		if (operatorCodes == null)
		{
			Dictionary<string, int> codes = new Dictionary<string, int>(17);
			codes.Add(PdfNamedAction.b("", 15), 0);
			codes.Add(PdfNamedAction.b("", 15), 1);
			codes.Add(PdfNamedAction.b("", 15), 2);
			codes.Add(PdfNamedAction.b("", 15), 3);
			codes.Add(PdfNamedAction.b("", 15), 4);
			codes.Add(PdfNamedAction.b("", 15), 5);
			codes.Add(PdfNamedAction.b("", 15), 6);
			codes.Add(PdfNamedAction.b("", 15), 7);
			codes.Add(PdfNamedAction.b("", 15), 8);
			codes.Add(PdfNamedAction.b("", 15), 9);
			codes.Add(PdfNamedAction.b("", 15), 10);
			codes.Add(PdfNamedAction.b("", 15), 11);
			codes.Add(PdfNamedAction.b("", 15), 12);
			codes.Add(PdfNamedAction.b("", 15), 13);
			codes.Add(PdfNamedAction.b("", 15), 14);
			codes.Add(PdfNamedAction.b("", 15), 15);
			codes.Add(PdfNamedAction.b("", 15), 16);
			operatorCodes = codes;
		}
		return operatorCodes;
	}

	/// <summary>
	/// Returns null rather than an empty list when no image is found; pointList gains rectangles
	/// only for images that come from code 16.
	/// </summary>
	internal List<Image> RenderImages(bool isTakingMaskImage, bool isExraction, ref List<RectangleF> pointList)
	{
		List<Image> imageCollection = null;
		// Starts from the identity matrix so matrix operands compose from a known origin.
		GetGraphics().Transform = new Matrix(1, 0, 0, 1, 0, 0);
		if (contentElements != null)
		{
			foreach (ContentOperator pdfOperation in contentElements)
			{
				string pdfOperator = pdfOperation.GetName();
				string[] operands = pdfOperation.GetOperands();
				MetadataStream imageData = pdfOperation.GetImageData();
				// Every character in contentChars is deleted from the operator name before lookup.
				foreach (char oneOperatorElement in contentChars)
				{
					if (pdfOperator.Contains(oneOperatorElement.ToString()))
					{
						pdfOperator = pdfOperator.Replace(oneOperatorElement.ToString(), "");
					}
				}
				int code;
				// Operators not in the table are skipped.
				if (!GetOperatorCodes().TryGetValue(pdfOperator.Trim(), out code))
				{
					continue;
				}
				switch (code)
				{
					case 0:
						GetState().SetStrokeColorSpace(ResolveColorSpace(operands));
						break;
					case 1:
						GetState().SetFillColorSpace(ResolveColorSpace(operands));
						break;
					// The two RGB, gray and GetColorSpace cases differ only in whether the stroke
					// or the fill color space is replaced before SetFillColor reads it.
					case 2:
						GetState().SetStrokeColorSpace(new PDFColorSpace(ColorSpaceType.RGB));
						SetFillColor(operands, PdfNamedAction.b("", 15), GetState().GetStrokeColorSpace());
						break;
					case 3:
						GetState().SetFillColorSpace(new PDFColorSpace(ColorSpaceType.RGB));
						SetFillColor(operands, PdfNamedAction.b("", 15), GetState().GetFillColorSpace());
						break;
					case 4:
					case 5:
						SetFillColor(operands, PdfNamedAction.b("", 15), GetState().GetStrokeColorSpace());
						break;
					case 6:
					case 7:
						SetFillColor(operands, PdfNamedAction.b("", 15), GetState().GetFillColorSpace());
						break;
					case 8:
						GetState().SetStrokeColorSpace(new PDFColorSpace(ColorSpaceType.Gray));
						SetFillColor(operands, PdfNamedAction.b("", 15), GetState().GetStrokeColorSpace());
						break;
					case 9:
						GetState().SetFillColorSpace(new PDFColorSpace(ColorSpaceType.Gray));
						SetFillColor(operands, PdfNamedAction.b("", 15), GetState().GetFillColorSpace());
						break;
					case 10:
						GetState().SetStrokeColorSpace(PDFColorSpace.GetColorSpace(PdfNamedAction.b("", 15)));
						SetFillColor(operands, PdfNamedAction.b("", 15), GetState().GetStrokeColorSpace());
						break;
					case 11:
						GetState().SetFillColorSpace(PDFColorSpace.GetColorSpace(PdfNamedAction.b("", 15)));
						SetFillColor(operands, PdfNamedAction.b("", 15), GetState().GetFillColorSpace());
						break;
					case 12:
						{
							// The operator's image data is passed as a dictionary to ExtractImage.
							Image image = ContentElement.ExtractImage(this, GetGraphics(), (PdfDictionary)imageData, isTakingMaskImage, isExraction);
							if (image != null)
							{
								if (imageCollection == null)
									imageCollection = new List<Image>();
								imageCollection.Add(image);
							}
							break;
						}
					case 13:
						SaveGraphicsState();
						break;
					case 14:
						RestoreGraphicsState();
						break;
					case 15:
						// State is saved here only when fontNameStack is empty.
						if (fontNameStack.Count == 0)
						{
							SaveGraphicsState();
						}
						// While the transform is locked, matrix operands are ignored.
						if (!IsTransformLocked())
						{
							ApplyMatrixOperands(operands);
						}
						break;
					case 16:
						{
							string text = operands[0].Replace("/", "");
							if (!resources.ContainsResource(text))
							{
								break;
							}
							ContentElement element = resources.GetResource(text) as ContentElement;
							if (element == null)
							{
								// A plain dictionary resource is wrapped in a new ContentElement
								// so image extraction can run on it.
								element = new ContentElement(resources.GetResource(text) as PdfDictionary, text);
							}
							Image[] images = element.ExtractImages(GetGraphics(), resources, this, isTakingMaskImage, isExraction);
							// The first returned image is tagged with the resource name unless it
							// already carries a tag.
							if (images != null && images[0].Tag == null)
							{
								images[0].Tag = text;
							}
							if (images != null && images.Length > 0)
							{
								if (imageCollection == null)
									imageCollection = new List<Image>();
								imageCollection.AddRange(images);
								int i = 0;
								// Adds rectangles until pointList has one per collected image; i
								// restarts at zero, so sizes are read from imageCollection
								// starting at its first image.
								while (pointList.Count < imageCollection.Count)
								{
									float matrixShiftX = GetGraphics().Transform.Elements[4];
									float matrixShiftY = GetGraphics().Transform.Elements[5];
									// Pixel sizes are turned into 72-unit measures, e.g. a 300x150
									// image at 144 dpi gives factor 2, a 150x75 rectangle, and
									// with a y shift of 50 a top of ScaledHeight - 50 - 75.
									float resolutionX = imageCollection[i].HorizontalResolution / 72f;
									float resolutionY = imageCollection[i].VerticalResolution / 72f;
									if (page != null)
									{
										pointList.Add(new RectangleF(matrixShiftX, page.ScaledHeight() - Math.Abs(matrixShiftY) - imageCollection[i].Height / resolutionY,
											imageCollection[i].Width / resolutionX,
											imageCollection[i].Height / resolutionY));
										i++;
									}
									else
									{
										// Without a page, the rectangle is read straight from the
										// transform's translation and scale elements.
										pointList.Add(new RectangleF(GetGraphics().Transform.Elements[4], -GetGraphics().Transform.Elements[5],
										GetGraphics().Transform.Elements[0], GetGraphics().Transform.Elements[3]));
									}
								}
							}
							break;
						}
				}
			}
		}
		return imageCollection;
	}

	/// <summary>
	/// Any exception from CloseFigure is swallowed so the caller keeps going.
	/// </summary>
	private void CloseCurrentFigure()
	{
		if (GetCurrentPath() != null)
		{
			try
			{
				GetCurrentPath().CloseFigure();
			}
			catch
			{ ;}
		}
	}

	private PdfResources CreateGraphicsPath(ResourceDictionary2 resourceDictionary)
	{
		PdfResources pdfResources = new PdfResources();
		return pdfResources;
	}

	/// <summary>
	/// Sends every entry of a resource sub-dictionary to ProcessOperator; the entry matching the
	/// operand name is expanded into its own key/value pairs first.
	/// </summary>
	private void LoadNamedResources(string[] operands)
	{
		if (operands.Length <= 0)
		{
			return;
		}
		string text = operands[0].Replace("/", string.Empty);
		if (page.Page() == null)
		{
			return;
		}
		Dictionary<string, object> dictionary = null;
		// The parent's sub-dictionary is preferred, with the page's used when that is missing or
		// empty.
		if (parentResources != null)
		{
			dictionary = ToDictionary(parentResources.GetResource(PdfNamedAction.b("", 18)) as PdfDictionary);
		}
		if (dictionary == null || dictionary.Count == 0)
		{
			dictionary = ToNamedDictionary((PdfDictionary)page.Page().GetResources(), PdfNamedAction.b("", 18));
		}
		if (dictionary == null)
		{
			return;
		}
		foreach (string key in dictionary.Keys)
		{
			if (!key.Equals(text))
			{
				ProcessOperator(key, dictionary[key] as PdfObject);
				continue;
			}
			// resources2 and LastName are reset before the matched entry's items are processed.
			resources2 = null;
			LastName = "";
			PdfDictionary pdfDictionary = dictionary[text] is PdfReference ? (dictionary[text] as PdfReference).GetObject() as PdfDictionary : dictionary[text] as PdfDictionary;
			if (pdfDictionary == null)
			{
				continue;
			}
			foreach (KeyValuePair<PdfName, PdfObject> item in pdfDictionary.GetItems())
			{
				ProcessOperator(item.Key.EncodedName(), item.Value);
			}
		}
	}
}
