/*
 * Paints the current GDI+ path built by the renderer and turns PDF-style dash operands into GDI+
 * pen dash settings. StrokePath, FillPathWithPaint and FillPathWithPattern each paint
 * CurrentPath2() and then reset it, so the next path starts empty. The stroking methods build a
 * pen from lineCap, lineJoin, TextRise and CharSpacing, and pass it through ApplyDashStyle when
 * PendingOperands is set. Exceptions thrown while painting are caught and discarded. fillBrush is
 * shared state: FillPathWithPattern disposes and clears it after one fill, while FillPathWithPaint
 * leaves it set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.ColorSpace;

internal partial class ContentStreamRenderer : IDisposable, IPageStyle
{
		private void StrokePath(FillMode fillMode)
		{
			// The pen is disposed in the finally block, including on the early return when there
			// is no path.
			Pen pen = new Pen(this.FillColor());
			pen.Width = this.TextRise;
			pen.StartCap = this.lineCap;
			pen.EndCap = this.lineCap;
			pen.LineJoin = this.lineJoin;
			pen.MiterLimit = this.CharSpacing;
			try
			{
				if (this.PendingOperands != null)
				{
					this.ApplyDashStyle(pen);
				}
				if (this.CurrentPath2() == null)
				{
					return;
				}
				try
				{
					if (this.CurrentPath2().PointCount != 0)
					{
						// A two-point path whose bounds equal RectangleF.Empty (zero location and
						// zero size) is drawn as a filled dot instead of a path. Its diameter is
						// the pen width, rounded by Convert.ToInt32, which rounds halves to even,
						// so a width of 2.5 gives 2.
						if (this.CurrentPath2().GetBounds() == RectangleF.Empty && this.CurrentPath2().PointCount == 2)
						{
							Rectangle rectangle = new Rectangle(Convert.ToInt32(this.CurrentPath2().PathPoints[0].X), Convert.ToInt32(this.CurrentPath2().PathPoints[0].Y), Convert.ToInt32(pen.Width), Convert.ToInt32(pen.Width));
							SolidBrush solidBrush = new SolidBrush(pen.Color);
							try
							{
								this.Canvas().FillEllipse(solidBrush, rectangle);
							}
							finally
							{
								if (solidBrush != null)
								{
									solidBrush.Dispose();
								}
							}
						}
						else
						{
							this.CurrentPath2().FillMode = fillMode;
							this.Canvas().DrawPath(pen, this.CurrentPath2());
						}
					}
				}
				catch (Exception)
				{
				}
				// The path is reset even when drawing threw, because the reset comes after the
				// catch.
				this.CurrentPath2().Reset();
			}
			finally
			{
				pen.Dispose();
			}
		}

		/// <summary>
		/// The pattern is applied only when ParseDashArray produces an array. A null result means
		/// the dash has no gaps and the pen stays solid.
		/// </summary>
		private void ApplyDashStyle(Pen pen)
		{
			float[] dashArray = null;
			float dashOffset = 0f;
			this.ParseDashArray(ref dashArray, ref dashOffset);
			if (dashArray != null)
			{
				this.SetDashPattern(dashArray, dashOffset, pen);
			}
		}

		/// <summary>
		/// Reads PendingOperands[0] as a bracketed list such as "[3 2]" and PendingOperands[1], if
		/// present, as the phase. float.Parse throws on text it cannot parse.
		/// </summary>
		private void ParseDashArray(ref float[] dashArray, ref float dashOffset)
		{
			string text = this.PendingOperands[0].TrimStart(new char[]
			{
				'['
			});
			string[] array = text.TrimEnd(new char[]
			{
				']'
			}).Replace(LanvoDex.Actions.PdfNamedAction.b("", 9), LanvoDex.Actions.PdfNamedAction.b("", 9)).Split(new char[]
			{
				' '
			});
			List<float> list = new List<float>();
			for (int i = 0; i < array.Length; i++)
			{
				string part = array[i];
				if (part != "")
				{
					list.Add(float.Parse(part));
				}
			}
			// An odd-length list gets its last value repeated, so [1 2 3] becomes [1 2 3 3]. This
			// keeps entries in dash/gap pairs.
			if (list.Count % 2 == 1)
			{
				list.Add(list[list.Count - 1]);
			}
			dashArray = list.ToArray();
			if (this.PendingOperands.Length == 2)
			{
				dashOffset = float.Parse(this.PendingOperands[1]);
			}
			else
			{
				dashOffset = 0f;
			}
			float[] dashes = dashArray;
			// The gap total is taken before any merging. A total of zero makes the method return
			// null.
			float gapTotal = 0f;
			for (int i = 0; i < dashes.Length; i++)
			{
				if (i % 2 == 1)
				{
					gapTotal += dashes[i];
				}
			}
			// Each zero-length gap at an odd index is removed by merging its two neighbouring
			// dashes. For example, [2 0 3 1] becomes [5 1]. The index does not advance after a
			// merge, so the merged entry is checked again.
			int index = 1;
			while (index < dashes.Length - 1)
			{
				if (dashes[index] == 0f)
				{
					float merged = dashes[index - 1] + dashes[index + 1];
					float[] shorter = new float[dashes.Length - 2];
					Array.Copy(dashes, 0, shorter, 0, index - 1);
					shorter[index - 1] = merged;
					if (index + 2 < dashes.Length)
					{
						Array.Copy(dashes, index + 2, shorter, index, shorter.Length - index);
					}
					dashes = shorter;
				}
				else
				{
					index += 2;
				}
			}
			// A trailing zero gap is handled differently. The last dash is folded into the first
			// slot of the final pair, and its length is added to the phase. For example, [2 1 3 0]
			// becomes [5 1] with the offset increased by 3. This branch is reached only with at
			// least four entries, because a two-entry array with a zero gap has a gap total of
			// zero.
			if (dashes.Length > 0 && dashes[dashes.Length - 1] == 0f && gapTotal != 0f)
			{
				dashOffset += dashes[dashes.Length - 2];
				float[] trimmed = new float[dashes.Length - 2];
				float joined = dashes[dashes.Length - 4] + dashes[dashes.Length - 2];
				Array.Copy(dashes, 0, trimmed, 0, dashes.Length - 4);
				trimmed[dashes.Length - 4] = joined;
				trimmed[trimmed.Length - 1] = dashes[dashes.Length - 3];
				dashes = trimmed;
			}
			if (gapTotal == 0f)
			{
				dashArray = null;
			}
			else
			{
				dashArray = dashes;
			}
		}

		/// <summary>
		/// GDI+ dash entries are multiples of the pen width, so each length is divided by the
		/// width. This method mutates the passed array in place.
		/// </summary>
		private void SetDashPattern(float[] dashes, float dashOffset, Pen pen)
		{
			// A zero width is replaced with 72 / DpiX. This also prevents division by zero in the
			// scaling below.
			if (pen.Width == 0f)
			{
				pen.Width = 72f / this.Canvas().DpiX;
			}
			// Transforming a vertical segment of pen-width length and measuring it gives the pen
			// width after the canvas transform, held in value.
			PointF[] array = new PointF[]
			{
				new PointF(0f, 0f),
				new PointF(0f, pen.Width)
			};
			this.Canvas().Transform.TransformPoints(array);
			float value = (float)Math.Sqrt(Math.Pow((double)(array[0].X - array[1].X), 2.0) + Math.Pow((double)(array[0].Y - array[1].Y), 2.0));
			float num = 72f / this.Canvas().DpiX;
			for (int i = 0; i < dashes.Length; i++)
			{
				// With a non-flat cap, each gap shrinks by the pen width, clamped at zero. For
				// example, width 2 and gap 4 gives 2.
				if (i % 2 == 1 && this.lineCap != LineCap.Flat)
				{
					if (dashes[i] - pen.Width > 0f)
					{
						dashes[i] = dashes[i] - pen.Width;
					}
					else
					{
						dashes[i] = 0f;
					}
				}
				if (dashes[i] != 0f)
				{
					// When the transformed width is below 72 / DpiX, the length is scaled by value
					// / (pen.Width * num) instead of 1 / pen.Width. With an identity transform,
					// width 2 and 96 DPI, num is 0.75 and value is 2, so a dash of 6 becomes 3.
					if (value < num)
					{
						dashes[i] = dashes[i] * (value / pen.Width) / num;
					}
					else
					{
						dashes[i] = dashes[i] / pen.Width;
					}
				}
				else
				{
					// Zero entries become num / (value / pen.Width), so no dash or gap is left at
					// length zero.
					dashes[i] = num / (value / pen.Width);
				}
			}
			// The dash cap is Round only when lineCap is Round. Every other cap maps to Flat.
			DashCap dashCap = (this.lineCap == LineCap.Round) ? DashCap.Round : DashCap.Flat;
			pen.DashPattern = dashes;
			pen.DashOffset = dashOffset;
			pen.DashCap = dashCap;
		}

		private void FillPathWithPaint(FillMode fillMode)
		{
			Pen pen = new Pen(this.FillColor());
			pen.Width = this.TextRise;
			pen.StartCap = this.lineCap;
			pen.EndCap = this.lineCap;
			pen.LineJoin = this.lineJoin;
			pen.MiterLimit = this.CharSpacing;
			if (this.PendingOperands != null)
			{
				this.ApplyDashStyle(pen);
			}
			// The solid brush uses get_Tint(). It is used whenever DrawState().qfu() is non-null
			// or no fillBrush is set.
			SolidBrush solidBrush = new SolidBrush(this.get_Tint());
			if (this.CurrentPath2() != null)
			{
				try
				{
					this.CurrentPath2().FillMode = fillMode;
					if (this.DrawState().qfu() != null || this.fillBrush == null)
					{
						this.Canvas().FillPath(solidBrush, this.CurrentPath2());
					}
					else
					{
						if (this.fillBrush is LinearGradientBrush)
						{
							LinearGradientBrush linearGradientBrush = this.fillBrush as LinearGradientBrush;
							Matrix matrix = linearGradientBrush.Transform;
							// Elements[4] is the matrix's x translation. When the gradient's
							// translation is smaller than the graphics translation, it is replaced
							// by their difference. For example, a brush dx of 10 and a graphics dx
							// of 50 give 40.
							if (matrix.Elements[4] < this.graphics.Transform.Elements[4])
							{
								linearGradientBrush.Transform = new Matrix(matrix.Elements[0], matrix.Elements[1], matrix.Elements[2], matrix.Elements[3], this.graphics.Transform.Elements[4] - matrix.Elements[4], matrix.Elements[5]);
							}
						}
						this.graphics.FillPath(this.fillBrush, this.CurrentPath2());
					}
					// After the fill, the same path is always stroked with the dashed pen.
					this.Canvas().DrawPath(pen, this.CurrentPath2());
				}
				catch
				{
				}
				this.CurrentPath2().Reset();
			}
			// Neither fillBrush nor the pen's dash state is cleared here. The pen and brush are
			// disposed outside any finally block.
			pen.Dispose();
			solidBrush.Dispose();
		}

		private void FillPathWithPattern(FillMode fillMode)
		{
			if (this.CurrentPath2() == null)
			{
				return;
			}
			try
			{
				this.CurrentPath2().FillMode = fillMode;
				Color color = this.get_Tint();
				bool painted = false;
				// The fill counts as already painted when the graphics dictionary maps the checked
				// key to a matching name and TextContent is non-empty and differs from that
				// string. In that case nothing further is drawn unless fillBrush is set.
				if (this.GraphicsDictionary != null && this.GraphicsDictionary.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 12)) && this.GraphicsDictionary.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 12)))
				{
					PdfObject value = this.GraphicsDictionary.kiu(LanvoDex.Actions.PdfNamedAction.b("", 12));
					if (value is PdfName && ((PdfName)value).aeee() == LanvoDex.Actions.PdfNamedAction.b("", 12) && this.TextContent != "" && this.TextContent != LanvoDex.Actions.PdfNamedAction.b("", 12))
					{
						painted = true;
					}
				}
				if (this.fillBrush != null)
				{
					if (this.fillBrush is LinearGradientBrush)
					{
						LinearGradientBrush linearGradientBrush = this.fillBrush as LinearGradientBrush;
						// For gradient and texture brushes, baseTransform is appended to the
						// brush. The canvas is switched to identity and the path is moved into
						// device space with the saved canvas transform. After the fill, both the
						// brush and canvas transforms are restored.
						Matrix transform = this.Canvas().Transform;
						Matrix transform2 = linearGradientBrush.Transform;
						linearGradientBrush.MultiplyTransform(this.baseTransform, MatrixOrder.Append);
						this.Canvas().Transform = new Matrix();
						this.CurrentPath2().Transform(transform);
						this.Canvas().FillPath(linearGradientBrush, this.CurrentPath2());
						linearGradientBrush.Transform = transform2;
						this.Canvas().Transform = transform;
					}
					else if (this.fillBrush is TextureBrush)
					{
						TextureBrush textureBrush = this.fillBrush as TextureBrush;
						Matrix transform3 = this.Canvas().Transform;
						Matrix transform4 = textureBrush.Transform;
						textureBrush.MultiplyTransform(this.baseTransform, MatrixOrder.Append);
						this.Canvas().Transform = new Matrix();
						this.CurrentPath2().Transform(transform3);
						this.Canvas().FillPath(textureBrush, this.CurrentPath2());
						textureBrush.Transform = transform4;
						this.Canvas().Transform = transform3;
					}
					else if (this.fillBrush is HatchBrush)
					{
						this.Canvas().FillPath(this.fillBrush, this.CurrentPath2());
					}
					else
					{
						this.Canvas().FillPath(this.fillBrush, this.CurrentPath2());
					}
					// The brush is used for a single fill and then disposed and cleared, so a
					// later fill falls back to the tint unless a new brush is set.
					this.fillBrush.Dispose();
					this.fillBrush = null;
					painted = true;
				}
				if (!painted)
				{
					if (this.IsCustomColor)
					{
						// For custom colours, alpha is the smaller of Opacity and AlphaScale. For
						// example, 200 and 128 give 128.
						int alpha = Math.Min(this.Opacity, this.AlphaScale);
						Brush brush = new SolidBrush(Color.FromArgb(alpha, color));
						this.Canvas().FillPath(brush, this.CurrentPath2());
					}
					else
					{
						this.Canvas().FillPath(new Pen(color).Brush, this.CurrentPath2());
					}
				}
			}
			catch (Exception)
			{
			}
			// The path is reset after the catch, so it is cleared even when filling threw.
			this.CurrentPath2().Reset();
		}

		private void ParseLineWidth(string[] operands)
		{
			// Throws when operands is empty or its first entry is not a number.
			this.WordSpacing = float.Parse(operands[0]);
		}

		private PDFColorSpace ParseColorSpace(string[] operands)
		{
			string text = operands[0];
			// A fixed substring is removed from the operand before it is turned into a PdfName.
			text = text.Replace(LanvoDex.Actions.PdfNamedAction.b("Th02_FKZ8E0PO_JmxHOOvwlSbcZ25iIKt3dV5OJhg4JyBKMjHvy_ZR8BC7thcmdBdt3nme9X6ARNVpD7NlMnFRRRJBiPJ9QN7J6W2foIyiPfD0Zb92n4ezXEwyt1ryAqnvwAefiDu9r8zKJ7ZMqDNBkySPez0r7I1l7YODhITljmAyodarBVGvAtA5agrDgfPwSgl2SmuqLasJR7lwqIAaOucj_ZOMMluahbVpDFxa3ojC3YDpj3hleiqMyUeAPJ5jdOXxUnXPdEnD9QDc5YH4T2KFparrBtd6ca8zvMkwbAw0dnWTNvVKM.Cuv0BoNFx9rDMgawMJfYqMbe8QwhFzmO1HVG2qkTAz9BHcxrygWNlvRJuMLy9MXkDo253GL4ifevqDl381WViU56QqHJizVEVX_WapQbcOKoF97G41NcriaNmUBbJM0fFyNv2ofbvEX9G61PSe8oV04vJWLfQKCEAIYpeSl7WoRCl9ylCxWKscFfQfuAHfQ2mCYSuw9NzzI_d0CGloKYzMIRvRPDVCntbK7j3x_jJE4UVsMBEckvOD6k2EV5ZNrb55spmUaAOkM2zSCHdWaUBaajDAdi0Wfj24r6enIrqtL6yqdX.QIKrj6PDoyCPALWrWEQ2CVJbqxvD4WUd6WjMhwJ2zzU7TBrOXA6WcO8v1e.Ju_DXI2X8qarESgv5GINWPWBWYawZ1RFwR0DveXDgvTtwzkjiAzdfmKukpOgiYkoTYNoJElF11IonnyMkJ9qpgixb5Pgni3TnkBS_aYd8KpPEUTgkiDXp7lyDMErZ8q6y_NzvcvW1Nsls7wVfqzeNbipRI7kK6Si2.BKnJunJ5e5OhyDGXf93n816DkVrzPggYK5mjLzhTO.QttEBZE200agLXlLesBgM2DMFqrcSqGZtd8hbTttTaGMpGchfjqw40FdUeIc5_1sCkbQcrW4ozUh1CV3wi1bMDUVmidIre5pvtFsk3nbD9qVBwz5Jp0nK1Zmr3GjK55Ig2fV_BycczYafBnVnntpXa9r0DDGrbLavwLgmN5jYLq8yh7znTgpbHa2AvpFQdtUwD.KqDWuG4CauvIJt0rVNfZLg9LocVk0ohGqEXXsIREFOumN1FJi8dYveg7rejG5UhNHK4yciF2kCoI2wBbxRHVr4NDbyCAkuU4ZFQMp70iFGgoAY6C5RIciPo0y7DMlZ5xSqPcO_fnUzkeEcZD9j21o4Kp9FS8GBcMYHhaGT__OCEoc3JgIGu.QRM717gINYA_mQueJ4lXeloq6sEd08sONCHeWoMfXO91L5cIAqXEuaGXkSkc1XXWoBCHjXRYk87fzTVF_vBt5ONZVxOZf1xfNDcaLfHh0y_NqPMO_QIuItPtBXz_YiBuGvFS4q5qTvcbIHAhQz5InHxDKdsFrc_j5f0gScyLtBEJxzj21BJeuPpNQNWBFOvdDZOy1OUC1k4BPvaI9qM1bUHiD_CsrqjPlnx7DD5naVpKhDGyYFfvdBmYC9.W4C7rk4tDVeRhDNa_V_sUjwOWisLkzra20xNDc6INU8MyXEXiQBfMAkAWdzdlwaDKwmm5IuDEqqTaUPizYvWHQ_LQuleqx2zh37OQDfTOl5aRhuhF8ps02GKDvGU6LA1CrEWGMdI48cqEm3txwkxyaHA6ZdVDR8Ygav01eSAR77E7S_XoURoqT8rqwhswxLHEfKKjk8wVPp3J4ah5huvfHoXVew24gWyzWxQSIL75UX394KauUarFSdw2z34LNGjalCcVxEjrWqtB3zVITrY24RKC.YMQSE73fVS9B9o6GP7JEEBMPgcmCIp5Ry3JAEZqSYYagJoynrBI9.8ISJT_cgbclR2p20ZalDeCr6eE9zYwATYOVyrKeviKAh08LizYR0rbowFkJfvIqANR3gG2AqHW.6J3t7Vy3uXPfj1emFULiDImxuRzzpVSBdtoXuxZfCAJdOWjPT35KhYMGo0uvSab6uGgjzzh2oGhdRldIL4.xEsGltI4x4JJYFZWK8P6sn7ugkq59Rfo5ZDSmAIZwpDa3.7.zQwQk5mhPVnvCZ0BtMW9bwRk4YUPaZhBMi8QHvTAPFq3AmJzUwQCgGHVnD84XU3tLODKjKsxZK6dYQuexCBYNvUD3agwYC4uUYtZgUhGv6MtwXrGTWBTzE9YgXACX5iApCJqvQ3mY.DA0uaw3sFYUyMxrBbhgb_2zdwoBp8UnHhCVYySZrK0BLgUiMY4Ia7tbZUz9fRVaxpz042wvdfC2OSyhWBo49GSkneQAhHg3dZk9h9q3C5bJ63xPZaj8yH6_UNuRhVEq5cKaRQtK6sLjWiD4gF8hhRMkYq6ZytKdK8K0gdquMmxt0xiKM1_JwlPzPhbDGTPrm3QxHCIOdo2hJ3qy1vfclhLrBRv_DqLFdDcH5sqzNIEO2zN1pDRllYNWyPmMWKmQr3LNLYXGtRJC.zh5wVOvB6oRP3jxIqkRlQF.a22oYSaDbO1No5ZZIt7LCSEJGOpnpNvRYuNe2yOqKCL9qDWiUjTe96snpj5.9MW6aiGVLfr7Ozz.WFiRg8vCPj_83ICswq_GnattPctMjUyXxt2jqdf81jU6WEiBTKFvmzGm0PoffQ94zXx5buu58C::", 12), string.Empty);
			PDFColorSpace colorSpace = null;
			try
			{
				// The name is resolved against the page resources, this.resources and
				// inheritedResources. Any exception leaves the result null, so callers must handle
				// a null colour space.
				colorSpace = PDFColorSpace.gau(new PdfName(text), (PdfDictionary)this.page.zvj().GetResources(), this.resources, this.inheritedResources);
			}
			catch (Exception)
			{
			}
			return colorSpace;
		}
	}
