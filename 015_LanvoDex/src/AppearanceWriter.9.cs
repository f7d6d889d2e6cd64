/*
 * Interprets content-stream operations against a WPF-backed graphics target. ApplyOperator handles
 * named parameters, SaveGraphicsState and RestoreGraphicsState push and pop a set of parallel
 * stacks in step, and the matrix methods set or concatenate the transform. DrawForm resolves a
 * FontLoader2 and hands decoded text to PaintGlyph, which builds a TextElement from the current
 * state. Type 3 glyphs are drawn by RenderGlyph through a nested AppearanceWriter.
 * CurrentTransform, PendingMatrix, CurrentGlyph and TransformPending are shared: SetCurrentMatrix
 * clears the glyph and raises TransformPending, and PaintGlyph consumes that flag on the next
 * glyph it draws.
 */
using LanvoDex.General.Render.Font;
using LanvoDex.General.Render.Graphics;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

internal partial class AppearanceWriter : IDisposable
	{
		/// <summary>
		/// Applies one named parameter A_0 with operand A_1, choosing the branch through an index
		/// looked up in NameIndex51. Names that are null, empty or not in the table are ignored,
		/// and most branches also ignore operands that are not a PdfNumber.
		/// </summary>
		void ApplyOperator(string A_0, IEnabledState A_1)
		{
			bool A_2 = A_1 is PdfNumber;

			double A_3 = 0f;
			if (A_2)
			{
				A_3 = (A_1 as PdfNumber).FloatValue();
			}

			string rr = A_0;
			int rr_0;

			if (string.IsNullOrEmpty(rr))
			{
				return;
			}

			// The eight-entry name table is built only when NameIndex51 is null, then reused on
			// later calls.
			if (SymbolTables.NameIndex51 == null)
			{
				Dictionary<string, int> rr_1 = new Dictionary<string, int>(8)
				{
					{ Const.sgy, 0 },

					{ Const.sgz, 1 },

					{ Const.sha, 2 },

					{ Const.shb, 3 },

					{ Const.shc, 4 },

					{ Const.shd, 5 },

					{ Const.she, 6 },

					{ Const.shf, 7 },
				};
				SymbolTables.NameIndex51 = rr_1;
			}

			if (SymbolTables.NameIndex51.TryGetValue(rr, out rr_0))
			{
				switch (rr_0)
				{
					case 0:

						if (A_2)
						{
							Color olu = PaintState().FillColor();
							// The operand is scaled to 0..255 and truncated by the cast, so 0.5
							// gives 127.
							byte r1 = (byte)(A_3 * 0xff);

							// While collecting operands, the alpha is further scaled by
							// FillAlpha/255, so a FillAlpha of 255 leaves it unchanged.
							if (IsCollectingOperands)
							{
								r1 = (byte)(r1 * FillAlpha / 0xff);
							}

							PaintState().FillColor(Color.FromArgb(r1, olu.R, olu.G, olu.B));
						}

						return;
					case 1:

						if (A_2)
						{
							Color rr_3 = PaintState().StrokeColor();
							byte r2 = (byte)(A_3 * 0xff);

							if (IsCollectingOperands)
							{
								r2 = (byte)(r2 * FillAlpha / 0xff);
							}

							// Stroke alpha is never stored as 0; a computed 0 becomes 1 before it
							// is saved in StrokeAlpha and the stroke color.
							if (r2 == 0)
							{
								r2 = 1;
							}

							StrokeAlpha = r2;

							PaintState().StrokeColor(Color.FromArgb(r2, rr_3.R, rr_3.G, rr_3.B));
						}

						return;
					case 2:

						if (A_2)
						{
							lineWidth = (float)A_3;
						}

						return;
					case 3:

						if (A_2)
						{
							// The cast truncates, so 1.7 selects Round; values other than 0, 1 and
							// 2 leave lineCap unchanged.
							switch ((int)A_3)
							{
								case 0:

									lineCap = PenLineCap.Flat;

									break;
								case 1:

									lineCap = PenLineCap.Round;

									break;
								case 2:

									lineCap = PenLineCap.Square;

									break;
							}
						}

						return;
					case 4:

						if (A_2)
						{
							// The same truncating 0, 1, 2 mapping is used for lineJoin; other
							// values keep the current join.
							switch ((int)A_3)
							{
								case 0:

									lineJoin = System.Windows.Media.PenLineJoin.Miter;

									break;
								case 1:

									lineJoin = PenLineJoin.Round;

									break;
								case 2:

									lineJoin = System.Windows.Media.PenLineJoin.Bevel;

									break;
							}
						}

						return;
					case 5:

						if (A_2)
						{
							TextLeading = (float)A_3;
						}

						return;
					case 6:

						// An indirect entry is resolved first; if the result is not a
						// PdfObjectDictionary, the as-cast leaves pdfResources null.
						if (A_1 is IndirectObjectEntry)
						{
							pdfResources = ((A_1 as IndirectObjectEntry).GetOrCreateObject()) as PdfObjectDictionary;
						}
						else
						{
							pdfResources = A_1 as PdfObjectDictionary;
						}

						return;
					case 7:

						if (A_1 is PdfName)
						{
							ActiveFontName = (A_1 as PdfName).Encoded();
						}

						return;
					default:

						break;
				}
			}
		}

		/// <summary>
		/// Replaces the paint state with a fresh WpfGraphicsState and pushes nothing.
		/// </summary>
		void ResetPaintState()
		{
			CurrentPaintState = new WpfGraphicsState();
		}

		/// <summary>
		/// Undoes the most recent SaveGraphicsState. The first three stacks are each popped only
		/// when non-empty.
		/// </summary>
		void RestoreGraphicsState()
		{
			if (PaintStateStack.Count > 0)
			{
				CurrentPaintState = PaintStateStack.Pop();
			}

			if (GraphicsStates.Count > 0)
			{
				Graphics().lcv(GraphicsStates.Pop());
			}

			if (TransformStack.Count > 0)
			{
				CurrentTransform = TransformStack.Pop();
			}

			// The remaining stacks are pushed together by SaveGraphicsState, so the depth of
			// FontNameStack alone guards all of their pops.
			if (FontNameStack.Count <= 0)
			{
				return;
			}

			CurrentName = FontNameStack.Pop();
			FontSize(ScaleStack.Pop());
			dashArray = DashArrayStack.Pop();
			DashPhase = DashPhaseStack.Pop();
			MiterLimit = MiterLimitStack.Pop();
			lineWidth = CharSpacingStack.Pop();
			IsAntialiased = IsAntialiasedStack.Pop();
			IsOverprint = IsOverprintStack.Pop();
			lineCap = LineCapStack.Pop();
			lineJoin = LineJoinStack.Pop();
			TextLeading = TextLeadingStack.Pop();

			// FillBrush is cleared before the pop because SaveGraphicsState always pushes an
			// entry, null included.
			FillBrush = null;

			if (FillBrushStack.Count > 0)
			{
				FillBrush = FillBrushStack.Pop();
			}
		}

		/// <summary>
		/// Pushes every tracked value onto its own stack so that RestoreGraphicsState can pop them
		/// in the same grouping.
		/// </summary>
		void SaveGraphicsState()
		{
			WPFGraphicsState A_0 = Graphics().ldh();

			// The duplicate and the cloned brush are pushed rather than the live objects, so later
			// edits to the current state are not applied to the saved entry.
			PaintStateStack.Push(CurrentPaintState.Duplicate());
			GraphicsStates.Push(A_0);
			TransformStack.Push(CurrentTransform);
			FontNameStack.Push(CurrentName);
			ScaleStack.Push(FontSize());
			DashArrayStack.Push(dashArray);
			DashPhaseStack.Push(DashPhase);
			MiterLimitStack.Push(MiterLimit);
			CharSpacingStack.Push(lineWidth);
			IsAntialiasedStack.Push(IsAntialiased);
			IsOverprintStack.Push(IsOverprint);
			LineCapStack.Push(lineCap);
			LineJoinStack.Push(lineJoin);
			TextLeadingStack.Push(TextLeading);

			if (FillBrush != null)
			{
				FillBrushStack.Push(FillBrush.Clone());
			}
			else
			{
				FillBrushStack.Push(null);
			}
		}

		/// <summary>
		/// Parses six matrix operands and sets the graphics transform from them. Parsing happens
		/// before the try block, so malformed numbers or too few entries throw to the caller, while
		/// failures in the matrix steps are swallowed.
		/// </summary>
		void ApplyMatrixOperands(string[] A_0)
		{
			// With seven entries, the first is dropped and the next six are used.
			if (A_0.Length == 7)
			{
				A_0 = new string[]{
				A_0[1],
				A_0[2],
				A_0[3],
				A_0[4],
				A_0[5],
				A_0[6],
				};
			}

			float A_1 = float.Parse(A_0[0]);
			float A_2 = float.Parse(A_0[1]);
			float A_3 = float.Parse(A_0[2]);
			float A_4 = float.Parse(A_0[3]);
			float A_5 = float.Parse(A_0[4]);
			float A_6 = float.Parse(A_0[5]);

			try
			{
				IsClipped = false;

				// IsClipped marks a matrix with a and d zero, b at least 0 and c negative. For [0
				// 2 -2 0 10 20] it is set, e becomes 10 + -2 = 8 and f becomes 20 + 2 = 22. A
				// plain [0 1 -1 0 …] keeps its offsets.
				bool rr_1 = A_2 * A_3 < 0.0f;

				bool rr_2 = (A_1 == 0f) && (A_4 == 0f);

				if (rr_1 && rr_2 && A_2 >= 0f && A_3 < 0f)
				{
					IsClipped = true;

					if (A_2 != 1f || A_3 != -1f)
					{
						A_5 += A_3;
						A_6 += A_2;
					}
				}

				// b, c and f are negated before use, so the example above becomes Matrix(0, -2, 2,
				// 0, 8, -22).
				A_2 = -A_2;
				A_3 = -A_3;

				// The transform is first reset to default(Matrix), the WPF identity, before the
				// new matrix is combined with what lco returns.
				Graphics().lcp(default(Matrix));

				Graphics().lcp(MatrixHelper.mij(new Matrix(A_1, A_2, A_3, A_4, A_5, -A_6), Graphics().lco()));
			}
			catch
			{
			}
		}

		/// <summary>
		/// Stores the parsed matrix as BaseMatrix and makes it current. Any parse failure is
		/// swallowed and leaves both unchanged.
		/// </summary>
		void SetBaseMatrix(string[] A_0)
		{
			try
			{
				float A_1 = Single.Parse(A_0[0]);

				float A_2 = Single.Parse(A_0[1]);

				float A_3 = Single.Parse(A_0[2]);

				float A_4 = Single.Parse(A_0[3]);

				float A_5 = Single.Parse(A_0[4]);

				float A_6 = Single.Parse(A_0[5]);

				BaseMatrix = new Matrix(A_1, A_2, A_3, A_4, A_5, A_6);

				SetCurrentMatrix(new Matrix(A_1, A_2, A_3, A_4, A_5, A_6));

			}
			catch
			{
			}
		}

		void SetCurrentMatrix(Matrix A_0)
		{
			CurrentTransform = A_0;

			// Clearing CurrentGlyph stops PaintGlyph from advancing the point by the width of a
			// glyph drawn under the previous matrix.
			CurrentGlyph = null;

			CurrentPoint2(default(System.Windows.Point));

			TransformPending = true;
		}

		/// <summary>
		/// Resets the graphics transform to identity and then combines the given matrix with it,
		/// with the y offset A_5 negated.
		/// </summary>
		void ConcatenateMatrix(double A_0, double A_1, double A_2, double A_3, double A_4, double A_5)
		{
			Graphics().lcp(default(Matrix));

			Graphics().lcp(MatrixHelper.mig(new Matrix(A_0, A_1, A_2, A_3, A_4, -A_5), Graphics().lco()));

			Graphics().ldn();
		}

		/// <summary>
		/// Reads the size from the last operand and the font name from the one before it, so at
		/// least two operands are required.
		/// </summary>
		void SetFontFromOperands(string[] A_0)
		{
			FontSize(Single.Parse(A_0[A_0.Length - 1]));

			// A zero size is replaced by 0.001, so the stored size is never exactly zero.
			if (FontSize() == 0f)
			{
				FontSize(0.001f);
			}

			CurrentFontName(A_0[A_0.Length - 2].Replace(Const.sha, string.Empty));
		}

		/// <summary>
		/// Draws text operands A_0 for operator A_1. The graphics state taken on entry is restored
		/// on exit, so the matrix changes made here do not outlast the call.
		/// </summary>
		void DrawForm(string[] A_0, string A_1)
		{
			WPFGraphicsState A_3 = Graphics().ldh();

			if (!IsSuspended && PendingMatrix != default(Matrix))
			{
				CurrentTransform = PendingMatrix;
			}

			if (A_1 == Const.shb)
			{
				ResetTranslation();
			}

			ConcatenateMatrix(CurrentTransform.M11, CurrentTransform.M12, CurrentTransform.M21, CurrentTransform.M22, CurrentTransform.OffsetX, CurrentTransform.OffsetY);

			// If exactly one of FontSize and TextScale is negative, the output is turned by 180
			// via lct. If both are negative, y is flipped instead.
			if ((FontSize() < 0f && TextScale() > 0f) || (FontSize() > 0f && TextScale() < 0f))
			{
				Graphics().lct(180d);
			}
			else if (FontSize() < 0f && TextScale() < 0f)
			{
				ConcatenateMatrix(1d, 0d, 0d, -1d, 0d, 0d);
			}

			string A_2 = string.Empty;

			// Operands are joined with no separator before decoding.
			foreach (String rr in A_0)
			{
				A_2 += rr;
			}

			string rr_3 = CurrentFontName() + Const.shb;

			FontLoader2 A_7 = null;

			// Font lookup order: the name with Const.shb appended, then the name as a FontLoader2,
			// then the name as a string, which becomes an embedded loader. Failing all three, a
			// default loader with a three-entry dictionary is used.
			if (resources.ContainsKey(rr_3))
			{
				A_7 = resources.GetItem(rr_3) as FontLoader2;
			}
			else if (resources.GetItem(CurrentFontName()) is FontLoader2)
			{
				A_7 = resources.GetItem(CurrentFontName()) as FontLoader2;
			}
			else if (resources.GetItem(CurrentFontName()) is string)
			{
				A_7 = new FontLoader2();
				A_7.SetFontName(resources.GetItem(CurrentFontName()) as string);
				A_7.SetEmbedded(true);
			}

			if (A_7 == null)
			{
				A_7 = new FontLoader2();

				var rr_4 = new PdfObjectDictionary();
				rr_4.izx(Const.sha, new PdfName(Const.sha));

				rr_4.izx(Const.she, new PdfName(Const.she));
				rr_4.izx(Const.shf, new PdfName(Const.shf));

				A_7.AttachHost(rr_4);
			}

			A_7.set_TextScale(0.0f);
			A_7.OperatorHandler = new FontLoader2.FontResolver(RenderGlyph);
			A_7.Resources = new FontResources(FindResourceDictionary);

			Type3Font A_5 = null;

			Matrix A_6 = default(Matrix);

			// For Type 3 fonts, the glyph matrix fjf is saved here and restored after painting.
			if (A_7.FontViewer is Type3Font)
			{
				A_5 = A_7.FontViewer as Type3Font;

				A_5.FontColorArgb = MatrixHelper.mig(PaintState().StrokeColor());

				Matrix rr_6 = A_5.fjf;
				A_6 = new Matrix(rr_6.M11, rr_6.M12, rr_6.M21, rr_6.M22, rr_6.OffsetX, rr_6.OffsetY);
			}

			var rr_5 = A_7.DecodeTextOperand(this, A_1, A_2);
			PaintGlyph(A_1, A_7, rr_5, TransformPending);

			if (A_5 != null)
			{
				// Advances the pending x offset by M11 × fjf.OffsetX × FontSize. For example, 1 ×
				// 0.5 × 12 moves it by 6.
				PendingMatrix = new Matrix(CurrentTransform.M11, CurrentTransform.M12, CurrentTransform.M21, CurrentTransform.M22, CurrentTransform.OffsetX + CurrentTransform.M11 * A_5.fjf.OffsetX * FontSize(), CurrentTransform.OffsetY);

				A_5.fjf = A_6;
			}

			Graphics().lcv(A_3);
		}

		/// <summary>
		/// Renders one Type 3 glyph, writing FontSize to A_4. It fills a cached path directly or
		/// runs the glyph content in a nested AppearanceWriter. Both return paths restore the
		/// graphics state taken on entry.
		/// </summary>
		public Type3FontGraphics RenderGlyph(IEnabledState A_0, PdfObjectDictionary A_1, Matrix A_2, Type3FontGraphics A_3, ref float A_4)
		{
			PropertyBag3 A_5 = null;

			Type3FontGraphics A_6 = null;

			WPFGraphicsState A_7 = Graphics().ldh();

			AppearanceWriter A_15 = null;

			bool A_16 = false;

			A_4 = FontSize();

			// The axis passed to ldg follows IsClipped, matching the rotation detected in
			// ApplyMatrixOperands.
			if (IsClipped)
			{
				Graphics().ldg(-1.0, 0.0);
			}
			else
			{
				Graphics().ldg(0.0, -1.0);
			}

			// When the entry is a PdfArray2, the glyph matrix is scaled by the font size with its
			// y offset dropped. For example, an M11 of 0.001 at size 12 gives 0.012.
			if (A_1.izy(Const.sha) is PdfArray2)
			{
				float A_8 = (float)A_2.M11 * FontSize();

				float A_9 = (float)A_2.M12;

				float A_10 = (float)A_2.M21;

				float A_11 = (float)A_2.M22 * FontSize();

				float A_13 = (float)A_2.OffsetX * FontSize();

				float A_14 = 0f;

				Graphics().lcp(MatrixHelper.mij(new Matrix(A_8, A_9, A_10, A_11, A_13, A_14), Graphics().lco()));
			}

			// The writer's resources are used only when they have entries; otherwise an empty bag
			// is used.
			A_5 = new PropertyBag3();

			if (Resources() != null && Resources().GetEntries().Count > 0)
			{
				A_5 = Resources();
			}

			// With no cached glyph, the glyph stream is parsed into operations for a new nested
			// writer.
			if (A_3 == null)
			{
				var rr_11 = A_0 as PdfStream;

				rr_11.WriteReferencedObjects();

				var rr_12 = new ContentStreamParser(rr_11.Buffer().ToArray());

				A_15 = new AppearanceWriter(rr_12.ParseOperations(), A_5, Graphics(), Page(), false, A_5);
			}
			else if (A_3.Type3FontData is WPFGraphicsPath)
			{
				WPFGraphicsPath rr_13 = A_3.Type3FontData as WPFGraphicsPath;

				if (rr_13 != null && rr_13.ciw.Figures.Count != 0)
				{
					FillGivenPath(FillMode.Winding, rr_13, A_16);

					Graphics().lcv(A_7);

					return A_6;
				}
			}
			else
			{
				A_15 = new AppearanceWriter(A_3.ContentElements, A_5, Graphics(), Page(), false, A_5);

				A_15.Type3Font(A_3);
			}

			// The nested writer inherits this writer as parent, the type-3 flags and both current
			// colors before BuildGlyphs runs.
			A_15.ParentRenderer(this);

			IsHidden(true);

			A_15.IsShading(true);

			A_15.IsType3Glyph(true);

			A_15.PaintState().FillColor(PaintState().FillColor());

			A_15.PaintState().StrokeColor(PaintState().StrokeColor());

			A_15.BuildGlyphs();

			A_6 = A_15.Type3Font();

			if (A_6 != null && A_6.Type3FontData is WPFGraphicsPath)
			{
				WPFGraphicsPath rr_14 = A_6.Type3FontData as WPFGraphicsPath;

				if (rr_14 != null && rr_14.ciw.Figures.Count != 0)
				{
					FillGivenPath(FillMode.Winding, rr_14, A_16);
				}
			}

			Graphics().lcv(A_7);

			return A_6;
		}

		/// <summary>
		/// Draws decoded text A_2 with font A_1. It first advances CurrentPoint past the previous
		/// glyph, along Y for subset fonts and along X otherwise. It then builds a TextElement from
		/// the current state and renders it.
		/// </summary>
		void PaintGlyph(string A_0, FontLoader2 A_1, string A_2, bool A_3)
		{
			if (CurrentGlyph != null)
			{
				if (A_1.IsSubsetFont())
				{
					this.CurrentPoint.Y += CurrentGlyph.GetCursorX();
				}
				else
				{
					this.CurrentPoint.X += CurrentGlyph.GetCursorX();
				}

				this.CurrentGlyph = null;
			}

			TextElement A_4 = new TextElement(A_2);
			A_4.SetFont(A_1);
			A_4.SetFontSize(FontSize());
			A_4.SetHorizontalScale(StrokeWidth);
			A_4.SetCharacterSpacing(DashPhase);
			A_4.SetScale(lineWidth);
			A_4.SetIsEnabled(IsStroking);
			A_4.ancd = CurrentTransform;
			A_4.SetIsDirty(IsOverprint);
			A_4.SetIsFallback(IsAntialiased);
			A_4.SetStrokeColor(FillColor());

			this.CurrentGlyph = A_4;

			// Text falls back to black when StrokeColor is still the default.
			if (StrokeColor() != WpfGraphicsState.DefaultColor)
			{
				CurrentGlyph.SetFillColor(StrokeColor());
			}
			else
			{
				CurrentGlyph.SetFillColor(Colors.Black);
			}

			CurrentGlyph.SetWordSpacing(TextRise());

			CurrentGlyph.RenderText(Graphics(), this, A_3);

			// Only the first glyph after a matrix change receives a true pending flag.
			if (TransformPending)
			{
				TransformPending = false;
			}
		}
	}
