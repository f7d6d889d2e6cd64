/*
 * Draws one PDF page object onto a GDI+ Graphics or onto a PdfIndexedColor surface, either as a
 * content stream with its own resources or as a decoded image, and can also return the image as
 * Image objects. The constructor reads a name entry into TargetName, and several methods branch on
 * it. The content-stream branch reparses the object's stream with ContentStreamParser and replays
 * it through a child ImageDrawOperation or PdfIndexedColor that copies state from the parent. The
 * image branch runs ImageDecoder2, then ApplyMask and ApplySoftMask. BuildResourceMap flattens a
 * Resources dictionary into the PropertyDictionary each content path uses, and rendering records
 * transparency, overlay and cached-output flags in fields that callers read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex;
using LanvoDex.General.Render.Font;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using LanvoDex.Graphics;

internal class PageObjectRenderer
{
	/// <summary>
	/// The PDF object being rendered. The content paths read it as a PdfStream to get the bytes to
	/// parse.
	/// </summary>
	private PdfDictionary objectDictionary;

	/// <summary>
	/// Name this object is known by, given to the constructor. Nothing here reads it except
	/// ResourceName.
	/// </summary>
	private string resourceName;

	/// <summary>
	/// Read from the dictionary at construction. It selects the branch in each method that compares
	/// it with names from PdfNamedAction.b, and a null value makes the image paths return without
	/// drawing.
	/// </summary>
	private string targetName;

	private LanvoDex.PdfPageBase ownerPage;

	/// <summary>
	/// Set from the child operation's xdb() after RenderObjectContent replays a content stream.
	/// </summary>
	private bool hasCachedOutput;

	/// <summary>
	/// The rendering methods here only ever set it to true. They do so when the group's type text
	/// contains a PdfNamedAction.b name, and the value is then forwarded to child operations.
	/// </summary>
	private bool hasTransparency;

	/// <summary>
	/// Copied from the group's PdfBoolean entry through abfd() and forwarded to child operations.
	/// </summary>
	private bool isOverlay;

	/// <summary>
	/// In RenderObjectContent it switches to point-sized drawing. DrawTransformedContent passes it
	/// to xdo.
	/// </summary>
	private bool isScaled;

	/// <summary>
	/// Only written from outside. It is read by the two content-stream paths to adjust rotation.
	/// </summary>
	private int rotationOffset;

	/// <summary>
	/// Stored for callers; no method here reads it.
	/// </summary>
	private int layerOrder;

	internal bool HasCachedOutput
	{
		get { return hasCachedOutput; }
		set { hasCachedOutput = value; }
	}

	internal bool HasTransparency
	{
		get { return hasTransparency; }
		set { hasTransparency = value; }
	}

	internal bool IsOverlay
	{
		get { return isOverlay; }
		set { isOverlay = value; }
	}

	internal LanvoDex.PdfPageBase OwnerPage
	{
		get { return ownerPage; }
		set { ownerPage = value; }
	}

	internal bool IsScaled
	{
		get { return isScaled; }
		set { isScaled = value; }
	}

	internal int LayerOrder
	{
		get { return layerOrder; }
		set { layerOrder = value; }
	}

	/// <summary>
	/// ReadTargetName must run after objectDictionary is assigned, because it reads that field.
	/// </summary>
	public PageObjectRenderer(PdfDictionary dictionary, string name)
	{
		objectDictionary = dictionary;
		resourceName = name;
		ReadTargetName();
	}

	private void ReadTargetName()
	{
		// When jrx reports false, targetName stays null, and the image paths of
		// RenderObjectContent and RenderToSurface then return without drawing.
		int key = 15;
		if (objectDictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("Cs-122)6D2?4960065)099", key)))
		{
			targetName = (objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("7+>=D/2I6D2?4960065)099", key)) as PdfName).GetEncodedValue();
		}
	}

	internal int RotationOffset
	{
		set { rotationOffset = value; }
	}

	/// <summary>
	/// Returns null both when there is no dictionary and when jrx reports the name absent, so
	/// callers cannot tell these cases apart. A present entry is returned as jrm gives it, without
	/// alie() being applied.
	/// </summary>
	internal PdfObject FindResourceObject(string name)
	{
		if (objectDictionary != null)
		{
			if (!objectDictionary.jrx(name))
			{
				return null;
			}
			return objectDictionary.jrm(name);
		}
		return null;
	}

	internal PdfDictionary ObjectDictionary
	{
		get { return objectDictionary; }
	}

	/// <summary>
	/// Flattens a resources dictionary into one PropertyDictionary keyed by entry name. A null page
	/// dictionary, or one without the resources entry, yields an empty map, never null. The
	/// resources value and each entry are passed through alie() when they are a PdfReference.
	/// </summary>
	internal static PropertyDictionary BuildResourceMap(LanvoDex.PdfPageBase page, PdfDictionary pageDictionary)
	{
		int key = 12;
		PropertyDictionary resources = new PropertyDictionary();
		if (pageDictionary == null)
		{
			return resources;
		}
		if (!pageDictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("7+>=D/2I6D2?4960065)099", key)))
		{
			return resources;
		}
		PdfDictionary resourceDictionary;
		if (pageDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("7+>=D/2I6D2?4960065)099", key)) is PdfReference)
		{
			resourceDictionary = (pageDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("7+>=D/2I6D2?4960065)099", key)) as PdfReference).alie() as PdfDictionary;
		}
		else
		{
			resourceDictionary = pageDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("7+>=D/2I6D2?4960065)099", key)) as PdfDictionary;
		}
		// An exception anywhere in the walk ends it silently, and the map is returned with
		// whatever entries were added before the failure.
		try
		{
			foreach (KeyValuePair<PdfName, PdfObject> item in resourceDictionary.jrw())
			{
				// Entries whose key matches a group name are unpacked, so the group's children
				// land in the map directly under their own names instead of under the group key.
				if (item.Key.GetEncodedValue() == LanvoDex.Actions.PdfNamedAction.b("7+>=D/2I6D2?4960065)099", key) || item.Key.GetEncodedValue() == LanvoDex.Actions.PdfNamedAction.b("7+>=D/2I6D2?4960065)099", key))
				{
					PdfObject groupValue = item.Value;
					PdfDictionary group = (groupValue is PdfReference) ? ((groupValue as PdfReference).alie() as PdfDictionary) : (groupValue as PdfDictionary);
					foreach (KeyValuePair<PdfName, PdfObject> entry in group.jrw())
					{
						PdfObject entryValue = entry.Value;
						if (entryValue is PdfReference)
						{
							entryValue = (entryValue as PdfReference).alie();
						}
						// For one group, and only when a page is supplied, each child is wrapped
						// in FontResolver2 instead of being stored raw.
						if (item.Key.GetEncodedValue() == LanvoDex.Actions.PdfNamedAction.b("7+>=D/2I6D2?4960065)099", key) && page != null)
						{
							resources.AddEntry(entry.Key.GetEncodedValue(), new FontResolver2(page, entryValue));
						}
						else
						{
							resources.AddEntry(entry.Key.GetEncodedValue(), entryValue);
						}
					}
				}
				else
				{
					// Any other entry is stored under its own key after any reference has been
					// followed.
					PdfObject value = item.Value;
					if (value is PdfReference)
					{
						value = (value as PdfReference).alie();
					}
					resources.AddEntry(item.Key.GetEncodedValue(), value);
				}
			}
		}
		catch (Exception)
		{
		}
		return resources;
	}

	/// <summary>
	/// Replaces values inside an existing group of the owner's resources. Only names already
	/// present in a matching group are changed, so an unknown name is ignored and nothing new is
	/// added. A null owner, or one without the resources entry, returns at once.
	/// </summary>
	internal static void RegisterResource(PdfDictionary owner, string name, PdfObject value)
	{
		int key = 11;
		if (owner == null)
		{
			return;
		}
		if (!owner.jrx(LanvoDex.Actions.PdfNamedAction.b("7+>=D/2I6D2?4960065)099", key)))
		{
			return;
		}
		PdfDictionary resources = (owner.jrm(LanvoDex.Actions.PdfNamedAction.b("7+>=D/2I6D2?4960065)099", key)) is PdfReference) ? ((owner.jrm(LanvoDex.Actions.PdfNamedAction.b("7+>=D/2I6D2?4960065)099", key)) as PdfReference).alie() as PdfDictionary) : (owner.jrm(LanvoDex.Actions.PdfNamedAction.b("7+>=D/2I6D2?4960065)099", key)) as PdfDictionary);
		foreach (KeyValuePair<PdfName, PdfObject> item in resources.jrw())
		{
			if (item.Key.GetEncodedValue() != LanvoDex.Actions.PdfNamedAction.b("7+>=D/2I6D2?4960065)099", key))
			{
				continue;
			}
			PdfObject groupValue = item.Value;
			PdfDictionary group = (groupValue is PdfReference) ? ((groupValue as PdfReference).alie() as PdfDictionary) : (groupValue as PdfDictionary);
			if (group != null && group.jrx(name))
			{
				// The old entry is removed before the Add, so the group ends up with a single
				// entry for the name. jsd() then runs on the changed group.
				group.__n35135aaa6cc23891b40cb3f3(new PdfName(name));
				group.jrw().Add(new PdfName(name), value);
				group.jsd();
			}
		}
	}

	/// <summary>
	/// Builds the same map the drawing methods use, for callers that need the resources without
	/// drawing.
	/// </summary>
	internal PropertyDictionary CreateRenderState()
	{
		return BuildResourceMap(OwnerPage, objectDictionary);
	}

	/// <summary>
	/// Resources come only from objectDictionary. The operations are parsed from the stream bytes,
	/// xdo(true) is set, and then xeq() replays them.
	/// </summary>
	internal void DrawContentBlocks(Graphics graphics, PropertyDictionary resources, PageImage pageImage)
	{
		PropertyDictionary formResources = BuildResourceMap(OwnerPage, objectDictionary);
		PdfStream stream = objectDictionary as PdfStream;
		// Every path in this class calls som() before sog() when it reads stream bytes.
		stream.som();
		ContentStreamParser parser = new ContentStreamParser(stream.sog().ToArray());
		ImageDrawOperation operation = new ImageDrawOperation(parser.ParseOperations(), formResources, graphics, pageImage, false);
		operation.xdo(true);
		operation.xeq();
	}

	/// <summary>
	/// Works like DrawContentBlocks, with two differences: it passes a four-number array to xdd
	/// when the dictionary has more than four entries, and it passes IsScaled to xdo instead of
	/// true.
	/// </summary>
	internal void DrawTransformedContent(Graphics graphics, PropertyDictionary resources, PageImage pageImage)
	{
		int key = 16;
		PropertyDictionary formResources = BuildResourceMap(OwnerPage, objectDictionary);
		PdfStream stream = objectDictionary as PdfStream;
		stream.som();
		ContentStreamParser parser = new ContentStreamParser(stream.sog().ToArray());
		ImageDrawOperation operation = new ImageDrawOperation(parser.ParseOperations(), formResources, graphics, pageImage, false);
		PdfArray bounds = objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("B[)d8$<*100.F", key)) as PdfArray;
		// Only a four-element array is read, and each element is cast to PdfNumber. For example,
		// [0 0 612 792] gives left 0, top 0, right 612 and bottom 792, passed in that order.
		if (bounds != null && bounds.aowo() == 4)
		{
			float left = (bounds.aown(0) as PdfNumber).admg();
			float top = (bounds.aown(1) as PdfNumber).admg();
			float right = (bounds.aown(2) as PdfNumber).admg();
			float bottom = (bounds.aown(3) as PdfNumber).admg();
			if (objectDictionary.jrw().Count > 4)
			{
				operation.xdd(left, top, right, bottom);
			}
		}
		operation.xdo(IsScaled);
		operation.xeq();
	}

	/// <summary>
	/// Returns the parsed operations only when TargetName equals the PdfNamedAction.b name. Any
	/// other value, including null, gives null.
	/// </summary>
	internal ClipRegion ResolveClipRegion(PropertyDictionary resources)
	{
		if (TargetName == LanvoDex.Actions.PdfNamedAction.b("7+>=D/2I6D2?4960065)099", 9))
		{
			PdfStream stream = objectDictionary as PdfStream;
			stream.som();
			return new ContentStreamParser(stream.sog().ToArray()).ParseOperations();
		}
		return null;
	}

	/// <summary>
	/// Follows the same steps as ResolveClipRegion, but compares against the name PdfNamedAction.b
	/// gives for key 2.
	/// </summary>
	public ClipRegion ResolveClipRegionWithState(PropertyDictionary resources, Stack<GraphicsState> states)
	{
		if (TargetName == LanvoDex.Actions.PdfNamedAction.b("7+>=D/2I6D2?4960065)099", 2))
		{
			PdfStream stream = objectDictionary as PdfStream;
			stream.som();
			return new ContentStreamParser(stream.sog().ToArray()).ParseOperations();
		}
		return null;
	}

	/// <summary>
	/// Draws the object into graphics with operation as the parent state. For a pair of
	/// PdfNamedAction.b names, the object is treated as a content stream: its matrix and group
	/// settings are applied, resources are merged, and a child ImageDrawOperation replays the
	/// stream. Otherwise it is decoded as an image, masked, faded by the fill alpha, and drawn into
	/// the unit square or, with IsScaled, at its point size.
	/// </summary>
	public void RenderObjectContent(Graphics graphics, PropertyDictionary resources, ImageDrawOperation operation)
	{
		int key = 16;
		if (TargetName == LanvoDex.Actions.PdfNamedAction.b("", key) || TargetName == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			PdfArray matrixArray = objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfArray;
			if (objectDictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				// The group may be a reference or a direct dictionary. Any other type leaves group
				// null, which the null checks below handle.
				PdfDictionary group = (objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)) is PdfReference) ? ((objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfReference).alie() as PdfDictionary) : (objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfDictionary);
				if (group != null && group.jrx(LanvoDex.Actions.PdfNamedAction.b("", key)))
				{
					string groupType = group.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)).ToString();
					// Contains is a substring test on ToString(), so any type text that includes
					// the name sets hasTransparency.
					if (groupType.Contains(LanvoDex.Actions.PdfNamedAction.b("", key)))
					{
						hasTransparency = true;
					}
				}
				if (group != null && group.jrx(LanvoDex.Actions.PdfNamedAction.b("", key)))
				{
					PdfBoolean groupFlag = group.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfBoolean;
					if (groupFlag != null)
					{
						IsOverlay = groupFlag.abfd();
					}
				}
			}
			PdfArray bounds = objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfArray;
			if (matrixArray != null && matrixArray.aowo() == 6)
			{
				// If the rotation enum converts to 1, pageAngle is 90. With a rotationOffset of
				// 90, relativeAngle is then 0.
				int pageAngle = (int)OwnerPage.Rotation * 90;
				int relativeAngle = pageAngle - rotationOffset;
				// The six numbers become matrix a b c d e f with the sign of f reversed. For
				// example, [1 0 0 1 10 20] gives a translation of 10 in x and -20 in y;
				// RenderToSurface keeps f unchanged. MultiplyTransform composes this matrix with
				// the current transform.
				Matrix matrix = new Matrix((matrixArray.aown(0) as PdfNumber).admg(), (matrixArray.aown(1) as PdfNumber).admg(), (matrixArray.aown(2) as PdfNumber).admg(), (matrixArray.aown(3) as PdfNumber).admg(), (matrixArray.aown(4) as PdfNumber).admg(), -(matrixArray.aown(5) as PdfNumber).admg());
				graphics.MultiplyTransform(matrix);
				// A negative product of b and c adds a half-turn through ScaleTransform(-1, -1);
				// for example, [0 1 -1 0 0 0] gives 1 × -1 = -1. When pageAngle and relativeAngle
				// are both 90, the drawing is also translated in y by the bounds height, such as
				// |792 - 0| = 792.
				if ((TargetName == LanvoDex.Actions.PdfNamedAction.b("", key) || TargetName == LanvoDex.Actions.PdfNamedAction.b("", key)) && (matrixArray.aown(1) as PdfNumber).admg() * (matrixArray.aown(2) as PdfNumber).admg() < 0f)
				{
					graphics.ScaleTransform(-1f, -1f);
					if (pageAngle == 90 && relativeAngle == 90 && bounds != null)
					{
						graphics.TranslateTransform(0f, Math.Abs((bounds.aown(3) as PdfNumber).admg() - (bounds.aown(1) as PdfNumber).admg()));
					}
				}
			}
			// MergeFrom is called in both directions, so each map takes in the other's entries
			// under whatever precedence MergeFrom applies. formResources is the map handed to the
			// child.
			PropertyDictionary formResources = BuildResourceMap(OwnerPage, objectDictionary);
			resources.MergeFrom(formResources);
			formResources.MergeFrom(resources);
			PdfStream stream = objectDictionary as PdfStream;
			// If the object is not itself a stream, a name entry names another entry of the same
			// dictionary whose value serves as the content stream. If that stream has a resources
			// entry, its resources are merged too. The name entry is then removed with jry, and
			// drawing stops if no stream was found.
			if (stream == null)
			{
				if (objectDictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("", key)))
				{
					string contentName = (objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfName).GetEncodedValue();
					PdfObject content = objectDictionary.jrm(contentName);
					if (content != null)
					{
						if (content is PdfReference)
						{
							content = (content as PdfReference).alie();
						}
						if (content is PdfStream)
						{
							stream = (objectDictionary.jrm(contentName) as PdfReference).alie() as PdfStream;
						}
						if (stream != null && stream.jrx(LanvoDex.Actions.PdfNamedAction.b("", key)))
						{
							PropertyDictionary contentResources = BuildResourceMap(OwnerPage, stream);
							formResources.MergeFrom(contentResources);
						}
					}
					objectDictionary.jry(LanvoDex.Actions.PdfNamedAction.b("", key));
				}
				if (stream == null)
				{
					return;
				}
			}
			stream.som();
			ContentStreamParser parser = new ContentStreamParser(stream.sog().ToArray());
			// This map is rebuilt from the object's own dictionary alone and passed as the child's
			// last argument, separate from the merged formResources.
			PropertyDictionary ownResources = BuildResourceMap(OwnerPage, objectDictionary);
			ImageDrawOperation formOperation = new ImageDrawOperation(parser.ParseOperations(), formResources, graphics, operation.xca, false, ownResources);
			operation.xdq(true);
			// Clone gives xai its own Matrix, so later changes to the parent's transform do not
			// reach the stored copy. The child likewise gets a clone of the current graphics
			// transform.
			operation.xai = operation.xdv().Transform.Clone();
			formOperation.xdg(graphics.Transform.Clone());
			formOperation.xdd(operation);
			formOperation.xdg(hasTransparency);
			formOperation.xdi(isOverlay);
			// The two parent values are multiplied and divided by 255. For example, 128 and 255
			// give 128, and 128 and 128 give 64 in integer arithmetic.
			formOperation.xdd(operation.xdk() * operation.xdj() / 255);
			PdfNumber formFlag = objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfNumber;
			// A numeric entry equal to 1 also sets xdq(true) on the child.
			if (formFlag != null && formFlag.admf() == 1)
			{
				formOperation.xdq(true);
			}
			formOperation.xdw(true);
			formOperation.xcz(operation.xcy());
			if (bounds != null && bounds.aowo() == 4)
			{
				float left = (bounds.aown(0) as PdfNumber).admg();
				float top = (bounds.aown(1) as PdfNumber).admg();
				float right = (bounds.aown(2) as PdfNumber).admg();
				float bottom = (bounds.aown(3) as PdfNumber).admg();
				// The bounds go to the child's xdd only in two cases: the dictionary has more than
				// four entries, or a name entry is present whose value differs from a
				// PdfNamedAction.b name.
				if (objectDictionary.jrw().Count > 4 || (objectDictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("", key)) && objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)) is PdfName && (objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfName).GetEncodedValue() != LanvoDex.Actions.PdfNamedAction.b("", key)))
				{
					formOperation.xdd(left, top, right, bottom);
				}
			}
			formOperation.xdg(operation.xdt());
			formOperation.xdd(operation.__n3fdba35f04dc8c462986c992());
			formOperation.xdu().pnn(operation.xdu().pnr());
			formOperation.xdu().pnp(operation.xdu().pnp());
			// xeq() replays the child, and the child's xdb() result is kept in hasCachedOutput for
			// the caller.
			formOperation.xeq();
			hasCachedOutput = formOperation.xdb();
			return;
		}
		// Image path. A null TargetName, or one that matches this name, draws nothing.
		if (TargetName == null || TargetName == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			return;
		}
		ImageDecoder2 decoder = new ImageDecoder2(operation, objectDictionary);
		Image image = decoder.RenderPreview();
		// ApplyMask and ApplySoftMask each dispose the image they receive and return a new one, or
		// null. image is therefore replaced rather than shared, and a null result ends before
		// drawing.
		if (objectDictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("", key)) && image != null)
		{
			image = ApplyMask(image, objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)), operation);
		}
		if (objectDictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("", key)) && image != null)
		{
			image = ApplySoftMask(image, objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)), operation);
		}
		Color fillColor = operation.__n3fdba35f04dc8c462986c992();
		// A fill alpha of 128 gives about 0.502, and ApplyAlpha rebuilds the image with it. A
		// value of 255 gives exactly 1 and leaves the image as it is.
		float alpha = fillColor.A / 255f;
		if (alpha != 1f)
		{
			image = BitmapComposer.ApplyAlpha(image as Bitmap, alpha);
		}
		if (image == null)
		{
			return;
		}
		// The image is offset by one unit before drawing: along x when xee() reports true, along y
		// otherwise.
		if (operation.xee())
		{
			graphics.TranslateTransform(-1f, 0f);
		}
		else
		{
			graphics.TranslateTransform(0f, -1f);
		}
		// When DetectImageData reports false, the full pixel size is the source rectangle. When it
		// reports true, decoder.Zoom() and decoder.Scale() give the source width and height.
		if (!decoder.DetectImageData())
		{
			if (IsScaled)
			{
				// With IsScaled, the image is drawn at its pixel size converted to points by
				// PdfUnitConvertor, not into the unit square.
				PdfUnitConvertor convertor = new PdfUnitConvertor();
				graphics.DrawImage(image, new RectangleF(0f, 0f, convertor.ConvertFromPixels(image.Width, PdfGraphicsUnit.Point), convertor.ConvertFromPixels(image.Height, PdfGraphicsUnit.Point)));
			}
			else
			{
				ImageAttributes imageAttributes = new ImageAttributes();
				try
				{
					// TileFlipXY makes samples taken past the edges during scaling come from
					// mirrored pixels. Bicubic interpolation is set only for this draw and then
					// restored.
					imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
					// Exceptions from shrinking or drawing are caught and dropped, so execution
					// still reaches the disposal steps below.
					try
					{
						// Large images are shrunk first, but only when a side exceeds 10000 pixels
						// and width × height × bytes per pixel exceeds 52,428,800. For example,
						// 12000 × 6000 at 4 bytes per pixel is 288,000,000, so GetThumbnailImage
						// gets both sizes multiplied by ComputeThumbnailScale.
						if (image.Width > 10000 || image.Height > 10000)
						{
							double bytesPerPixel = decoder.GetBytesPerPixel(image.PixelFormat);
							if (image.Width * image.Height * bytesPerPixel > 5.24288e+07)
							{
								double thumbnailScale = decoder.ComputeThumbnailScale(image, bytesPerPixel);
								image = image.GetThumbnailImage((int)(image.Width * thumbnailScale), (int)(image.Height * thumbnailScale), null, IntPtr.Zero);
							}
						}
						InterpolationMode interpolationMode = graphics.InterpolationMode;
						graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
						graphics.DrawImage(image, new Rectangle(0, 0, 1, 1), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
						graphics.InterpolationMode = interpolationMode;
					}
					catch (Exception)
					{
					}
				}
				finally
				{
					imageAttributes.Dispose();
				}
			}
		}
		else
		{
			ImageAttributes imageAttributes = new ImageAttributes();
			try
			{
				imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
				try
				{
					InterpolationMode interpolationMode = graphics.InterpolationMode;
					graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
					graphics.DrawImage(image, new Rectangle(0, 0, 1, 1), 0f, 0f, decoder.Zoom(), decoder.Scale(), GraphicsUnit.Pixel, imageAttributes);
					graphics.InterpolationMode = interpolationMode;
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				imageAttributes.Dispose();
			}
		}
		// The size estimate is taken again before disposal. GC.Collect then runs only for images
		// over the same 52,428,800 threshold, and only after the image is disposed.
		double pixelBytes = decoder.GetBytesPerPixel(image.PixelFormat);
		bool largeImage = image.Width * image.Height * pixelBytes > 5.24288e+07;
		image.Dispose();
		if (largeImage)
		{
			GC.Collect();
		}
	}

	/// <summary>
	/// Surface counterpart of RenderObjectContent: it makes the same TargetName split but draws
	/// through surface.hcw() and a child PdfIndexedColor. A color model built from the group entry
	/// is installed with alni before drawing. It is passed to alnd in the finally block, so that
	/// call runs even when drawing throws.
	/// </summary>
	public void RenderToSurface(PropertyDictionary resources, PdfIndexedColor surface)
	{
		int key = 0;
		IColorModel colorModel = null;
		if (objectDictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("", key)))
		{
			PdfDictionary group = (objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)) is PdfReference) ? ((objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfReference).alie() as PdfDictionary) : (objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfDictionary);
			ColorSpaceWrapper colorSpace = new ColorSpaceWrapper(group);
			colorModel = LayerFactory.CreateColorLayer(surface.hcw().alnc(), colorSpace.vbd(), colorSpace.vbe(), (IColorSpace)colorSpace.vbf());
			if (group != null && group.jrx(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				string groupType = group.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)).ToString();
				if (groupType.Contains(LanvoDex.Actions.PdfNamedAction.b("", key)))
				{
					hasTransparency = true;
				}
			}
			if (group != null && group.jrx(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				PdfBoolean groupFlag = group.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfBoolean;
				if (groupFlag != null)
				{
					IsOverlay = groupFlag.abfd();
				}
			}
		}
		try
		{
			if (colorModel != null)
			{
				surface.hcw().alni(colorModel);
			}
			if (TargetName == LanvoDex.Actions.PdfNamedAction.b("", key) || TargetName == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				// alno() pairs with alnn() in the finally block below, so every exit from this
				// block, including the early return for a non-stream object, reaches alnn().
				surface.hcw().alno();
				try
				{
					PdfArray matrixArray = objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfArray;
					// A missing matrix or one of the wrong length falls back to the identity, so
					// alnd always receives a matrix here.
					if (matrixArray != null && matrixArray.aowo() == 6)
					{
						Matrix matrix = new Matrix((matrixArray.aown(0) as PdfNumber).admg(), (matrixArray.aown(1) as PdfNumber).admg(), (matrixArray.aown(2) as PdfNumber).admg(), (matrixArray.aown(3) as PdfNumber).admg(), (matrixArray.aown(4) as PdfNumber).admg(), (matrixArray.aown(5) as PdfNumber).admg());
						surface.hcw().alnd(matrix);
					}
					else
					{
						Matrix identity = new Matrix(1f, 0f, 0f, 1f, 0f, 0f);
						surface.hcw().alnd(identity);
					}
					// Any positive rotationOffset first passes (-1,0,0,-1), then one more matrix
					// for 90, 180 or 270. For 180 both matrices are (-1,0,0,-1), and their product
					// is the identity. For 90 the product is (0,-1,1,0), and for 270 it is
					// (0,1,-1,0). Other positive values, such as 45, get only the half-turn.
					if (rotationOffset > 0)
					{
						Matrix rotation = new Matrix(-1f, 0f, 0f, -1f, 0f, 0f);
						surface.hcw().alnd(rotation);
						if (rotationOffset == 90)
						{
							rotation = new Matrix(0f, 1f, -1f, 0f, 0f, 0f);
							surface.hcw().alnd(rotation);
						}
						else if (rotationOffset == 180)
						{
							rotation = new Matrix(-1f, 0f, 0f, -1f, 0f, 0f);
							surface.hcw().alnd(rotation);
						}
						else if (rotationOffset == 270)
						{
							rotation = new Matrix(0f, -1f, 1f, 0f, 0f, 0f);
							surface.hcw().alnd(rotation);
						}
					}
					PropertyDictionary formResources = BuildResourceMap(OwnerPage, objectDictionary);
					resources.MergeFrom(formResources);
					formResources.MergeFrom(resources);
					PdfStream stream = objectDictionary as PdfStream;
					// Unlike RenderObjectContent, a non-stream object is not followed to another
					// entry; the method just returns.
					if (stream == null)
					{
						return;
					}
					stream.som();
					ContentStreamParser parser = new ContentStreamParser(stream.sog().ToArray());
					PropertyDictionary ownResources = BuildResourceMap(OwnerPage, objectDictionary);
					// The child shares surface.hcw() and surface.hbo with the parent. It gets the
					// merged resources plus a map built from the object's own dictionary.
					PdfIndexedColor formSurface = new PdfIndexedColor(parser.ParseOperations(), formResources, surface.hcw(), surface.hbo, false, ownResources);
					surface.__n4b227777d4dd1fc61c6f884f(true);
					formSurface.hce(surface);
					formSurface.hch(hasTransparency);
					formSurface.hcj(isOverlay);
					formSurface.hce(surface.hcl());
					PdfNumber formFlag = objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfNumber;
					if (formFlag != null && formFlag.admf() == 1)
					{
						formSurface.__n4b227777d4dd1fc61c6f884f(true);
					}
					formSurface.hcy(true);
					PdfArray bounds = objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfArray;
					if (bounds != null && bounds.aowo() == 4)
					{
						float left = (bounds.aown(0) as PdfNumber).admg();
						float top = (bounds.aown(1) as PdfNumber).admg();
						float right = (bounds.aown(2) as PdfNumber).admg();
						float bottom = (bounds.aown(3) as PdfNumber).admg();
						if (objectDictionary.jrw().Count > 4)
						{
							// The rectangle is passed as origin plus size, only when the
							// dictionary has more than four entries. For example, [10 20 110 220]
							// becomes (10, 20, 100, 200).
							surface.hcw().alnd(left, top, right - left, bottom - top);
						}
					}
					surface.hcw().alnj();
					surface.hcw().alnu();
					// alnj() and alnu() run on the shared surface before hdk() replays the child.
					formSurface.hdk();
				}
				finally
				{
					surface.hcw().alnn();
				}
				return;
			}
			// Here only a null TargetName stops the image path.
			if (TargetName == null)
			{
				return;
			}
			ImageDecoder2 decoder = new ImageDecoder2(surface, objectDictionary);
			// The image is decoded with the surface's hcd() passed to SetQuality. It is then
			// masked, given the fill alpha, handed to alnd with its DetectImageData flag, and
			// disposed.
			decoder.SetQuality(surface.hcd());
			Image image = decoder.RenderPreview();
			if (objectDictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("", key)) && image != null)
			{
				image = ApplyMask(image, objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)), surface);
			}
			if (objectDictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("", key)) && image != null)
			{
				image = ApplySoftMask(image, objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)), surface);
			}
			Color fillColor = surface.__n3fdba35f04dc8c462986c992();
			float alpha = fillColor.A / 255f;
			if (alpha != 1f)
			{
				image = BitmapComposer.ApplyAlpha(image as Bitmap, alpha);
			}
			if (image != null)
			{
				surface.hcw().alnd(image, decoder.DetectImageData());
				image.Dispose();
			}
		}
		finally
		{
			if (colorModel != null)
			{
				surface.hcw().alnd(colorModel);
			}
		}
	}

	/// <summary>
	/// Draws an image for a glyph into the unit square and returns data for caching. Without a
	/// cached entry, it removes one entry from imageDictionary with jry, decodes the image, and
	/// returns a new Type3FontGraphics holding the image, its DetectImageData flag and an optional
	/// numeric entry. The image is not disposed, because the returned object keeps it. With a
	/// cached entry, the cached image and flag are reused and null is returned. A null image also
	/// returns null.
	/// </summary>
	public static Type3FontGraphics BuildType3FontGraphics(ImageDrawOperation operation, Graphics graphics, PdfDictionary imageDictionary, Type3FontGraphics cached)
	{
		int key = 16;
		Type3FontGraphics type3FontGraphics = null;
		Image image = null;
		ImageDecoder2 decoder = null;
		bool imageMask;
		if (cached == null)
		{
			imageDictionary.jry(LanvoDex.Actions.PdfNamedAction.b("Cs-122)6D2?4960065)099", key));
			decoder = new ImageDecoder2(operation, imageDictionary);
			image = decoder.RenderPreview();
			imageMask = decoder.DetectImageData();
		}
		else
		{
			image = cached.Type3FontData as Image;
			imageMask = cached.ImageMask;
		}
		if (image == null)
		{
			return type3FontGraphics;
		}
		// Image data is drawn with pixel source bounds and TileFlipXY; other images fill the 1×1
		// rectangle directly.
		if (imageMask)
		{
			using (ImageAttributes imageAttributes = new ImageAttributes())
			{
				imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
				graphics.DrawImage(image, new Rectangle(0, 0, 1, 1), 0f, 0f, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
			}
		}
		else
		{
			graphics.DrawImage(image, new RectangleF(0f, 0f, 1f, 1f));
		}
		if (decoder != null && cached == null)
		{
			type3FontGraphics = new Type3FontGraphics();
			type3FontGraphics.Type3FontData = image;
			type3FontGraphics.ImageMask = decoder.DetectImageData();
			// Only a PdfNumber value is copied into FontColorArgb through admf(). Any other type
			// leaves the property unset.
			if (imageDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("%895625135=5=", key)) is PdfNumber)
			{
				type3FontGraphics.FontColorArgb = (imageDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("%895625135=5=", key)) as PdfNumber).admf();
			}
		}
		return type3FontGraphics;
	}

	/// <summary>
	/// Surface version of BuildType3FontGraphics. It decodes or reuses the cached image, hands it
	/// to alnd, and returns a new Type3FontGraphics only when it decoded the image itself. It
	/// removes no entry and sets no FontColorArgb.
	/// </summary>
	public static Type3FontGraphics PrepareType3FontGraphics(PdfIndexedColor surface, PdfDictionary imageDictionary, Type3FontGraphics cached)
	{
		Type3FontGraphics result = null;
		ImageDecoder2 decoder = null;
		Image image = null;
		bool imageMask;
		if (cached == null)
		{
			decoder = new ImageDecoder2(surface, imageDictionary);
			image = decoder.RenderPreview();
			imageMask = decoder.DetectImageData();
		}
		else
		{
			image = cached.Type3FontData as Image;
			imageMask = cached.ImageMask;
		}
		if (image != null)
		{
			surface.hcw().alnd(image, imageMask);
			if (decoder != null && cached == null)
			{
				result = new Type3FontGraphics();
				result.Type3FontData = image;
				result.ImageMask = decoder.DetectImageData();
			}
		}
		return result;
	}

	/// <summary>
	/// Decodes the image and hands it to the surface with its DetectImageData flag, without
	/// building any cache entry.
	/// </summary>
	public static void DrawCachedImage(PdfIndexedColor surface, PdfDictionary imageDictionary)
	{
		ImageDecoder2 decoder = new ImageDecoder2(surface, imageDictionary);
		Image image = decoder.RenderPreview();
		if (image != null)
		{
			surface.hcw().alnd(image, decoder.DetectImageData());
		}
	}

	/// <summary>
	/// Draws into a rectangle that is widened when the transform shrinks it. Elements[0] and
	/// Elements[3] are the x and y scale terms. For example, Elements[0] = 0.25 gives a width of 1
	/// / 0.25 = 4, which is drawn at 4 × 0.25 = 1 device unit. Scales of 1 or more keep the size at
	/// 1.
	/// </summary>
	public static void DrawScaledImage(ImageDrawOperation operation, Graphics graphics, PdfDictionary imageDictionary)
	{
		ImageDecoder2 decoder = new ImageDecoder2(operation, imageDictionary);
		Image image = decoder.RenderPreview();
		if (image == null)
		{
			return;
		}
		if (decoder.DetectImageData())
		{
			// For image data, only a 1×1 image gets the widened rectangle; larger images go into
			// the unit square.
			if (image.Width == 1 && image.Height == 1)
			{
				float width = 1f;
				float height = 1f;
				if (Math.Abs(graphics.Transform.Elements[0]) < 1f)
				{
					width /= Math.Abs(graphics.Transform.Elements[0]);
				}
				if (Math.Abs(graphics.Transform.Elements[3]) < 1f)
				{
					height /= Math.Abs(graphics.Transform.Elements[3]);
				}
				using (ImageAttributes imageAttributes = new ImageAttributes())
				{
					imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
					graphics.DrawImage(image, new Rectangle(0, 0, (int)width, (int)height), 0f, 0f, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
				}
			}
			else
			{
				using (ImageAttributes imageAttributes = new ImageAttributes())
				{
					imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
					graphics.DrawImage(image, new Rectangle(0, 0, 1, 1), 0f, 0f, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
				}
			}
			return;
		}
		float scaledWidth = 1f;
		float scaledHeight = 1f;
		// A zero scale term is skipped, so the divisor here is never zero. The size is then
		// truncated to an int: a scale of 0.4 gives 2.5, which is drawn as 2.
		if (Math.Abs(graphics.Transform.Elements[0]) < 1f && graphics.Transform.Elements[0] != 0f)
		{
			scaledWidth /= Math.Abs(graphics.Transform.Elements[0]);
		}
		if (Math.Abs(graphics.Transform.Elements[3]) < 1f && graphics.Transform.Elements[3] != 0f)
		{
			scaledHeight /= Math.Abs(graphics.Transform.Elements[3]);
		}
		using (ImageAttributes imageAttributes = new ImageAttributes())
		{
			InterpolationMode interpolationMode = graphics.InterpolationMode;
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
			graphics.DrawImage(image, new Rectangle(0, 0, (int)scaledWidth, (int)scaledHeight), 0f, 0f, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
			graphics.InterpolationMode = interpolationMode;
		}
	}

	/// <summary>
	/// For a pair of PdfNamedAction.b names, it builds an ImageDrawOperation with no graphics and
	/// no page image and returns xeo()'s dictionary. If that dictionary holds one PdfNamedAction.b
	/// key but lacks another, objectDictionary is added under the missing key. Any other TargetName
	/// returns null.
	/// </summary>
	internal Dictionary<string, object> BuildContentDictionary(PropertyDictionary resources)
	{
		int key = 3;
		Dictionary<string, object> content = null;
		if (TargetName == LanvoDex.Actions.PdfNamedAction.b("", key) || TargetName == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			PropertyDictionary formResources = BuildResourceMap(OwnerPage, objectDictionary);
			resources.MergeFrom(formResources);
			formResources.MergeFrom(resources);
			PdfStream stream = objectDictionary as PdfStream;
			stream.som();
			ContentStreamParser parser = new ContentStreamParser(stream.sog().ToArray());
			PropertyDictionary ownResources = BuildResourceMap(OwnerPage, objectDictionary);
			ImageDrawOperation operation = new ImageDrawOperation(parser.ParseOperations(), formResources, null, null, false, ownResources);
			content = operation.xeo();
			if (content != null && content.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)) && !content.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				content.Add(LanvoDex.Actions.PdfNamedAction.b("", key), objectDictionary);
			}
		}
		return content;
	}

	/// <summary>
	/// Shorthand for RenderPagesWithOptions without rotation and with redraw on.
	/// </summary>
	public Image[] RenderPages(Graphics graphics, PropertyDictionary resources, ImageDrawOperation operation)
	{
		return RenderPagesWithOptions(graphics, resources, operation, false, true);
	}

	/// <summary>
	/// Returns images for the object, or null when there are none. For one TargetName, the stream
	/// is replayed through xdd and its list is returned. Otherwise the object is decoded and masked
	/// as one image. With redraw false, the decoded bitmap itself is returned; with redraw true, it
	/// is copied onto a new canvas, rotated by the page rotation when applyRotation is set.
	/// </summary>
	public Image[] RenderPagesWithOptions(Graphics graphics, PropertyDictionary resources, ImageDrawOperation operation, bool applyRotation, bool redraw)
	{
		int key = 6;
		List<Image> images = new List<Image>();
		if (TargetName == LanvoDex.Actions.PdfNamedAction.b("(@1:`", key))
		{
			PropertyDictionary formResources = BuildResourceMap(OwnerPage, objectDictionary);
			resources.MergeFrom(formResources);
			formResources.MergeFrom(resources);
			PdfStream stream = objectDictionary as PdfStream;
			stream.som();
			ContentStreamParser parser = new ContentStreamParser(stream.sog().ToArray());
			List<RectangleF> regions = new List<RectangleF>();
			images = new ImageDrawOperation(parser.ParseOperations(), formResources, graphics, operation.xca, false).xdd(false, redraw, ref regions);
		}
		else
		{
			ImageDecoder2 decoder = new ImageDecoder2(operation, objectDictionary);
			// SetTransparent receives redraw, so the decode differs between the two output modes.
			decoder.SetTransparent(redraw);
			Image image = decoder.RenderPreview();
			if (objectDictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("", key)) && image != null)
			{
				image = ApplyMask(image, objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)), operation);
			}
			if (objectDictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("", key)) && image != null)
			{
				image = ApplySoftMask(image, objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", key)), operation);
			}
			if (image != null)
			{
				if (!redraw)
				{
					images.Add(image);
				}
				else
				{
					Image canvas;
					PdfPageRotateAngle rotation = PdfPageRotateAngle.RotateAngle0;
					if (!applyRotation)
					{
						canvas = new Bitmap(image.Width, image.Height);
						(canvas as Bitmap).SetResolution(image.HorizontalResolution, image.VerticalResolution);
					}
					else
					{
						rotation = operation.xed().GetPage().Rotation;
						if (rotation == PdfPageRotateAngle.RotateAngle90 || rotation == PdfPageRotateAngle.RotateAngle270)
						{
							// For 90 or 270 the canvas is a square with the longer side, so a
							// 400×300 image gives a 400×400 canvas. The image is stretched to fill
							// it, and turning a square about its centre (200, 200) keeps it inside
							// the canvas.
							int side = Math.Max(image.Width, image.Height);
							canvas = new Bitmap(side, side);
						}
						else
						{
							canvas = new Bitmap(image.Width, image.Height);
						}
					}
					Graphics canvasGraphics = System.Drawing.Graphics.FromImage(canvas);
					if (applyRotation)
					{
						Matrix transform = canvasGraphics.Transform;
						Point center = new Point(canvas.Width / 2, canvas.Height / 2);
						switch (rotation)
						{
						case PdfPageRotateAngle.RotateAngle90:
							transform.RotateAt(90f, center);
							break;
						case PdfPageRotateAngle.RotateAngle180:
							transform.RotateAt(180f, center);
							break;
						case PdfPageRotateAngle.RotateAngle270:
							transform.RotateAt(270f, center);
							break;
						}
						canvasGraphics.Transform = transform;
					}
					using (ImageAttributes imageAttributes = new ImageAttributes())
					{
						imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
						// Image data is drawn with pixel source bounds and TileFlipXY; other
						// images are stretched straight onto the canvas.
						if (decoder.DetectImageData())
						{
							canvasGraphics.DrawImage(image, new Rectangle(0, 0, canvas.Width, canvas.Height), 0f, 0f, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
						}
						else
						{
							canvasGraphics.DrawImage(image, new RectangleF(0f, 0f, canvas.Width, canvas.Height));
						}
					}
					canvasGraphics.Dispose();
					Image result;
					// For 0 or 180 the canvas is returned as it is. For 90 or 270 it is drawn
					// stretched into a bitmap with the image's width and height swapped, so the
					// 400×400 canvas becomes 300×400.
					if (rotation == PdfPageRotateAngle.RotateAngle0 || rotation == PdfPageRotateAngle.RotateAngle180)
					{
						result = canvas;
					}
					else
					{
						result = new Bitmap(image.Height, image.Width);
						Graphics resultGraphics = System.Drawing.Graphics.FromImage(result);
						Matrix resultTransform = resultGraphics.Transform;
						if (image.Width > image.Height)
						{
							resultTransform.Scale((float)image.Height / (float)image.Width, 1f);
						}
						else
						{
							resultTransform.Scale(1f, (float)image.Width / (float)image.Height);
						}
						resultGraphics.DrawImage(canvas, new RectangleF(0f, 0f, result.Width, result.Height));
						resultGraphics.Dispose();
					}
					images.Add(result);
					// The decoded image is disposed only on this redraw path. With redraw false,
					// it is the returned image itself.
					image.Dispose();
				}
			}
		}
		// An empty list becomes null, so callers must check for null rather than for an empty
		// array.
		if (images == null || images.Count <= 0)
		{
			return null;
		}
		return images.ToArray();
	}

	/// <summary>
	/// Shorthand for RenderImageWithOptions without rotation and with redraw on.
	/// </summary>
	public static Image RenderImageOnly(ImageDrawOperation operation, Graphics graphics, PdfDictionary imageDictionary)
	{
		return RenderImageWithOptions(operation, graphics, imageDictionary, false, true);
	}

	/// <summary>
	/// Static, mask-free form of the image branch of RenderPagesWithOptions. With redraw false, the
	/// decoded image is returned as is, null included. Otherwise it is copied onto a canvas, which
	/// is rotated when applyRotation is set.
	/// </summary>
	public static Image RenderImageWithOptions(ImageDrawOperation operation, Graphics graphics, PdfDictionary imageDictionary, bool applyRotation, bool redraw)
	{
		Image result = null;
		ImageDecoder2 decoder = new ImageDecoder2(operation, imageDictionary);
		decoder.SetTransparent(redraw);
		Image image = decoder.RenderPreview();
		if (!redraw)
		{
			return image;
		}
		if (image == null)
		{
			return result;
		}
		Image canvas;
		PdfPageRotateAngle rotation = PdfPageRotateAngle.RotateAngle0;
		if (!applyRotation)
		{
			canvas = new Bitmap(image.Width, image.Height);
		}
		else
		{
			rotation = operation.xed().GetPage().Rotation;
			if (rotation == PdfPageRotateAngle.RotateAngle90 || rotation == PdfPageRotateAngle.RotateAngle270)
			{
				int side = Math.Max(image.Width, image.Height);
				canvas = new Bitmap(side, side);
			}
			else
			{
				canvas = new Bitmap(image.Width, image.Height);
			}
		}
		Graphics canvasGraphics = System.Drawing.Graphics.FromImage(canvas);
		if (applyRotation)
		{
			Matrix transform = canvasGraphics.Transform;
			Point center = new Point(canvas.Width / 2, canvas.Height / 2);
			switch (rotation)
			{
			case PdfPageRotateAngle.RotateAngle90:
				transform.RotateAt(90f, center);
				break;
			case PdfPageRotateAngle.RotateAngle180:
				transform.RotateAt(180f, center);
				break;
			case PdfPageRotateAngle.RotateAngle270:
				transform.RotateAt(270f, center);
				break;
			}
			canvasGraphics.Transform = transform;
		}
		using (ImageAttributes imageAttributes = new ImageAttributes())
		{
			imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
			if (decoder.DetectImageData())
			{
				canvasGraphics.DrawImage(image, new Rectangle(0, 0, canvas.Width, canvas.Height), 0f, 0f, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
			}
			else
			{
				canvasGraphics.DrawImage(image, new RectangleF(0f, 0f, canvas.Width, canvas.Height));
			}
		}
		canvasGraphics.Dispose();
		// Handles sizes as RenderPagesWithOptions does: 0 and 180 return the canvas, while 90 and
		// 270 redraw it into a bitmap with width and height swapped.
		if (rotation == PdfPageRotateAngle.RotateAngle0 || rotation == PdfPageRotateAngle.RotateAngle180)
		{
			result = canvas;
		}
		else
		{
			Image rotated = new Bitmap(image.Height, image.Width);
			Graphics rotatedGraphics = System.Drawing.Graphics.FromImage(rotated);
			Matrix rotatedTransform = rotatedGraphics.Transform;
			if (image.Width > image.Height)
			{
				rotatedTransform.Scale((float)image.Height / (float)image.Width, 1f);
			}
			else
			{
				rotatedTransform.Scale(1f, (float)image.Width / (float)image.Height);
			}
			rotatedGraphics.DrawImage(canvas, new RectangleF(0f, 0f, rotated.Width, rotated.Height));
			rotatedGraphics.Dispose();
			result = rotated;
		}
		return result;
	}

	internal string ResourceName
	{
		get { return resourceName; }
		set { resourceName = value; }
	}

	internal string TargetName
	{
		get { return targetName; }
		set { targetName = value; }
	}

	/// <summary>
	/// Always disposes the input image and returns a new masked image or null, so callers must use
	/// the return value. A stream mask is decoded as a transparent image and combined by
	/// ApplyStencilMask. An array mask goes to ApplyColorKeyMask. Any other mask type yields null.
	/// </summary>
	private Image ApplyMask(Image image, PdfObject mask, DecodeContext context)
	{
		Image result = null;
		if (mask is PdfReference)
		{
			mask = (mask as PdfReference).alie();
		}
		if (mask is PdfStream)
		{
			PdfStream maskStream = mask as PdfStream;
			ImageDecoder2 decoder = new ImageDecoder2(context, maskStream);
			decoder.SetTransparent(true);
			Image maskImage = decoder.RenderPreview();
			if (maskImage != null)
			{
				if (maskImage.Width == image.Width && maskImage.Height == image.Height)
				{
					result = BitmapComposer.ApplyStencilMask(image as Bitmap, maskImage as Bitmap);
				}
				else
				{
					// When the sizes differ, the image is first redrawn at the mask's size. For
					// example, a 200×100 image with a 100×50 mask is scaled by 0.5 in both
					// directions. The temporary bitmap is disposed after masking.
					Bitmap scaled = new Bitmap(maskImage.Width, maskImage.Height);
					using (Graphics scaledGraphics = System.Drawing.Graphics.FromImage(scaled))
					{
						scaledGraphics.ScaleTransform((float)maskImage.Width / (float)image.Width, (float)maskImage.Height / (float)image.Height);
						scaledGraphics.DrawImage(image, 0, 0, image.Width, image.Height);
					}
					result = BitmapComposer.ApplyStencilMask(scaled, maskImage as Bitmap);
					scaled.Dispose();
				}
				maskImage.Dispose();
			}
		}
		else if (mask is PdfArray)
		{
			result = BitmapComposer.ApplyColorKeyMask(image as Bitmap, mask as PdfArray);
		}
		image.Dispose();
		return result;
	}

	/// <summary>
	/// Always disposes the input image and returns a new one, or null when no mask stream is found.
	/// The mask stream is looked up in objectDictionary by a PdfNamedAction.b key, directly or
	/// through alie(). With a matte from GetMatte, the mask samples are decoded raw and combined by
	/// ApplyCanvasMask. Otherwise the mask is decoded as an image and combined by ApplySoftMask.
	/// </summary>
	private Image ApplySoftMask(Image image, PdfObject softMask, DecodeContext context)
	{
		int key = 16;
		Image result = null;
		PdfStream maskStream = objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("a_%8l+,+;\"(<;%N46", key)) as PdfStream;
		if (maskStream == null && objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("a_%8l+,+;\"(<;%N46", key)) is PdfReference)
		{
			maskStream = (objectDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("a_%8l+,+;\"(<;%N46", key)) as PdfReference).alie() as PdfStream;
		}
		if (maskStream != null)
		{
			byte[] matte = BitmapComposer.GetMatte(maskStream.jrm(LanvoDex.Actions.PdfNamedAction.b("+m\\s,tLvoo9}j", key)));
			ImageDecoder2 decoder = new ImageDecoder2(context, maskStream);
			if (matte != null)
			{
				string[] filters = decoder.Values();
				// A single filter containing a PdfNamedAction.b substring chooses between two
				// decodes. If the image size differs from decoder.Zoom() by decoder.Scale(), the
				// samples are decoded through the color space at the image's size; otherwise they
				// are decoded as gray. Any other filter list uses DecodeBitImage.
				if (filters.Length == 1 && filters[0].IndexOf(LanvoDex.Actions.PdfNamedAction.b("!/#", key)) >= 0)
				{
					if (image.Width != decoder.Zoom() || image.Height != decoder.Scale())
					{
						result = BitmapComposer.ApplyCanvasMask(image as Bitmap, decoder.DecodeColorImage(decoder.LoadColorSpace(decoder.ResolveDestination()), decoder.GetDecodedStream(), image.Width, image.Height, true), matte);
					}
					else
					{
						result = BitmapComposer.ApplyCanvasMask(image as Bitmap, decoder.DecodeGrayImage(decoder.GetDecodedStream(), true), matte);
					}
				}
				else
				{
					result = BitmapComposer.ApplyCanvasMask(image as Bitmap, decoder.DecodeBitImage(decoder.GetDecodedStream(), true), matte);
				}
			}
			else
			{
				Image maskImage = decoder.RenderPreview();
				if (maskStream.jrx(LanvoDex.Actions.PdfNamedAction.b(";R7SeBG/CdK0kN_99(^a__!*", key)))
				{
					PdfArray decode = maskStream.jrm(LanvoDex.Actions.PdfNamedAction.b(";R7SeBG/CdK0kN_99(^a__!*", key)) as PdfArray;
					if (decode == null)
					{
						// If the direct value is not an array, it is followed as a reference
						// instead.
						decode = (maskStream.jrm(LanvoDex.Actions.PdfNamedAction.b(";R7SeBG/CdK0kN_99(^a__!*", key)) as PdfReference).alie() as PdfArray;
					}
					// A decode array whose first number is 1 inverts the mask with InvertMask,
					// unless decoder.Label() equals a PdfNamedAction.b name.
					if (decode != null && decode.aowo() > 0 && (decode.aown(0) as PdfNumber).admf() == 1 && decoder.Label() != LanvoDex.Actions.PdfNamedAction.b("", key))
					{
						maskImage = BitmapComposer.InvertMask(maskImage as Bitmap);
					}
				}
				if (maskImage != null)
				{
					if (maskImage.Width == image.Width && maskImage.Height == image.Height)
					{
						result = BitmapComposer.ApplySoftMask(image as Bitmap, maskImage as Bitmap);
					}
					else
					{
						// As in ApplyMask, an image of a different size is redrawn at the mask's
						// size, here with TileFlipXY sampling. For example, scaleX is 100 / 200 =
						// 0.5.
						float scaleX = (float)maskImage.Width / (float)image.Width;
						float scaleY = (float)maskImage.Height / (float)image.Height;
						Bitmap scaled = new Bitmap(maskImage.Width, maskImage.Height);
						using (Graphics scaledGraphics = System.Drawing.Graphics.FromImage(scaled))
						{
							using (ImageAttributes imageAttributes = new ImageAttributes())
							{
								imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
								scaledGraphics.ScaleTransform(scaleX, scaleY);
								scaledGraphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
							}
						}
						result = BitmapComposer.ApplySoftMask(scaled, maskImage as Bitmap);
						scaled.Dispose();
					}
					maskImage.Dispose();
				}
			}
		}
		image.Dispose();
		return result;
	}
}
