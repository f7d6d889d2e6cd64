/// <summary>
/// Wraps a shape so it can be measured and exported as EMF. The constructor rejects null, wraps the
/// shape, and builds a root node from the wrapper. It then stores the wrapper as the bounds and
/// passes the root a matrix that translates by minus the bounds' left and top. Size reads the
/// bounds' size. Both measuring methods hand the root and that size to a new PageRenderer, and
/// export goes to a stream or to a newly created file.
/// </summary>
internal class ShapeView
	{
		private IShapeBounds bounds;

		private readonly IElementVisitor rootNode;

		private IPictureElement placeholder;

		public ShapeView(WelriTec.Fields.Shape.ShapeBase shape)
		{
			int stringId = 9;
			if (shape == null)
			{
				throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", stringId));
			}
			IShapeWrapper wrapper;
			wrapper = new IShapeWrapper(shape);
			rootNode = RenderContextFactory.qhn(wrapper, (RenderOptions)null);
			SetBounds((IShapeBounds)wrapper);
		}

		public System.Drawing.SizeF Size
		{
			get
			{
				return bounds.__n5feceb66ffc86f38d952786c().Size;
			}
		}

		public System.Drawing.Size ScaleSize(float value1, float value2)
		{
			return MathHelper.__n5feceb66ffc86f38d952786c(Size, value1, (double)value2);
		}

		public System.Drawing.SizeF MeasureSize(System.Drawing.Graphics graphics, float param1, float param2, float param3)
		{
			PageRenderer renderer = new PageRenderer();
			return renderer.GetScaledSize((Document2)rootNode, Size, graphics, param1, param2, param3);
		}

		public float MeasureDimension(System.Drawing.Graphics graphics, float param1, float param2, float param3, float param4)
		{
			PageRenderer renderer = new PageRenderer();
			return renderer.GetFitScale((Document2)rootNode, Size, graphics, param1, param2, param3, param4);
		}

		public void SaveAsEmf(string fileName)
		{
			int stringId = 12;
			ArgumentValidator.__n6b86b273ff34fce19d6b804e(fileName, WelriTec.Collections.ColumnCollection.b("", stringId));
			using (System.IO.Stream stream = System.IO.File.Create(fileName))
			{
				// File.Create replaces any existing file, and the using block closes the stream
				// even if writing throws.
				WriteEmf(stream);
			}
		}

		public void WriteEmf(System.IO.Stream stream)
		{
			int stringId = 6;
			if (stream == null)
			{
				throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", stringId));
			}
			RenderState state = new RenderState();
			System.Drawing.SizeF size = Size;
			// When the size is empty and either a placeholder was added earlier or the value read
			// from the root is 0, the placeholder's size is exported instead.
			if (size == System.Drawing.SizeF.Empty && (placeholder != null || ((IGeometryNode)rootNode).__n4fc82b26aecb47d2868c4efb() == 0))
			{
				if (placeholder == null)
				{
					// The placeholder is created only once, at 32 by 32 from the origin, and added
					// to the root. Because it is then non-null, later calls with an empty size
					// reuse it.
					placeholder = new IPictureElement(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF(32f, 32f), ArgumentValidator.__nd4735e3a265e16eee03f5971());
					((IGeometryNode)rootNode).__n6b86b273ff34fce19d6b804e((Document2)placeholder);
				}
				size = placeholder.__n4a44dc15364204a80fe80e90();
			}
			EmfExporter.xrw((Document2)rootNode, size, stream, WelriTec.Documents.ImageFormat.Emf, state);
		}

		private void SetBounds(IShapeBounds value)
		{
			bounds = value;
			// The matrix keeps scale at 1 with no rotation, and translates by the negated left and
			// top of the bounds.
			rootNode.__n5feceb66ffc86f38d952786c(new TransformMatrix(1f, 0f, 0f, 1f, -bounds.__n5feceb66ffc86f38d952786c().Left, -bounds.__n5feceb66ffc86f38d952786c().Top));
		}
	}
