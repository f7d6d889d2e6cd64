/*
 * Models a drawn shape in a document, keeping nearly all of its state in one keyed property bag.
 * Getters read stored values through GetPropertyOrDefault, which falls back to defaults for the
 * current shape kind, and setters write keys directly. Some setters first pass the value through
 * validation or unit conversion. Position and size live in two spaces: Left/Top/Width/Height place
 * the shape in its parent, while Location/Extent describe its own coordinate space, so
 * ConvertPoint and TransformPoint can map child points up through enclosing shapes. Images are
 * produced by a ShapeWriter and cached until Close, and Paint builds a fresh render tree on every
 * call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using ConnectorType = WelriTec.Fields.Shape.ConnectorType;
using HorizontalAlignment = WelriTec.Fields.Shape.HorizontalAlignment;
using RelativeHeight = WelriTec.Fields.Shape.RelativeHeight;
using RelativeHorizontalPosition = WelriTec.Fields.Shape.RelativeHorizontalPosition;
using RelativeVerticalPosition = WelriTec.Fields.Shape.RelativeVerticalPosition;
using RelativeWidth = WelriTec.Fields.Shape.RelativeWidth;
using VerticalAlignment = WelriTec.Fields.Shape.VerticalAlignment;

internal partial class DrawingShape : ParagraphBase, sprᫎ, ICompositeObject
{
	internal ShapeWriter CreateShapeWriter()
	{
		return new ShapeWriter(this);
	}

	/// <summary>
	/// Both the property bag and the anchor registry are created here, so the property accessors
	/// and the anchor methods can be used as soon as construction finishes.
	/// </summary>
	internal DrawingShape(Document document)
		: base(document)
	{
		properties = new sprὩ();
		anchors = new AnchorRegistry(document);
	}

	/// <summary>
	/// Lazily renders the shape once through a ShapeWriter and keeps the resulting Image. Later
	/// calls return the same instance until Close disposes it, so callers must not dispose it
	/// themselves.
	/// </summary>
	internal Image GetImage()
	{
		if (cachedImage == null)
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				CreateShapeWriter().ᜀ(memoryStream);
				cachedImage = Image.FromStream(memoryStream);
			}
		}
		return cachedImage;
	}

	/// <summary>
	/// Uses the same lazy pattern as GetImage, but caches the raw bytes the writer produced. This
	/// cache is kept apart from the Image cache, so calling one method does not fill the other.
	/// </summary>
	internal byte[] GetImageBytes()
	{
		if (imageBytes == null)
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				CreateShapeWriter().ᜀ(memoryStream);
				imageBytes = memoryStream.ToArray();
			}
		}
		return imageBytes;
	}

	/// <summary>
	/// Builds a new render tree from a RenderContext for this shape on every call, with no warning
	/// handler, and then draws it onto the graphics surface.
	/// </summary>
	internal void Paint(Graphics graphics)
	{
		ElementNode root = RenderTreeFactory.ᜀ(new RenderContext(this), (IWarningHandler)null);
		new DocumentRenderer().RenderPage((IVisitable)root, graphics);
	}

	/// <summary>
	/// Same as Paint(Graphics), but the page is drawn at the given location.
	/// </summary>
	internal void Paint(Graphics graphics, PointF location)
	{
		ElementNode root = RenderTreeFactory.ᜀ(new RenderContext(this), (IWarningHandler)null);
		new DocumentRenderer().RenderPageAt((IVisitable)root, graphics, location);
	}

	/// <summary>
	/// Builds the render tree the same way and hands both the GDI+ graphics and the WPF
	/// DrawingContext to the renderer.
	/// </summary>
	internal void Paint(Graphics graphics, DrawingContext drawingContext)
	{
		ElementNode root = RenderTreeFactory.ᜀ(new RenderContext(this), (IWarningHandler)null);
		new DocumentRenderer().RenderPageToWpf((IVisitable)root, graphics, drawingContext);
	}

	internal void Paint(Graphics graphics, DrawingContext drawingContext, PointF location)
	{
		ElementNode root = RenderTreeFactory.ᜀ(new RenderContext(this), (IWarningHandler)null);
		new DocumentRenderer().RenderPageAt((IVisitable)root, graphics, location);
	}

	internal void SetAnchor(ShapeAnchor anchor)
	{
		anchors.ᜀ(anchor);
	}

	internal ShapeAnchor GetAnchor()
	{
		return anchors.ᜀ();
	}

	/// <summary>
	/// Registers two anchors taken from the Escher group record with this shape as the owner.
	/// </summary>
	internal void ApplyLayout(EscherGroupRecord record)
	{
		anchors.ᜀ(record.ᜌ().ᜅ(), this);
		anchors.ᜀ(record.grc().fqu(), this);
	}

	internal void LinkAnchor(AnchorLink link)
	{
		anchors.ᜀ(link, this);
	}

	[SpecialName]
	public override DocumentObjectType DocumentObjectType
	{
		get { return DocumentObjectType.Shape; }
	}

	/// <summary>
	/// Runs the base close first, then disposes the cached Image and drops the cached bytes, so a
	/// later GetImage or GetImageBytes renders again.
	/// </summary>
	internal override void Close()
	{
		base.Close();
		if (cachedImage != null)
		{
			cachedImage.Dispose();
			cachedImage = null;
		}
		if (imageBytes != null)
		{
			imageBytes = null;
		}
	}

	protected override void CreateLayoutInfo()
	{
	}

	/// <summary>
	/// When this object reports the Shape type, the answer is simply whether it has any children.
	/// For other types, the method looks for any child shape that has children of its own.
	/// </summary>
	internal bool HasNestedShapes()
	{
		if (DocumentObjectType == DocumentObjectType.Shape)
		{
			return ChildObjects().Count > 0;
		}
		foreach (DrawingShape shape in GetChildrenOfType(DocumentObjectType.Shape))
		{
			if (shape.ChildObjects().Count > 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Casts each matching child to DrawingShape, so it must only be called with a type whose
	/// objects are DrawingShape instances.
	/// </summary>
	private List<DrawingShape> GetChildrenOfType(DocumentObjectType type)
	{
		List<DrawingShape> list = new List<DrawingShape>();
		foreach (DocumentObject child in ChildObjects())
		{
			if (child.DocumentObjectType == type)
			{
				list.Add((DrawingShape)child);
			}
		}
		return list;
	}

	/// <summary>
	/// Stores the kind under the same key that ShapeKind reads. Because GetDefaultProperty picks
	/// its defaults table by kind, changing the kind also changes every unset property's value.
	/// </summary>
	internal void SetShapeKind(ShapeType shapeType)
	{
		SetProperty(4155, shapeType);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public object GetProperty(int key)
	{
		return properties.ᜁ(key);
	}

	object sprᫎ.ᜀ(int A_0)
	{
		return GetProperty(A_0);
	}

	/// <summary>
	/// Looks up a defaults table for the current shape kind and reads the key from it. Only when no
	/// table exists for that kind does it use the general static default for the key.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public object GetDefaultProperty(int key)
	{
		sprὩ defaults = sprᤢ.ᜀ(ShapeKind());
		if (defaults != null)
		{
			return defaults.ᜃ(key);
		}
		return sprὩ.ᜀ(key);
	}

	object sprᫎ.ᜁ(int A_0)
	{
		return GetDefaultProperty(A_0);
	}

	/// <summary>
	/// A null stored value counts as unset, so storing null for a key makes its default show
	/// through again.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public object GetPropertyOrDefault(int key)
	{
		object obj = GetProperty(key);
		if (obj == null)
		{
			return GetDefaultProperty(key);
		}
		return obj;
	}

	object sprᫎ.ᜂ(int A_0)
	{
		return GetPropertyOrDefault(A_0);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void SetProperty(int key, object value)
	{
		properties.ᜁ(key, value);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void RemoveProperty(int key)
	{
		properties.Remove(key);
	}

	void sprᫎ.ᜃ(int A_0)
	{
		RemoveProperty(A_0);
	}

	internal void SetSize(double width, double height)
	{
		ApplyWidth(width);
		ApplyHeight(height);
	}

	internal void ApplyWidth(double width)
	{
		SetWidthCore(width, false);
	}

	/// <summary>
	/// Width is stored after ValidateDimension; validate is false on internal paths, so bad input
	/// is adjusted there rather than rejected.
	/// </summary>
	private void SetWidthCore(double width, bool validate)
	{
		SetProperty(4131, ValidateDimension(width, validate, BookmarkStart.b("", 4)));
	}

	internal void ApplyHeight(double height)
	{
		SetHeightCore(height, false);
	}

	private void SetHeightCore(double height, bool validate)
	{
		SetProperty(4132, ValidateDimension(height, validate, BookmarkStart.b("", 1)));
	}

	/// <summary>
	/// Writes the current width and height back through the non-throwing path, so out-of-range
	/// values get adjusted by ValidateDimension.
	/// </summary>
	internal void RefreshSize()
	{
		ApplyWidth(Width());
		ApplyHeight(Height());
	}

	/// <summary>
	/// Negative values throw when validating; otherwise they become 0. Values above maxSize are
	/// only checked for a top-level shape that has a parent. In that case they throw when
	/// validating and otherwise return minSize. For example, 2000 on a top-level shape with a
	/// parent, not validating, gives 0.75. Shapes inside groups keep any non-negative value.
	/// </summary>
	private double ValidateDimension(double value, bool validate, string name)
	{
		if (value < 0.0)
		{
			if (validate)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 17), string.Format(BookmarkStart.b("", 17), name));
			}
			return 0.0;
		}
		if (value > maxSize && IsTopLevel() && ParentObject != null)
		{
			if (validate)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 17), string.Format(BookmarkStart.b("", 17), name, NumberParser.ᜃ(maxSize)));
			}
			return minSize;
		}
		return value;
	}

	/// <summary>
	/// Defaults to 1 while unset. ExtentWidth and ExtentHeight divide by this value.
	/// </summary>
	[SpecialName]
	internal int ScaleFactor()
	{
		if (scaleFactor.HasValue)
		{
			return scaleFactor.Value;
		}
		return 1;
	}

	[SpecialName]
	internal void ScaleFactor(int value)
	{
		scaleFactor = value;
	}

	/// <summary>
	/// Maps a point from this shape's own coordinate space into its parent's space. It subtracts
	/// Location, scales by Width/Extent and Height/Extent, then adds Left/Top. Example: Location
	/// (100,200), Extent (1000,2000), size 50x100 and Left/Top (10,20) turn point (600,1200) into
	/// (500,1000), then (25,50), then (35,70). A zero extent dimension makes the scale divide by
	/// zero.
	/// </summary>
	public PointF ConvertPoint(PointF point)
	{
		point = new PointF(point.X - Location().X, point.Y - Location().Y);
		point = new PointF((float)((double)point.X * (Width() / (double)Extent().Width)), (float)((double)point.Y * (Height() / (double)Extent().Height)));
		point = new PointF(point.X + (float)Left(), point.Y + (float)Top());
		return point;
	}

	/// <summary>
	/// True only for a NonPrimitive shape whose width and height both pass AngleConverter.ᜀ and
	/// that has a non-empty point array under key 325.
	/// </summary>
	internal bool HasGeometryPoints()
	{
		CoordinatePair[] array = (CoordinatePair[])Properties().ᜁ(325);
		if (ShapeKind() != ShapeType.NonPrimitive)
		{
			return false;
		}
		if (!AngleConverter.ᜀ(Width()))
		{
			return false;
		}
		if (!AngleConverter.ᜀ(Height()))
		{
			return false;
		}
		if (array == null)
		{
			return false;
		}
		return array.Length > 0;
	}

	/// <summary>
	/// Sets Width, Height, Left and Top from the rectangle Geometry.ᜁ returns for the points. Each
	/// pair is then shifted by that rectangle's truncated X and Y, and the array is stored back.
	/// Example: X=10, Y=20 moves pair (15,30) to (5,10). Width and Height go through the validating
	/// setters, so they can throw before the points are shifted. A null or empty array leaves
	/// everything unchanged.
	/// </summary>
	internal void NormalizeGeometry()
	{
		CoordinatePair[] array = (CoordinatePair[])Properties().ᜁ(325);
		PointF[] points = ToPointArray(array);
		if (points == null)
		{
			return;
		}
		RectangleF rectangleF = Geometry.ᜁ(points);
		Width(sprỌ.ᜊ((double)rectangleF.Width));
		Height(sprỌ.ᜊ((double)rectangleF.Height));
		Left(sprỌ.ᜊ((double)rectangleF.X));
		Top(sprỌ.ᜊ((double)rectangleF.Y));
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = new CoordinatePair(array[i].ᜂ().ᜂ() - (int)rectangleF.X, array[i].ᜁ().ᜂ() - (int)rectangleF.Y);
		}
		SetProperty(325, array);
	}

	/// <summary>
	/// Applies only when the shape is locked and key 917 is present. The height is taken from that
	/// key and the key is then removed, so the adjustment happens once.
	/// </summary>
	internal void ResetSize()
	{
		if (IsLocked() && Properties().Contains(917))
		{
			ApplyHeight(sprỌ.ᜑ((int)GetProperty(917)));
			RemoveProperty(917);
		}
	}

	/// <summary>
	/// Returns null for a null or empty input, which callers such as NormalizeGeometry treat as
	/// "nothing to do".
	/// </summary>
	private static PointF[] ToPointArray(CoordinatePair[] pairs)
	{
		if (pairs == null || pairs.Length <= 0)
		{
			return null;
		}
		PointF[] array = new PointF[pairs.Length];
		for (int i = 0; i < pairs.Length; i++)
		{
			CoordinatePair pair = pairs[i];
			array[i] = new PointF((float)pair.ᜂ().ᜂ(), (float)pair.ᜁ().ᜂ());
		}
		return array;
	}

	[SpecialName]
	internal int Rotation()
	{
		return (int)GetPropertyOrDefault(4124);
	}

	[SpecialName]
	internal void Rotation(int value)
	{
		SetProperty(4124, value);
	}

	[SpecialName]
	internal ShapeType ShapeKind()
	{
		// Reads the kind through the bag's ᜃ accessor rather than GetPropertyOrDefault.
		return (ShapeType)properties.ᜃ(4155);
	}

	[SpecialName]
	public bool IsGroup()
	{
		return ShapeKind() == ShapeType.Group;
	}

	[SpecialName]
	public bool IsImage()
	{
		return ShapeKind() == ShapeType.Image;
	}

	[SpecialName]
	internal bool IsOleObject()
	{
		return ShapeKind() == ShapeType.OleObject;
	}

	[SpecialName]
	internal bool IsOleControl()
	{
		return ShapeKind() == ShapeType.OleControl;
	}

	[SpecialName]
	internal bool IsOle()
	{
		return IsOleObject() || IsOleControl();
	}

	[SpecialName]
	public bool IsLocked()
	{
		return (bool)GetPropertyOrDefault(948);
	}

	[SpecialName]
	internal bool IsPositionLocked()
	{
		return (bool)GetPropertyOrDefault(946);
	}

	[SpecialName]
	public bool IsFloating()
	{
		return (bool)GetPropertyOrDefault(241);
	}

	[SpecialName]
	public bool IsNonGroup()
	{
		return ShapeKind() != ShapeType.Group;
	}

	/// <summary>
	/// Images, OLE objects and controls, locked shapes, floating shapes and CustomShape kinds are
	/// excluded; every other kind qualifies.
	/// </summary>
	[SpecialName]
	internal bool IsWrappable()
	{
		if (IsImage() || IsOle() || IsLocked() || IsFloating())
		{
			return false;
		}
		return !IsCustomShape();
	}

	[SpecialName]
	private bool IsCustomShape()
	{
		return ShapeKind() == ShapeType.CustomShape;
	}

	/// <summary>
	/// Requires both conditions: the shape must be inline and must also be wrappable.
	/// </summary>
	[SpecialName]
	internal bool NeedsWrapping()
	{
		if (IsInline())
		{
			return IsWrappable();
		}
		return false;
	}

	[SpecialName]
	internal bool IsAbsolute()
	{
		return (bool)GetPropertyOrDefault(4123);
	}

	/// <summary>
	/// Only a true value is stored. Passing false leaves the current value unchanged, so this
	/// setter cannot clear the flag.
	/// </summary>
	[SpecialName]
	internal void IsAbsolute(bool value)
	{
		if (value)
		{
			SetProperty(4123, true);
		}
	}

	[SpecialName]
	internal bool IsVisible()
	{
		return (bool)GetPropertyOrDefault(945);
	}

	[SpecialName]
	internal void IsVisible(bool value)
	{
		SetProperty(945, value);
	}

	[SpecialName]
	public double Left()
	{
		return (double)GetPropertyOrDefault(4129);
	}

	[SpecialName]
	public void Left(double value)
	{
		SetProperty(4129, value);
	}

	[SpecialName]
	public double Top()
	{
		return (double)GetPropertyOrDefault(4130);
	}

	[SpecialName]
	public void Top(double value)
	{
		SetProperty(4130, value);
	}

	[SpecialName]
	public double Right()
	{
		return Left() + Width();
	}

	[SpecialName]
	public double Bottom()
	{
		return Top() + Height();
	}

	[SpecialName]
	public double Width()
	{
		return (double)GetPropertyOrDefault(4131);
	}

	/// <summary>
	/// This public setter validates, so negative or oversize values throw instead of being
	/// adjusted.
	/// </summary>
	[SpecialName]
	public void Width(double value)
	{
		SetWidthCore(value, true);
	}

	[SpecialName]
	public double Height()
	{
		return (double)GetPropertyOrDefault(4132);
	}

	[SpecialName]
	public void Height(double value)
	{
		SetHeightCore(value, true);
	}

	[SpecialName]
	public RectangleF Bounds()
	{
		return new RectangleF((float)Left(), (float)Top(), (float)Width(), (float)Height());
	}

	/// <summary>
	/// Sets position before size. Width and Height validate, so an invalid size throws after Left
	/// and Top have already changed.
	/// </summary>
	[SpecialName]
	public void Bounds(RectangleF value)
	{
		Left(value.Left);
		Top(value.Top);
		Width(value.Width);
		Height(value.Height);
	}

	/// <summary>
	/// Converts the local bounds into top-level coordinates by running both corners through
	/// TransformPoint.
	/// </summary>
	[SpecialName]
	public RectangleF AbsoluteBounds()
	{
		return TransformRectangle(Bounds());
	}

	[SpecialName]
	public SizeF AbsoluteSize()
	{
		return AbsoluteBounds().Size;
	}

	[SpecialName]
	internal SizeF DimensionsF()
	{
		return new SizeF((float)Width(), (float)Height());
	}

	[SpecialName]
	internal double HalfWidth()
	{
		return Width() / 2.0;
	}

	[SpecialName]
	internal double HalfHeight()
	{
		return Height() / 2.0;
	}

	[SpecialName]
	internal object CustomData()
	{
		return GetProperty(1986);
	}

	[SpecialName]
	internal object CustomDataAlt()
	{
		return GetProperty(1987);
	}

	[SpecialName]
	internal object CustomFlag()
	{
		return GetProperty(1984);
	}

	[SpecialName]
	internal object CustomFlagAlt()
	{
		return GetProperty(1985);
	}

	[SpecialName]
	internal RelativeWidth WidthRelativeTo()
	{
		return (RelativeWidth)GetPropertyOrDefault(1988);
	}

	[SpecialName]
	internal RelativeHeight HeightRelativeTo()
	{
		return (RelativeHeight)GetPropertyOrDefault(1989);
	}

	/// <summary>
	/// Applies only to top-level shapes inside a Section. It recomputes left, top, width and height
	/// from that section's page setup, in that order, and each step is skipped when its stored
	/// factor is missing.
	/// </summary>
	internal void UpdateRelativePosition()
	{
		if (!IsTopLevel())
		{
			return;
		}
		Section section = GetAncestor(DocumentObjectType.Section) as Section;
		if (section == null)
		{
			return;
		}
		PageSetup pageSetup = section.PageSetup;
		ApplyRelativeLeft(pageSetup);
		ApplyRelativeTop(pageSetup);
		ApplyRelativeWidth(pageSetup);
		ApplyRelativeHeight(pageSetup);
	}

	/// <summary>
	/// Only the top-left and bottom-right corners are mapped, and the size is rebuilt from their
	/// difference. Rotation is not taken into account.
	/// </summary>
	internal RectangleF TransformRectangle(RectangleF rectangle)
	{
		PointF pointF = TransformPoint(rectangle.Location);
		PointF pointF2 = TransformPoint(new PointF(rectangle.Right, rectangle.Bottom));
		return new RectangleF(pointF.X, pointF.Y, pointF2.X - pointF.X, pointF2.Y - pointF.Y);
	}

	/// <summary>
	/// Walks outward while the current object is a DrawingShape and applies each one's
	/// ConvertPoint. It starts from ParentObject and moves on through Owner.
	/// </summary>
	internal PointF TransformPoint(PointF point)
	{
		DocumentObject documentObject = ParentObject;
		while (documentObject is DrawingShape)
		{
			point = ((DrawingShape)documentObject).ConvertPoint(point);
			documentObject = documentObject.Owner;
		}
		return point;
	}

	/// <summary>
	/// The stored integer is read in thousandths. For example, 250 gives a factor of 0.25, so with
	/// Margin positioning and a ClientWidth of 468 the left becomes 117. Reference kinds not listed
	/// in the switch leave Left unchanged.
	/// </summary>
	private void ApplyRelativeLeft(PageSetup pageSetup)
	{
		object data = CustomData();
		if (data == null)
		{
			return;
		}
		double factor = (int)data / 1000.0;
		switch (HorizontalRelativeTo())
		{
		case RelativeHorizontalPosition.Margin:
			Left(pageSetup.ClientWidth * factor);
			break;
		case RelativeHorizontalPosition.Page:
			Left(pageSetup.PageSize.Width * factor);
			break;
		case RelativeHorizontalPosition.LeftMargin:
		case RelativeHorizontalPosition.OutsideMargin:
			Left(pageSetup.Margins.Left * factor);
			break;
		case RelativeHorizontalPosition.RightMargin:
		case RelativeHorizontalPosition.InsideMargin:
			Left(pageSetup.Margins.Right * factor);
			break;
		}
	}

	/// <summary>
	/// Uses the same thousandths factor as ApplyRelativeLeft. The inside and outside margins both
	/// map to the top margin here.
	/// </summary>
	private void ApplyRelativeTop(PageSetup pageSetup)
	{
		object data = CustomDataAlt();
		if (data == null)
		{
			return;
		}
		double factor = (int)data / 1000.0;
		switch (VerticalRelativeTo())
		{
		case RelativeVerticalPosition.Margin:
			Top(pageSetup.ClientHeight * factor);
			break;
		case RelativeVerticalPosition.Page:
			Top(pageSetup.PageSize.Height * factor);
			break;
		case RelativeVerticalPosition.TopMargin:
		case RelativeVerticalPosition.InsideMargin:
		case RelativeVerticalPosition.OutsideMargin:
			Top(pageSetup.Margins.Top * factor);
			break;
		case RelativeVerticalPosition.BottomMargin:
			Top(pageSetup.Margins.Bottom * factor);
			break;
		}
	}

	/// <summary>
	/// Zero or negative factors are ignored. Width is set through the validating setter, so a
	/// result above the size limit on a top-level shape with a parent throws.
	/// </summary>
	private void ApplyRelativeWidth(PageSetup pageSetup)
	{
		object data = CustomFlag();
		if (data == null)
		{
			return;
		}
		double factor = (int)data / 1000.0;
		if (factor <= 0.0)
		{
			return;
		}
		switch (WidthRelativeTo())
		{
		case RelativeWidth.Margin:
			Width(pageSetup.ClientWidth * factor);
			break;
		case RelativeWidth.Page:
			Width(pageSetup.PageSize.Width * factor);
			break;
		case RelativeWidth.LeftMargin:
		case RelativeWidth.OutsideMargin:
			Width(pageSetup.Margins.Left * factor);
			break;
		case RelativeWidth.RightMargin:
		case RelativeWidth.InsideMargin:
			Width(pageSetup.Margins.Right * factor);
			break;
		}
	}

	/// <summary>
	/// Mirrors ApplyRelativeWidth for height, including the skip for non-positive factors and the
	/// validating setter.
	/// </summary>
	private void ApplyRelativeHeight(PageSetup pageSetup)
	{
		object data = CustomFlagAlt();
		if (data == null)
		{
			return;
		}
		double factor = (int)data / 1000.0;
		if (factor <= 0.0)
		{
			return;
		}
		switch (HeightRelativeTo())
		{
		case RelativeHeight.Margin:
			Height(pageSetup.ClientHeight * factor);
			break;
		case RelativeHeight.Page:
			Height(pageSetup.PageSize.Height * factor);
			break;
		case RelativeHeight.TopMargin:
		case RelativeHeight.InsideMargin:
		case RelativeHeight.OutsideMargin:
			Height(pageSetup.Margins.Top * factor);
			break;
		case RelativeHeight.BottomMargin:
			Height(pageSetup.Margins.Bottom * factor);
			break;
		}
	}

	[SpecialName]
	internal FlipOrientation Flip()
	{
		return (FlipOrientation)GetPropertyOrDefault(4096);
	}

	[SpecialName]
	internal void Flip(FlipOrientation value)
	{
		SetProperty(4096, value);
	}

	[SpecialName]
	public RelativeHorizontalPosition HorizontalRelativeTo()
	{
		return (RelativeHorizontalPosition)GetPropertyOrDefault(912);
	}

	[SpecialName]
	public void HorizontalRelativeTo(RelativeHorizontalPosition value)
	{
		SetProperty(912, value);
	}

	[SpecialName]
	public RelativeVerticalPosition VerticalRelativeTo()
	{
		return (RelativeVerticalPosition)GetPropertyOrDefault(914);
	}

	[SpecialName]
	public void VerticalRelativeTo(RelativeVerticalPosition value)
	{
		SetProperty(914, value);
	}

	[SpecialName]
	public HorizontalAlignment HorizontalAlign()
	{
		return (HorizontalAlignment)GetPropertyOrDefault(911);
	}

	[SpecialName]
	public void HorizontalAlign(HorizontalAlignment value)
	{
		SetProperty(911, value);
	}

	[SpecialName]
	public VerticalAlignment VerticalAlign()
	{
		return (VerticalAlignment)GetPropertyOrDefault(913);
	}

	[SpecialName]
	public void VerticalAlign(VerticalAlignment value)
	{
		SetProperty(913, value);
	}

	/// <summary>
	/// A stored behind-text flag of true overrides whatever style is stored. Only an explicitly set
	/// flag counts here, while IsBehindText also falls back to the default.
	/// </summary>
	[SpecialName]
	public TextWrappingStyle TextWrapping()
	{
		object behindText = GetProperty(954);
		if (behindText != null && (bool)behindText)
		{
			return TextWrappingStyle.Behind;
		}
		return (TextWrappingStyle)GetPropertyOrDefault(4097);
	}

	[SpecialName]
	public void TextWrapping(TextWrappingStyle value)
	{
		SetProperty(4097, value);
	}

	[SpecialName]
	public TextWrappingType WrapType()
	{
		return (TextWrappingType)GetPropertyOrDefault(4098);
	}

	[SpecialName]
	public void WrapType(TextWrappingType value)
	{
		SetProperty(4098, value);
	}

	[SpecialName]
	public bool IsWrapEnabled()
	{
		return (bool)GetPropertyOrDefault(4099);
	}

	[SpecialName]
	public void IsWrapEnabled(bool value)
	{
		SetProperty(4099, value);
	}

	[SpecialName]
	public bool IsLockedAnchor()
	{
		return (bool)GetPropertyOrDefault(950);
	}

	[SpecialName]
	public void IsLockedAnchor(bool value)
	{
		SetProperty(950, value);
	}

	[SpecialName]
	internal bool IsInCell()
	{
		return (bool)GetPropertyOrDefault(944);
	}

	[SpecialName]
	internal void IsInCell(bool value)
	{
		SetProperty(944, value);
	}

	[SpecialName]
	public bool IsBehindText()
	{
		return (bool)GetPropertyOrDefault(954);
	}

	[SpecialName]
	public void IsBehindText(bool value)
	{
		SetProperty(954, value);
	}

	/// <summary>
	/// The distance is stored as an integer and converted with sprỌ.ᜋ on read. The setter stores
	/// sprỌ.ᜈ of the value instead.
	/// </summary>
	[SpecialName]
	public double DistanceLeft()
	{
		return sprỌ.ᜋ((int)GetPropertyOrDefault(901));
	}

	[SpecialName]
	public void DistanceLeft(double value)
	{
		SetProperty(901, sprỌ.ᜈ(value));
	}

	[SpecialName]
	public double DistanceRight()
	{
		return sprỌ.ᜋ((int)GetPropertyOrDefault(903));
	}

	[SpecialName]
	public void DistanceRight(double value)
	{
		SetProperty(903, sprỌ.ᜈ(value));
	}

	[SpecialName]
	public double DistanceTop()
	{
		return sprỌ.ᜋ((int)GetPropertyOrDefault(900));
	}

	[SpecialName]
	public void DistanceTop(double value)
	{
		SetProperty(900, sprỌ.ᜈ(value));
	}

	[SpecialName]
	public double DistanceBottom()
	{
		return sprỌ.ᜋ((int)GetPropertyOrDefault(902));
	}

	[SpecialName]
	public void DistanceBottom(double value)
	{
		SetProperty(902, sprỌ.ᜈ(value));
	}

	/// <summary>
	/// Depends on TextWrapping, so a shape marked behind text never counts as inline.
	/// </summary>
	[SpecialName]
	public bool IsInline()
	{
		return TextWrapping() == TextWrappingStyle.Inline;
	}

	[SpecialName]
	public long UniqueId()
	{
		return (long)GetPropertyOrDefault(4154);
	}

	[SpecialName]
	public void UniqueId(long value)
	{
		SetProperty(4154, value);
	}

	/// <summary>
	/// Kept in a field rather than the property bag, so it does not travel with Properties.
	/// </summary>
	[SpecialName]
	internal int ZOrder()
	{
		return zOrder;
	}

	[SpecialName]
	internal void ZOrder(int value)
	{
		zOrder = value;
	}

	[SpecialName]
	public double Thickness()
	{
		return sprỌ.ᜀ((int)GetPropertyOrDefault(4));
	}

	[SpecialName]
	public void Thickness(double value)
	{
		SetProperty(4, sprỌ.ᜄ(value));
	}

	[SpecialName]
	public Point Location()
	{
		return new Point(LocationX(), LocationY());
	}

	[SpecialName]
	public void Location(Point value)
	{
		LocationX(value.X);
		LocationY(value.Y);
	}

	[SpecialName]
	internal int LocationX()
	{
		return (int)GetPropertyOrDefault(4125);
	}

	[SpecialName]
	internal void LocationX(int value)
	{
		SetProperty(4125, value);
	}

	[SpecialName]
	internal int LocationY()
	{
		return (int)GetPropertyOrDefault(4126);
	}

	[SpecialName]
	internal void LocationY(int value)
	{
		SetProperty(4126, value);
	}

	[SpecialName]
	public Size Extent()
	{
		return new Size(ExtentWidth(), ExtentHeight());
	}

	/// <summary>
	/// Rejects any size whose width or height is not positive. The internal SetExtent instead
	/// replaces such values with defaults.
	/// </summary>
	[SpecialName]
	public void Extent(Size value)
	{
		if (value.Width > 0 && value.Height > 0)
		{
			SetExtent(value);
			return;
		}
		throw new ArgumentOutOfRangeException(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
	}

	/// <summary>
	/// Uses integer division by ScaleFactor; for example, a stored 2000 with factor 3 gives 666.
	/// </summary>
	[SpecialName]
	internal int ExtentWidth()
	{
		return (int)GetPropertyOrDefault(4127) / ScaleFactor();
	}

	[SpecialName]
	internal int ExtentHeight()
	{
		return (int)GetPropertyOrDefault(4128) / ScaleFactor();
	}

	internal void SetExtent(Size value)
	{
		SetExtentWidth(value.Width);
		SetExtentHeight(value.Height);
	}

	internal void SetExtentWidth(int value)
	{
		SetPositiveProperty(4127, value);
	}

	internal void SetExtentHeight(int value)
	{
		SetPositiveProperty(4128, value);
	}

	/// <summary>
	/// Zero or negative input is replaced by the key's default for the current shape kind instead
	/// of being stored.
	/// </summary>
	private void SetPositiveProperty(int key, int value)
	{
		if (value <= 0)
		{
			value = (int)GetDefaultProperty(key);
		}
		SetProperty(key, value);
	}

	[SpecialName]
	public string Title()
	{
		return (string)GetPropertyOrDefault(909);
	}

	[SpecialName]
	public void Title(string value)
	{
		StringHelper.ᜀ(value, BookmarkStart.b("", 17));
		SetProperty(909, value);
	}

	[SpecialName]
	public string Description()
	{
		return (string)GetPropertyOrDefault(898);
	}

	[SpecialName]
	public void Description(string value)
	{
		StringHelper.ᜀ(value, BookmarkStart.b("", 17));
		SetProperty(898, value);
	}

	/// <summary>
	/// Adds this shape's thickness to that of each consecutive ShapeGroup ancestor, stopping at the
	/// first parent that is not a group. Each of those ancestors is cast to DrawingShape.
	/// </summary>
	[SpecialName]
	internal double TotalThickness()
	{
		double result = 0.0;
		DocumentObject documentObject = this;
		do
		{
			result += ((DrawingShape)documentObject).Thickness();
			documentObject = documentObject.ParentObject;
		}
		while (documentObject != null && documentObject.DocumentObjectType == DocumentObjectType.ShapeGroup);
		return result;
	}

	[SpecialName]
	internal bool HasDescription()
	{
		return StringHelper.ᜋ(Description());
	}

	/// <summary>
	/// Requires an inline shape with a description that is either an image or an OLE object. OLE
	/// controls do not qualify.
	/// </summary>
	[SpecialName]
	internal bool NeedsCaption()
	{
		if (!IsInline() || !HasDescription())
		{
			return false;
		}
		if (IsImage())
		{
			return true;
		}
		return IsOleObject();
	}

	[SpecialName]
	internal string ResolvedDescription()
	{
		return StringEncoder.ᜐ(Description());
	}

	[SpecialName]
	internal string SanitizedDescription()
	{
		return StringEncoder.ᜏ(Description());
	}

	[SpecialName]
	public string LinkTarget()
	{
		return (string)GetPropertyOrDefault(4120);
	}

	[SpecialName]
	public void LinkTarget(string value)
	{
		StringHelper.ᜀ(value, BookmarkStart.b("", 10));
		SetProperty(4120, value);
	}

	[SpecialName]
	public string Caption()
	{
		return (string)GetPropertyOrDefault(897);
	}

	[SpecialName]
	public void Caption(string value)
	{
		StringHelper.ᜀ(value, BookmarkStart.b("", 5));
		SetProperty(897, value);
	}

	[SpecialName]
	internal sprὩ Properties()
	{
		return properties;
	}

	[SpecialName]
	internal void Properties(sprὩ value)
	{
		properties = value;
	}

	[SpecialName]
	public Font DefaultFont()
	{
		return null;
	}

	[SpecialName]
	internal ConnectorType Connector()
	{
		return (ConnectorType)GetPropertyOrDefault(771);
	}

	[SpecialName]
	internal void Connector(ConnectorType value)
	{
		SetProperty(771, value);
	}

	[SpecialName]
	internal bool HasConnector()
	{
		return Connector() != ConnectorType.None;
	}

	[SpecialName]
	internal int Layer()
	{
		return (int)GetPropertyOrDefault(128);
	}

	[SpecialName]
	internal void Layer(int value)
	{
		SetProperty(128, value);
	}

	[SpecialName]
	internal int Priority()
	{
		return (int)GetPropertyOrDefault(138);
	}

	[SpecialName]
	internal void Priority(int value)
	{
		SetProperty(138, value);
	}

	/// <summary>
	/// A shape with no parent counts as top-level, and so does one whose parent is anything other
	/// than a ShapeGroup.
	/// </summary>
	[SpecialName]
	public bool IsTopLevel()
	{
		if (ParentObject != null)
		{
			return ParentObject.DocumentObjectType != DocumentObjectType.ShapeGroup;
		}
		return true;
	}

	/// <summary>
	/// Dereferences Owner without a check, so the shape must have an owner before this is called.
	/// </summary>
	[SpecialName]
	public Paragraph ParentParagraph()
	{
		return Owner.Owner as Paragraph;
	}

	[SpecialName]
	public string Name()
	{
		return (string)GetPropertyOrDefault(896);
	}

	[SpecialName]
	public void Name(string value)
	{
		StringHelper.ᜀ(value, BookmarkStart.b("", 15));
		SetProperty(896, value);
	}

	[SpecialName]
	internal bool IsAutoSized()
	{
		return (bool)GetPropertyOrDefault(958);
	}

	[SpecialName]
	internal void IsAutoSized(bool value)
	{
		SetProperty(958, value);
	}

	[SpecialName]
	internal bool IsSelectable()
	{
		return (bool)GetPropertyOrDefault(1983);
	}

	[SpecialName]
	internal byte[] ImageData()
	{
		return (byte[])GetProperty(1792);
	}

	[SpecialName]
	internal bool IsCompressed()
	{
		return (bool)GetPropertyOrDefault(1855);
	}

	[SpecialName]
	internal PointF[] GeometryPoints()
	{
		return ShapeGeometry.ConvertToPoints((CoordinatePair[])GetPropertyOrDefault(899));
	}

	/// <summary>
	/// Parses the stored value's text with the invariant culture and divides it by 12700; for
	/// example, 25400 gives 2. A null value gives float.MaxValue.
	/// </summary>
	[SpecialName]
	internal float BorderWidth()
	{
		object obj = GetPropertyOrDefault(129);
		if (obj != null)
		{
			return float.Parse(
				obj.ToString(),
				NumberStyles.Float,
				CultureInfo.InvariantCulture
			) / 12700f;
		}
		return float.MaxValue;
	}

	[SpecialName]
	internal float BorderHeight()
	{
		object obj = GetPropertyOrDefault(131);
		if (obj != null)
		{
			return float.Parse(
				obj.ToString(),
				NumberStyles.Float,
				CultureInfo.InvariantCulture
			) / 12700f;
		}
		return float.MaxValue;
	}

	[SpecialName]
	internal float BorderDepth()
	{
		object obj = GetPropertyOrDefault(130);
		if (obj != null)
		{
			return float.Parse(
				obj.ToString(),
				NumberStyles.Float,
				CultureInfo.InvariantCulture
			) / 12700f;
		}
		return float.MaxValue;
	}

	[SpecialName]
	internal float BorderOffset()
	{
		object obj = GetPropertyOrDefault(132);
		if (obj != null)
		{
			return float.Parse(
				obj.ToString(),
				NumberStyles.Float,
				CultureInfo.InvariantCulture
			) / 12700f;
		}
		return float.MaxValue;
	}

	/// <summary>
	/// Created on first use with this shape as the owner, so later calls share the same collection.
	/// </summary>
	[SpecialName]
	public DocumentObjectCollection ChildObjects()
	{
		if (childObjects == null)
		{
			childObjects = new DocumentItemCollection(Document, this);
		}
		return childObjects;
	}

	/// <summary>
	/// Sets the limits ValidateDimension uses: maxSize is the upper bound it checks, and minSize is
	/// what it returns in place of an oversize value.
	/// </summary>
	static DrawingShape()
	{
		maxSize = 1584.0;
		minSize = 0.75;
	}
}
