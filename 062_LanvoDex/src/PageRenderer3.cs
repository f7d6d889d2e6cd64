/*
 * Transforms a glyph outline by a matrix. When the context is an ElementWriter, it sends each
 * contour segment to the Write overload for its type; other contexts get nothing written, though
 * the glyph is still transformed.
 */
#pragma warning disable

#region Using Directives

using System.Diagnostics;

#endregion

internal class PageRenderer3 : ExecutorBase
	{
		public PageRenderer3(DocumentContext2 context)
			: base(context)
		{
		}

		protected override void Process(TransformMatrix2 matrix, GlyphOutline glyph, DocumentContext2 context)
		{
			MovablePoint movablePoint = null;
			Vertex vertex = null;
			AffineMatrix affineMatrix = null;
			// The matrix's E and F components are applied through a separate Translate call after
			// Transform.
			glyph.Transform(matrix);
			glyph.Translate(matrix.E, matrix.F);
			ElementWriter writer = context as ElementWriter;
			if (null != writer)
			{
				// Segment types are tested one after another; a PointNode calls the parameterless
				// Write, and any other type is skipped.
				foreach (ICloneableSink item in glyph.Contours.GetSegments())
				{
					if (item is MovablePoint)
					{
						movablePoint = (MovablePoint)item;
						writer.Write(movablePoint);
					}
					else
					{
						if (item is Vertex)
						{
							vertex = (Vertex)item;
							writer.Write(vertex);
						}
						else
						{
							if (item is AffineMatrix)
							{
								affineMatrix = (AffineMatrix)item;
								writer.Write(affineMatrix);
							}
							else
							{
								if (item is PointNode)
								{
									writer.Write();
								}
							}
						}
					}
				}
			}
		}
	}
