/*
 * Stores a shape's settings as values keyed by integer in a property list and exposes typed
 * getters and setters over it. Each read takes the directly set value and falls back to a default
 * chosen by the shape type. Size setters pass through one validation step that clamps or rejects
 * values. Fractions stored on the shape are turned into absolute left, top, width and height
 * against the enclosing section's page setup. Rendering to an image or byte array goes through a
 * writer into a memory stream, the result is cached until Close releases it, and points are mapped
 * into outer coordinates by walking the chain of enclosing shapes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Interface;
using ShapeType = WelriTec.Fields.Shape.ShapeType;

		/// <summary>
		///  Represents floating shape, which is positioned
		/// above or below the text. The shape which is 
		/// associated with these characters can be a 
		/// picture, built-in shape etc.
		/// </summary>
		internal partial class ShapeObject2 : WelriTec.Fields.ParagraphBase, PropertyStore, ICompositeObject
		{
			/// <summary>
			/// Returns a new writer bound to this shape on every call; GetImage and GetImageBytes
			/// each use one to serialize the shape into a stream.
			/// </summary>
			internal ShapeWriter2 CreateWriter()
			{
				return new ShapeWriter2(this);
			}

			/// <summary>
			/// Starts with an empty property list, so every read falls back to defaults until
			/// values are set, and a binder tied to the same document that later imports property
			/// tables into this shape.
			/// </summary>
			internal ShapeObject2(Document A_0) : base(A_0)
			{
				this.attributes = new ShapePropertyList();
				this.binder = new ShapeBinder(A_0);
			}

			/// <summary>
			/// Builds the image lazily on the first call and returns the same instance afterwards;
			/// Close disposes it and clears the field, so the next call renders again.
			/// </summary>
			internal System.Drawing.Image GetImage()
			{
				if (this.cachedImage == null)
				{
					using (MemoryStream memoryStream = new MemoryStream())
					{
						this.CreateWriter().WriteTo(memoryStream);
						this.cachedImage = System.Drawing.Image.FromStream(memoryStream);
					}
				}
				return this.cachedImage;
			}

			/// <summary>
			/// Caches the serialized bytes separately from the image, so calling both methods
			/// writes the shape twice; MemoryStream.ToArray copies the whole stream contents
			/// regardless of the current position.
			/// </summary>
			internal byte[] GetImageBytes()
			{
				if (this.imageBytes == null)
				{
					using (MemoryStream memoryStream = new MemoryStream())
					{
						this.CreateWriter().WriteTo(memoryStream);
						this.imageBytes = memoryStream.ToArray();
					}
				}
				return this.imageBytes;
			}

			/// <summary>
			/// Each overload builds a fresh layout from a request wrapping this shape and hands it
			/// to a new renderer; no layout is kept between calls.
			/// </summary>
			internal void Draw(System.Drawing.Graphics A_0)
			{
				new ShapeRenderer().Render(LayoutFactory.Create(new ShapeRequest(this), null), A_0);
			}

			internal void Draw(System.Drawing.Graphics A_0, PointF A_1)
			{
				new ShapeRenderer().Render(LayoutFactory.Create(new ShapeRequest(this), null), A_0, A_1);
			}

			internal void Draw(System.Drawing.Graphics A_0, System.Windows.Media.DrawingContext A_1)
			{
				new ShapeRenderer().Render(LayoutFactory.Create(new ShapeRequest(this), null), A_0, A_1);
			}

			internal void Draw(System.Drawing.Graphics A_0, System.Windows.Media.DrawingContext A_1, PointF A_2)
			{
				new ShapeRenderer().Render(LayoutFactory.Create(new ShapeRequest(this), null), A_0, A_2);
			}

			internal void SetDrawingContainer(DrawingGroupContainer A_0)
			{
				this.binder.SetContainer(A_0);
			}

			internal DrawingGroupContainer GetBinder()
			{
				return this.binder.GetContainer();
			}

			/// <summary>
			/// Imports the container's options properties first and its transform properties
			/// second, both into this shape.
			/// </summary>
			internal void BindShapeContainer(ShapeContainer3 A_0)
			{
				this.binder.Bind(A_0.Options().GetProperties(), this);
				this.binder.Bind(A_0.Transform().GetProperties(), this);
			}

			internal void BindPropertyTable(PropertyTable A_0)
			{
				this.binder.Bind(A_0, this);
			}

			public override DocumentObjectType GetObjectType()
			{
				return DocumentObjectType.Shape;
			}

			/// <summary>
			/// Lets the base class close first, then disposes the cached image and drops the cached
			/// bytes, so a later GetImage or GetImageBytes rebuilds them.
			/// </summary>
			internal override void Close()
			{
				base.Close();
				if (this.cachedImage != null)
				{
					this.cachedImage.Dispose();
					this.cachedImage = null;
				}
				if (this.imageBytes != null)
				{
					this.imageBytes = null;
				}
			}

			/// <summary>
			/// Left empty, so the base hook builds no layout info for this shape; the Draw methods
			/// create their layout themselves.
			/// </summary>
			protected override void CreateLayoutInfo()
			{
			}

			/// <summary>
			/// For an object whose own type is Shape, the answer is whether it has any items.
			/// Otherwise it looks only at direct items of type Shape and returns true as soon as
			/// one of them has items of its own. An empty item list gives false either way.
			/// </summary>
			internal bool HasChildShapes()
			{
				if (this.DocumentObjectType != DocumentObjectType.Shape)
				{
					foreach (ShapeObject3 shape in this.GetShapesOfType(DocumentObjectType.Shape))
					{
						if (shape.GetItems().Count > 0)
						{
							return true;
						}
					}
					return false;
				}
				return this.GetItems().Count > 0;
			}

			/// <summary>
			/// Filters direct items by type without recursing; each match is cast to ShapeObject3,
			/// so callers must only ask for a type whose items are of that class.
			/// </summary>
			private List<ShapeObject3> GetShapesOfType(DocumentObjectType A_0)
			{
				List<ShapeObject3> list = new List<ShapeObject3>();
				foreach (DocumentObject documentObject in this.GetItems())
				{
					if (documentObject.DocumentObjectType == A_0)
					{
						list.Add((ShapeObject3)documentObject);
					}
				}
				return list;
			}

			/// <summary>
			/// Writes under the same key GetShapeType reads, which also selects the defaults table
			/// used by GetDefaultPropertyValue, so changing the type can change the value of every
			/// unset property.
			/// </summary>
			internal void SetShapeType(ShapeType A_0)
			{
				this.SetPropertyValue(4155, A_0);
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			public object GetDirectPropertyValue(int A_0)
			{
				return this.attributes.GetValue(A_0);
			}

			object PropertyStore.GetDirect(int A_0)
			{
				return this.GetDirectPropertyValue(A_0);
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			public object GetDefaultPropertyValue(int A_0)
			{
				// Defaults come from a table chosen by the current shape type when one exists,
				// otherwise from the list's type-independent defaults.
				ShapePropertyList defaults = ShapeDefaults.ForShapeType(this.GetShapeType());
				if (defaults != null)
				{
					return defaults.GetOrDefault(A_0);
				}
				return ShapePropertyList.GetDefaultValue(A_0);
			}

			object PropertyStore.GetDefault(int A_0)
			{
				return this.GetDefaultPropertyValue(A_0);
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			public object GetPropertyValue(int A_0)
			{
				object obj = this.GetDirectPropertyValue(A_0);
				if (obj == null)
				{
					return this.GetDefaultPropertyValue(A_0);
				}
				return obj;
			}

			object PropertyStore.Get(int A_0)
			{
				return this.GetPropertyValue(A_0);
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			public void SetPropertyValue(int A_0, object A_1)
			{
				this.attributes.SetValue(A_0, A_1);
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			public void RemovePropertyValue(int A_0)
			{
				this.attributes.Remove(A_0);
			}

			void PropertyStore.Remove(int A_0)
			{
				this.RemovePropertyValue(A_0);
			}

			/// <summary>
			/// Width is set before height; both go through the non-throwing path, so a negative
			/// value becomes 0 instead of raising.
			/// </summary>
			internal void SetInitialSize(double A_0, double A_1)
			{
				this.SetInitialWidth(A_0);
				this.SetInitialHeight(A_1);
			}

			internal void SetInitialWidth(double A_0)
			{
				this.SetWidthCore(A_0, false);
			}

			/// <summary>
			/// The flag picks the failure mode: true, used by SetWidth, throws on out-of-range
			/// input, while false, used by the initial setters, replaces it silently. The string
			/// names the dimension in the exception message.
			/// </summary>
			private void SetWidthCore(double A_0, bool A_1)
			{
				this.SetPropertyValue(4131, this.ValidateSize(A_0, A_1, ColumnCollection.b("", 8)));
			}

			internal void SetInitialHeight(double A_0)
			{
				this.SetHeightCore(A_0, false);
			}

			private void SetHeightCore(double A_0, bool A_1)
			{
				this.SetPropertyValue(4132, this.ValidateSize(A_0, A_1, ColumnCollection.b("", 19)));
			}

			/// <summary>
			/// Reads back the current width and height and rewrites them through the non-throwing
			/// validation, so negative stored values become 0 and oversized ones on top-level
			/// shapes are replaced.
			/// </summary>
			internal void ApplyPageOffsets()
			{
				this.SetInitialWidth(this.GetWidth());
				this.SetInitialHeight(this.GetHeight());
			}

			/// <summary>
			/// Negative sizes either throw or become 0. A size above maxWidth only matters for a
			/// top-level shape: with no parent it is kept, with a parent it either throws or
			/// becomes defaultFactor. Anything else, including exactly maxWidth, passes unchanged.
			/// Example: 2000 on a top-level shape that has a parent throws through SetWidth and
			/// becomes 0.75 through SetInitialWidth; -5 through SetInitialWidth becomes 0.
			/// </summary>
			private double ValidateSize(double A_0, bool A_1, string A_2)
			{
				if (A_0 < 0.0)
				{
					if (A_1)
					{
						throw new ArgumentOutOfRangeException(ColumnCollection.b("", 17), string.Format(ColumnCollection.b("", 17), A_2));
					}
					return 0.0;
				}
				if (A_0 > ShapeObject2.maxWidth && this.IsTopLevel())
				{
					if (this.ParentObject == null)
					{
						return A_0;
					}
					if (A_1)
					{
						throw new ArgumentOutOfRangeException(ColumnCollection.b("", 17), string.Format(ColumnCollection.b("", 17), A_2, IntConverter.FormatNumber(ShapeObject2.maxWidth)));
					}
					return ShapeObject2.defaultFactor;
				}
				return A_0;
			}

			/// <summary>
			/// An unset order counts as 1, which makes the pixel getters return the stored values
			/// unchanged.
			/// </summary>
			internal int ZOrderValue()
			{
				if (this.zOrder == null)
				{
					return 1;
				}
				return this.zOrder.Value;
			}

			internal void SetZOrder(int A_0)
			{
				this.zOrder = new int?(A_0);
			}

			/// <summary>
			/// Maps a point from this shape's pixel space into its parent's coordinates: subtract
			/// the location, scale by width over pixel width and height over pixel height, then add
			/// left and top. Example: location (10,10), pixel size 100x100, width and height 50,
			/// left and top 5: point (30,30) becomes (20,20), then (10,10), then (15,15).
			/// </summary>
			public PointF TransformPoint(PointF A_0)
			{
				A_0 = new PointF(A_0.X - (float)this.GetLocation().X, A_0.Y - (float)this.GetLocation().Y);
				A_0 = new PointF((float)((double)A_0.X * (this.GetWidth() / (double)this.GetSizePixels().Width)), (float)((double)A_0.Y * (this.GetHeight() / (double)this.GetSizePixels().Height)));
				A_0 = new PointF(A_0.X + (float)this.GetLeft(), A_0.Y + (float)this.GetTop());
				return A_0;
			}

			/// <summary>
			/// True only when the shape type's numeric value is 0, width and height both pass the
			/// validity check, and the point array under key 325 is present and non-empty. The
			/// array is read before the type check but only used after it.
			/// </summary>
			internal bool HasValidPoints()
			{
				PointWrapper[] array = (PointWrapper[])this.GetAttributeTable().GetValue(325);
				if ((int)this.GetShapeType() != 0)
				{
					return false;
				}
				return AngleConverter.IsValid(this.GetWidth()) && AngleConverter.IsValid(this.GetHeight()) && array != null && array.Length > 0;
			}

			/// <summary>
			/// Sets width, height, left and top from the bounding box of the points under key 325,
			/// through the throwing setters. It then shifts each point by the box's X and Y
			/// truncated to int, so the points start at the box origin, and stores the shifted
			/// array back. Example: points (10,20) and (30,60) give a box at (10,20) sized 20x40
			/// and become (0,0) and (20,40). A null or empty array changes nothing.
			/// </summary>
			internal void UpdateBounds()
			{
				PointWrapper[] array = (PointWrapper[])this.GetAttributeTable().GetValue(325);
				PointF[] array2 = ShapeObject2.ToPointFArray(array);
				if (array2 != null)
				{
					RectangleF rectangleF = PointMath.GetBounds(array2);
					this.SetWidth(UnitConverter.Scale((double)rectangleF.Width));
					this.SetHeight(UnitConverter.Scale((double)rectangleF.Height));
					this.SetLeft(UnitConverter.Scale((double)rectangleF.X));
					this.SetTop(UnitConverter.Scale((double)rectangleF.Y));
					for (int i = 0; i < array.Length; i++)
					{
						array[i] = new PointWrapper(array[i].Horizontal().GetValue() - (int)rectangleF.X, array[i].Vertical().GetValue() - (int)rectangleF.Y);
					}
					this.SetPropertyValue(325, array);
				}
			}

			/// <summary>
			/// Applies only to shapes behind text that hold key 917 directly; that integer is
			/// converted to a length, used as the initial height and then removed, so the
			/// conversion runs at most once.
			/// </summary>
			internal void UpdateTextWrap()
			{
				if (this.IsBehindText() && this.GetAttributeTable().Contains(917))
				{
					this.SetInitialHeight(UnitConverter.ToLength((int)this.GetDirectPropertyValue(917)));
					this.RemovePropertyValue(917);
				}
			}

			/// <summary>
			/// Null and empty arrays both give null, which UpdateBounds uses to skip all work.
			/// </summary>
			private static PointF[] ToPointFArray(PointWrapper[] A_0)
			{
				if (A_0 == null)
				{
					return null;
				}
				if (A_0.Length <= 0)
				{
					return null;
				}
				PointF[] array = new PointF[A_0.Length];
				for (int i = 0; i < A_0.Length; i++)
				{
					PointWrapper point = A_0[i];
					array[i] = new PointF((float)point.Horizontal().GetValue(), (float)point.Vertical().GetValue());
				}
				return array;
			}

			internal int GetRotation()
			{
				return (int)this.GetPropertyValue(4124);
			}

			internal void SetRotation(int A_0)
			{
				this.SetPropertyValue(4124, A_0);
			}

			/// <summary>
			/// Reads the list's own value-or-default instead of GetPropertyValue, because
			/// GetDefaultPropertyValue calls this method to pick its defaults table and an unset
			/// type would otherwise recurse without end.
			/// </summary>
			internal ShapeType GetShapeType()
			{
				return (ShapeType)this.attributes.GetOrDefault(4155);
			}

			public bool IsGroup()
			{
				return this.GetShapeType() == ShapeType.Group;
			}

			public bool IsImage()
			{
				return this.GetShapeType() == ShapeType.Image;
			}

			internal bool IsOleObject()
			{
				return this.GetShapeType() == ShapeType.OleObject;
			}

			internal bool IsOleControl()
			{
				return this.GetShapeType() == ShapeType.OleControl;
			}

			/// <summary>
			/// True for either an OLE object or an OLE control type.
			/// </summary>
			internal bool IsOleEmbedded()
			{
				return this.IsOleObject() || this.IsOleControl();
			}

			public bool IsBehindText()
			{
				return (bool)this.GetPropertyValue(948);
			}

			internal bool IsLocked()
			{
				return (bool)this.GetPropertyValue(946);
			}

			public bool IsInline()
			{
				return (bool)this.GetPropertyValue(241);
			}

			public bool IsNotGroup()
			{
				return this.GetShapeType() != ShapeType.Group;
			}

			/// <summary>
			/// A shape counts as floating only when it is not an image, OLE object or control,
			/// custom shape, behind text or inline; each flag reads a property, so unset flags use
			/// the type's defaults.
			/// </summary>
			internal bool IsFloating()
			{
				return !this.IsImage() && !this.IsOleEmbedded() && !this.IsBehindText() && !this.IsInline() && !this.IsCustomShape();
			}

			private bool IsCustomShape()
			{
				return this.GetShapeType() == ShapeType.CustomShape;
			}

			/// <summary>
			/// Requires inline wrapping style together with the floating test above.
			/// </summary>
			internal bool IsFloatingChecked()
			{
				return this.IsInlineWrapping() && this.IsFloating();
			}

			internal bool IsHidden()
			{
				return (bool)this.GetPropertyValue(4123);
			}

			/// <summary>
			/// Only a true argument is written; passing false leaves whatever value is already
			/// stored.
			/// </summary>
			internal void SetHidden(bool A_0)
			{
				if (A_0)
				{
					this.SetPropertyValue(4123, true);
				}
			}

			internal bool IsAnchorLocked()
			{
				return (bool)this.GetPropertyValue(945);
			}

			internal void SetAnchorLocked(bool A_0)
			{
				this.SetPropertyValue(945, A_0);
			}

			public double GetLeft()
			{
				return (double)this.GetPropertyValue(4129);
			}

			public void SetLeft(double A_0)
			{
				this.SetPropertyValue(4129, A_0);
			}

			public double GetTop()
			{
				return (double)this.GetPropertyValue(4130);
			}

			public void SetTop(double A_0)
			{
				this.SetPropertyValue(4130, A_0);
			}

			/// <summary>
			/// Computed from the stored left plus width rather than stored itself; GetBottom does
			/// the same with top and height.
			/// </summary>
			public double GetRight()
			{
				return this.GetLeft() + this.GetWidth();
			}

			public double GetBottom()
			{
				return this.GetTop() + this.GetHeight();
			}

			public double GetWidth()
			{
				return (double)this.GetPropertyValue(4131);
			}

			/// <summary>
			/// The public width and height setters throw on a negative value, or on a value above
			/// maxWidth for a top-level shape that has a parent.
			/// </summary>
			public void SetWidth(double A_0)
			{
				this.SetWidthCore(A_0, true);
			}

			public double GetHeight()
			{
				return (double)this.GetPropertyValue(4132);
			}

			public void SetHeight(double A_0)
			{
				this.SetHeightCore(A_0, true);
			}

			public System.Drawing.RectangleF GetBounds()
			{
				return new System.Drawing.RectangleF((float)this.GetLeft(), (float)this.GetTop(), (float)this.GetWidth(), (float)this.GetHeight());
			}

			/// <summary>
			/// Left and top are stored without checks, while width and height go through the
			/// throwing setters.
			/// </summary>
			public void SetBounds(System.Drawing.RectangleF A_0)
			{
				this.SetLeft((double)A_0.Left);
				this.SetTop((double)A_0.Top);
				this.SetWidth((double)A_0.Width);
				this.SetHeight((double)A_0.Height);
			}

			/// <summary>
			/// Maps the local bounds through each enclosing shape's TransformPoint, whereas
			/// GetBounds stays in this shape's own parent coordinates.
			/// </summary>
			public System.Drawing.RectangleF GetBoundsF()
			{
				return this.TransformRectangle(this.GetBounds());
			}

			/// <summary>
			/// Uses the mapped bounds, so it can differ from GetSizeF, which returns the raw stored
			/// width and height.
			/// </summary>
			public System.Drawing.SizeF GetSize()
			{
				return this.GetBoundsF().Size;
			}

			internal System.Drawing.SizeF GetSizeF()
			{
				return new System.Drawing.SizeF((float)this.GetWidth(), (float)this.GetHeight());
			}

			internal double GetHalfWidth()
			{
				return this.GetWidth() / 2.0;
			}

			internal double GetHalfHeight()
			{
				return this.GetHeight() / 2.0;
			}

			/// <summary>
			/// These four getters read direct values only, with no default, and return null when
			/// unset; the ApplyPageSetup steps treat null as nothing to apply.
			/// </summary>
			internal object GetTitle()
			{
				return this.GetDirectPropertyValue(1986);
			}

			internal object GetDescription()
			{
				return this.GetDirectPropertyValue(1987);
			}

			internal object GetAltText()
			{
				return this.GetDirectPropertyValue(1984);
			}

			internal object GetLinkTarget()
			{
				return this.GetDirectPropertyValue(1985);
			}

			internal RelativeWidth GetRelativeWidth()
			{
				return (RelativeWidth)this.GetPropertyValue(1988);
			}

			internal RelativeHeight GetRelativeHeight()
			{
				return (RelativeHeight)this.GetPropertyValue(1989);
			}

			/// <summary>
			/// Runs only for shapes not inside a group and found under a section; each of the four
			/// steps reads its own stored fraction and is skipped when that fraction is unset.
			/// </summary>
			internal void ApplyPageSetup()
			{
				if (!this.IsTopLevel())
				{
					return;
				}
				Section section = this.GetAncestor(DocumentObjectType.Section) as Section;
				if (section == null)
				{
					return;
				}
				PageSetup pageSetup = section.PageSetup;
				this.ApplyHorizontalPosition(pageSetup);
				this.ApplyVerticalPosition(pageSetup);
				this.ApplyRelativeWidth(pageSetup);
				this.ApplyRelativeHeight(pageSetup);
			}

			/// <summary>
			/// Maps the top-left and bottom-right corners separately and rebuilds the rectangle
			/// from them, so a mapping that flips an axis gives a negative width or height.
			/// </summary>
			internal System.Drawing.RectangleF TransformRectangle(System.Drawing.RectangleF A_0)
			{
				System.Drawing.PointF pointF = this.TransformToRoot(A_0.Location);
				System.Drawing.PointF pointF2 = this.TransformToRoot(new System.Drawing.PointF(A_0.Right, A_0.Bottom));
				return new System.Drawing.RectangleF(pointF.X, pointF.Y, pointF2.X - pointF.X, pointF2.Y - pointF.Y);
			}

			/// <summary>
			/// Applies the parent's TransformPoint, then that of each further owner, while the
			/// object is a ShapeObject2; a shape with no shape parent gets the point back
			/// unchanged.
			/// </summary>
			internal System.Drawing.PointF TransformToRoot(System.Drawing.PointF A_0)
			{
				DocumentObject documentObject = this.ParentObject;
				while (documentObject is ShapeObject2)
				{
					A_0 = ((ShapeObject2)documentObject).TransformPoint(A_0);
					documentObject = documentObject.Owner;
				}
				return A_0;
			}

			/// <summary>
			/// The integer under key 1986 is divided by 1000: 500 becomes 0.5, and with a Page
			/// origin on a page 600 wide the left becomes 300. Origins without a case leave left
			/// unchanged, and unlike width and height, zero or negative fractions are still
			/// applied.
			/// </summary>
			private void ApplyHorizontalPosition(PageSetup A_0)
			{
				object obj = this.GetTitle();
				if (obj == null)
				{
					return;
				}
				double num = (int)obj / 1000.0;
				RelativeHorizontalPosition horizontalOrigin = this.GetHorizontalPosition();
				switch (horizontalOrigin)
				{
				case RelativeHorizontalPosition.Margin:
					this.SetLeft((double)A_0.ClientWidth * num);
					return;
				case RelativeHorizontalPosition.Page:
					this.SetLeft((double)A_0.PageSize.Width * num);
					return;
				case RelativeHorizontalPosition.LeftMargin:
				case RelativeHorizontalPosition.OutsideMargin:
					this.SetLeft((double)A_0.Margins.Left * num);
					return;
				default:
					return;
				case RelativeHorizontalPosition.RightMargin:
				case RelativeHorizontalPosition.InsideMargin:
					this.SetLeft((double)A_0.Margins.Right * num);
					return;
				}
			}

			/// <summary>
			/// Same scheme for top with key 1987 and the vertical origin: Margin multiplies
			/// ClientWidth, Page the page height, the top, inside and outside margin cases the top
			/// margin, BottomMargin the bottom margin.
			/// </summary>
			private void ApplyVerticalPosition(PageSetup A_0)
			{
				object obj = this.GetDescription();
				if (obj == null)
				{
					return;
				}
				double num = (int)obj / 1000.0;
				RelativeVerticalPosition verticalOrigin = this.GetVerticalPosition();
				switch (verticalOrigin)
				{
				case RelativeVerticalPosition.Margin:
					this.SetTop((double)A_0.ClientWidth * num);
					return;
				case RelativeVerticalPosition.Page:
					this.SetTop((double)A_0.PageSize.Height * num);
					return;
				case RelativeVerticalPosition.TopMargin:
				case RelativeVerticalPosition.InsideMargin:
				case RelativeVerticalPosition.OutsideMargin:
					this.SetTop((double)A_0.Margins.Top * num);
					return;
				default:
					return;
				case RelativeVerticalPosition.BottomMargin:
					this.SetTop((double)A_0.Margins.Bottom * num);
					return;
				}
			}

			/// <summary>
			/// Width fraction from key 1984 divided by 1000; zero or less is ignored, so the shape
			/// keeps its width. Example: 250 with a Margin origin and ClientWidth 480 sets width
			/// 120 through the throwing setter.
			/// </summary>
			private void ApplyRelativeWidth(PageSetup A_0)
			{
				object obj = this.GetAltText();
				if (obj == null)
				{
					return;
				}
				double num = (int)obj / 1000.0;
				if (num <= 0.0)
				{
					return;
				}
				RelativeWidth widthOrigin = this.GetRelativeWidth();
				switch (widthOrigin)
				{
				case RelativeWidth.Margin:
					this.SetWidth((double)A_0.ClientWidth * num);
					return;
				case RelativeWidth.Page:
					this.SetWidth((double)A_0.PageSize.Width * num);
					return;
				case RelativeWidth.LeftMargin:
				case RelativeWidth.OutsideMargin:
					this.SetWidth((double)A_0.Margins.Left * num);
					return;
				default:
					return;
				case RelativeWidth.RightMargin:
				case RelativeWidth.InsideMargin:
					this.SetWidth((double)A_0.Margins.Right * num);
					return;
				}
			}

			/// <summary>
			/// Height fraction from key 1985 with the same zero-or-less guard; origins not listed
			/// leave the height unchanged, and the result goes through SetHeight, so it can throw.
			/// </summary>
			private void ApplyRelativeHeight(PageSetup A_0)
			{
				object obj = this.GetLinkTarget();
				if (obj == null)
				{
					return;
				}
				double num = (int)obj / 1000.0;
				if (num <= 0.0)
				{
					return;
				}
				RelativeHeight heightOrigin = this.GetRelativeHeight();
				switch (heightOrigin)
				{
				case RelativeHeight.Margin:
					this.SetHeight((double)A_0.ClientWidth * num);
					return;
				case RelativeHeight.Page:
					this.SetHeight((double)A_0.ClientHeight * num);
					return;
				case RelativeHeight.TopMargin:
				case RelativeHeight.InsideMargin:
				case RelativeHeight.OutsideMargin:
					this.SetHeight((double)A_0.Margins.Top * num);
					return;
				case RelativeHeight.BottomMargin:
					this.SetHeight((double)A_0.Margins.Bottom * num);
					return;
				}
			}

			internal WelriTec.Core.DataStreamParser.Escher.FlipOrientation GetFlipOrientation()
			{
				return (WelriTec.Core.DataStreamParser.Escher.FlipOrientation)this.GetPropertyValue(4096);
			}

			internal void SetFlipOrientation(WelriTec.Core.DataStreamParser.Escher.FlipOrientation A_0)
			{
				this.SetPropertyValue(4096, A_0);
			}

			public RelativeHorizontalPosition GetHorizontalPosition()
			{
				return (RelativeHorizontalPosition)this.GetPropertyValue(912);
			}

			public void SetHorizontalPosition(RelativeHorizontalPosition A_0)
			{
				this.SetPropertyValue(912, A_0);
			}

			public RelativeVerticalPosition GetVerticalPosition()
			{
				return (RelativeVerticalPosition)this.GetPropertyValue(914);
			}

			public void SetVerticalPosition(RelativeVerticalPosition A_0)
			{
				this.SetPropertyValue(914, A_0);
			}

			public WelriTec.Fields.Shape.HorizontalAlignment GetHorizontalAlignment()
			{
				return (WelriTec.Fields.Shape.HorizontalAlignment)this.GetPropertyValue(911);
			}

			public void SetHorizontalAlignment(WelriTec.Fields.Shape.HorizontalAlignment A_0)
			{
				this.SetPropertyValue(911, A_0);
			}

			public WelriTec.Fields.Shape.VerticalAlignment GetVerticalAlignment()
			{
				return (WelriTec.Fields.Shape.VerticalAlignment)this.GetPropertyValue(913);
			}

			public void SetVerticalAlignment(WelriTec.Fields.Shape.VerticalAlignment A_0)
			{
				this.SetPropertyValue(913, A_0);
			}

			public TextWrappingStyle GetTextWrappingStyle()
			{
				// A true value stored directly under key 954 overrides the style and reports
				// Behind; otherwise the style under key 4097 is read with defaults. IsInFrontText
				// reads that same key 954 through defaults.
				object obj = this.GetDirectPropertyValue(954);
				if (obj != null && (bool)obj)
				{
					return TextWrappingStyle.Behind;
				}
				return (TextWrappingStyle)this.GetPropertyValue(4097);
			}

			public void SetTextWrappingStyle(TextWrappingStyle A_0)
			{
				this.SetPropertyValue(4097, A_0);
			}

			public TextWrappingType GetTextWrappingType()
			{
				return (TextWrappingType)this.GetPropertyValue(4098);
			}

			public void SetTextWrappingType(TextWrappingType A_0)
			{
				this.SetPropertyValue(4098, A_0);
			}

			public bool IsLayoutInCell()
			{
				return (bool)this.GetPropertyValue(4099);
			}

			public void SetLayoutInCell(bool A_0)
			{
				this.SetPropertyValue(4099, A_0);
			}

			public bool IsLocked2()
			{
				return (bool)this.GetPropertyValue(950);
			}

			public void SetLocked2(bool A_0)
			{
				this.SetPropertyValue(950, A_0);
			}

			internal bool IsBehindDoc()
			{
				return (bool)this.GetPropertyValue(944);
			}

			internal void SetBehindDoc(bool A_0)
			{
				this.SetPropertyValue(944, A_0);
			}

			public bool IsInFrontText()
			{
				return (bool)this.GetPropertyValue(954);
			}

			public void SetInFrontText(bool A_0)
			{
				this.SetPropertyValue(954, A_0);
			}

			/// <summary>
			/// Offsets and padding are stored as integers under their keys and converted with
			/// UnitConverter on each read and write.
			/// </summary>
			public double GetHorizontalOffset()
			{
				return UnitConverter.ToOffset((int)this.GetPropertyValue(901));
			}

			public void SetHorizontalOffset(double A_0)
			{
				this.SetPropertyValue(901, UnitConverter.FromOffset(A_0));
			}

			public double GetVerticalOffset()
			{
				return UnitConverter.ToOffset((int)this.GetPropertyValue(903));
			}

			public void SetVerticalOffset(double A_0)
			{
				this.SetPropertyValue(903, UnitConverter.FromOffset(A_0));
			}

			public double GetLeftPadding()
			{
				return UnitConverter.ToOffset((int)this.GetPropertyValue(900));
			}

			public void SetLeftPadding(double A_0)
			{
				this.SetPropertyValue(900, UnitConverter.FromOffset(A_0));
			}

			public double GetRightPadding()
			{
				return UnitConverter.ToOffset((int)this.GetPropertyValue(902));
			}

			public void SetRightPadding(double A_0)
			{
				this.SetPropertyValue(902, UnitConverter.FromOffset(A_0));
			}

			public bool IsInlineWrapping()
			{
				return this.GetTextWrappingStyle() == TextWrappingStyle.Inline;
			}

			public long GetLongValue()
			{
				return (long)this.GetPropertyValue(4154);
			}

			public void SetLongValue(long A_0)
			{
				this.SetPropertyValue(4154, A_0);
			}

			/// <summary>
			/// Kept in a field rather than the property list, so replacing the attribute table does
			/// not affect it.
			/// </summary>
			internal int GetIndex()
			{
				return this.shapeIndex;
			}

			internal void SetIndex(int A_0)
			{
				this.shapeIndex = A_0;
			}

			/// <summary>
			/// Stored as an integer and converted as an angle; GetAccumulatedWidth sums this value
			/// up the group chain.
			/// </summary>
			public double GetScaledValue()
			{
				return UnitConverter.ToAngle((int)this.GetPropertyValue(4));
			}

			public void SetScaledValue(double A_0)
			{
				this.SetPropertyValue(4, UnitConverter.FromAngle(A_0));
			}

			public System.Drawing.Point GetLocation()
			{
				return new System.Drawing.Point(this.GetX(), this.GetY());
			}

			public void SetLocation(System.Drawing.Point A_0)
			{
				this.SetX(A_0.X);
				this.SetY(A_0.Y);
			}

			internal int GetX()
			{
				return (int)this.GetPropertyValue(4125);
			}

			internal void SetX(int A_0)
			{
				this.SetPropertyValue(4125, A_0);
			}

			internal int GetY()
			{
				return (int)this.GetPropertyValue(4126);
			}

			internal void SetY(int A_0)
			{
				this.SetPropertyValue(4126, A_0);
			}

			public System.Drawing.Size GetSizePixels()
			{
				return new System.Drawing.Size(this.GetPixelWidth(), this.GetPixelHeight());
			}

			/// <summary>
			/// Rejects zero or negative sides before storing, whereas the internal SetPixelSize
			/// path replaces them with defaults.
			/// </summary>
			public void SetSizePixels(System.Drawing.Size A_0)
			{
				if (A_0.Width <= 0)
				{
					throw new ArgumentOutOfRangeException(ColumnCollection.b("", 5), ColumnCollection.b("", 5));
				}
				if (A_0.Height <= 0)
				{
					throw new ArgumentOutOfRangeException(ColumnCollection.b("", 5), ColumnCollection.b("", 5));
				}
				this.SetPixelSize(A_0);
			}

			/// <summary>
			/// Divides the stored integer by ZOrderValue, so with the default of 1 the stored value
			/// is returned; integer division truncates, so 250 and 251 both give 125 with an order
			/// of 2.
			/// </summary>
			internal int GetPixelWidth()
			{
				return (int)this.GetPropertyValue(4127) / this.ZOrderValue();
			}

			internal int GetPixelHeight()
			{
				return (int)this.GetPropertyValue(4128) / this.ZOrderValue();
			}

			internal void SetPixelSize(System.Drawing.Size A_0)
			{
				this.SetPixelWidth(A_0.Width);
				this.SetPixelHeight(A_0.Height);
			}

			internal void SetPixelWidth(int A_0)
			{
				this.SetPositiveValue(4127, A_0);
			}

			internal void SetPixelHeight(int A_0)
			{
				this.SetPositiveValue(4128, A_0);
			}

			/// <summary>
			/// Zero or negative input is replaced by the default for that key, so the invalid input
			/// itself is not stored.
			/// </summary>
			private void SetPositiveValue(int A_0, int A_1)
			{
				if (A_1 <= 0)
				{
					A_1 = (int)this.GetDefaultPropertyValue(A_0);
				}
				this.SetPropertyValue(A_0, A_1);
			}

			public string GetName()
			{
				return (string)this.GetPropertyValue(909);
			}

			public void SetName(string A_0)
			{
				// Null is rejected before storing; the other string setters below follow the same
				// check.
				FlagChecker.CheckNotNull(A_0, ColumnCollection.b("", 16));
				this.SetPropertyValue(909, A_0);
			}

			public string GetAltTextValue()
			{
				return (string)this.GetPropertyValue(898);
			}

			public void SetAltTextValue(string A_0)
			{
				FlagChecker.CheckNotNull(A_0, ColumnCollection.b("", 11));
				this.SetPropertyValue(898, A_0);
			}

			/// <summary>
			/// Starts with this shape and adds each parent's value while that parent is a
			/// ShapeGroup; this shape is always included, so with no group parent the result is its
			/// own value.
			/// </summary>
			internal double GetAccumulatedWidth()
			{
				double num = 0.0;
				DocumentObject documentObject = this;
				do
				{
					num += ((ShapeObject2)documentObject).GetScaledValue();
					documentObject = documentObject.ParentObject;
				}
				while (documentObject != null && documentObject.DocumentObjectType == DocumentObjectType.ShapeGroup);
				return num;
			}

			internal bool HasName()
			{
				return FlagChecker.HasText(this.GetAltTextValue());
			}

			internal bool IsPositioned()
			{
				// True only with inline wrapping, a non-blank value under key 898, and an image or
				// OLE object type.
				return this.IsInlineWrapping() && this.HasName() && (this.IsImage() || this.IsOleObject());
			}

			internal string GetEncodedName()
			{
				// Encoding and decoding both work on the value under key 898, the one HasName
				// checks.
				return NameCodec.Encode(this.GetAltTextValue());
			}

			internal string GetDecodedName()
			{
				return NameCodec.Decode(this.GetAltTextValue());
			}

			public string GetTitleValue()
			{
				return (string)this.GetPropertyValue(4120);
			}

			public void SetTitleValue(string A_0)
			{
				FlagChecker.CheckNotNull(A_0, ColumnCollection.b("", 5));
				this.SetPropertyValue(4120, A_0);
			}

			public string GetDescriptionValue()
			{
				return (string)this.GetPropertyValue(897);
			}

			public void SetDescriptionValue(string A_0)
			{
				FlagChecker.CheckNotNull(A_0, ColumnCollection.b("", 17));
				this.SetPropertyValue(897, A_0);
			}

			internal ShapePropertyList GetAttributeTable()
			{
				return this.attributes;
			}

			/// <summary>
			/// Replaces the whole list, so all direct values, including the shape type, come from
			/// the new table afterwards.
			/// </summary>
			internal void SetAttributeTable(ShapePropertyList A_0)
			{
				this.attributes = A_0;
			}

			/// <summary>
			/// Always returns null.
			/// </summary>
			public System.Drawing.Font GetFont()
			{
				return null;
			}

			internal ConnectorType ConnectorKind()
			{
				return (ConnectorType)this.GetPropertyValue(771);
			}

			internal void SetConnectorKind(ConnectorType A_0)
			{
				this.SetPropertyValue(771, A_0);
			}

			/// <summary>
			/// Any kind other than None counts.
			/// </summary>
			internal bool HasConnector()
			{
				return this.ConnectorKind() != ConnectorType.None;
			}

			internal int GetBorderWidth()
			{
				return (int)this.GetPropertyValue(128);
			}

			internal void SetBorderWidth(int A_0)
			{
				this.SetPropertyValue(128, A_0);
			}

			internal int GetBorderHeight()
			{
				return (int)this.GetPropertyValue(138);
			}

			internal void SetBorderHeight(int A_0)
			{
				this.SetPropertyValue(138, A_0);
			}

			public bool IsTopLevel()
			{
				// Top level means no parent or a parent that is not a shape group; ValidateSize
				// and ApplyPageSetup only act on such shapes.
				return this.ParentObject == null || this.ParentObject.DocumentObjectType != DocumentObjectType.ShapeGroup;
			}

			public Paragraph GetParagraph()
			{
				// Expects the paragraph two owners up; if that object is not a Paragraph, the
				// result is null.
				return base.Owner.Owner as Paragraph;
			}

			public string GetLinkValue()
			{
				return (string)this.GetPropertyValue(896);
			}

			public void SetLinkValue(string A_0)
			{
				FlagChecker.CheckNotNull(A_0, ColumnCollection.b("", 6));
				this.SetPropertyValue(896, A_0);
			}

			internal bool GetVisibleFlag()
			{
				return (bool)this.GetPropertyValue(958);
			}

			internal void SetVisibleFlag(bool A_0)
			{
				this.SetPropertyValue(958, A_0);
			}

			internal bool GetLockedFlag()
			{
				return (bool)this.GetPropertyValue(1983);
			}

			internal byte[] GetImageData()
			{
				// Returns only a directly stored byte array and gives null when unset, since
				// defaults are not consulted.
				return (byte[])this.GetDirectPropertyValue(1792);
			}

			internal bool IsImageCompressed()
			{
				return (bool)this.GetPropertyValue(1855);
			}

			internal System.Drawing.PointF[] GetPolygonPoints()
			{
				// Points under key 899 are resolved with defaults and converted to PointF by
				// PointConverter.
				return PointConverter.ToPointFArray((PointWrapper[])this.GetPropertyValue(899));
			}

			internal float GetLineWidth()
			{
				// A null value gives float.MaxValue; otherwise the value's text is parsed with
				// invariant culture and divided by 12700, so 25400 gives 2. The three getters
				// below use the same conversion on other keys.
				object obj = this.GetPropertyValue(129);
				if (obj == null)
				{
					return float.MaxValue;
				}
				return float.Parse(obj.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
			}

			internal float GetMinWidth()
			{
				object obj = this.GetPropertyValue(131);
				if (obj == null)
				{
					return float.MaxValue;
				}
				return float.Parse(obj.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
			}

			internal float GetMinHeight()
			{
				object obj = this.GetPropertyValue(130);
				if (obj == null)
				{
					return float.MaxValue;
				}
				return float.Parse(obj.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
			}

			internal float GetMaxHeight()
			{
				object obj = this.GetPropertyValue(132);
				if (obj == null)
				{
					return float.MaxValue;
				}
				return float.Parse(obj.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
			}

			public DocumentObjectCollection GetItems()
			{
				// Created on first access and kept, so this never returns null and HasChildShapes
				// can call it freely.
				if (this.items == null)
				{
					this.items = new DocumentItemCollection(base.Document, this);
				}
				return this.items;
			}

			static ShapeObject2()
			{
				// Sets the two values ValidateSize uses: sizes above maxWidth count as too large,
				// and defaultFactor is what the non-throwing path substitutes for them.
				ShapeObject2.maxWidth = 1584.0;
				ShapeObject2.defaultFactor = 0.75;
			}
		}
