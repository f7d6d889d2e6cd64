internal partial class ContentStreamRenderer : System.IDisposable, IPageStyle {
        /// <summary>
        /// Runs one parsed content operation. It strips the delimiter characters from the operator
        /// name, maps the trimmed name to an integer through a lookup table that is built once and
        /// shared, and then switches on that integer to change graphics state, build or paint the
        /// current path, set colors, or draw images. An operator name that is not in the table does
        /// nothing, and so does a mapped value with no case. Each case returns on its own, so at
        /// most one handler runs for each operation.
        /// </summary>
        private void ExecuteOperation(ContentOperation A_0) {
			// The same key value is passed to every DecodeString call in this method, so the table
			// keys and the strings compared against later in cases 7 to 9 are all decoded the same
			// way.
			int stringKey = 18;
			string str1 = A_0.GetOperatorName();
			string[] A_2 = A_0.GetOperands();
			PdfStream stream = A_0.GetStream();
			// Each occurrence of every delimiter character is removed from the operator name. str1
			// keeps this stripped but untrimmed form, and cases 7 to 9 and 11 pass that form to
			// DrawFormXObject.
			char[] chrArr = this.delimiters;
			int num3 = 0;
			while (num3 < chrArr.Length) {
				char c = chrArr[num3];
				if (str1.Contains(c.ToString())) {
					str1 = str1.Replace(c.ToString(), "");
				}
				num3++;
			}
			// str5, stripped and trimmed, is the only form used as the lookup key.
			string str5 = str1.Trim();
			// The table lives in a static field, so it is built on the first call and reused by
			// every later call on any instance. Dictionary's collection initializer calls Add,
			// which throws on a duplicate key, so the decoded names must be distinct.
			if (KeywordTables.LookupTable051 == null) {
				// The capacity of 66 equals the number of entries, which map to the values 0
				// through 65. Entries mapped to 64 or 65 reach the default branch and do nothing.
				System.Collections.Generic.Dictionary<string, int> strs = new System.Collections.Generic.Dictionary<string, int>(66)
				{
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 0 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 1 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 2 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 3 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 4 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 5 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 6 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 7 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 8 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 9 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 10 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 11 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 12 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 13 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 14 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 15 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 16 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 17 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 18 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 19 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 20 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 21 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 22 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 23 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 24 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 25 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 26 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 27 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 28 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 29 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 30 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 31 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 32 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 33 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 34 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 35 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 36 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 37 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 38 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 39 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 40 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 41 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 42 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 43 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 44 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 45 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 46 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 47 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 48 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 49 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 50 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 51 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 52 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 53 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 54 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 55 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 56 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 57 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 58 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 59 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 60 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 61 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 62 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 63 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 64 },
					{ LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 65 }
				};
				// The field is assigned only once the dictionary is fully populated, so a later
				// lookup never sees a partly filled table.
				KeywordTables.LookupTable051 = strs;
			}
			int num;
			// An operator name that is not in the table returns here with no state change.
			if (!KeywordTables.LookupTable051.TryGetValue(str5, out num)) {
				return;
			}
			switch (num) {
				case 0: {
					this.SaveGraphicsState();
					return;
				}
				case 1: {
					this.RestoreGraphicsState();
					return;
				}
				case 2: {
					this.SetMatrixFromOperands(A_2);
					// Cases that change the matrix or the text position also set IsDirty to true
					// after the change.
					this.IsDirty = true;
					return;
				}
				case 3: {
					// With an empty nameStack, a graphics state is saved first. That save happens
					// even when the open-path check below then skips applying the transform
					// operands.
					if (this.nameStack.Count == 0) {
						this.SaveGraphicsState();
					}
					if (this.IsPathOpen()) {
						return;
					}
					this.ApplyTransformOperands(A_2);
					return;
				}
				case 4: {
					// Cases 4 and 5 both reset the current and parsed matrices to identity and
					// clear SavedMatrix and IsDirty. Case 4 sets the current matrix through
					// SetCurrentMatrix, while case 5 assigns CurrentMatrix directly and also drops
					// ActiveResources.
					this.SetCurrentMatrix(new System.Drawing.Drawing2D.Matrix());
					this.ParsedMatrix = new System.Drawing.Drawing2D.Matrix();
					this.IsDirty = false;
					this.SavedMatrix = null;
					return;
				}
				case 5: {
					this.ActiveResources = null;
					this.CurrentMatrix = new System.Drawing.Drawing2D.Matrix();
					this.ParsedMatrix = new System.Drawing.Drawing2D.Matrix();
					this.IsDirty = false;
					this.SavedMatrix = null;
					return;
				}
				case 6: {
					this.ApplyHorizontalOffset();
					this.IsDirty = true;
					return;
				}
				case 7:
				case 8:
				case 9: {
					// Drawing happens only when fill or stroke/clip rendering is on and the
					// current layer is visible. IsDirty is set for one particular operator name
					// but is always cleared after DrawFormXObject returns, and
					// HasUnhandledOperator is set on every call that gets past the guards.
					if (!this.FillPending && !this.IsClipping) {
						return;
					}
					if (!this.IsVisible) {
						return;
					}
					if (str1.Trim() == LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey)) {
						this.IsDirty = true;
					}
					this.DrawFormXObject(A_2, str1);
					this.HasUnhandledOperator = true;
					this.IsDirty = false;
					return;
				}
				case 10: {
					this.ShowTextOperands(A_2);
					return;
				}
				// The operand shape picks the behavior. For example, ["/F1","12"] starts with a
				// name and goes to ShowTextOperands. ["10","20"] is a translation. Six operands
				// set the matrix. ["(Hello)"] is drawn when visible and fill or clip is on. Any
				// other shape does nothing. Any exception from these calls is swallowed, so a
				// malformed operand aborts only this operation.
				case 11: {
					try {
						if (A_2.Length == 2 && A_2[0].Length > 0 && A_2[0][0] == '/') {
							this.ShowTextOperands(A_2);
						} else if (A_2.Length == 2) {
							this.ApplyTranslation(A_2, true);
							this.IsDirty = true;
						} else if (A_2.Length == 6) {
							this.SetMatrixFromOperands(A_2);
							this.IsDirty = true;
						} else if (A_2.Length == 1 && A_2[0].Length > 0 && A_2[0][0] == '(' && A_2[0][A_2[0].Length - 1] == ')') {
							if (this.IsVisible && (this.FillPending || this.IsClipping)) {
								this.DrawFormXObject(A_2, str1);
							}
						}
					} catch {
						return;
					}
					return;
				}
				case 12: {
					// Cases 12 and 13 differ only in the flag passed to ApplyTranslation. Case 12
					// matches case 11's two-operand, non-name branch.
					this.ApplyTranslation(A_2, true);
					this.IsDirty = true;
					return;
				}
				case 13: {
					this.ApplyTranslation(A_2, false);
					this.IsDirty = true;
					return;
				}
				case 14: {
					// float.Parse with no culture argument follows the current thread culture. It
					// throws if the operand is not a number, and A_2 must hold at least one
					// element. The same precondition applies to the other A_2[0] parses in this
					// switch, apart from case 42, which checks first.
					this.LineWidth2 = float.Parse(A_2[0]);
					this.IsDirty = true;
					return;
				}
				case 15: {
					this.SetFlatness(A_2);
					this.IsDirty = true;
					return;
				}
				case 16: {
					this.ParseLineWidth(A_2);
					this.IsDirty = true;
					return;
				}
				case 17: {
					this.SetLineWidth(A_2);
					this.IsDirty = true;
					return;
				}
				case 18: {
					// The raw integer is stored even when it matches no listed mode. In that case
					// the default branch leaves the three flags as they were.
					int num1 = int.Parse(A_2[0]);
					this.TextRenderingModeValue = num1;
					LanvoDex.Graphics.TextRenderingMode textRenderingMode = (LanvoDex.Graphics.TextRenderingMode)num1;
					switch (textRenderingMode) {
						case LanvoDex.Graphics.TextRenderingMode.Fill: {
							// Each mode sets FillPending, IsClipping and ClipPending together.
							// Only Clip sets ClipPending, and that makes the next case 31 or case
							// 32 operation skip its drawing once and clear the flag.
							this.ClipPending = false;
							this.FillPending = true;
							this.IsClipping = false;
							return;
						}
						case LanvoDex.Graphics.TextRenderingMode.Stroke: {
							this.ClipPending = false;
							this.FillPending = false;
							this.IsClipping = true;
							return;
						}
						case LanvoDex.Graphics.TextRenderingMode.FillStroke: {
							this.ClipPending = false;
							this.FillPending = true;
							this.IsClipping = true;
							return;
						}
						case LanvoDex.Graphics.TextRenderingMode.None: {
							this.ClipPending = false;
							this.FillPending = false;
							this.IsClipping = false;
							return;
						}
						case LanvoDex.Graphics.TextRenderingMode.ClipFill: {
							this.FillPending = true;
							this.IsClipping = false;
							this.ClipPending = false;
							return;
						}
						case LanvoDex.Graphics.TextRenderingMode.ClipStroke: {
							this.FillPending = false;
							this.IsClipping = true;
							this.ClipPending = false;
							return;
						}
						case LanvoDex.Graphics.TextRenderingMode.ClipFillStroke: {
							this.ClipPending = false;
							this.FillPending = true;
							this.IsClipping = true;
							return;
						}
						case LanvoDex.Graphics.TextRenderingMode.Clip: {
							this.ClipPending = true;
							this.FillPending = true;
							this.IsClipping = true;
							return;
						}
						default: {
							return;
						}
					}
				}
				case 19: {
					// Cases 19 and 20 take a color space parsed from the operands, for stroke and
					// fill respectively, without applying a color.
					this.DrawState().SetStrokeColorSpace(this.ParseColorSpace(A_2));
					return;
				}
				case 20: {
					this.DrawState().SetFillColorSpace(this.ParseColorSpace(A_2));
					return;
				}
				case 21: {
					// The RGB stroke space is installed first, so ApplyColorOperator reads back
					// that new space rather than the previous one. Cases 22, 27, 28, 29 and 30
					// follow the same set-then-apply order, with Gray or a space looked up by
					// name.
					this.DrawState().SetStrokeColorSpace(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB));
					this.ApplyColorOperator(A_2, LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), this.DrawState().GetStrokeColorSpace());
					return;
				}
				case 22: {
					this.DrawState().SetFillColorSpace(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB));
					this.ApplyColorOperator(A_2, LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), this.DrawState().GetFillColorSpace());
					return;
				}
				case 23:
				case 24: {
					// Cases 23 to 26 apply a color in whatever stroke or fill space is already
					// current, without replacing it.
					this.ApplyColorOperator(A_2, LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), this.DrawState().GetStrokeColorSpace());
					return;
				}
				case 25:
				case 26: {
					this.ApplyColorOperator(A_2, LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), this.DrawState().GetFillColorSpace());
					return;
				}
				case 27: {
					this.DrawState().SetStrokeColorSpace(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.Gray));
					this.ApplyColorOperator(A_2, LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), this.DrawState().GetStrokeColorSpace());
					return;
				}
				case 28: {
					this.DrawState().SetFillColorSpace(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.Gray));
					this.ApplyColorOperator(A_2, LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), this.DrawState().GetFillColorSpace());
					return;
				}
				case 29: {
					this.DrawState().SetStrokeColorSpace(LanvoDex.General.Render.ColorSpace.PDFColorSpace.GetColorSpace(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey)));
					this.ApplyColorOperator(A_2, LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), this.DrawState().GetStrokeColorSpace());
					return;
				}
				case 30: {
					this.DrawState().SetFillColorSpace(LanvoDex.General.Render.ColorSpace.PDFColorSpace.GetColorSpace(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey)));
					this.ApplyColorOperator(A_2, LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), this.DrawState().GetFillColorSpace());
					return;
				}
				case 31: {
					// The canvas state is saved before the one-unit shift, along x when inverted
					// and along y otherwise, and restored afterwards. The shift and any transform
					// or clip changes made while drawing therefore do not carry over to later
					// operations.
					System.Drawing.Drawing2D.GraphicsState state = this.Canvas().Save();
					if (this.IsInverted) {
						this.Canvas().TranslateTransform(-1f, 0f);
					} else {
						this.Canvas().TranslateTransform(0f, -1f);
					}
					if (this.ClipPending) {
						this.ClipPending = false;
					} else if (this.IsType3Font) {
						// The stream is cast to PdfDictionary, which throws if it is some other
						// type. The Type 3 path keeps the graphics object that the call returns,
						// and when that object is non-null it shares this renderer's
						// ContentElements.
						this.Type3Graphics = ContentOperator.DrawType3Image(this, this.Canvas(), (PdfDictionary)stream, this.Type3Graphics);
						if (this.Type3Graphics != null) {
							this.Type3Graphics.ContentElements = this.ContentElements;
						}
					} else {
						ContentOperator.DrawImage(this, this.Canvas(), (PdfDictionary)stream);
					}
					this.Canvas().Restore(state);
					return;
				}
				case 32: {
					// A pending clip-only text mode consumes this operation: the flag is cleared
					// and nothing is applied, even when the layer is visible.
					if (this.ClipPending) {
						this.ClipPending = false;
						return;
					}
					if (!this.IsVisible) {
						return;
					}
					this.ApplyStateOperator(A_2);
					return;
				}
				case 33: {
					// The rectangle always joins the current path. It also becomes the clip
					// rectangle only when the field type is Tx.
					this.AddRectangleSegment(A_2);
					if (this.FieldType() != LanvoDex.General.FormFieldFTType.Tx) {
						return;
					}
					this.SetClipRect(A_2);
					return;
				}
				case 34: {
					this.SetDashArray(A_2);
					return;
				}
				case 35: {
					this.WalkResourceDictionary(A_2);
					return;
				}
				case 36: {
					// Cases 36 and 46 close the path even on a hidden layer, so the path geometry
					// stays consistent whether or not anything is painted. Case 37 closes and
					// fills without checking IsVisible.
					this.ClosePath();
					if (!this.IsVisible) {
						return;
					}
					this.FillPathWithPaint(System.Drawing.Drawing2D.FillMode.Winding);
					return;
				}
				case 37: {
					this.ClosePath();
					this.FillPathWithPaint(System.Drawing.Drawing2D.FillMode.Alternate);
					return;
				}
				case 38: {
					if (!this.IsVisible) {
						return;
					}
					this.FillPathWithPaint(System.Drawing.Drawing2D.FillMode.Winding);
					return;
				}
				case 39: {
					if (!this.IsVisible) {
						return;
					}
					this.FillPathWithPaint(System.Drawing.Drawing2D.FillMode.Alternate);
					return;
				}
				case 40: {
					// The current path is replaced by a new, empty one.
					this.CurrentPath2(new System.Drawing.Drawing2D.GraphicsPath());
					return;
				}
				case 42: {
					// This is the only case here that checks for missing operands before parsing.
					// An empty or null operand array leaves TextRise unchanged.
					if (A_2 == null || A_2.Length <= 0) {
						return;
					}
					this.TextRise = float.Parse(A_2[0]);
					return;
				}
				case 43: {
					// Case 43 intersects the clip only when the path has points. Case 44
					// intersects unconditionally, and intersecting with an empty path leaves an
					// empty clip region.
					this.CurrentPath2().FillMode = System.Drawing.Drawing2D.FillMode.Winding;
					if (this.CurrentPath2().PointCount <= 0) {
						return;
					}
					this.Canvas().SetClip(this.CurrentPath2(), System.Drawing.Drawing2D.CombineMode.Intersect);
					return;
				}
				case 44: {
					this.CurrentPath2().FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
					this.Canvas().SetClip(this.CurrentPath2(), System.Drawing.Drawing2D.CombineMode.Intersect);
					return;
				}
				case 45: {
					if (!this.IsVisible) {
						return;
					}
					this.StrokePath(System.Drawing.Drawing2D.FillMode.Winding);
					return;
				}
				case 46: {
					this.ClosePath();
					if (!this.IsVisible) {
						return;
					}
					this.StrokePath(System.Drawing.Drawing2D.FillMode.Winding);
					return;
				}
				case 47: {
					if (this.IsVisible) {
						this.FillPathWithPattern(System.Drawing.Drawing2D.FillMode.Alternate);
					}
					// The current point is reset to empty after a pattern fill, whether or not the
					// layer was visible and the fill ran.
					this.CurrentPoint(System.Drawing.PointF.Empty);
					return;
				}
				case 48:
				case 49: {
					if (this.IsVisible) {
						this.FillPathWithPattern(System.Drawing.Drawing2D.FillMode.Winding);
					}
					this.CurrentPoint(System.Drawing.PointF.Empty);
					return;
				}
				case 50: {
					this.AddBezierFromCurrentPoint(A_2);
					return;
				}
				case 51: {
					this.AddBezierToEndpoint(A_2);
					return;
				}
				case 52: {
					this.ClosePath();
					return;
				}
				case 53: {
					this.ProcessPathCommand(A_2);
					return;
				}
				case 54: {
					this.AddBezierCurve(A_2);
					return;
				}
				case 55: {
					this.AddLineSegment(A_2);
					return;
				}
				case 56: {
					if (!this.IsVisible) {
						return;
					}
					this.PaintShading(A_2);
					return;
				}
				case 57:
				case 58: {
					// Each layer-begin operation pushes its definition, and visibility follows
					// that layer's Displayed flag. FindLayerDefine must return a non-null value,
					// or reading Displayed throws.
					LanvoDex.PageLayerDefine layerDefine = this.FindLayerDefine(A_2);
					this.LayerStack.Add(layerDefine);
					this.IsVisible = layerDefine.Displayed;
					return;
				}
				case 59: {
					// Popping is guarded against an empty stack, and visibility falls back to the
					// new top layer or to true. For example, push hidden A, then shown B, and
					// IsVisible is true. The first pop makes it false, the second makes it true
					// again, and a third pop does nothing and still yields true.
					if (this.LayerStack.Count > 0) {
						this.LayerStack.RemoveAt(this.LayerStack.Count - 1);
					}
					if (this.LayerStack.Count != 0) {
						this.IsVisible = this.LayerStack[this.LayerStack.Count - 1].Displayed;
					} else {
						this.IsVisible = true;
					}
					return;
				}
				case 60: {
					if (this.CurrentMatrix == null) {
						return;
					}
					// A nonzero value is remembered and applied, and zero undoes the last
					// remembered value. For example, "5" translates by 5 and stores 5. A following
					// "0" translates by -5 and stores 0, and another "0" then translates by 0.
					float length = float.Parse(A_2[0]);
					if (length != 0f) {
						this.SavedOffset = length;
					} else {
						length = -this.SavedOffset;
						this.SavedOffset = 0f;
					}
					this.CurrentMatrix.Translate(0f, length);
					this.SetCurrentMatrix(this.CurrentMatrix);
					this.IsDirty = true;
					return;
				}
				case 61: {
					// Values 0, 1 and 2 select the flat, round and square caps. Any other integer
					// leaves lineCap unchanged, and non-integer text makes int.Parse throw.
					int num4 = int.Parse(A_2[0]);
					switch (num4) {
						case 0: {
							this.lineCap = System.Drawing.Drawing2D.LineCap.Flat;
							return;
						}
						case 1: {
							this.lineCap = System.Drawing.Drawing2D.LineCap.Round;
							return;
						}
						case 2: {
							this.lineCap = System.Drawing.Drawing2D.LineCap.Square;
							return;
						}
						default: {
							return;
						}
					}
				}
				case 62: {
					// Values 0, 1 and 2 select the miter, round and bevel joins. Other integers
					// leave lineJoin unchanged.
					int num5 = int.Parse(A_2[0]);
					switch (num5) {
						case 0: {
							this.lineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
							return;
						}
						case 1: {
							this.lineJoin = System.Drawing.Drawing2D.LineJoin.Round;
							return;
						}
						case 2: {
							this.lineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
							return;
						}
						default: {
							return;
						}
					}
				}
				case 63: {
					// The parsed value replaces CharSpacing outright rather than adding to it.
					this.CharSpacing = float.Parse(A_2[0]);
					return;
				}
				default: {
					return;
				}
			}
		}
}
