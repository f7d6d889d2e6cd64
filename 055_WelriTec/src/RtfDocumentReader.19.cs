/*
 * Applies RTF shape and text-box property name/value pairs to the reader's current picture or
 * shape object. Each method turns the property name into an integer through a static keyword
 * table, then switches on that integer. The table is built on first use and cached on
 * KeywordTable, and names missing from it are ignored. Values arrive as strings and are parsed per
 * case, some through ParseTwipsToPoints, and several cases also read the current section's page
 * size. Both methods share the isVerticalOriginSet and isHorizontalOriginSet flags, and the
 * text-box path redirects the reader's current body and paragraph into a new TextBox.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RtfDocumentReader : IDisposable
    {
        /// <summary>
        /// Does nothing unless hasPicture is set, so properties only reach currentPicture while a
        /// picture is active. Cases 0 and 1 clear the flag, and every later property is then
        /// dropped until something sets it again.
        /// </summary>
        private void ApplyShapeProperty(string prefix, string name, string value)
		{
			string keyword;

			int index;

			if (!this.hasPicture)
			{
				return;
			}
			keyword = name;
			if (keyword == null)
			{
				return;
			}
			// The table is static, so one instance is shared by all readers and built only on the
			// first call that finds it null; the number passed to the constructor is just the
			// initial capacity.
			if (KeywordTable.ShapeKeywords == null)
			{
				Dictionary<string, int> strs = new Dictionary<string, int>(32)
				{
					{ "", 0 },
					{ "-1", 1 },
					{ "", 2 },
					{ "", 3 },
					{ "", 4 },
					{ "", 5 },
					{ "", 6 },
					{ "", 7 },
					{ "", 8 },
					{ "", 9 },
					{ "", 10 },
					{ "", 11 },
					{ "", 12 },
					{ "", 13 },
					{ "", 14 },
					{ "", 15 },
					{ "", 16 },
					{ "", 17 },
					{ "", 18 },
					{ "", 19 },
					{ "", 20 },
					{ "", 21 },
					{ "", 22 },
					{ "", 23 },
					{ "", 24 },
					{ "", 25 },
					{ "", 26 },
					{ "", 27 },
					{ "", 28 },
					{ "", 29 },
					{ "", 30 },
					{ "", 31 }
				};
				KeywordTable.ShapeKeywords = strs;
			}
			// An unknown property name returns quietly instead of throwing, so unsupported shape
			// properties are skipped.
			if (!KeywordTable.ShapeKeywords.TryGetValue(keyword, out index))
			{
				return;
			}
			switch (index)
			{
				case 0:
				{
					this.hasPicture = false;
					return;
				}
				case 1:
				{
					this.hasPicture = false;
					return;
				}
				case 2:
				{
					this.hasPicture = true;
					return;
				}
				case 3:
				{
					// Height and Top take the value as a plain number through Convert.ToSingle,
					// while Width and Left below go through ParseTwipsToPoints.
					this.currentPicture.SetHeight(Convert.ToSingle(value));
					return;
				}
				case 4:
				{
					this.currentPicture.SetTop(Convert.ToSingle(value));
					return;
				}
				case 5:
				{
					this.currentPicture.SetWidth(ParseTwipsToPoints(value));
					return;
				}
				case 6:
				{
					this.currentPicture.SetLeft(ParseTwipsToPoints(value));
					return;
				}
				case 7:
				{
					this.currentPicture.ZOrder = Convert.ToInt32(value);
					if (this.GetCurrentSection() == null || this.GetCurrentSection().PageSetup == null)
					{
						return;
					}
					if (this.currentPicture.GetWidth() != 0f)
					{
						return;
					}
					float width = Convert.ToInt32(value);
					if (width > this.GetCurrentSection().PageSetup.PageSize.Width)
					{
						this.currentPicture.SetWidth(this.GetCurrentSection().PageSetup.PageSize.Width);
					}
					return;
				}
				case 8:
				{
					this.currentPicture.Id = Convert.ToInt32(value);
					if (this.GetCurrentSection() == null || this.GetCurrentSection().PageSetup == null)
					{
						return;
					}
					if (this.currentPicture.GetLeft() != 0f)
					{
						return;
					}
					float height = Convert.ToInt32(value);
					if (height > this.GetCurrentSection().PageSetup.PageSize.Height)
					{
						this.currentPicture.SetLeft(this.GetCurrentSection().PageSetup.PageSize.Height);
					}
					return;
				}
				case 9:
				{
					// long.Parse throws on a null, empty or non-numeric value, unlike
					// Convert.ToInt32, which returns 0 for null.
					this.currentPicture.Ticks = long.Parse(value);
					return;
				}
				case 10:
				{
					// Only codes 1 to 5 map to a wrapping style, so "3" gives InFrontOfText. Codes
					// such as 0 or 6 leave the current style unchanged, and a null value also
					// lands there because Convert.ToInt32 returns 0 for it.
					switch (Convert.ToInt32(value))
					{
						case 1:
						{
							this.currentPicture.WrappingStyle = WelriTec.Documents.TextWrappingStyle.TopAndBottom;
							return;
						}
						case 2:
						{
							this.currentPicture.WrappingStyle = WelriTec.Documents.TextWrappingStyle.Square;
							return;
						}
						case 3:
						{
							this.currentPicture.WrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
							return;
						}
						case 4:
						{
							this.currentPicture.WrappingStyle = WelriTec.Documents.TextWrappingStyle.Tight;
							return;
						}
						case 5:
						{
							this.currentPicture.WrappingStyle = WelriTec.Documents.TextWrappingStyle.Through;
							return;
						}
						default:
						{
							return;
						}
					}
				}
				case 11:
				{
					// Codes 0 to 3 map to a wrapping side, so "2" gives Right; any other code
					// leaves WrappingType unchanged.
					switch (Convert.ToInt32(value))
					{
						case 0:
						{
							this.currentPicture.WrappingType = WelriTec.Documents.TextWrappingType.Both;
							return;
						}
						case 1:
						{
							this.currentPicture.WrappingType = WelriTec.Documents.TextWrappingType.Left;
							return;
						}
						case 2:
						{
							this.currentPicture.WrappingType = WelriTec.Documents.TextWrappingType.Right;
							return;
						}
						case 3:
						{
							this.currentPicture.WrappingType = WelriTec.Documents.TextWrappingType.Largest;
							return;
						}
						default:
						{
							return;
						}
					}
				}
				case 12:
				{
					// Clearing both anchor flags lets the fallback cases 16 and 20 apply Page
					// again for the next shape. The clear must come before that shape's explicit
					// anchor properties, or it wipes the flags they set.
					this.isVerticalOriginSet = false;
					this.isHorizontalOriginSet = false;
					return;
				}
				case 13:
				{
					this.currentPicture.VerticalAnchor = WelriTec.Documents.VerticalOrigin.Paragraph;
					this.isVerticalOriginSet = true;
					return;
				}
				case 14:
				{
					this.currentPicture.VerticalAnchor = WelriTec.Documents.VerticalOrigin.Margin;
					this.isVerticalOriginSet = true;
					return;
				}
				case 15:
				{
					this.currentPicture.VerticalAnchor = WelriTec.Documents.VerticalOrigin.Page;
					this.isVerticalOriginSet = true;
					return;
				}
				case 16:
				{
					// Page is only a fallback: an explicit vertical anchor applied since the last
					// reset is kept.
					if (!this.isVerticalOriginSet)
					{
						this.currentPicture.VerticalAnchor = WelriTec.Documents.VerticalOrigin.Page;
					}
					return;
				}
				case 17:
				{
					this.currentPicture.HorizontalAnchor = WelriTec.Documents.HorizontalOrigin.Page;
					this.isHorizontalOriginSet = true;
					return;
				}
				case 18:
				{
					this.currentPicture.HorizontalAnchor = WelriTec.Documents.HorizontalOrigin.Margin;
					this.isHorizontalOriginSet = true;
					return;
				}
				case 19:
				{
					this.currentPicture.HorizontalAnchor = WelriTec.Documents.HorizontalOrigin.Column;
					this.isHorizontalOriginSet = true;
					return;
				}
				case 20:
				{
					// Same fallback rule as the vertical case, keyed on isHorizontalOriginSet.
					if (!this.isHorizontalOriginSet)
					{
						this.currentPicture.HorizontalAnchor = WelriTec.Documents.HorizontalOrigin.Page;
					}
					return;
				}
				case 21:
				{
					this.currentPicture.DistanceLeft = (ParseTwipsToPoints(value));
					return;
				}
				case 22:
				{
					this.currentPicture.DistanceRight = (ParseTwipsToPoints(value));
					return;
				}
				case 23:
				{
					if (this.currentPicture.DistanceLeft != 0f)
					{
						return;
					}
					if (this.GetCurrentSection() != null && this.GetCurrentSection().PageSetup != null)
					{
						this.currentPicture.DistanceLeft = ParseTwipsToPoints(value) - this.GetCurrentSection().PageSetup.PageSize.Width;
						return;
					}
					this.currentPicture.DistanceLeft = ParseTwipsToPoints(value);
					return;
				}
				case 24:
				{
					if (this.currentPicture.DistanceRight != 0f)
					{
						return;
					}
					if (this.GetCurrentSection() != null && this.GetCurrentSection().PageSetup != null)
					{
						this.currentPicture.DistanceRight = ParseTwipsToPoints(value) - this.GetCurrentSection().PageSetup.PageSize.Height;
						return;
					}
					this.currentPicture.DistanceRight = ParseTwipsToPoints(value);
					return;
				}
				case 25:
				{
					// Only the exact value 1 puts the picture behind text; any other number, 0 or
					// 2 included, clears the flag.
					if (Convert.ToInt32(value) != 1)
					{
						this.currentPicture.IsBehindText = false;
						return;
					}
					this.currentPicture.IsBehindText = true;
					return;
				}
				case 26:
				{
					this.currentPicture.VerticalAlign = WelriTec.ShapeVerticalAlignment.Top;
					return;
				}
				case 27:
				{
					this.currentPicture.VerticalAlign = WelriTec.ShapeVerticalAlignment.Center;
					return;
				}
				case 28:
				{
					this.currentPicture.VerticalAlign = WelriTec.ShapeVerticalAlignment.Bottom;
					return;
				}
				case 29:
				{
					this.currentPicture.ScaleX = Convert.ToInt32(value);
					return;
				}
				case 30:
				{
					this.currentPicture.ScaleY = 1;
					return;
				}
				case 31:
				{
					// The angle is parsed as a whole number, so a fractional string such as "12.5"
					// makes Convert.ToInt32 throw FormatException.
					this.currentPicture.RotationAngle = Convert.ToInt32(value);
					return;
				}
				default:
				{
					return;
				}
			}
		}

		/// <summary>
		/// Unlike ApplyShapeProperty, this has no hasPicture guard and writes to this.shape and to
		/// reader state. Its case 2 is one place where hasPicture is turned on, which opens the
		/// picture path in ApplyShapeProperty.
		/// </summary>
		private void ApplyTextBoxProperty(string prefix, string name, string value)
		{
			string keyword;

			int index;

			keyword = name;
			if (keyword == null)
			{
				return;
			}
			if (KeywordTable.TextBoxKeywords == null)
			{
				Dictionary<string, int> strs = new Dictionary<string, int>(26)
				{
					{ "", 0 },
					{ "", 1 },
					{ "", 2 },
					{ "", 3 },
					{ "", 4 },
					{ "", 5 },
					{ "", 6 },
					{ "", 7 },
					{ "", 8 },
					{ "", 9 },
					{ "", 10 },
					{ "", 11 },
					{ "", 12 },
					{ "", 13 },
					{ "", 14 },
					{ "", 15 },
					{ "", 16 },
					{ "", 17 },
					{ "", 18 },
					{ "", 19 },
					{ "", 20 },
					{ "", 21 },
					{ "", 22 },
					{ "", 23 },
					{ "", 24 },
					{ "", 25 }
				};
				KeywordTable.TextBoxKeywords = strs;
			}
			if (!KeywordTable.TextBoxKeywords.TryGetValue(keyword, out index))
			{
				return;
			}
			switch (index)
			{
				case 0:
				{
					this.isInfoBlock = true;
					return;
				}
				case 1:
				{
					this.hasTextBox = true;
					this.textBox = new TextBox(this.document);
					// float.MaxValue marks a margin the shape never received, so only margins
					// actually read overwrite the new TextBox's defaults.
					if (this.shape.TextBoxInernalMarginTop != float.MaxValue)
					{
						this.textBox.Format.InternalMargin.Top = this.shape.TextBoxInernalMarginTop;
					}
					if (this.shape.TextBoxInernalMarginRight != float.MaxValue)
					{
						this.textBox.Format.InternalMargin.Right = this.shape.TextBoxInernalMarginRight;
					}
					if (this.shape.TextBoxInernalMarginBottom != float.MaxValue)
					{
						this.textBox.Format.InternalMargin.Bottom = this.shape.TextBoxInernalMarginBottom;
					}
					if (this.shape.TextBoxInernalMarginLeft != float.MaxValue)
					{
						this.textBox.Format.InternalMargin.Left = this.shape.TextBoxInernalMarginLeft;
					}
					// Attaching the text box to the shape before the body switch keeps the shape
					// able to reach the content written into it.
					this.shape.InternerTextbox = this.textBox;
					// The enclosing body, paragraph and pending-list flag are saved on three
					// separate stacks, and content is redirected into the text box body. Whatever
					// ends the text box must pop all three together to restore the outer context.
					// currentParagraph is nulled so text inside is not appended to the outer
					// paragraph.
					this.bodyStack2.Push(this.currentBody);
					this.currentBody = this.textBox.Body;
					this.paragraphStack.Push(this.currentParagraph);
					this.currentParagraph = null;
					this.boolStack.Push(this.hasPendingList);
					this.hasPendingList = false;
					return;
				}
				case 2:
				{
					this.hasPicture = true;
					return;
				}
				case 3:
				{
					switch (Convert.ToInt32(value))
					{
						case 1:
						{
							this.shape.WrapType = WelriTec.Documents.TextWrappingStyle.TopAndBottom;
							return;
						}
						case 2:
						{
							this.shape.WrapType = WelriTec.Documents.TextWrappingStyle.Square;
							return;
						}
						case 3:
						{
							this.shape.WrapType = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
							return;
						}
						case 4:
						{
							this.shape.WrapType = WelriTec.Documents.TextWrappingStyle.Tight;
							return;
						}
						case 5:
						{
							this.shape.WrapType = WelriTec.Documents.TextWrappingStyle.Through;
							return;
						}
						default:
						{
							return;
						}
					}
				}
				case 4:
				{
					switch (Convert.ToInt32(value))
					{
						case 0:
						{
							this.shape.WrapSide = WelriTec.Documents.TextWrappingType.Both;
							return;
						}
						case 1:
						{
							this.shape.WrapSide = WelriTec.Documents.TextWrappingType.Left;
							return;
						}
						case 2:
						{
							this.shape.WrapSide = WelriTec.Documents.TextWrappingType.Right;
							return;
						}
						case 3:
						{
							this.shape.WrapSide = WelriTec.Documents.TextWrappingType.Largest;
							return;
						}
						default:
						{
							return;
						}
					}
				}
				case 5:
				{
					this.isVerticalOriginSet = false;
					this.isHorizontalOriginSet = false;
					return;
				}
				case 6:
				{
					// Any nonzero integer counts as true, so "2" sets the flag; int.Parse throws
					// on null or non-numeric input.
					this.shape.IsHeaderAutoShape = int.Parse(value) != 0;
					return;
				}
				case 7:
				{
					this.shape.RelativeVerticalPosition = WelriTec.RelativeVerticalPosition.Paragraph;
					this.isVerticalOriginSet = true;
					return;
				}
				case 8:
				{
					this.shape.RelativeVerticalPosition = WelriTec.RelativeVerticalPosition.Margin;
					this.isVerticalOriginSet = true;
					return;
				}
				case 9:
				{
					this.shape.RelativeVerticalPosition = WelriTec.RelativeVerticalPosition.Page;
					this.isVerticalOriginSet = true;
					return;
				}
				case 10:
				{
					if (!this.isVerticalOriginSet)
					{
						this.shape.RelativeVerticalPosition = WelriTec.RelativeVerticalPosition.Page;
					}
					return;
				}
				case 11:
				{
					this.shape.RelativeHorizontalPosition = WelriTec.RelativeHorizontalPosition.Page;
					this.isHorizontalOriginSet = true;
					return;
				}
				case 12:
				{
					this.shape.RelativeHorizontalPosition = WelriTec.RelativeHorizontalPosition.Margin;
					this.isHorizontalOriginSet = true;
					return;
				}
				case 13:
				{
					this.shape.RelativeHorizontalPosition = WelriTec.RelativeHorizontalPosition.Column;
					this.isHorizontalOriginSet = true;
					return;
				}
				case 14:
				{
					if (!this.isHorizontalOriginSet)
					{
						this.shape.RelativeHorizontalPosition = WelriTec.RelativeHorizontalPosition.Page;
					}
					return;
				}
				case 15:
				{
					// Left and Top are stored first because the Width and Height cases below
					// subtract them.
					this.shape.Left = ParseTwipsToPoints(value);
					return;
				}
				case 16:
				{
					this.shape.Top = ParseTwipsToPoints(value);
					return;
				}
				case 17:
				{
					// The value is taken as a right edge, and Width is that edge minus the Left
					// already stored. For example, if Left is 72 and the converted edge is 216,
					// Width becomes 144. If Left has not arrived yet, the current Left value is
					// subtracted.
					this.shape.Width = ParseTwipsToPoints(value) - this.shape.Left;
					return;
				}
				case 18:
				{
					// Height is derived the same way from a bottom edge minus the stored Top. For
					// example, Top 100 and a converted edge of 250 give a Height of 150.
					this.shape.Height = ParseTwipsToPoints(value) - this.shape.Top;
					return;
				}
				case 19:
				{
					// BehindText is only touched when WrapType is already InFrontOfText, so the
					// wrap property must be applied first; otherwise this value is ignored.
					if (this.shape.WrapType != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
					{
						return;
					}
					// Only exactly 1 sets BehindText; any other number clears it.
					if (Convert.ToInt32(value) != 1)
					{
						this.shape.BehindText = false;
						return;
					}
					this.shape.BehindText = true;
					return;
				}
				case 20:
				{
					this.shape.VerticalAlignment = WelriTec.ShapeVerticalAlignment.Top;
					return;
				}
				case 21:
				{
					this.shape.VerticalAlignment = WelriTec.ShapeVerticalAlignment.Center;
					return;
				}
				case 22:
				{
					this.shape.VerticalAlignment = WelriTec.ShapeVerticalAlignment.Bottom;
					return;
				}
				case 23:
				{
					this.isSectionBreak = true;
					return;
				}
				case 24:
				{
					this.isColorTable = true;
					this.isSectionBreak = false;
					return;
				}
				case 25:
				{
					// The top header name is replaced with an empty string, keeping the stack
					// depth unchanged, so a name pushed earlier no longer applies. The color-table
					// and section-break flags are cleared and the accumulated bullet and
					// field-result text is reset.
					this.headerNames.Pop();
					this.headerNames.Push("");
					this.isColorTable = false;
					this.isSectionBreak = false;
					this.bulletText = string.Empty;
					this.fieldResultText = string.Empty;
					return;
				}
				default:
				{
					return;
				}
			}
		}
    }
