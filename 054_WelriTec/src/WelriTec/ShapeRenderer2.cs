/*
 * Turns document shapes into canvas groups. RenderShapeCore climbs to the top-level ancestor and
 * renders the whole tree, so the requested shape gets its parents' transforms, then reads its
 * result back from the cache. Groups compose their matrix with the parent transform and recurse
 * into their children. Other shapes replay their path commands from the render context's point
 * list into lines, Béziers and arcs, then add fills, an image, strokes, shadow or extrusion, and a
 * wrap path, and register the result. The methods share the fields renderContext and
 * currentContext, which every render overwrites.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using System.IO;
using System.Net;
using System.Reflection;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using PointF = System.Drawing.PointF;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using Size = System.Drawing.Size;
using SizeF = System.Drawing.SizeF;

namespace WelriTec
{
	internal partial class ShapeRenderer2 : ShapeRenderBase
	{
		private bool shouldSkip;

		/// <summary>
		/// Per-object drawing state (points, current figure, fill, coordinate mapper, root group)
		/// read by the path, image and effect methods below.
		/// </summary>
		private RenderContext renderContext;

		/// <summary>
		/// Built from the constructor's document; FinishShape passes it every finished object group
		/// and its effects applier.
		/// </summary>
		private readonly ShapeLayoutEngine layoutEngine;

		/// <summary>
		/// Together with forceCropPictures, decides whether CreateImageGroup decodes and crops a
		/// cropped picture itself instead of passing the crop values on to CanvasImage.
		/// </summary>
		private readonly bool cropPictures;

		private readonly bool forceCropPictures;

		/// <summary>
		/// The context passed to the latest RenderShapeCore call; RenderElement swaps it back in
		/// when the tree walk reaches that same shape.
		/// </summary>
		private ShapeContext currentContext;

		private readonly bool extraOption;

		/// <summary>
		/// Base constructor; both picture-crop flags stay false.
		/// </summary>
		internal ShapeRenderer2(RenderDocument document, IRenderer renderer, Hashtable cache, bool option)
			: base(renderer, cache)
		{
			layoutEngine = new ShapeLayoutEngine(document);
			extraOption = option;
		}

		/// <summary>
		/// Adds the crop flag on top of the base constructor.
		/// </summary>
		internal ShapeRenderer2(RenderDocument document, IRenderer renderer, Hashtable cache, bool option, bool crop)
			: this(document, renderer, cache, option)
		{
			cropPictures = crop;
		}

		/// <summary>
		/// Adds the forced-crop flag; either flag enables pixel cropping in CreateImageGroup.
		/// </summary>
		internal ShapeRenderer2(RenderDocument document, IRenderer renderer, Hashtable cache, bool option, bool crop, bool forceCrop)
			: this(document, renderer, cache, option, crop)
		{
			forceCropPictures = forceCrop;
		}

		public bool ShouldSkip
		{
			get
			{
				return shouldSkip;
			}
			set
			{
				shouldSkip = value;
			}
		}

		/// <summary>
		/// Builds a one-off renderer that uses the shape's document cache and no layout document,
		/// and renders while keeping the cache.
		/// </summary>
		internal static CanvasGroup RenderShape(ShapeContext context, IRenderer renderer)
		{
			Document document = context.GetShape().Document;
			ShapeRenderer2 shapeRenderer = new ShapeRenderer2(null, renderer, document.CanvasCache, false);
			return shapeRenderer.Render(context);
		}

		/// <summary>
		/// Like RenderShape but with no IRenderer, and with picture cropping switched on or off by
		/// the caller.
		/// </summary>
		internal static CanvasGroup RenderShapeCropped(ShapeContext context, bool cropped)
		{
			Document document = context.GetShape().Document;
			ShapeRenderer2 shapeRenderer = new ShapeRenderer2(null, null, document.CanvasCache, false, cropped);
			return shapeRenderer.Render(context);
		}

		internal CanvasGroup Render(ShapeContext context)
		{
			return RenderShapeCore(context, true);
		}

		/// <summary>
		/// Renders the shape or returns its cached group. With keepCache false, the cached entries
		/// of the top-level shape are released after the result has been read.
		/// </summary>
		internal CanvasGroup RenderShapeCore(ShapeContext context, bool keepCache)
		{
			ShapeBase shapeBase = context.GetShape();
			currentContext = context;
			// A hidden shape yields an empty group and is never registered, so later lookups do
			// not find it cached.
			if (shapeBase.Hidden)
			{
				return new CanvasGroup();
			}
			// A group registered by an earlier render is returned at once and the tree is not
			// walked again.
			CanvasGroup cached = GetRenderedGroup(context, false);
			if (cached != null)
			{
				return cached;
			}
			// The walk starts at the top-level ancestor because a child's position depends on
			// every parent group's matrix and scale.
			while (!shapeBase.IsTopLevel)
			{
				shapeBase = (ShapeBase)shapeBase.ParentObject;
			}
			try
			{
				// The caller's own context is reused when it already names the top-level shape,
				// which keeps its explicit size; otherwise a fresh context wraps the ancestor.
				RenderElement((shapeBase != context.GetShape()) ? new ShapeContext(shapeBase) : context, RenderTransform.CreateDefault(), false);
			}
			catch (Exception ex)
			{
				Document.LogError("PsShapeBuilder_Render:", ex);
				return new CanvasGroup();
			}
			// The group is read from the cache, because RenderElement registered every shape in
			// the tree, including the requested one.
			CanvasGroup result = GetRenderedGroup(context, false);
			if (!keepCache)
			{
				ReleaseShape(shapeBase);
			}
			return result;
		}

		/// <summary>
		/// Sends an element to RenderGroup or RenderObject. An empty shape is registered with an
		/// empty group so cache lookups still succeed.
		/// </summary>
		private CanvasGroup RenderElement(ShapeContext context, RenderTransform transform, bool needsWrap)
		{
			if (IsEmptyShape(context.GetShape()))
			{
				CanvasGroup emptyGroup = new CanvasGroup();
				RegisterElement(context.GetShape(), new ShapeElementWrapper(emptyGroup));
				return emptyGroup;
			}
			// Child contexts are created fresh in RenderGroup; this swap restores the caller's
			// context (explicit size, available width, wrap request) for the shape the render was
			// asked for.
			if (context.GetShape() == currentContext.GetShape())
			{
				context = currentContext;
			}
			if (context.GetShape().ShapeType == ShapeType.Group)
			{
				return RenderGroup(context, transform, needsWrap);
			}
			return RenderObject(context, transform, needsWrap);
		}

		/// <summary>
		/// Renders a group's children under its coordinate space and builds the group's wrap path.
		/// Children get a transform whose scale maps group coordinate units to points.
		/// </summary>
		private CanvasGroup RenderGroup(ShapeContext context, RenderTransform transform, bool needsWrap)
		{
			ShapeGroup shapeGroup = (ShapeGroup)context.GetShape();
			// An explicit size from the context wins over the group's own size.
			SizeF size = context.GetExplicitSize().IsEmpty ? shapeGroup.Size : context.GetExplicitSize();
			// A zero side is raised to 1, e.g. 0 x 50 becomes 1 x 50, so the scale divisions below
			// do not collapse to zero.
			if (MathHelper.IsZero(size.Width) || MathHelper.IsZero(size.Height))
			{
				size = new SizeF(Math.Max(size.Width, 1f), Math.Max(size.Height, 1f));
			}
			// The group matrix is applied first and the parent's transform appended, so child
			// coordinates go through this group and then through every ancestor.
			TransformMatrix matrix = ShapeGeometryHelper.GetGroupMatrix(shapeGroup, size, false);
			matrix.Multiply(transform.GetMatrix(), MatrixOrder.Append);
			ShapeGeometryHelper.GetGroupMatrix(shapeGroup, size, true).Multiply(transform.GetMatrix(), MatrixOrder.Append);
			SizeF scale = ShapeGeometryHelper.GetGroupScale(shapeGroup, transform.GetScaleX(), transform.GetScaleY());
			float width = scale.Width;
			float height = scale.Height;
			// With size 200 x 100, a coordinate size of 1000 x 1000 and a group scale of 1,
			// children get xScale 0.2 and yScale 0.1.
			float xScale = (float)(size.Width / shapeGroup.CoordSizeWidth) * width;
			float yScale = (float)(size.Height / shapeGroup.CoordSizeHeight) * height;
			float rotation = (float)(shapeGroup.Rotation + transform.GetRotation());
			bool hasWrap = context.NeedsWrapPath();
			// Wrap paths are collected when the parent asked for them or when this group's context
			// needs one.
			bool collectWrap = needsWrap | hasWrap;
			WrapPathCollection wrapPaths = new WrapPathCollection();
			CanvasGroup group = new CanvasGroup();
			// Non-null only when the group's context needs a wrap and the group has its own wrap
			// polygon; that polygon then replaces the children's paths.
			PointF[] vertices = GetGroupWrapVertices(shapeGroup, size, hasWrap, rotation);
			foreach (ShapeBase child in shapeGroup.ChildObjects)
			{
				// A child that has no flip of its own takes the group's flip. This writes to the
				// child object, so the change remains after rendering.
				if (shapeGroup.FlipOrientation != 0 && child.FlipOrientation == 0)
				{
					child.FlipOrientation = shapeGroup.FlipOrientation;
				}
				ShapeContext childContext = new ShapeContext(child);
				// Children are asked for wrap paths only when the group has no polygon of its own
				// and wrap collection is on.
				CanvasGroup childGroup = RenderElement(childContext, new RenderTransform(matrix, xScale, yScale, rotation), vertices == null & collectWrap);
				CanvasGroup rendered = GetRenderedGroup(childContext, false);
				ShapePath wrapPath = childContext.GetWrapPath();
				// Each child's wrap path is moved by its rendered group's transform before
				// merging, so all merged paths share the group's space.
				if (wrapPath != null & collectWrap)
				{
					wrapPath.Transform(rendered.GetTransform());
					wrapPaths.Add(wrapPath);
				}
				group.AddChild(childGroup);
			}
			ShapeElementWrapper wrapper = new ShapeElementWrapper(group);
			wrapper.SetContext(context);
			// Wrap path order: the group's own polygon, else the merge of the children's paths,
			// else null when no wrap is wanted.
			wrapper.SetWrapPath((vertices != null) ? new ShapePath(vertices) : (collectWrap ? WrapPathHelper.Merge(wrapPaths) : null));
			RegisterElement(context.GetShape(), wrapper);
			return group;
		}

		/// <summary>
		/// Returns the group's wrap polygon in point space, or null when no wrap is needed or no
		/// polygon is set. The points are scaled from the fixed WrapPolygonExtent range to the
		/// group size and then rotated about the group's centre.
		/// </summary>
		private static PointF[] GetGroupWrapVertices(ShapeGroup shapeGroup, SizeF size, bool hasWrap, float rotation)
		{
			PointF[] points = PolygonHelper.ToPoints(hasWrap ? ((ShapeBase)shapeGroup).WrapPolygonVertices : null);
			if (points != null)
			{
				TransformMatrix matrix = new TransformMatrix();
				matrix.Scale(size.Width / WrapPolygonExtent, size.Height / WrapPolygonExtent);
				matrix.RotateAt(rotation, new PointF(size.Width / 2f, size.Height / 2f), MatrixOrder.Append);
				matrix.TransformPoints(points);
			}
			return points;
		}

		/// <summary>
		/// Renders one non-group shape: frame shapes get a border and fill, other shapes replay
		/// their path commands, then word art, extrusion, effects, layout and wrap are applied and
		/// the group is registered.
		/// </summary>
		private CanvasGroup RenderObject(ShapeContext context, RenderTransform transform, bool needsWrap)
		{
			ShapeObject shapeObject = (ShapeObject)context.GetShape();
			ReadEffectFlags(shapeObject);
			PrepareRenderContext(context, shapeObject, transform);
			ShapeElementWrapper wrapper;
			CanvasGroup group;
			if (ShapeImageHelper.IsFrameShape(shapeObject))
			{
				if (shapeObject.Stroked)
				{
					DrawBorder();
				}
				else
				{
					DrawNoBorder(context);
				}
				FillFrame(shapeObject);
			}
			else if (renderContext.GetPathInfos() == null)
			{
				wrapper = new ShapeElementWrapper(new CanvasGroup());
				wrapper.SetContext(context);
				RegisterElement(context.GetShape(), wrapper);
			}
			else
			{
				// pointIndex is shared by all commands, because each command consumes its points
				// from the same flat list held by the render context.
				int pointIndex = 0;
				for (int i = 0; i < renderContext.GetPathInfos().Length; i++)
				{
					PathInfo pathInfo = renderContext.GetPathInfos()[i];
					AddPathCommand(pathInfo, ref pointIndex);
				}
			}
			group = new CanvasGroup();
			// The object group is moved to the coordinate mapper's offset; the path points are
			// already mapped relative to it.
			group.SetTransform(new TransformMatrix(1f, 0f, 0f, 1f, renderContext.GetCoordinateMapper().GetOffset().X, renderContext.GetCoordinateMapper().GetOffset().Y));
			if (renderContext.GetShapeFormat().WordArt.On)
			{
				group = ApplyWordArt(group);
			}
			if (shapeObject.ExtrusionOn)
			{
				ApplyExtrusion(shapeObject);
			}
			wrapper = new ShapeElementWrapper(group);
			FinishShape(context, transform, wrapper, needsWrap);
			wrapper.SetContext(context);
			RegisterElement(context.GetShape(), wrapper);
			return group;
		}

		/// <summary>
		/// Replaces the render context's root group with the word-art group built from it. The
		/// group passed in is returned as is.
		/// </summary>
		private CanvasGroup ApplyWordArt(CanvasGroup group)
		{
			CanvasGroup wordArt = null;
			wordArt = WordArtBuilder.Build(renderContext);
			renderContext.SetRootGroup(wordArt);
			return group;
		}

		/// <summary>
		/// Only for the render mode Choice424.Value1 is the root group replaced by an extruded
		/// build of itself, parallel or not as the shape says.
		/// </summary>
		private void ApplyExtrusion(ShapeObject shapeObject)
		{
			if (shapeObject.RenderMode == Choice424.Value1)
			{
				ExtrusionBuilder builder = new ExtrusionBuilder(renderContext);
				renderContext.SetRootGroup(builder.Build(renderContext.GetRootGroup(), shapeObject.IsParallelExtrusion));
			}
		}

		private void ReadEffectFlags(ShapeObject shapeObject)
		{
			_ = shapeObject.ShadowOn;
			if (shapeObject.ExtrusionOn)
			{
				_ = shapeObject.RenderMode;
			}
		}

		/// <summary>
		/// Puts the root group's paths and image into the object group, applies layout, sets the
		/// wrap path, and adds a hyperlink for shapes inside a group.
		/// </summary>
		private void FinishShape(ShapeContext context, RenderTransform transform, ShapeElementWrapper wrapper, bool needsWrap)
		{
			CanvasGroup group = wrapper.GetGroup();
			ShapeObject shapeObject = (ShapeObject)context.GetShape();
			PointF[] wrapPoints = GetWrapPoints(shapeObject);
			// An effects applier exists only when the shape has no wrap polygon and a wrap path is
			// wanted; it gathers fills, strokes and image bounds to trace the outline.
			ShapeEffectsApplier effects = ((wrapPoints == null) ? ((needsWrap || context.NeedsWrapPath()) ? new ShapeEffectsApplier(renderer) : null) : null);
			// Without a root group, no path commands produced content and only layout and the wrap
			// path are applied.
			if (renderContext.GetRootGroup() != null)
			{
				if (shapeObject.HorizontalRule.IsEnabled())
				{
					// Horizontal rules get a nested subgroup so that their alignment shift affects
					// only the rule's content.
					group = AddHorizontalRuleGroup(context, shapeObject, group);
				}
				AddShapeElements(shapeObject, effects, transform, group);
			}
			layoutEngine.Apply(renderContext, group, effects);
			ApplyWrapPath(wrapper, context, wrapPoints, effects);
			// A hyperlink is attached only to shapes whose parent is a shape group and whose HRef
			// has a value.
			if (shapeObject.ParentObject != null && shapeObject.ParentObject.DocumentObjectType == DocumentObjectType.ShapeGroup && StringHelper.HasValue(shapeObject.HRef))
			{
				group.SetHyperlink(new CanvasHyperlink(shapeObject.BoundsInPoints, shapeObject.HRef));
			}
		}

		/// <summary>
		/// Wrap path order: the shape's own polygon (closed), then the outline gathered by the
		/// effects applier, then a plain rectangle of the shape's size when that outline has no
		/// points. Null when neither a polygon nor an applier exists.
		/// </summary>
		private static void ApplyWrapPath(ShapeElementWrapper wrapper, ShapeContext context, PointF[] wrapPoints, ShapeEffectsApplier effects)
		{
			if (wrapPoints != null)
			{
				wrapper.SetWrapPath(new ShapePath(wrapPoints, true));
			}
			else if (effects != null)
			{
				SizeF size = (context.GetExplicitSize().IsEmpty ? context.GetShape().SizeInPoints : context.GetSizeInPoints());
				wrapper.SetWrapPath((effects.GetOutline().GetPointCount() != 0) ? effects.GetOutline() : new ShapePath(size.Width, size.Height));
			}
			else
			{
				wrapper.SetWrapPath(null);
			}
		}

		/// <summary>
		/// Wraps the rule's content in a new child group, shifts it for the alignment, and returns
		/// the child so later elements are added inside it.
		/// </summary>
		private CanvasGroup AddHorizontalRuleGroup(ShapeContext context, ShapeObject shapeObject, CanvasGroup group)
		{
			CanvasGroup ruleGroup = new CanvasGroup();
			group.AddChild(ruleGroup);
			group = ruleGroup;
			AlignHorizontalRule(shapeObject.HorizontalRule.GetAlignment(), context.GetExplicitSize().Width, context.GetAvailableWidth(), ruleGroup);
			return group;
		}

		/// <summary>
		/// Builds one entry for each root-group path that has a stroke or a fill; other child nodes
		/// and unpainted paths are left out.
		/// </summary>
		private ArrayList CreatePathEntries(ShapeObject shapeObject)
		{
			PathElementFactory factory = new PathElementFactory();
			PathElementFactoryContext factoryContext = new PathElementFactoryContext(renderContext.GetShapeFormat().Stroke.GetLineStyle(), shapeObject);
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < renderContext.GetRootGroup().GetChildCount(); i++)
			{
				CanvasPath path = renderContext.GetRootGroup().GetChild(i) as CanvasPath;
				if (path != null && (path.GetStroke() != null || path.GetFill() != null))
				{
					// For a rotated shape that is not a texture-rotated, word-art or image shape,
					// the gradient is bounded to this path's own box so it follows the path.
					if (path.GetFill() is GradientBrush && renderContext.GetShapeFormat().Rotation != 0.0 && !renderContext.GetShapeFormat().IsTextureRotated && !renderContext.GetShapeFormat().IsWordArt && !renderContext.GetShapeFormat().IsImage)
					{
						NodeBoundsCalculator calculator = new NodeBoundsCalculator();
						((GradientBrush)path.GetFill()).SetBounds(calculator.GetBounds(path));
					}
					arrayList.Add(factory.Create(path, factoryContext));
				}
			}
			return arrayList;
		}

		/// <summary>
		/// Flattens all entry paths into one list and adds them with the image in one of three
		/// arrangements: extrusion, shadow, or plain fill and stroke.
		/// </summary>
		private void AddShapeElements(ShapeObject shapeObject, ShapeEffectsApplier effects, RenderTransform transform, CanvasGroup group)
		{
			ArrayList entries = CreatePathEntries(shapeObject);
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < entries.Count; i++)
			{
				ArrayList paths = ((PathEntry)entries[i]).GetPaths();
				if (paths != null)
				{
					arrayList.AddRange(paths);
				}
			}
			CanvasGroup imageGroup = CreateImageGroup(shapeObject, transform, effects);
			// Extruded shapes add their paths as they are; with no shadow, neither the image group
			// nor the separate fill/stroke building is used.
			if (shapeObject.ExtrusionOn)
			{
				AddExtrusionPaths(shapeObject, group, arrayList);
			}
			// The shadow branch also handles an extruded shape that has a shadow, so its paths are
			// added twice, once here and once above.
			if (shapeObject.ShadowOn)
			{
				AddShadowElements(shapeObject, group, arrayList, imageGroup);
			}
			else if (!shapeObject.ExtrusionOn)
			{
				AddFillAndStroke(effects, group, arrayList, imageGroup);
			}
		}

		private void AddExtrusionPaths(ShapeObject shapeObject, CanvasGroup group, ArrayList paths)
		{
			group.AddChildren(paths.ToArray(typeof(CanvasNode)) as CanvasNode[]);
		}

		/// <summary>
		/// Builds a matrix that shrinks the path group about a derived pivot so that the part
		/// extending beyond the group's bounds is absorbed. The height is adjusted only when the
		/// shape does not fit its textbox to text.
		/// </summary>
		private TransformMatrix GetShadowScaleMatrix(CanvasGroup group, ShapeObject shapeObject)
		{
			TransformMatrix matrix = new TransformMatrix();
			NodeBoundsCalculator calculator = new NodeBoundsCalculator();
			RectangleF bounds = calculator.GetBounds(group);
			ArrayList arrayList = new ArrayList();
			arrayList.AddRange(ExtractPaths(group));
			if (group != null)
			{
				arrayList.AddRange(ExtractPaths(group));
			}
			float left = bounds.Left;
			float top = bounds.Top;
			float right = bounds.Right;
			float bottom = bounds.Bottom;
			for (int i = 0; i < arrayList.Count; i++)
			{
				RectangleF rectangleF = calculator.GetBounds((CanvasPath)arrayList[i]);
				left = ((rectangleF.Left < left) ? rectangleF.Left : left);
				top = ((rectangleF.Top < top) ? rectangleF.Top : top);
				right = ((rectangleF.Right > right) ? rectangleF.Right : right);
				bottom = ((rectangleF.Bottom > bottom) ? rectangleF.Bottom : bottom);
			}
			// Extents are how far the extracted paths reach past the group bounds on each side;
			// with no overhang all are zero and the matrix stays identity.
			float leftExtent = bounds.Left - left;
			float topExtent = bounds.Top - top;
			float rightExtent = right - bounds.Right;
			float bottomExtent = bottom - bounds.Bottom;
			float scaleX = 1f;
			float scaleY = 1f;
			float extraWidth = 0f;
			float extraHeight = 0f;
			// With a width of 100 and overhangs of 5 left and 15 right, extraWidth is 20 and
			// scaleX becomes 1 - 20/100 = 0.8.
			if ((int)shapeObject.WidthPercent != 0)
			{
				extraWidth = leftExtent + rightExtent;
				scaleX -= (leftExtent + rightExtent) / bounds.Width;
			}
			if (!shapeObject.IsFitTextboxToText)
			{
				if ((int)shapeObject.HeightPercent != 0)
				{
					extraHeight = topExtent + bottomExtent;
					scaleY -= (topExtent + bottomExtent) / bounds.Height;
				}
			}
			// The pivot moves off-centre toward the smaller overhang: in the same example dx = 50
			// - 50 * (10/20) = 25.
			float dx = ((extraWidth == 0f) ? (bounds.Width / 2f) : (bounds.Width / 2f - bounds.Width / 2f * ((rightExtent - leftExtent) / extraWidth)));
			float dy = ((extraHeight == 0f) ? (bounds.Height / 2f) : (bounds.Height / 2f - bounds.Height / 2f * ((bottomExtent - topExtent) / extraHeight)));
			matrix.Translate(0f - dx, 0f - dy, MatrixOrder.Append);
			matrix.Scale(scaleX, scaleY, MatrixOrder.Append);
			matrix.Translate(dx, dy, MatrixOrder.Append);
			return matrix;
		}

		private ArrayList ExtractPaths(CanvasGroup group)
		{
			PathExtractor extractor = new PathExtractor(renderContext.GetShapeFormat());
			return extractor.Extract(group, true);
		}

		/// <summary>
		/// Scales the paths by the shadow matrix, adds them, and then puts a shadow copy of the
		/// group's extracted paths at index 0 so that it is drawn beneath them.
		/// </summary>
		private void AddShadowElements(ShapeObject shapeObject, CanvasGroup group, ArrayList paths, CanvasGroup imageGroup)
		{
			if (paths.Count != 0)
			{
				CanvasGroup combined = new CanvasGroup();
				foreach (CanvasPath item in paths)
				{
					combined.AddChild(item);
				}
				// The matrix is kept in the render context; when paths is empty no new matrix is
				// computed and any earlier one is reused.
				renderContext.SetShadowTransform(GetShadowScaleMatrix(combined, shapeObject));
			}
			foreach (CanvasPath item2 in paths)
			{
				if (renderContext.GetShadowTransform() != null)
				{
					item2.ApplyTransform(renderContext.GetShadowTransform());
				}
				group.AddChild(item2);
			}
			// Built after the paths are added, so the extraction sees the scaled paths; the
			// group's transform is cloned so the two groups do not share one matrix.
			CanvasGroup shadowGroup = new CanvasGroup();
			shadowGroup.AddChildren(ExtractPaths(group).ToArray(typeof(CanvasNode)) as CanvasNode[]);
			if (group.GetTransform() != null)
			{
				shadowGroup.SetTransform(group.GetTransform().Clone());
			}
			// The image group is appended, and the paths extracted from it are inserted at the
			// front, behind the shadow copy.
			group.InsertChild(0, shadowGroup);
			if (imageGroup != null)
			{
				group.AddChild(imageGroup);
				InsertElements(group, 0, ExtractPaths(imageGroup));
			}
		}

		/// <summary>
		/// Inserts the elements one after another starting at index, keeping their order; an empty
		/// list leaves the group unchanged.
		/// </summary>
		public void InsertElements(CanvasGroup group, int index, ArrayList elements)
		{
			if (elements.Count != 0)
			{
				foreach (CanvasNode item in elements)
				{
					group.InsertChild(index++, item);
				}
			}
		}

		/// <summary>
		/// Drawing order is fills, then the image (if it has content), then strokes, so outlines
		/// are drawn on top of the picture.
		/// </summary>
		private void AddFillAndStroke(ShapeEffectsApplier effects, CanvasGroup group, ArrayList paths, CanvasGroup imageGroup)
		{
			PathElementBuilder builder = new PathElementBuilder();
			AddFillPaths(group, paths, builder, effects);
			if (imageGroup != null && !imageGroup.IsEmpty())
			{
				group.AddChild(imageGroup);
			}
			AddStrokePaths(group, paths, builder, effects);
		}

		/// <summary>
		/// Returns the shape's wrap polygon mapped to output coordinates, or null when none is set.
		/// </summary>
		private PointF[] GetWrapPoints(ShapeBase shapeBase)
		{
			PointF[] array = null;
			if (shapeBase.WrapPolygonVertices != null)
			{
				array = PolygonHelper.ToPoints(shapeBase.WrapPolygonVertices);
				renderContext.GetCoordinateMapper().MapPoints(array, false);
				// A polygon made of a single point that maps to the origin is treated as no
				// polygon.
				if (array.Length == 1 && array[0] == PointF.Empty)
				{
					return null;
				}
			}
			return array;
		}

		/// <summary>
		/// Shifts the rule group right by the free space for Right alignment, or by half of it for
		/// Center; any other value leaves it in place. With 500 available and width 200, Right
		/// moves it 300 and Center 150.
		/// </summary>
		private static void AlignHorizontalRule(ShapeHorizontalAlignment alignment, float width, float availableWidth, CanvasGroup group)
		{
			if (group.GetTransform() == null)
			{
				group.SetTransform(new TransformMatrix());
			}
			switch (alignment)
			{
			case ShapeHorizontalAlignment.Right:
				group.GetTransform().Translate(availableWidth - width, 0f, MatrixOrder.Append);
				break;
			case ShapeHorizontalAlignment.Center:
				group.GetTransform().Translate((availableWidth - width) * 0.5f, 0f, MatrixOrder.Append);
				break;
			}
		}

		/// <summary>
		/// Adds a fill-only copy of each filled path and reports it to the effects applier when
		/// there is one.
		/// </summary>
		private void AddFillPaths(CanvasGroup group, ArrayList paths, PathElementBuilder builder, ShapeEffectsApplier effects)
		{
			foreach (CanvasPath item in paths)
			{
				if (item.GetFill() != null)
				{
					if (item.GetFill() is GradientBrush && renderContext.GetShapeFormat().Rotation != 0.0 && !renderContext.GetShapeFormat().IsTextureRotated && !renderContext.GetShapeFormat().IsWordArt && !renderContext.GetShapeFormat().IsImage)
					{
						NodeBoundsCalculator calculator = new NodeBoundsCalculator();
						((GradientBrush)item.GetFill()).SetBounds(calculator.GetBounds(item));
					}
					CanvasPath fillPath = builder.Build(item, false, true);
					group.AddChild(fillPath);
					effects?.AddFill(fillPath);
				}
			}
		}

		/// <summary>
		/// Returns a group holding the shape's picture, or an empty group when the shape has no
		/// image and no linked picture.
		/// </summary>
		private CanvasGroup CreateImageGroup(ShapeObject shapeObject, RenderTransform transform, ShapeEffectsApplier effects)
		{
			CanvasGroup group = new CanvasGroup();
			if (shapeObject.HasImage || shapeObject.ImageData.IsLink)
			{
				CanvasGroup imageGroup = new CanvasGroup();
				imageGroup.SetTransform(ShapeGeometryHelper.GetImageMatrix(shapeObject, transform));
				DocPicture docPicture = shapeObject.ImageData;
				byte[] array = null;
				// A linked picture with no stored bytes is downloaded from its full source name;
				// any failure loads the embedded not-found picture instead.
				if (!shapeObject.HasImageBytes && docPicture.IsLink)
				{
					try
					{
						WebClient webClient = new WebClient();
						try
						{
							array = webClient.DownloadData(docPicture.SourceFullName);
						}
						finally
						{
							if (webClient != null)
							{
								((IDisposable)webClient).Dispose();
							}
						}
					}
					catch
					{
						using (Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("WelriTec.Resources.picture_notfound.jpg"))
						{
							array = new byte[manifestResourceStream.Length];
							manifestResourceStream.Read(array, 0, array.Length);
						}
					}
				}
				else
				{
					array = (UsesSignatureImage(shapeObject) ? GetSignatureImage(shapeObject) : ShapeImageHelper.GetImageBytes(docPicture));
				}
				CanvasImage canvasImage = null;
				// Self-cropping decodes the picture; bitmaps are cut to pixels here, while
				// metafiles are shown through a scaled and shifted subgroup.
				if ((cropPictures || forceCropPictures) && docPicture.IsCrop)
				{
					Image image = Image.FromStream(new MemoryStream(array));
					CropRectangle crop = new CropRectangle((double)docPicture.CropFromLeft, (double)docPicture.CropFromRight, (double)docPicture.CropFromTop, (double)docPicture.CropFromBottom);
					if (!(image is Metafile))
					{
						// If cropping returns null, the original bytes are kept; either way the
						// CanvasImage gets a zero crop because any cut is already in the pixels.
						byte[] array2 = CropBitmap(image, crop);
						image.Dispose();
						if (array2 != null)
						{
							array = array2;
						}
						canvasImage = new CanvasImage(PointF.Empty, renderContext.GetImageSize(), array, new CropRectangle(0.0, 0.0, 0.0, 0.0), GetChromaKey(docPicture));
						ApplyImageEffects(shapeObject, canvasImage);
						imageGroup.AddChild(canvasImage);
						group.AddChild(imageGroup);
					}
					else
					{
						RectangleF fullBounds = default(RectangleF);
						// fullBounds gets the whole picture and the return value the cropped part,
						// both scaled by 0.75.
						RectangleF cropBounds = GetMetafileCropBounds(image, crop, out fullBounds);
						SizeF sizeF = (!cropBounds.IsEmpty ? fullBounds.Size : renderContext.GetImageSize());
						PointF offset = (cropBounds.IsEmpty ? default(PointF) : new PointF(0f - cropBounds.X, 0f - cropBounds.Y));
						// A metafile is not a Bitmap, so CropBitmap disposes it and returns null,
						// and the original metafile bytes are used.
						byte[] array3 = CropBitmap(image, crop);
						if (array3 != null)
						{
							array = array3;
						}
						canvasImage = new CanvasImage(PointF.Empty, sizeF, array, new CropRectangle(0.0, 0.0, 0.0, 0.0), GetChromaKey(docPicture));
						ApplyImageEffects(shapeObject, canvasImage);
						// The offset is empty only when the crop bounds are empty; then the image
						// goes straight into imageGroup.
						if (!offset.IsEmpty)
						{
							CanvasGroup offsetGroup = new CanvasGroup();
							offsetGroup.AddChild(canvasImage);
							TransformMatrix matrix = new TransformMatrix();
							// Scales so that the cropped part fills the image bounds; the
							// translate is prepended so the crop origin moves to zero before
							// scaling.
							matrix.Scale(renderContext.GetImageBoundsSize().Width / cropBounds.Width, renderContext.GetImageBoundsSize().Height / cropBounds.Height);
							matrix.Translate(offset.X, offset.Y, MatrixOrder.Prepend);
							offsetGroup.SetTransform(matrix);
							group.AddChild(offsetGroup);
						}
						else
						{
							imageGroup.AddChild(canvasImage);
						}
						group.AddChild(imageGroup);
					}
				}
				else
				{
					// Without self-cropping, the crop values from the picture are passed to
					// CanvasImage to apply.
					canvasImage = new CanvasImage(PointF.Empty, renderContext.GetImageSize(), array, new CropRectangle((double)docPicture.CropFromLeft, (double)docPicture.CropFromRight, (double)docPicture.CropFromTop, (double)docPicture.CropFromBottom), GetChromaKey(docPicture));
					ApplyImageEffects(shapeObject, canvasImage);
					imageGroup.AddChild(canvasImage);
					group.AddChild(imageGroup);
				}
				// canvasImage is set on every branch above, so its bounds are always available
				// here.
				effects?.AddImage(array, canvasImage.GetBounds());
			}
			return group;
		}

		/// <summary>
		/// Measures the picture at the origin in pixels, crops that rectangle, and scales both
		/// rectangles by 0.75; a 400 x 200 image gives full bounds of 300 x 150.
		/// </summary>
		private RectangleF GetMetafileCropBounds(Image image, CropRectangle crop, out RectangleF fullBounds)
		{
			GraphicsUnit pageUnit = GraphicsUnit.Pixel;
			RectangleF result = image.GetBounds(ref pageUnit);
			result = new RectangleF(new PointF(0f, 0f), result.Size);
			fullBounds = new RectangleF(result.X * 0.75f, result.Y * 0.75f, result.Width * 0.75f, result.Height * 0.75f);
			result = crop.Apply(result);
			return new RectangleF(result.X * 0.75f, result.Y * 0.75f, result.Width * 0.75f, result.Height * 0.75f);
		}

		/// <summary>
		/// Returns the cropped picture encoded as image bytes, or null when the image is not a
		/// Bitmap or memory runs out. The image passed in is disposed on every path.
		/// </summary>
		private byte[] CropBitmap(Image image, CropRectangle crop)
		{
			float scale = 1f;
			string text = image.PixelFormat.ToString().ToLowerInvariant();
			float horizontalResolution = image.HorizontalResolution;
			GraphicsUnit graphicsUnit = GraphicsUnit.Pixel;
			RectangleF imageBounds = image.GetBounds(ref graphicsUnit);
			// Non-indexed images larger than 5000 on a side are shrunk first: 10000 x 6000 gives
			// scale min(0.5, 0.83) = 0.5 and a size of 5000 x 3000.
			if (image != null && (image.Width > 5000 || image.Height > 5000) && !text.Contains("indexed"))
			{
				scale = (float)Math.Min(5000f / image.Width, 5000f / image.Height);
				image = ResizeImage(image, (float)image.Width * scale, (float)image.Height * scale);
			}
			else if (horizontalResolution != image.HorizontalResolution)
			{
				scale = (float)Math.Round((double)(image.HorizontalResolution / horizontalResolution), 1);
			}
			Bitmap bitmap = null;
			if (image is Bitmap)
			{
				bitmap = image as Bitmap;
				RectangleF rectangleF = crop.Apply(imageBounds);
				// The crop rectangle comes from the original bounds, so it is scaled with the
				// image and truncated to whole pixels.
				if (scale > 0f && scale != 1.0)
				{
					rectangleF = new RectangleF((int)(rectangleF.X * scale), (int)(rectangleF.Y * scale), (int)(rectangleF.Width * scale), (int)(rectangleF.Height * scale));
				}
				try
				{
					RectangleF rectangleF2 = new RectangleF(new PointF(0f, 0f), rectangleF.Size);
					Bitmap bitmap2 = new Bitmap((int)rectangleF2.Width, (int)rectangleF2.Height);
					BitmapHelper.SetResolution(bitmap2, bitmap.HorizontalResolution, bitmap.VerticalResolution);
					try
					{
						using (Graphics graphics = Graphics.FromImage(bitmap2))
						{
							graphics.DrawImage(bitmap, rectangleF2, rectangleF, GraphicsUnit.Pixel);
							graphics.Dispose();
						}
					}
					catch (OutOfMemoryException)
					{
						// If drawing the cut runs out of memory, a copy of the whole image is
						// encoded instead.
						bitmap2 = new Bitmap(image);
					}
					using (MemoryStream memoryStream = new MemoryStream())
					{
						// A bitmap created in memory reports a raw format outside the list in
						// GetSaveFormat, so it is saved as PNG.
						ImageFormat imageFormat = GetSaveFormat(bitmap2.RawFormat);
						bitmap2.Save(memoryStream, imageFormat);
						memoryStream.Flush();
						bitmap2.Dispose();
						image.Dispose();
						return memoryStream.ToArray();
					}
				}
				catch (OutOfMemoryException)
				{
					image?.Dispose();
					return null;
				}
			}
			image?.Dispose();
			return null;
		}

		/// <summary>
		/// Maps a raw format to the matching static ImageFormat by GUID so Save gets an encoder it
		/// knows; any other format falls back to PNG.
		/// </summary>
		private ImageFormat GetSaveFormat(ImageFormat imageFormat)
		{
			if (imageFormat.Guid.Equals(ImageFormat.Bmp.Guid))
			{
				return ImageFormat.Bmp;
			}
			if (imageFormat.Guid.Equals(ImageFormat.Gif.Guid))
			{
				return ImageFormat.Gif;
			}
			if (imageFormat.Guid.Equals(ImageFormat.Icon.Guid))
			{
				return ImageFormat.Icon;
			}
			if (imageFormat.Guid.Equals(ImageFormat.Jpeg.Guid))
			{
				return ImageFormat.Jpeg;
			}
			if (imageFormat.Guid.Equals(ImageFormat.Png.Guid))
			{
				return ImageFormat.Png;
			}
			if (imageFormat.Guid.Equals(ImageFormat.Tiff.Guid))
			{
				return ImageFormat.Tiff;
			}
			return ImageFormat.Png;
		}

		/// <summary>
		/// Picks the highest resolution, starting at 300 and halving, at which the image stays
		/// within IsTooLarge. For 3000 x 2000 at 96 dpi: 300 gives about 58.6M pixels, 150 about
		/// 14.6M, and 75 gives 2343 x 1562, which fits.
		/// </summary>
		private Bitmap ResampleImage(Image image, SizeF resolutionSize)
		{
			int resolution = 300;
			int width;
			int height;
			while (true)
			{
				float yRatio = resolution / resolutionSize.Height;
				float xRatio = resolution / resolutionSize.Width;
				width = (int)((float)image.Size.Width * xRatio);
				height = (int)((float)image.Size.Height * yRatio);
				if (!IsTooLarge(width, height))
				{
					break;
				}
				resolution /= 2;
			}
			Bitmap bitmap = new Bitmap(width, height);
			BitmapHelper.SetResolution(bitmap, resolution, resolution);
			using (Graphics graphics = CreateGraphics(bitmap))
			{
				graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				graphics.DrawImage(image, 0, 0);
				// The source image is disposed after drawing; the caller gets only the new bitmap.
				image.Dispose();
			}
			return bitmap;
		}

		private Graphics CreateGraphics(Image image)
		{
			return Graphics.FromImage(image);
		}

		private Bitmap ResampleToResolution(Image image)
		{
			if (image == null)
			{
				return null;
			}
			return ResampleImage(image, new SizeF(image.HorizontalResolution, image.VerticalResolution));
		}

		/// <summary>
		/// The limit is 10,485,760 pixels (10 x 1024 x 1024), checked with doubles so the product
		/// cannot overflow.
		/// </summary>
		private bool IsTooLarge(int width, int height)
		{
			return (double)width * (double)height > 10485760.0;
		}

		/// <summary>
		/// Returns the same image when it already fits; otherwise draws the whole source into a new
		/// 32-bit ARGB bitmap of the target size, with each side at least 1.
		/// </summary>
		private Image ResizeImage(Image image, float maxWidth, float maxHeight)
		{
			if ((float)image.Width <= maxWidth && (float)image.Height <= maxHeight)
			{
				return image;
			}
			int width = image.Width;
			int height = image.Height;
			int sourceX = 0;
			int sourceY = 0;
			int targetX = 0;
			int targetY = 0;
			int targetWidth = (int)maxWidth;
			int targetHeight = (int)maxHeight;
			if (targetWidth <= 0)
			{
				targetWidth = 1;
			}
			if (targetHeight <= 0)
			{
				targetHeight = 1;
			}
			Bitmap bitmap = new Bitmap(targetWidth, targetHeight, PixelFormat.Format32bppArgb);
			BitmapHelper.SetResolution(bitmap, image.HorizontalResolution, image.VerticalResolution);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				graphics.DrawImage(image, new Rectangle(targetX, targetY, targetWidth, targetHeight), new Rectangle(sourceX, sourceY, width, height), GraphicsUnit.Pixel);
				graphics.Dispose();
			}
			return bitmap;
		}

		private static bool UsesSignatureImage(ShapeObject shapeObject)
		{
			return false;
		}

		/// <summary>
		/// Null when the shape has no signature line.
		/// </summary>
		private static byte[] GetSignatureImage(ShapeObject shapeObject)
		{
			if (shapeObject.SignatureLine == null)
			{
				return null;
			}
			return shapeObject.SignatureLine.GetImageBytes();
		}

		/// <summary>
		/// Sets only a recolour effect, and only when a recolour colour is set; otherwise an empty
		/// effect array is set.
		/// </summary>
		private static void ApplyImageEffects(ShapeObject shapeObject, CanvasImage image)
		{
			ArrayList arrayList = new ArrayList();
			if (shapeObject.ImageRecolor != Color.Empty)
			{
				arrayList.Add(new RecolorEffect(CanvasColorHelper.FromColor(shapeObject.ImageRecolor)));
			}
			ImageEffect[] array = new ImageEffect[arrayList.Count];
			arrayList.CopyTo(array);
			image.SetEffects(array);
		}

		/// <summary>
		/// Null when no chroma key is specified; otherwise the key colour with 10 passed as the
		/// second argument.
		/// </summary>
		private static ChromaKey GetChromaKey(DocPicture docPicture)
		{
			if (!docPicture.IsChromaKeySpecified)
			{
				return null;
			}
			return new ChromaKey(CanvasColorHelper.FromColor(docPicture.ChromaKey), 10);
		}

		/// <summary>
		/// For each stroked path, adds the outline pair from StrokeOutlineBuilder (each part only
		/// if it has children) and then the stroke-only pieces from the dash splitter.
		/// </summary>
		private void AddStrokePaths(CanvasGroup group, ArrayList paths, PathElementBuilder builder, ShapeEffectsApplier effects)
		{
			foreach (CanvasPath item in paths)
			{
				if (item.GetStroke() != null)
				{
					// The applier gets the stroke before it is split into pieces.
					effects?.AddStroke(item);
					CanvasPath[] array = StrokeOutlineBuilder.Build(item, renderContext.GetShapeFormat().Stroke.GetLineStyle());
					if (array != null)
					{
						if (array[0].GetChildCount() > 0)
						{
							group.AddChild(array[0]);
						}
						if (array[1].GetChildCount() > 0)
						{
							group.AddChild(array[1]);
						}
					}
					CanvasPath[] array2 = DashedStrokeSplitter.SplitStroke(item);
					for (int i = 0; i < array2.Length; i++)
					{
						group.AddChild(builder.Build(array2[i], true, false));
					}
				}
			}
		}

		/// <summary>
		/// Fills the shape's coordinate rectangle, mapped to output space, with the render
		/// context's fill; nothing is added when there is no fill.
		/// </summary>
		private void FillFrame(ShapeObject shapeObject)
		{
			if (renderContext.GetFill() == null)
			{
				return;
			}
			PointF[] array = new PointF[4]
			{
				PointF.Empty,
				new PointF(shapeObject.CoordSize.Width, 0f),
				new PointF(shapeObject.CoordSize.Width, shapeObject.CoordSize.Height),
				new PointF(0f, shapeObject.CoordSize.Height)
			};
			renderContext.GetCoordinateMapper().MapPoints(array, false);
			CanvasPath path = new CanvasPath((CanvasBrush)null);
			path.SetStyle(renderContext.GetFill());
			path.AddChild(CanvasPathFactory.CreatePolygon(array, true));
			renderContext.GetRootGroup().AddChild(path);
		}

		/// <summary>
		/// Draws a frame border as four lines just outside the coordinate rectangle. The stroke
		/// weight is divided by the mapper scale so the border is measured in coordinate units.
		/// </summary>
		private void DrawBorder()
		{
			double strokeWeight = renderContext.GetShapeFormat().StrokeWeight;
			PointF scaleFactor = renderContext.GetCoordinateMapper().GetScale();
			// A weight of 2 at a scale of 0.5 becomes 4 coordinate units.
			float top = (float)(strokeWeight / (double)scaleFactor.Y);
			float bottom = (float)(strokeWeight / (double)scaleFactor.Y);
			float left = (float)(strokeWeight / (double)scaleFactor.X);
			float right = (float)(strokeWeight / (double)scaleFactor.X);
			PointF[] array = GetBorderPoints(renderContext.GetShapeFormat().CoordSize, top, right, bottom, left);
			renderContext.GetCoordinateMapper().MapPoints(array, false);
			CornerHelper.AddLine(renderContext, array[0], array[1]);
			CornerHelper.AddLine(renderContext, array[2], array[3]);
			CornerHelper.AddLine(renderContext, array[4], array[5]);
			CornerHelper.AddLine(renderContext, array[6], array[7]);
		}

		private void DrawNoBorder(ShapeContext context)
		{
		}

		/// <summary>
		/// Returns four point pairs: top, right, bottom and left edges. The top and bottom lines
		/// reach a full stroke width past each side so the corners meet, and each line sits half a
		/// stroke outside the rectangle.
		/// </summary>
		private static PointF[] GetBorderPoints(Size size, float top, float right, float bottom, float left)
		{
			float halfTop = top * 0.5f;
			float halfLeft = left * 0.5f;
			float halfRight = right * 0.5f;
			float halfBottom = bottom * 0.5f;
			return new PointF[8]
			{
				new PointF(0f - left, 0f - halfTop),
				new PointF((float)size.Width + right, 0f - halfTop),
				new PointF((float)size.Width + halfRight, 0f),
				new PointF((float)size.Width + halfRight, (float)size.Height),
				new PointF(0f - left, (float)size.Height + halfBottom),
				new PointF((float)size.Width + right, (float)size.Height + halfBottom),
				new PointF(0f - halfLeft, 0f),
				new PointF(0f - halfLeft, (float)size.Height)
			};
		}

		/// <summary>
		/// Runs one path command. The arc, ellipse, quadrant, line, curve and move handlers take
		/// points from the shared list and return the advanced index; other cases only change the
		/// current path, figure or polyline.
		/// </summary>
		private void AddPathCommand(PathInfo pathInfo, ref int index)
		{
			switch (pathInfo.GetCommand())
			{
			// The first case of each pair keeps the figure and joins the arc to the pending move
			// point; the second starts a new figure with no joining line.
			case Choice412.Value161:
				renderContext.SetCurrentPolyline(null);
				index = AddAngleEllipses(pathInfo, index, renderContext.IsPendingMove());
				break;
			case Choice412.Value162:
				renderContext.StartFigure();
				index = AddAngleEllipses(pathInfo, index, false);
				break;
			case Choice412.Value163:
				renderContext.SetCurrentPolyline(null);
				index = AddArcs(pathInfo, index, false, renderContext.IsPendingMove());
				break;
			case Choice412.Value164:
				renderContext.StartFigure();
				index = AddArcs(pathInfo, index, false, false);
				break;
			case Choice412.Value165:
				renderContext.SetCurrentPolyline(null);
				index = AddArcs(pathInfo, index, true, renderContext.IsPendingMove());
				break;
			case Choice412.Value166:
				renderContext.StartFigure();
				index = AddArcs(pathInfo, index, true, false);
				break;
			case Choice412.Value167:
				renderContext.SetCurrentPolyline(null);
				index = AddQuadrants(pathInfo, index, true);
				break;
			case Choice412.Value168:
				renderContext.SetCurrentPolyline(null);
				index = AddQuadrants(pathInfo, index, false);
				break;
			case Choice412.Value170:
				renderContext.GetCurrentPath().SetStyle((CanvasPen)null);
				break;
			case Choice412.Value171:
				renderContext.GetCurrentPath().SetStyle((CanvasBrush)null);
				break;
			// This command uses up one point without reading it, then restores the context fill on
			// the current path.
			case Choice412.Value181:
				index++;
				renderContext.GetCurrentPath().SetStyle(renderContext.GetFill());
				break;
			// These commands are accepted and ignored; a value not listed anywhere throws below.
			case Choice412.Unknown:
			case Choice412.Value160:
			case Choice412.Value169:
			case Choice412.Value172:
			case Choice412.Value173:
			case Choice412.Value174:
			case Choice412.Value175:
			case Choice412.Value176:
			case Choice412.Value177:
			case Choice412.Value178:
			case Choice412.Value179:
			case Choice412.Value180:
			case Choice412.Value182:
				break;
			case Choice412.Value0:
				index = AddLines(pathInfo, index);
				break;
			case Choice412.Value1:
				index = AddCurves(pathInfo, index, false);
				break;
			// A move starts a new figure and stores the point unmapped as the current point; the
			// next lines or arcs use it as their start.
			case Choice412.Value2:
				renderContext.StartFigure();
				renderContext.SetCurrentPoint(renderContext.GetPoints()[index]);
				renderContext.SetPendingMove(true);
				index++;
				break;
			case Choice412.Value3:
				CloseFigure();
				break;
			case Choice412.Value4:
				renderContext.FinishPath();
				break;
			default:
				throw new ArgumentOutOfRangeException("pathInfo");
			}
		}

		/// <summary>
		/// Adds a chain of quarter-ellipses, one point each, switching between horizontal-first and
		/// vertical-first at every step.
		/// </summary>
		private int AddQuadrants(PathInfo pathInfo, int index, bool horizontalFirst)
		{
			for (int i = 0; i < pathInfo.GetCount(); i++)
			{
				AddBezierSegments(CreateQuadrant(ref index, horizontalFirst));
				horizontalFirst = !horizontalFirst;
			}
			renderContext.SetPendingMove(false);
			return index;
		}

		/// <summary>
		/// Builds the quarter-ellipse from the current point to the next one, using their x and y
		/// distances as the radii.
		/// </summary>
		private BezierSegment[] CreateQuadrant(ref int index, bool horizontalFirst)
		{
			PointF[] array = new PointF[2];
			array[0] = renderContext.GetCurrentPoint();
			array[1] = renderContext.GetPoints()[index];
			renderContext.SetCurrentPoint(renderContext.GetPoints()[index]);
			index++;
			float width = Math.Abs(array[1].X - array[0].X);
			float height = Math.Abs(array[1].Y - array[0].Y);
			// From (0,0) to (10,20) horizontal-first, the box is at (-10,0) with size 20 x 40, so
			// the ellipse is centred on (0,20) and runs from 270 through +90 degrees.
			PointF location = (horizontalFirst ? new PointF(array[0].X - width, array[1].Y - height) : new PointF(array[1].X - width, array[0].Y - height));
			SizeF size = new SizeF(width * 2f, height * 2f);
			float startAngle;
			float sweepAngle;
			// The start angle and sweep direction depend on which way the end point lies
			// (right/left, down/up) and on which axis goes first.
			if (array[0].X < array[1].X && array[0].Y < array[1].Y)
			{
				if (horizontalFirst)
				{
					startAngle = 270f;
					sweepAngle = 90f;
				}
				else
				{
					startAngle = 180f;
					sweepAngle = -90f;
				}
			}
			else if (array[0].X < array[1].X && array[0].Y > array[1].Y)
			{
				if (horizontalFirst)
				{
					startAngle = 90f;
					sweepAngle = -90f;
				}
				else
				{
					startAngle = 180f;
					sweepAngle = 90f;
				}
			}
			else if (array[0].X > array[1].X && array[0].Y > array[1].Y)
			{
				if (horizontalFirst)
				{
					startAngle = 90f;
					sweepAngle = 90f;
				}
				else
				{
					startAngle = 0f;
					sweepAngle = -90f;
				}
			}
			else if (horizontalFirst)
			{
				startAngle = 270f;
				sweepAngle = -90f;
			}
			else
			{
				startAngle = 0f;
				sweepAngle = 90f;
			}
			ArcSegment arc = new ArcSegment();
			arc.SetLocation(location);
			arc.SetSize(size);
			arc.SetStartAngle(startAngle);
			arc.SetSweepAngle(sweepAngle);
			return MapSegments(arc);
		}

		/// <summary>
		/// Adds count points to the current polyline, creating and seeding it when needed. Each
		/// point is stored unmapped as the current point and mapped on the way in.
		/// </summary>
		private int AddLines(PathInfo pathInfo, int index)
		{
			PointF[] array = new PointF[1]
			{
				PointF.Empty
			};
			CanvasPolyline polyline = renderContext.GetCurrentPolyline() as CanvasPolyline;
			if (polyline == null)
			{
				polyline = new CanvasPolyline();
				renderContext.GetCurrentFigure().AddChild(polyline);
				renderContext.SetCurrentPolyline(polyline);
				// A new polyline after a move starts at the mapped move point so that the first
				// segment is drawn.
				if (renderContext.IsPendingMove())
				{
					array[0] = renderContext.GetCurrentPoint();
					renderContext.GetCoordinateMapper().MapPoints(array, false);
					polyline.GetPoints().Add(array[0]);
				}
			}
			int count = pathInfo.GetCount();
			for (int i = 0; i < count; i++)
			{
				renderContext.SetCurrentPoint(renderContext.GetPoints()[index]);
				array[0] = renderContext.GetCurrentPoint();
				renderContext.GetCoordinateMapper().MapPoints(array, false);
				polyline.GetPoints().Add(array[0]);
				index++;
			}
			return index;
		}

		/// <summary>
		/// Each arc uses four points; only the first arc may be joined to the current point.
		/// </summary>
		private int AddArcs(PathInfo pathInfo, int index, bool clockwise, bool connect)
		{
			int count = pathInfo.GetCount() / 4;
			for (int i = 0; i < count; i++)
			{
				BezierSegment[] array = CreateArc(ref index, clockwise);
				if (connect)
				{
					ConnectToCurrentPoint(array);
					connect = false;
				}
				AddBezierSegments(array);
			}
			renderContext.SetPendingMove(false);
			return index;
		}

		/// <summary>
		/// Only when the figure is still empty and the arc does not start at the current point,
		/// adds a straight line from the mapped current point to the arc's start, which MapSegments
		/// has already mapped.
		/// </summary>
		private void ConnectToCurrentPoint(BezierSegment[] segments)
		{
			if (renderContext.GetCurrentFigure().GetChildCount() == 0)
			{
				PointF start = segments[0].GetStart();
				PointF current = renderContext.GetCurrentPoint();
				if (start.X != current.X || start.Y != current.Y)
				{
					PointF[] array = new PointF[1]
					{
						PointF.Empty
					};
					array[0] = renderContext.GetCurrentPoint();
					renderContext.GetCoordinateMapper().MapPoints(array, false);
					CanvasPolyline polyline = new CanvasPolyline();
					polyline.GetPoints().Add(array[0]);
					polyline.GetPoints().Add(start);
					renderContext.GetCurrentFigure().AddChild(polyline);
				}
			}
		}

		/// <summary>
		/// Adds each segment as its own Bézier node to the current figure.
		/// </summary>
		private void AddBezierSegments(BezierSegment[] segments)
		{
			for (int i = 0; i < segments.Length; i++)
			{
				CanvasBezier bezier = new CanvasBezier();
				bezier.SetSegment(segments[i]);
				renderContext.GetCurrentFigure().AddChild(bezier);
			}
		}

		/// <summary>
		/// Each ellipse arc uses three points: centre, radii and angles.
		/// </summary>
		private int AddAngleEllipses(PathInfo pathInfo, int index, bool connect)
		{
			int count = pathInfo.GetCount() / 3;
			for (int i = 0; i < count; i++)
			{
				BezierSegment[] array = CreateAngleEllipse(ref index);
				if (connect)
				{
					ConnectToCurrentPoint(array);
					connect = false;
				}
				AddBezierSegments(array);
			}
			renderContext.SetPendingMove(false);
			return index;
		}

		private BezierSegment[] CreateAngleEllipse(ref int index)
		{
			PointF[] array = new PointF[1]
			{
				renderContext.GetPoints()[index]
			};
			PointF center = array[0];
			index++;
			array[0] = renderContext.GetPoints()[index];
			PointF radius = array[0];
			index++;
			PointF angles = renderContext.GetPoints()[index];
			index++;
			ArcSegment arc = new ArcSegment();
			// Both angles are divided by 65536: an X of 5898240 gives 90, so the start is 270, and
			// a Y of 2949120 gives a sweep of -45.
			arc.SetStartAngle(360f - angles.X / 65536f);
			arc.SetSweepAngle(-angles.Y / 65536f);
			arc.SetSize(new SizeF(radius.X * 2f, radius.Y * 2f));
			arc.SetLocation(new PointF(center.X - radius.X, center.Y - radius.Y));
			return MapSegments(arc);
		}

		/// <summary>
		/// Each curve uses three points and starts at the current point; in relative mode all three
		/// are offsets from that start.
		/// </summary>
		private int AddCurves(PathInfo pathInfo, int index, bool relative)
		{
			for (int i = 0; i < pathInfo.GetCount(); i++)
			{
				PointF[] array = new PointF[4]
				{
					PointF.Empty,
					PointF.Empty,
					PointF.Empty,
					PointF.Empty
				};
				Array.Copy(renderContext.GetPoints(), index, array, 1, 3);
				PointF current = renderContext.GetCurrentPoint();
				array[0] = current;
				if (relative)
				{
					for (int j = 1; j < 4; j++)
					{
						PointF offset = array[j];
						PointF point = new PointF(offset.X + current.X, offset.Y + current.Y);
						array[j] = point;
					}
				}
				index += 3;
				// The current point is set from the unmapped end before mapping, so later commands
				// continue in shape coordinates.
				renderContext.SetCurrentPoint(array[3]);
				renderContext.GetCoordinateMapper().MapPoints(array, false);
				renderContext.GetCurrentFigure().AddChild(new CanvasBezier(array));
			}
			// Clearing the polyline makes later line commands start a new polyline after the
			// curve.
			renderContext.SetCurrentPolyline(null);
			return index;
		}

		private void CloseFigure()
		{
			renderContext.GetCurrentFigure().SetClosed(true);
		}

		/// <summary>
		/// Builds an arc from four points: two corners of the bounding box, a start point and an
		/// end point, whose angles around the box centre set the arc's start and sweep.
		/// </summary>
		private BezierSegment[] CreateArc(ref int index, bool clockwise)
		{
			PointF[] array = new PointF[4]
			{
				PointF.Empty,
				PointF.Empty,
				PointF.Empty,
				PointF.Empty
			};
			Array.Copy(renderContext.GetPoints(), index, array, 0, 4);
			index += 4;
			PointF first = array[0];
			PointF second = array[1];
			float left = first.X;
			float top = first.Y;
			float right = second.X;
			float bottom = second.Y;
			// The corners may come in any order; they are sorted into left/right and top/bottom.
			if (first.X > second.X)
			{
				left = second.X;
				right = first.X;
			}
			if (first.Y > second.Y)
			{
				top = second.Y;
				bottom = first.Y;
			}
			float halfWidth = (right - left) * 0.5f;
			float halfHeight = (bottom - top) * 0.5f;
			float centerX = left + halfWidth;
			float centerY = top + halfHeight;
			PointF startVector = new PointF(array[2].X - centerX, array[2].Y - centerY);
			PointF endVector = new PointF(array[3].X - centerX, array[3].Y - centerY);
			// Acos gives 0 to 180 degrees; when y is negative the angle is mirrored to 360 minus
			// it so that all four quadrants are covered.
			double startAngle = MathHelper.ToDegrees(Math.Acos(startVector.X / Math.Sqrt((double)startVector.X * (double)startVector.X + (double)startVector.Y * (double)startVector.Y)));
			if (startVector.Y < 0f)
			{
				startAngle = 360.0 - startAngle;
			}
			double endAngle = MathHelper.ToDegrees(Math.Acos(endVector.X / Math.Sqrt((double)endVector.X * (double)endVector.X + (double)endVector.Y * (double)endVector.Y)));
			if (endVector.Y < 0f)
			{
				endAngle = 360.0 - endAngle;
			}
			double start = startAngle;
			double sweep;
			// With box (0,0)-(100,50), start (100,25) at 0 degrees and end (50,50) at 90 degrees:
			// clockwise sweeps +90, and the other direction sweeps 90 - 360 - 0 = -270.
			if (clockwise)
			{
				sweep = ((endAngle > startAngle) ? (endAngle - startAngle) : (360.0 - startAngle + endAngle));
			}
			else
			{
				sweep = ((endAngle > startAngle) ? (endAngle - 360.0 - startAngle) : (endAngle - startAngle));
			}
			ArcSegment arc = new ArcSegment();
			arc.SetStartAngle(start);
			arc.SetSweepAngle(sweep);
			arc.SetSize(new SizeF(right - left, bottom - top));
			arc.SetLocation(new PointF(left, top));
			return MapSegments(arc);
		}

		/// <summary>
		/// Converts the arc to Bézier segments and maps all their points in one call by flattening
		/// them into a four-points-per-segment array and rebuilding the segments.
		/// </summary>
		private BezierSegment[] MapSegments(ArcSegment arc)
		{
			BezierSegment[] array = arc.ToBezierSegments();
			PointF[] points = new PointF[array.Length * 4];
			int pointIndex = 0;
			for (int i = 0; i < array.Length; i++)
			{
				points[pointIndex] = array[i].GetStart();
				pointIndex++;
				points[pointIndex] = array[i].GetFirstControl();
				pointIndex++;
				points[pointIndex] = array[i].GetSecondControl();
				pointIndex++;
				points[pointIndex] = array[i].GetEnd();
				pointIndex++;
			}
			renderContext.GetCoordinateMapper().MapPoints(points, false);
			pointIndex = 0;
			for (int i = 0; i < array.Length; i++)
			{
				// The segments are values, so each rebuilt one must be stored back into the array.
				BezierSegment segment = default(BezierSegment);
				segment.SetStart(points[pointIndex]);
				pointIndex++;
				segment.SetFirstControl(points[pointIndex]);
				pointIndex++;
				segment.SetSecondControl(points[pointIndex]);
				pointIndex++;
				segment.SetEnd(points[pointIndex]);
				pointIndex++;
				array[i] = segment;
			}
			return array;
		}
	}
}
