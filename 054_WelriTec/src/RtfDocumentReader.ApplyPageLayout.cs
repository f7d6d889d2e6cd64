/*
 * Turns parsed page, frame and shape keywords into document settings. ApplyPageProperty and
 * ApplyShapeProperty each map a keyword to an index through a table built on first use, then
 * switch on that index to store values in the layout object, the current shape, or reader state
 * such as hasEndMark, the origin flags and the body and paragraph stacks. ApplyPageLayout copies
 * the collected pageLayout values onto the PageSetup of the object wgo() returns, skipping values
 * that are missing or out of range. Both property methods share the origin flags, so a
 * default-origin keyword only takes effect if no explicit origin was seen since the last reset.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal partial class RtfDocumentReader : IDisposable
{
	/// <summary>
	/// Each margin is written only when its value is present and not negative, so a missing or
	/// negative margin keeps the PageSetup's current value.
	/// </summary>
	private void ApplyPageLayout()
	{
		if (pageLayout.wku().HasValue && pageLayout.wku().Value >= 0f)
		{
			wgo().PageSetup.Margins.Bottom = pageLayout.wku().Value;
		}
		if (pageLayout.wks().HasValue && pageLayout.wks().Value >= 0f)
		{
			wgo().PageSetup.Margins.Left = pageLayout.wks().Value;
		}
		if (pageLayout.wkt().HasValue && pageLayout.wkt().Value >= 0f)
		{
			wgo().PageSetup.Margins.Right = pageLayout.wkt().Value;
		}
		if (pageLayout.wkr().HasValue && pageLayout.wkr().Value >= 0f)
		{
			wgo().PageSetup.Margins.Top = pageLayout.wkr().Value;
		}
		if (pageLayout.wkq().HasValue && pageLayout.wkq().Value >= 0f)
		{
			wgo().PageSetup.Margins.Gutter = pageLayout.wkq().Value;
		}
		// GutterAtTop is copied without any check, unlike the margins above.
		wgo().PageSetup.GutterAtTop = pageLayout.wkp;
		// Both dimensions must be positive; a size with zero width or height leaves the existing
		// page size in place.
		if (pageLayout.wkl.Width > 0f && pageLayout.wkl.Height > 0f)
		{
			wgo().PageSetup.PageSize = pageLayout.wkl;
		}
		// These four settings are copied unconditionally, so whatever pageLayout holds, defaults
		// included, overwrites the PageSetup.
		wgo().PageSetup.HeaderDistance = pageLayout.wke;
		wgo().PageSetup.FooterDistance = pageLayout.wkf;
		wgo().PageSetup.DefaultTabWidth = pageLayout.wkj;
		wgo().PageSetup.VerticalAlignment = pageLayout.wkk;
		// Orientation is set only when Landscape agrees with the size: 792 by 612 sets it, while
		// 612 by 792 leaves orientation unchanged.
		if (pageLayout.wkm == PageOrientation.Landscape && pageLayout.wkl.Width > pageLayout.wkl.Height)
		{
			wgo().PageSetup.Orientation = pageLayout.wkm;
		}
	}

	/// <summary>
	/// Records a single page or frame keyword into layout or reader state; the token argument is
	/// not read.
	/// </summary>
	private void ApplyPageProperty(string token, string keyword, string value)
	{
		// While hasEndMark is false, every keyword is ignored. Cases 0 and 1 clear it, and this
		// method cannot set it again itself, because case 2 is only reached while it is already
		// true; ApplyShapeProperty's case 2 does set it.
		if (!hasEndMark || keyword == null)
		{
			return;
		}
		// The keyword table is built on the first call and stored in a static field, so later
		// calls and other reader instances reuse it.
		if (LookupTables.ahyl == null)
		{
			LookupTables.ahyl = new Dictionary<string, int>(36)
			{
				{
					BookmarkStart.b("\u0001 @U\u0013Y\u0001\tY\u0016_\rG\u0006_\u0004a\b\n\rC", 7),
					0
				},
				{
					BookmarkStart.b("̽ĴʥóüǀĢ͞Ρ", 7),
					1
				},
				{
					BookmarkStart.b("؃Ԯֱ֨ӬӬױӭհӳӺ׭ֶӥՄ֨Ӽպլţ", 7),
					2
				},
				{
					BookmarkStart.b("ޗۆ۞۔۩ߢ߾ްߤ", 7),
					3
				},
				{
					BookmarkStart.b("čżƦȹƢƿƶͦ͟ιʨͬͭͦͻͶͼͧȹϧͯͥ͵Ǭ", 7),
					4
				},
				{
					BookmarkStart.b("ʻ˝˾˵˛˥̢̤̣˫˨̭̪̿˪˱˩˩˱˺̘˳˱μ", 7),
					5
				},
				{
					BookmarkStart.b("ӹҜҰҕգԞԶԢԞՅДџѤѮқѮӝӜ՞Ӹջӵ", 7),
					6
				},
				{
					BookmarkStart.b("нϿϠюММдљёѺлѾѨҢѵНѱҨҴҰŃ", 7),
					7
				},
				{
					BookmarkStart.b("Ƙǻǻįĺľƶ", 7),
					8
				},
				{
					BookmarkStart.b("¶¢¢Ÿ¥¤¾¨˘8", 7),
					9
				},
				{
					BookmarkStart.b("֝թխմա՚բҜՀ҉ѥѻҿҙӿӬӦӺլըӻ", 7),
					10
				},
				{
					BookmarkStart.b("̘˧˿ͽͷͷ͵ڢژۭۨ۬۩۴;ۭۥۿܣܼܣܢܪݫܣܢħŰ", 7),
					11
				},
				{
					BookmarkStart.b("̸˼ˮʙʼ͵˿͹˻ʥ͔˩͓˵ʏ˪͓Ιͣ͟ͅ;ΔΤοξ", 7),
					12
				},
				{
					BookmarkStart.b("ިܹܵ܅܏ݞݠݰݺۨڗۧڣۥ܄ܫ܈ܪܹ݌ݗ݇݌ޡݠݗ", 7),
					13
				},
				{
					BookmarkStart.b("ԍӜӿՀӅԄԆҖӅҔӫҔԙԘдل؞ԅπҖҖхѷҔӛԿպҚӺԝԶ؛Ԫԗ", 7),
					14
				},
				{
					BookmarkStart.b("?lmIBD@K>Iҏ", 7),
					15
				},
				{
					BookmarkStart.b("خؽ١ة١ر١عُؾؿٳ", 7),
					16
				},
				{
					BookmarkStart.b("\u009f¡¾£§ª¦Ľ«£¥¹§ªª¼´Ķ¦±̲", 7),
					17
				},
				{
					BookmarkStart.b("ӏіӼӂӈԅԱӚԞԭԅԂԺԼӲӤԒӲӞӦԒԲԧӨԭӫԹձԊԓԊӾԢԤԣӔӷҜӼҊӔҖԣԽ", 7),
					18
				},
				{
					BookmarkStart.b("ԟԐԡԇ԰Ճԅ԰ԂՆԅԯԃԽԎԥԋԅԎԃԻԖԿԒԿԽԥԟԳՉԾԲԣԭԼԞԐԢԋԓ", 7),
					19
				},
				{
					BookmarkStart.b("ݖܓܓܗܰݞݗݞݞ", 7),
					20
				},
				{
					BookmarkStart.b("|~|p|zgwo|f¢ĳĳĳ|q°ı´", 7),
					21
				},
				{
					BookmarkStart.b(">J>>>>CJI>A>ꐽ", 7),
					22
				},
				{
					BookmarkStart.b("ՂӂԓӑҕҗӗԺҐӘӎӂԯ˺ӊәӘ؛ՐӅޭ܊ݽݾگگڬڳڳڲڴ??ڳګ", 7),
					23
				},
				{
					BookmarkStart.b("Ր԰ԛԑԜԍԖԋԣӚԗӛըԜӗ҉ߏޣޢހޖަަޭްާޓ׽ֻ֣֑֙صְֿփ֣", 7),
					24
				},
				{
					BookmarkStart.b("Ƹż", 7),
					25
				},
				{
					BookmarkStart.b("֮׬`jnlnkojmjbGNOHIO", 7),
					26
				},
				{
					BookmarkStart.b("ҏѻр\"q#q`g$c\x0015\x0015\f\x0019\x0001", 7),
					27
				},
				{
					BookmarkStart.b("ҏѻр\"!`m$q\\", 7),
					28
				},
				{
					BookmarkStart.b("\u0003\x001c\x001b\x001d\x00ff߄ǺǴǪǡǠǷǪǠǪǺǷȬǯǮ", 7),
					29
				},
				{
					BookmarkStart.b("܇܀܍܀܍܀܍ܙܒܘܗܙܓܡܞܒܒ܀܍ܠܜܙܗܒܒܗܙ¯ˬ˻ ˮ̦̩˧͊˸˫˨˙̒˨̜˯ȷɞɚɜɟɟȮɫɖܲ", 7),
					30
				},
				{
					BookmarkStart.b("ʭ˱ˤˬ˥˳˿̝̟zZ|#f$}#{\x0005\x0002ѶѼѴѰѴ\x0016\x0001\x0017\x0001ִց", 7),
					31
				},
				{
					BookmarkStart.b("־ִ׾X7F:>H68>6:Ʈžغمؿٻ٥٨٧ٸ٨٨٨٧خʊ", 7),
					32
				},
				{
					BookmarkStart.b("{Qq~oyHU_}VdGJIJGOFɫȬȬȬɵɫ", 7),
					33
				},
				{
					BookmarkStart.b("ԈӎԟӓұӥԏӕӖіӒӘӅӧӗӖ؈ӌԖӕԩӑӒԈӅԇԔӻӱ", 7),
					34
				},
				{
					BookmarkStart.b("\u009fďĄĔĘļğďĄĔğļďķľ", 7),
					35
				}
			};
		}
		int index;
		// Keywords not in the table are ignored silently.
		if (!LookupTables.ahyl.TryGetValue(keyword, out index))
		{
			return;
		}
		switch (index)
		{
		case 0:
			hasEndMark = false;
			break;
		case 1:
			hasEndMark = false;
			break;
		case 2:
			hasEndMark = true;
			break;
		case 3:
			// Convert.ToSingle throws FormatException on non-numeric text; these two values go
			// through setter methods rather than fields.
			layout.wlv(Convert.ToSingle(value));
			break;
		case 4:
			layout.wlx(Convert.ToSingle(value));
			break;
		case 5:
			// Cases 5 to 10 store the result of ParseTwipsToPoints, not the raw number.
			layout.wly(ParseTwipsToPoints(value));
			break;
		case 6:
			layout.wlw(ParseTwipsToPoints(value));
			break;
		case 7:
			layout.wlr = ParseTwipsToPoints(value);
			break;
		case 8:
			layout.wls = ParseTwipsToPoints(value);
			break;
		case 9:
			layout.wlt = ParseTwipsToPoints(value);
			break;
		case 10:
			layout.wlu = ParseTwipsToPoints(value);
			break;
		case 11:
			layout.wli = Convert.ToInt32(value);
			break;
		case 12:
			layout.wlj = Convert.ToInt32(value);
			break;
		case 13:
			// long.Parse throws on null or non-numeric input, so this keyword needs a value.
			layout.wlq = long.Parse(value);
			break;
		case 14:
			// Only values 1 to 5 map to a wrapping style; any other number leaves wld unchanged.
			switch (Convert.ToInt32(value))
			{
			case 1:
				layout.wld = TextWrappingStyle.TopAndBottom;
				break;
			case 2:
				layout.wld = TextWrappingStyle.Square;
				break;
			case 3:
				layout.wld = TextWrappingStyle.InFrontOfText;
				break;
			case 4:
				layout.wld = TextWrappingStyle.Tight;
				break;
			case 5:
				layout.wld = TextWrappingStyle.Through;
				break;
			}
			break;
		case 15:
			// Only 0 to 3 are recognised; other values keep the previous wrapping side.
			switch (Convert.ToInt32(value))
			{
			case 0:
				layout.wle = TextWrappingType.Both;
				break;
			case 1:
				layout.wle = TextWrappingType.Left;
				break;
			case 2:
				layout.wle = TextWrappingType.Right;
				break;
			case 3:
				layout.wle = TextWrappingType.Largest;
				break;
			}
			break;
		case 16:
			// Resetting both flags lets the default-origin keywords in cases 20 and 24 apply
			// again.
			verticalOriginSet = false;
			horizontalOriginSet = false;
			break;
		case 17:
			layout.wlg = VerticalOrigin.Paragraph;
			verticalOriginSet = true;
			break;
		case 18:
			layout.wlg = VerticalOrigin.Margin;
			verticalOriginSet = true;
			break;
		case 19:
			layout.wlg = VerticalOrigin.Page;
			verticalOriginSet = true;
			break;
		case 20:
			// The Page default applies only if no explicit vertical origin came first; an explicit
			// origin arriving later still overwrites it.
			if (!verticalOriginSet)
			{
				layout.wlg = VerticalOrigin.Page;
			}
			break;
		case 21:
			layout.wlh = HorizontalOrigin.Page;
			horizontalOriginSet = true;
			break;
		case 22:
			layout.wlh = HorizontalOrigin.Margin;
			horizontalOriginSet = true;
			break;
		case 23:
			layout.wlh = HorizontalOrigin.Column;
			horizontalOriginSet = true;
			break;
		case 24:
			if (!horizontalOriginSet)
			{
				layout.wlh = HorizontalOrigin.Page;
			}
			break;
		case 25:
			layout.wla = ParseTwipsToPoints(value);
			break;
		case 26:
			layout.wlb = ParseTwipsToPoints(value);
			break;
		case 27:
			// Runs only while wla is still 0, so an earlier case 25 value wins, but an explicit 0
			// also counts as unset. With a page setup, a parsed 500 on a 612-wide page gives -112.
			if (layout.wla == 0f)
			{
				if (wgo() == null || wgo().PageSetup == null)
				{
					layout.wla = ParseTwipsToPoints(value);
				}
				else
				{
					layout.wla = ParseTwipsToPoints(value) - wgo().PageSetup.PageSize.Width;
				}
			}
			break;
		case 28:
			// Same rule as case 27, measured against page height instead of width.
			if (layout.wlb == 0f)
			{
				if (wgo() == null || wgo().PageSetup == null)
				{
					layout.wlb = ParseTwipsToPoints(value);
				}
				else
				{
					layout.wlb = ParseTwipsToPoints(value) - wgo().PageSetup.PageSize.Height;
				}
			}
			break;
		case 29:
			// Only exactly 1 yields true; any other number gives false.
			layout.wlc = Convert.ToInt32(value) == 1;
			break;
		case 30:
			layout.wlf = ShapeVerticalAlignment.Top;
			break;
		case 31:
			layout.wlf = ShapeVerticalAlignment.Center;
			break;
		case 32:
			layout.wlf = ShapeVerticalAlignment.Bottom;
			break;
		case 33:
			layout.wlk = Convert.ToInt32(value);
			break;
		case 34:
			// Sets wll to 1 whatever the value is.
			layout.wll = 1;
			break;
		case 35:
			layout.wlm = Convert.ToInt32(value);
			break;
		}
	}

	/// <summary>
	/// Applies a keyword to currentShape or to reader state. Unlike ApplyPageProperty, it has no
	/// hasEndMark gate, so it runs even after that flag is cleared.
	/// </summary>
	private void ApplyShapeProperty(string token, string keyword, string value)
	{
		if (keyword == null)
		{
			return;
		}
		if (LookupTables.ahym == null)
		{
			LookupTables.ahym = new Dictionary<string, int>(26)
			{
				{
					BookmarkStart.b("", 10),
					0
				},
				{
					BookmarkStart.b("", 10),
					1
				},
				{
					BookmarkStart.b("", 10),
					2
				},
				{
					BookmarkStart.b("", 10),
					3
				},
				{
					BookmarkStart.b("", 10),
					4
				},
				{
					BookmarkStart.b("", 10),
					5
				},
				{
					BookmarkStart.b("", 10),
					6
				},
				{
					BookmarkStart.b("", 10),
					7
				},
				{
					BookmarkStart.b("", 10),
					8
				},
				{
					BookmarkStart.b("", 10),
					9
				},
				{
					BookmarkStart.b("", 10),
					10
				},
				{
					BookmarkStart.b("", 10),
					11
				},
				{
					BookmarkStart.b("", 10),
					12
				},
				{
					BookmarkStart.b("", 10),
					13
				},
				{
					BookmarkStart.b("", 10),
					14
				},
				{
					BookmarkStart.b("", 10),
					15
				},
				{
					BookmarkStart.b("", 10),
					16
				},
				{
					BookmarkStart.b("", 10),
					17
				},
				{
					BookmarkStart.b("", 10),
					18
				},
				{
					BookmarkStart.b("", 10),
					19
				},
				{
					BookmarkStart.b("", 10),
					20
				},
				{
					BookmarkStart.b("", 10),
					21
				},
				{
					BookmarkStart.b("", 10),
					22
				},
				{
					BookmarkStart.b("", 10),
					23
				},
				{
					BookmarkStart.b("", 10),
					24
				},
				{
					BookmarkStart.b("", 10),
					25
				}
			};
		}
		int index;
		if (!LookupTables.ahym.TryGetValue(keyword, out index))
		{
			return;
		}
		switch (index)
		{
		case 0:
			flagSet = true;
			break;
		case 1:
			inRow = true;
			// Switches reading into the shape's text box. The outer body, paragraph, cloned list
			// levels and paragraph flag are each pushed on their own stack, then cleared, so the
			// text box starts without a paragraph or active list levels. Cloning before Clear
			// keeps the saved copy intact.
			currentTextBox = currentShape.InternerTextbox;
			bodyScope.Push(currentBody);
			currentBody = currentTextBox.Body;
			paragraphStack.Push(currentParagraph);
			listLevelStack.Push(CloneLevels(activeEntries));
			activeEntries.Clear();
			currentParagraph = null;
			flagStack.Push(inParagraph);
			inParagraph = false;
			break;
		case 2:
			// This is the only place in these methods that sets hasEndMark to true, which
			// re-enables ApplyPageProperty.
			hasEndMark = true;
			break;
		case 3:
			// Values outside 1 to 5 keep the shape's current wrapping style.
			switch (Convert.ToInt32(value))
			{
			case 1:
				currentShape.TextWrappingStyle = TextWrappingStyle.TopAndBottom;
				break;
			case 2:
				currentShape.TextWrappingStyle = TextWrappingStyle.Square;
				break;
			case 3:
				currentShape.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
				break;
			case 4:
				currentShape.TextWrappingStyle = TextWrappingStyle.Tight;
				break;
			case 5:
				currentShape.TextWrappingStyle = TextWrappingStyle.Through;
				break;
			}
			break;
		case 4:
			switch (Convert.ToInt32(value))
			{
			case 0:
				currentShape.TextWrappingType = TextWrappingType.Both;
				break;
			case 1:
				currentShape.TextWrappingType = TextWrappingType.Left;
				break;
			case 2:
				currentShape.TextWrappingType = TextWrappingType.Right;
				break;
			case 3:
				currentShape.TextWrappingType = TextWrappingType.Largest;
				break;
			}
			break;
		case 5:
			verticalOriginSet = false;
			horizontalOriginSet = false;
			break;
		case 6:
			// int.Parse throws on non-numeric text; any nonzero number marks the shape.
			currentShape.IsHeaderAutoShape = int.Parse(value) != 0;
			break;
		case 7:
			currentShape.VerticalOrigin = VerticalOrigin.Paragraph;
			verticalOriginSet = true;
			break;
		case 8:
			currentShape.VerticalOrigin = VerticalOrigin.Margin;
			verticalOriginSet = true;
			break;
		case 9:
			currentShape.VerticalOrigin = VerticalOrigin.Page;
			verticalOriginSet = true;
			break;
		case 10:
			// Defaults to Page only if no explicit vertical origin was set since the last case 5
			// reset.
			if (!verticalOriginSet)
			{
				currentShape.VerticalOrigin = VerticalOrigin.Page;
			}
			break;
		case 11:
			currentShape.HorizontalOrigin = HorizontalOrigin.Page;
			horizontalOriginSet = true;
			break;
		case 12:
			currentShape.HorizontalOrigin = HorizontalOrigin.Margin;
			horizontalOriginSet = true;
			break;
		case 13:
			currentShape.HorizontalOrigin = HorizontalOrigin.Column;
			horizontalOriginSet = true;
			break;
		case 14:
			if (!horizontalOriginSet)
			{
				currentShape.HorizontalOrigin = HorizontalOrigin.Page;
			}
			break;
		case 15:
			currentShape.Left = ParseTwipsToPoints(value);
			break;
		case 16:
			currentShape.Top = ParseTwipsToPoints(value);
			break;
		case 17:
			// Width is the right edge minus the current Left, so the left keyword must come first:
			// a right edge of 216 and a Left of 72 give 144.
			currentShape.Width = ParseTwipsToPoints(value) - currentShape.Left;
			break;
		case 18:
			// Height subtracts the current Top, so the top keyword must precede this one.
			currentShape.Height = ParseTwipsToPoints(value) - currentShape.Top;
			break;
		case 19:
			// BehindText is only touched for InFrontOfText, so the wrapping keyword has to arrive
			// earlier.
			if (currentShape.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
			{
				currentShape.BehindText = Convert.ToInt32(value) == 1;
			}
			break;
		case 20:
			currentShape.VerticalAlignment = ShapeVerticalAlignment.Top;
			break;
		case 21:
			currentShape.VerticalAlignment = ShapeVerticalAlignment.Center;
			break;
		case 22:
			currentShape.VerticalAlignment = ShapeVerticalAlignment.Bottom;
			break;
		case 23:
			hasPendingShape = true;
			break;
		case 24:
			// Moves from a pending shape into text-box reading.
			inTextBox = true;
			hasPendingShape = false;
			break;
		case 25:
			// Replaces the top hyperlink target; Stack.Pop throws InvalidOperationException if the
			// stack is empty. The font and colour names are also reset, so nothing carries over
			// from the text box.
			hyperlinkTargets.Pop();
			hyperlinkTargets.Push(BookmarkStart.b("", 10));
			inTextBox = false;
			hasPendingShape = false;
			lastFontName = string.Empty;
			lastColorName = string.Empty;
			break;
		}
	}
}
