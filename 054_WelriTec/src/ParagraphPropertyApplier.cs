/*
 * Reads paragraph formatting from a document reader and writes it onto a ParagraphFormat, mostly
 * as numeric attribute keys passed to SetAttr. ApplyParagraphAttributes walks the child elements
 * of the current element with the reader taken from the context. It compares each element name
 * against fixed strings and then either stores a single flag or value directly or hands the reader
 * to a helper for frames, spacing, line spacing, tabs, borders or lists. The helpers keep reading
 * from the same reader, so each must be called while the reader is on its element, and control
 * returns to the outer loop when the helper's own loop ends. A null name and unmatched names go to
 * CharacterFallbackApplier with the character format.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class ParagraphPropertyApplier
{
	/// <summary>
	/// The private constructor keeps the class from being instantiated, so every member is reached
	/// through static calls.
	/// </summary>
	private ParagraphPropertyApplier()
	{
	}

	/// <summary>
	/// Returns true only when the branch that binds the context's current paragraph runs; the other
	/// branches only change paragraphFormat or characterFormat, so a false result does not mean
	/// nothing was applied.
	/// </summary>
	internal static bool ApplyParagraphAttributes(DocumentContext3 context, WelriTec.Formatting.ParagraphFormat paragraphFormat, WelriTec.Formatting.CharacterFormat characterFormat)
	{
		bool result = false;
		// The reader comes from the context, so the helpers that take it advance the same
		// position; ApplyListFormat fetches it again from the context instead of receiving it.
		DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
		// The loop continues while reader.jgl accepts the fixed name passed here, visiting one
		// child element per pass.
		while (reader.jgl(WelriTec.BookmarkStart.b("", 6)))
		{
			string name = reader.jgd();
			// A null name is not skipped; it goes to the character fallback just as an unmatched
			// name does.
			if (name == null)
			{
				CharacterFallbackApplier.ApplyCharacterProperties(context, characterFormat);
			}
			else if (name == WelriTec.BookmarkStart.b("戲愰慻愹愷想慶忰慵戹惯愵愳搸戸現惼惸慰挱怾救愷愻憼愹愷愸", 6))
			{
				string styleName = reader.ReadValueText();
				// The index from context.nvg is stored under key 1000 first, so the attribute is
				// set even when the name is empty or the style lookup below finds nothing.
				int styleIndex = context.nvg(styleName, 0);
				paragraphFormat.SetAttr(1000, (object)styleIndex);
				if (!string.IsNullOrEmpty(styleName))
				{
					// Trimming happens after the raw name was already used for the index, so nvg
					// sees the untrimmed name while the StyleNameIds lookup uses the trimmed one.
					styleName = styleName.Trim();
					// Only paragraph-owned formats resolve the style here; for any other owner the
					// index from nvg is what remains under key 1000.
					if (paragraphFormat.OwnerBase is WelriTec.Documents.Paragraph && paragraphFormat.OwnerBase.Document.StyleNameIds.ContainsKey(styleName))
					{
						IParagraphStyle style = paragraphFormat.OwnerBase.Document.Styles.FindByName(paragraphFormat.OwnerBase.Document.StyleNameIds[styleName], StyleType.ParagraphStyle) as IParagraphStyle;
						if (style != null)
						{
							// When context.nva is set, the style's paragraph format becomes the
							// base of paragraphFormat; otherwise the style is passed to the
							// paragraph's adly method.
							if (context.nva)
								paragraphFormat.ApplyBase(style.ParagraphFormat);
							else
								((WelriTec.Documents.Paragraph)paragraphFormat.OwnerBase).adly(style);
							// Overwrites the index written above with the resolved style's Istd
							// value, so key 1000 ends up holding that value instead.
							paragraphFormat.SetAttr(1000, (object)(style as WelriTec.Documents.Style).Istd);
						}
					}
				}
			}
			else if (name == WelriTec.BookmarkStart.b("慲愲憼慴憱愳憹憰愵愳憸怾慰慵惼愰惵慸憰愳慼懰慱慸", 6))
			{
				// Flag branches like this one read a single value with ReadFlag and box it under a
				// fixed numeric key; the key alone decides which paragraph property changes.
				paragraphFormat.SetAttr(1050, (object)reader.ReadFlag());
			}
			else if (name == WelriTec.BookmarkStart.b("慲愲憼慴憱愳憹憰愵愳憸百愼愼戲愴慳愼憲慳忲愼悲憸", 6))
			{
				paragraphFormat.SetAttr(1040, (object)reader.ReadFlag());
			}
			else if (name == WelriTec.BookmarkStart.b("慲愲憼慴憱愳憹憰愵愳憸怾慰慵惼愰惵慸忰戲憱慲愵愳", 6))
			{
				paragraphFormat.SetAttr(1060, (object)reader.ReadFlag());
			}
			else if (name == WelriTec.BookmarkStart.b("憲愶愼愰愲愸百愼愼戲愴慳愼憲慳忲愼悲憸", 6))
			{
				// The frame helper consumes the attributes of this element before the outer loop
				// moves on.
				ApplyFrameFormat(reader, paragraphFormat);
			}
			else if (name == WelriTec.BookmarkStart.b("慲愲憼慴憱愳憹憰愵愳憸吲戶慲愰愴", 6))
			{
				paragraphFormat.SetAttr(1470, (object)reader.ReadFlag());
			}
			else if (name == WelriTec.BookmarkStart.b("", 6))
			{
				// ApplyListFormat takes the context rather than the reader and obtains the reader
				// itself.
				ApplyListFormat(context, paragraphFormat);
			}
			else if (name == WelriTec.BookmarkStart.b("憰愸愰愸撽愰愲愸怾慰慵惼愰惵慸", 6) || name == WelriTec.BookmarkStart.b("戲愰悲戹愲切憶愲愲慲栲愰愹愸怿憶愲愲慲栲愰愹愸怿戹慶慳憲慰慵愼愸悸愲愹愳", 6))
			{
				paragraphFormat.SetAttr(1130, (object)reader.ReadFlag());
			}
			else if (name == WelriTec.BookmarkStart.b("愱憹惲惸戹慳悷戰愳慳愲愹愸慻昶惱惸惹愴怾現愱悷愸愸戲愹愵愵怾昶慸慲愶愼愼昶愸愰怸昸愱戲愲憰昸愹惼愷慴怸愸愼惸愱慴愽惴愹惰愽愹慯慾想惷慴愹惰愱慻慵愸愰愰慰愴憵戰慼愹想慵惲", 6))
			{
				ApplyBorders(reader, paragraphFormat);
			}
			else if (name == WelriTec.BookmarkStart.b("愲愲惼惸戹慳悱慱惹愹昸憰憹忸愰惼愷愳愳慲愹惸愰惼怸", 6))
			{
				// The result of reader.jiw is passed to SetAttr as it is, without the explicit
				// object cast the other branches use.
				paragraphFormat.SetAttr(1460, reader.jiw());
			}
			else if (name == WelriTec.BookmarkStart.b("慲愲憼慴憱愳憹憰愵愳憸吲戰愲愵惸愹愲愸惹憲愵愳戰想慶", 6))
			{
				ApplyTabStops(reader, paragraphFormat);
			}
			else if (name == WelriTec.BookmarkStart.b("戲愰悲戹愲切憶愲愲慲栲愰愹愸怿戳慲惼憰惲慱愵忴戴慼愳怸", 6))
			{
				paragraphFormat.SetAttr(1410, (object)reader.ReadFlag());
			}
			else if (name == WelriTec.BookmarkStart.b("戲愰悲戹愲切憶愲愲慲栲愰愹愸怿戰慳悷戳愴愷昲戶戰戴愱戰戲愰慻惲慳愷憲慴惸愵愴戹昲慶愹愲怶", 6))
			{
				paragraphFormat.SetAttr(1070, (object)reader.ReadFlag());
			}
			else if (name == WelriTec.BookmarkStart.b("戲愵惼慱愲憱怾愵愼愱", 6))
			{
				paragraphFormat.SetAttr(1080, (object)reader.ReadFlag());
			}
			else if (name == WelriTec.BookmarkStart.b("熸喸携戼式柾搶戼栰愭挰慸怾栲搰渹柼懵尭愸愰柸怶戶游惰搲怱", 6))
			{
				paragraphFormat.SetAttr(1090, (object)reader.ReadFlag());
			}
			else if (name == WelriTec.BookmarkStart.b("慲愲憼慴憱愳憹憰愵愳憸怾惰憷憳愱憰忴戳惴憽", 6))
			{
				paragraphFormat.SetAttr(1100, (object)reader.ReadFlag());
			}
			else if (name == WelriTec.BookmarkStart.b("戲愰慻愹愷想慶戰愲愵愸", 6))
			{
				paragraphFormat.SetAttr(1240, (object)reader.ReadFlag());
			}
			else if (name == WelriTec.BookmarkStart.b("慲愲憼慴憳吲戶慲愲惼戹惯愵愳忸愰愰愾惸慴愸愲", 6))
			{
				paragraphFormat.SetAttr(1250, (object)reader.ReadFlag());
			}
			else if (name == WelriTec.BookmarkStart.b("昲憸慹愹惹憱昱忰慵戹惯愵愳搸戸現惼惸慰怾憶愲愹愳愻戰愲愵愸", 6))
			{
				paragraphFormat.SetAttr(1560, (object)reader.ReadFlag());
			}
			else if (name == WelriTec.BookmarkStart.b("慲憱慳愰怾慰怾總愰愵愱戳惼惷昼愲憸", 6))
			{
				paragraphFormat.SetAttr(1270, (object)reader.ReadFlag());
			}
			else if (name == WelriTec.BookmarkStart.b("慲愲憼慴憳怾戰愱戹惯愵愳", 6))
			{
				paragraphFormat.SetAttr(1260, (object)reader.ReadFlag());
			}
			else if (name == WelriTec.BookmarkStart.b("惼懵戳昱慲愹愳怾慲憶愼愴愳", 6))
			{
				ApplyLineSpacing(reader, paragraphFormat);
			}
			else if (name == WelriTec.BookmarkStart.b("戲愰慻惱愸慳憰怾愱戰想愸", 6))
			{
				ApplySpacingAndIndent(reader, paragraphFormat);
			}
			else if (name == WelriTec.BookmarkStart.b("慲愲憼慴憱愳憹憰愵愳憸愴愳慳愲愹愵愸愰愳愲昲愸慸愹戶", 6))
			{
				paragraphFormat.SetAttr(1022, (object)reader.ReadFlag());
			}
			else if (name == WelriTec.BookmarkStart.b("", 6))
			{
				paragraphFormat.SetAttr(1660, (object)reader.ReadFlag());
			}
			else if (name == WelriTec.BookmarkStart.b("愱愰惹愽愰愷愹慳忰慵戹惯愵愳搸戸現惼惸慰怾戰愲愵愸", 6))
			{
				// EnumConverters.fhs is called here with false as a second argument; ApplyTabStops
				// calls the same converter with one argument.
				paragraphFormat.SetAttr(1020, (object)EnumConverters.fhs(reader.ReadValueText(), false));
			}
			else if (name == WelriTec.BookmarkStart.b("慲愲憼慴憱愳憹憰愵愳憸吲現惼愼憵憰戰慳愲愰戲慻戰愼愸", 6))
			{
				// The colour text is parsed by ColorFormatter.jpl before it is stored under key
				// 1480.
				paragraphFormat.SetAttr(1480, (object)ColorFormatter.jpl(reader.ReadValueText()));
			}
			else if (name == WelriTec.BookmarkStart.b("慲愲憼慴憱愳憹憰愵愳憸吲惰惷憳愲愼怾惹愰悲戰惶慸愳戰", 6))
			{
				paragraphFormat.SetAttr(1510, (object)EnumConverters.fhr(reader.ReadValueText()));
			}
			else if (name == WelriTec.BookmarkStart.b("戲愰惹憸慶悷戰愳慳愲愹愸忰惹39", 6))
			{
				// Body is the starting value, so a negative level leaves it unchanged.
				WelriTec.OutlineLevel outline = WelriTec.OutlineLevel.Body;
				int level = reader.ReadInt();
				// Levels 0 to 9 map to the enum value with that number and anything above 9 falls
				// back to Body; for example 3 stores value 3, while 12 and -1 both store Body.
				if (level >= 0)
				{
					if (level <= 9)
					{
						outline = (WelriTec.OutlineLevel)Enum.ToObject(typeof(WelriTec.OutlineLevel), level);
					}
					else
					{
						outline = WelriTec.OutlineLevel.Body;
					}
				}
				// The enum is narrowed to a byte before boxing, so key 1280 holds a byte rather
				// than the enum type.
				paragraphFormat.SetAttr(1280, (object)((byte)outline));
			}
			else if (name == WelriTec.BookmarkStart.b("", 6))
			{
				CharacterFallbackApplier.ApplyProperties(context, characterFormat);
			}
			else if (name == WelriTec.BookmarkStart.b("慲惹慱惹憸憰慶怾惷慵戲慳愲愹愸総憱慲慷憲慵戸將挱慲惼惸愴愸愲愳慲側慼愳憼懰惼惹憱愸", 6))
			{
				// The context's current node is cast to Paragraph; a node of another type makes
				// this cast throw InvalidCastException.
				WelriTec.Documents.Paragraph paragraph = (WelriTec.Documents.Paragraph)context.__n785f3ec7eb32f30b90cd0fcf();
				ParagraphAttributeBinder.absp(context, paragraph.adne());
				// This is the only place where the method's result becomes true.
				result = true;
			}
			else if (name == WelriTec.BookmarkStart.b("", 6))
			{
				BookmarkConverter.ApplyParagraphRunRevisions(context, paragraphFormat, characterFormat);
			}
			else if (name == WelriTec.BookmarkStart.b("慲愲憼慴憱愳憹憰愵愳憸吲戶慲愰愴昲愰愲恶怾慰慳愰愸愼愳惶忸戴憱", 6))
			{
				paragraphFormat.SetAttr(1145, (object)reader.ReadFlag());
			}
			else if (name != WelriTec.BookmarkStart.b("", 6))
			{
				CharacterFallbackApplier.ApplyCharacterProperties(context, characterFormat);
			}
		}

		return result;
	}

	/// <summary>
	/// Reads the attributes of a frame element one at a time and writes them to frame properties;
	/// sizes, distances and offsets come from ReadNextTwipValue and are narrowed to short, so they
	/// must fit that range.
	/// </summary>
	internal static void ApplyFrameFormat(DocFieldReader reader, WelriTec.Formatting.ParagraphFormat paragraphFormat)
	{
		while (reader.jgo())
		{
			string pStyle = reader.jgd();
			// Attributes without a name are passed over, and no branch reads a value for them.
			if (pStyle == null)
				continue;

			if (pStyle == WelriTec.BookmarkStart.b("愰愹惼怾怲慱憳惼惶愶愼愼愲昲慰惸悹慸惷", 5) || pStyle == WelriTec.BookmarkStart.b("", 5))
			{
				paragraphFormat.DropCapPosition = EnumConverters.fht(reader.jgf());
			}
			else if (pStyle == WelriTec.BookmarkStart.b("", 5))
			{
				paragraphFormat.DropCapLinesToDrop = reader.jgg();
			}
			else if (pStyle == WelriTec.BookmarkStart.b("愰愹惼怾怲現慺憱慳愰愸惶慸愳戸惰憹憵将憰愳愳戸戶憸憰愳怸", 5))
			{
				paragraphFormat.FrameWidth = (short)reader.ReadNextTwipValue();
			}
			else if (pStyle == WelriTec.BookmarkStart.b("愰愹惼怾怲惹現愵慰怾憲愳憲愳慻惹愵愳", 5))
			{
				paragraphFormat.FrameHeight = (short)reader.ReadNextTwipValue();
			}
			else if (pStyle == WelriTec.BookmarkStart.b("愰愹惼怾怲現慺憱慳愰愸惶慸愳戸現憰想愲愳戶怶怰惹恱偲憸惷慯慳愰愸惶慸愳憸将悳慷戰惰憹憵戰慼愹憸怶", 5) || pStyle == WelriTec.BookmarkStart.b("", 5))
			{
				paragraphFormat.FrameVerticalDistanceFromText = (short)reader.ReadNextTwipValue();
			}
			else if (pStyle == WelriTec.BookmarkStart.b("愰愹惼怾怲現慺憱慳愰愸惶慸愳戸現憰想愲愳戶怶悼惶憹愲惰怷怰惹恱偲憸惷慯慳愰愸惶慸愳憸将悳慷戰惰憹憵戰慼愹憸怶", 5) || pStyle == WelriTec.BookmarkStart.b("", 5))
			{
				paragraphFormat.FrameHorizontalDistanceFromText = (short)reader.ReadNextTwipValue();
			}
			else if (pStyle == WelriTec.BookmarkStart.b("愰愹惼怾怲現慺憱慳愰愸惶慸愳怾愰愸惷惹惰愳戶慲慲惶愰愳", 5))
			{
				paragraphFormat.FrameWrapType = EnumConverters.fhz(reader.jgf());
			}
			else if (pStyle == WelriTec.BookmarkStart.b("", 5))
			{
				string horizontalAnchor = reader.jgf();
				// Null or empty anchor text leaves the frame untouched, so nax is never called
				// with a converted empty value.
				if (horizontalAnchor != null && horizontalAnchor != "")
					paragraphFormat.Frame.nax(EnumConverters.fhw(horizontalAnchor));
			}
			else if (pStyle == WelriTec.BookmarkStart.b("", 5))
			{
				string verticalAnchor = reader.jgf();
				if (verticalAnchor != null && verticalAnchor != "")
					paragraphFormat.Frame.nax(EnumConverters.fhy(verticalAnchor));
			}
			else if (pStyle == WelriTec.BookmarkStart.b("愰愹惼怾怲慱憳惼惶愶愼愼愲恵慺憱慳愰愸憼戸慸惷", 5))
			{
				paragraphFormat.FrameX = (short)reader.ReadNextTwipValue();
			}
			else if (pStyle == WelriTec.BookmarkStart.b("愰愹惼怾怰惹恱偲憸惷慯慳愰愸惶慸愳憸将悳慷戰惰憹憵現慺憱慳愰愸愾恸愷惰", 5))
			{
				paragraphFormat.FrameY = (short)reader.ReadNextTwipValue();
			}
			else if (pStyle == WelriTec.BookmarkStart.b("", 5))
			{
				WelriTec.HorizontalPosition horizontalPosition = EnumConverters.fhv(reader.jgf());
				// A None result is kept only when the lowercased text equals a fixed string, so
				// unrecognised text does not overwrite a position set earlier.
				if (horizontalPosition != WelriTec.HorizontalPosition.None || reader.jgf().ToLower() == WelriTec.BookmarkStart.b("", 5))
					paragraphFormat.FrameHorizontalPosition = horizontalPosition;
			}
			else if (pStyle == WelriTec.BookmarkStart.b("", 5))
			{
				WelriTec.VerticalPosition verticalPosition = EnumConverters.fhu(reader.jgf());
				if (verticalPosition != WelriTec.VerticalPosition.None || reader.jgf().ToLower() == WelriTec.BookmarkStart.b("", 5))
					paragraphFormat.FrameVerticalPosition = verticalPosition;
			}
			else if (pStyle == WelriTec.BookmarkStart.b("愰愹惼怾怲憲愶現愵慰怾憲愳憲愳慻惹愵愳", 5) || pStyle == WelriTec.BookmarkStart.b("", 5))
			{
				paragraphFormat.FrameHeightRule = EnumConverters.fia(reader.jgf());
			}
			else if (pStyle == WelriTec.BookmarkStart.b("", 5))
			{
				// Key 5 is set on the Frame object itself rather than on paragraphFormat.
				paragraphFormat.Frame.SetAttr(5, (object)reader.ReadNextFlag());
			}
		}

		// After all attributes are read, key 1430 defaults to Exact when ajeo reports key 1420 but
		// not key 1430; a rule read explicitly above is kept.
		if (paragraphFormat.ajeo(1420) && !paragraphFormat.ajeo(1430))
		{
			paragraphFormat.SetAttr(1430, (object)FrameHeightRule2.Exact);
		}
	}

	/// <summary>
	/// Each value comes from reader.__n5feceb66ffc86f38d952786c with 20f or 100f as its argument,
	/// and a Single.MaxValue result is skipped, so the key keeps whatever it held before.
	/// </summary>
	internal static void ApplySpacingAndIndent(DocFieldReader reader, WelriTec.Formatting.ParagraphFormat paragraphFormat)
	{
		while (reader.jgo())
		{
			string pStyle = reader.jgd();
			if (pStyle == null)
				continue;

			float fSpace;
			if (pStyle == WelriTec.BookmarkStart.b("", 19))
			{
				fSpace = reader.__n5feceb66ffc86f38d952786c(20f);
				if (fSpace != Single.MaxValue)
					paragraphFormat.SetAttr(1160, (object)fSpace);
			}
			else if (pStyle == WelriTec.BookmarkStart.b("", 19))
			{
				fSpace = reader.__n5feceb66ffc86f38d952786c(20f);
				if (fSpace != Single.MaxValue)
					paragraphFormat.SetAttr(1150, (object)fSpace);
			}
			else if (pStyle == WelriTec.BookmarkStart.b("昲慲怸怰惹愵惷悳憴憵慲憲戳惷愲怰慺惵慳愲怰惾現惼愼憰慲愹愳怰惾憶愲愼憹怰恼戳慱愹怶", 19) || pStyle == WelriTec.BookmarkStart.b("", 19))
			{
				fSpace = reader.__n5feceb66ffc86f38d952786c(20f);
				if (fSpace != Single.MaxValue)
					paragraphFormat.SetAttr(1170, (object)fSpace);
			}
			else if (pStyle == WelriTec.BookmarkStart.b("", 19))
			{
				fSpace = reader.__n5feceb66ffc86f38d952786c(20f);
				// Two names feed key 1170, and this branch stores the negated value, so 5 read
				// here becomes -5.
				if (fSpace != Single.MaxValue)
					paragraphFormat.SetAttr(1170, (object)-fSpace);
			}
			else if (pStyle == WelriTec.BookmarkStart.b("慭惼愲怾惸憹憹惹昸愰愳", 19) || pStyle == WelriTec.BookmarkStart.b("怰惹愶愴怰慶愲愹惸愳愸悲惹椼悲戸悸怶愶愰愸愸", 19) || pStyle == WelriTec.BookmarkStart.b("", 19))
			{
				// The 100f branches write keys ending in 5 beside the keys of the 20f branches:
				// 1165 next to 1160, 1155 next to 1150, 1175 next to 1170.
				fSpace = reader.__n5feceb66ffc86f38d952786c(100f);
				if (fSpace != Single.MaxValue)
					paragraphFormat.SetAttr(1165, (object)fSpace);
			}
			else if (pStyle == WelriTec.BookmarkStart.b("", 19))
			{
				fSpace = reader.__n5feceb66ffc86f38d952786c(100f);
				if (fSpace != Single.MaxValue)
					paragraphFormat.SetAttr(1155, (object)fSpace);
			}
			else if (pStyle == WelriTec.BookmarkStart.b("慲愲憼偻慲怰惹愵惷惲惸忸慳憰憱慱怸戰慳愲怰憰憵愰愰惹怶怱慸愰惵愰憹慶憳憰怶", 19) || pStyle == WelriTec.BookmarkStart.b("怰惹愵惷悳愲惸怰恼憰惴愹惰惸怱惲愹慳愶愷憲惰怰愰慶憳愹慴惵", 19))
			{
				fSpace = reader.__n5feceb66ffc86f38d952786c(100f);
				if (fSpace != Single.MaxValue)
					paragraphFormat.SetAttr(1175, (object)fSpace);
			}
			else if (pStyle == WelriTec.BookmarkStart.b("怱戹恸悶惼惸怾慰惸戺慸愳戸愶愳慸憴惵悸戲惸憰憰慾慴", 19) || pStyle == WelriTec.BookmarkStart.b("", 19))
			{
				fSpace = reader.__n5feceb66ffc86f38d952786c(100f);
				if (fSpace != Single.MaxValue)
					paragraphFormat.SetAttr(1175, (object)(-fSpace));
			}
		}
	}

	/// <summary>
	/// Like ApplySpacingAndIndent, this treats a Single.MaxValue result as absent and uses 20f for
	/// keys 1200 and 1220 and 100f for keys 1205 and 1225.
	/// </summary>
	internal static void ApplyLineSpacing(DocFieldReader reader, WelriTec.Formatting.ParagraphFormat paragraphFormat)
	{
		while (reader.jgo())
		{
			string text = reader.jgd();
			if (text == null)
				continue;

			float fAttr;
			if (text == WelriTec.BookmarkStart.b("憸憰愳慶憰愰憸惹憲愵愳", 1))
			{
				fAttr = reader.__n5feceb66ffc86f38d952786c(20f);
				if (fAttr != Single.MaxValue)
					SetIfNonNegative(paragraphFormat, 1200, fAttr);
			}
			else if (text == WelriTec.BookmarkStart.b("憸憰愳慶憰愰憸惹憲愵愳", 1) || text == WelriTec.BookmarkStart.b("憲愵怾戲憸愰惹憲愵愳", 1))
			{
				fAttr = reader.__n5feceb66ffc86f38d952786c(100f);
				if (fAttr != Single.MaxValue)
					paragraphFormat.SetAttr(1205, (object)fAttr);
			}
			else if (text == WelriTec.BookmarkStart.b("憲愵怾現惼慱愹愸惹憲愵愳", 1) || text == WelriTec.BookmarkStart.b("憲愵怾戵憰惹憲愵愳", 1))
			{
				paragraphFormat.SetAttr(1210, (object)reader.ReadNextFlag());
			}
			else if (text == WelriTec.BookmarkStart.b("憲愵怾憲愳惹慺惲愰惹憲愵愳", 1))
			{
				fAttr = reader.__n5feceb66ffc86f38d952786c(20f);
				if (fAttr != Single.MaxValue)
					SetIfNonNegative(paragraphFormat, 1220, fAttr);
			}
			else if (text == WelriTec.BookmarkStart.b("憲愵怾惰憾憳憴惲愰惹憲愵愳", 1) || text == WelriTec.BookmarkStart.b("憲愵怾惷憰惵忲昳", 1))
			{
				fAttr = reader.__n5feceb66ffc86f38d952786c(100f);
				if (fAttr != Single.MaxValue)
					paragraphFormat.SetAttr(1225, (object)fAttr);
			}
			else if (text == WelriTec.BookmarkStart.b("憲愵怾救愰愲愳伲慻憳昳", 1) || text == WelriTec.BookmarkStart.b("憲愵怾吲憲愶憲愲現愱憷怰愱慱慵挰憲偼惼", 1))
			{
				paragraphFormat.SetAttr(1230, (object)reader.ReadNextFlag());
			}
			else if (text == WelriTec.BookmarkStart.b("憲愵怾忳慤憰惵怰怲戰慶慱慱慵吰憲偼惼", 1))
			{
				fAttr = reader.__n5feceb66ffc86f38d952786c(20f);
				if (fAttr != Single.MaxValue)
					paragraphFormat.LineSpacing = Math.Abs(fAttr);
			}
			else if (text == WelriTec.BookmarkStart.b("憲愵怾现慳戳惴惰慲慸嬰惷憳", 1) || text == WelriTec.BookmarkStart.b("憲愵怾忳慤憳愰惶慸愳惸愹愰愼", 1))
			{
				paragraphFormat.LineSpacingRule = EnumConverters.fib(reader.jgf());
			}
		}
	}

	/// <summary>
	/// Writes the value under the key only when it is zero or positive; a negative value leaves any
	/// earlier value of that key in place.
	/// </summary>
	private static void SetIfNonNegative(WelriTec.Formatting.ParagraphFormat paragraphFormat, int key, float value)
	{
		if (value >= 0f)
		{
			paragraphFormat.SetAttr(key, (object)value);
		}
	}

	/// <summary>
	/// Reuses an existing tab whose Position equals the read position and adds a new one otherwise.
	/// Only tab, tabJustification and tabLeader are reset for each element; tabPosition is not.
	/// </summary>
	internal static void ApplyTabStops(DocFieldReader reader, WelriTec.Formatting.ParagraphFormat paragraphFormat)
	{
		WelriTec.Tab tab = null;
		WelriTec.Documents.TabJustification tabJustification = WelriTec.Documents.TabJustification.Clear;
		WelriTec.Documents.TabLeader tabLeader = WelriTec.Documents.TabLeader.NoLeader;
		float tabPosition = 0f;

		WelriTec.Collections.TabCollection tabCollection = paragraphFormat.Tabs;
		while (reader.jgl(WelriTec.BookmarkStart.b("", 0)))
		{
			string tabName = reader.jgd();
			// Only child elements whose name equals a fixed string are processed; the rest are
			// passed over by continuing the outer loop.
			if (tabName == null || tabName != WelriTec.BookmarkStart.b("", 0))
				continue;

			// Resetting these for each element keeps a justification or leader from the previous
			// tab out of this one.
			tab = null;
			tabJustification = WelriTec.Documents.TabJustification.Clear;
			tabLeader = WelriTec.Documents.TabLeader.NoLeader;
			while (reader.jgo())
			{
				string pStyle = reader.jgd();
				if (pStyle == null)
					continue;

				if (pStyle == WelriTec.BookmarkStart.b("愰愲恰慰愹愲怲愰惲愵", 0))
				{
					// The first value read by jgf is discarded, and the second is converted to a
					// justification.
					reader.jgf();
					tabJustification = EnumConverters.fhs(reader.jgf());
				}
				else if (pStyle == WelriTec.BookmarkStart.b("慰愹愲怰愳愰惶怰愶憰惹愵", 0))
				{
					tabLeader = EnumConverters.fhx(reader.jgf());
				}
				else if (pStyle == WelriTec.BookmarkStart.b("憲憰愳慸怰惵憳昱愲愰惱慶", 0))
				{
					// Attribute order matters: the Clear test below sees only a justification read
					// before the position, so a position that comes first is handled as a cleared
					// tab.
					tabPosition = reader.ReadNextPointValue();
					if (tabPosition != Single.MaxValue)
					{
						foreach (WelriTec.Tab item in tabCollection)
						{
							// Matching uses exact float equality on Position.
							if (item.Position == tabPosition)
							{
								tab = item;
								break;
							}
						}
						if (tab == null)
						{
							tab = tabCollection.AddTab();
						}
						if (tabJustification != WelriTec.Documents.TabJustification.Clear)
						{
							tab.Position = tabPosition;
						}
						else
						{
							// A cleared tab becomes a left tab at Position 0 and records the point
							// position times 20 in DeletePosition; a position of 36 gives 720.
							tab.Justification = WelriTec.Documents.TabJustification.Left;
							tab.DeletePosition = tabPosition * 20f;
							tab.Position = 0f;
						}
					}
				}
			}
			// Each element must carry a usable position attribute, because tab is assigned only in
			// the position branch; a justification other than Clear is applied once all attributes
			// are read.
			if (tabJustification != WelriTec.Documents.TabJustification.Clear)
			{
				tab.Justification = tabJustification;
			}
			// The leader is always written, so an element without a leader attribute sets the tab
			// to NoLeader.
			tab.TabLeader = tabLeader;
		}
	}

	/// <summary>
	/// Reads each side of a border group into the matching member of paragraphFormat.Borders with
	/// ReadBorderStrict; child elements with unmatched names are passed over.
	/// </summary>
	internal static void ApplyBorders(DocFieldReader reader, WelriTec.Formatting.ParagraphFormat paragraphFormat)
	{
		string pStyle;
		while (reader.jgl(WelriTec.BookmarkStart.b("戲愰愲惼儾惰愹惸惲", 2)))
		{
			if ((pStyle = reader.jgd()) == null)
				continue;

			if (pStyle == WelriTec.BookmarkStart.b("慲愱慱愲愲慳", 2))
			{
				reader.ReadBorderStrict(paragraphFormat.Borders.Top);
			}
			else if (pStyle == WelriTec.BookmarkStart.b("戲愸愸戲愴慳", 2))
			{
				reader.ReadBorderStrict(paragraphFormat.Borders.Bottom);
			}
			else if (pStyle == WelriTec.BookmarkStart.b("慲愰愲愴慺愳愲愴", 2))
			{
				reader.ReadBorderStrict(paragraphFormat.Borders.Left);
			}
			else if (pStyle == WelriTec.BookmarkStart.b("愳愲惼愳愲愴", 2))
			{
				reader.ReadBorderStrict(paragraphFormat.Borders.Right);
			}
			else if (pStyle == WelriTec.BookmarkStart.b("怰慰惵慶愲忰憳愰慸憴", 2))
			{
				reader.ReadBorderStrict(paragraphFormat.Borders.Vertical);
			}
			else if (pStyle == WelriTec.BookmarkStart.b("惰憹憼慴愶憰憲愲惸愹愲愸忰慰惵慶愲憴", 2))
			{
				reader.ReadBorderStrict(paragraphFormat.Borders.Horizontal);
			}
		}
		// The Borders object is stored under key 20 after the loop, even when no side was read.
		paragraphFormat.SetAttr(20, paragraphFormat.Borders);
	}

	internal static void ApplyListFormat(DocumentContext3 context, WelriTec.Formatting.ParagraphFormat paragraphFormat)
	{
		// Records the current element name, which bounds the loop below to that element's
		// children.
		DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
		string elementName = reader.jgd();
		WelriTec.Formatting.ListFormat format = null;
		// The ListFormat to update depends on the owner: with context.nva set, paragraphs and
		// paragraph styles write into the object from FormatRevision.abui() instead of their own
		// ListFormat, and a table style uses GetListFormat. For any other owner format stays null,
		// so the level and id branches need one of these owners.
		if (paragraphFormat.OwnerBase is WelriTec.Documents.Paragraph)
		{
			if (context.nva)
			{
				format = ((WelriTec.Documents.Paragraph)paragraphFormat.OwnerBase).ListFormat.FormatRevision.abui() as WelriTec.Formatting.ListFormat;
			}
			else
			{
				format = ((WelriTec.Documents.Paragraph)paragraphFormat.OwnerBase).ListFormat;
			}

		}
		else if (paragraphFormat.OwnerBase is WelriTec.Documents.ParagraphStyle)
		{
			if (context.nva)
			{
				format = (((WelriTec.Documents.ParagraphStyle)paragraphFormat.OwnerBase).ListFormat).FormatRevision.abui() as WelriTec.Formatting.ListFormat;
			}
			else
			{
				format = ((WelriTec.Documents.ParagraphStyle)paragraphFormat.OwnerBase).ListFormat;
			}
		}
		else if (paragraphFormat.OwnerBase is TableStyle2)
		{
			format = ((TableStyle2)paragraphFormat.OwnerBase).GetListFormat();
		}

		while (reader.jgl(elementName))
		{
			string name = reader.jgd();
			if (name == null)
			{
				// Null names and unmatched names both call reader.jgl() with no argument before
				// the next pass.
				reader.jgl();
			}
			else if (name == WelriTec.BookmarkStart.b("", 7))
			{
				int listLevelNumber = reader.ReadInt();
				if (listLevelNumber < 0)
				{
					// Negative levels wrap as an unsigned byte would, and then the cap applies: -1
					// becomes 255 and then 8, and 12 becomes 8, so inputs from -256 upward end
					// within 0 to 8.
					listLevelNumber = 256 + listLevelNumber;
				}
				if (listLevelNumber > 8)
				{
					listLevelNumber = 8;
				}
				paragraphFormat.SetAttr(1110, (object)(byte)listLevelNumber);
				// The same level goes to key 1110 as a byte and to format.ListLevelNumber as an
				// int.
				format.ListLevelNumber = listLevelNumber;
			}
			else if (name == WelriTec.BookmarkStart.b("愱戰愸慻愸愲愰憴惹愹愶慻忴愸愲愰", 7) || name == WelriTec.BookmarkStart.b("", 7))
			{
				int id = reader.ReadInt();
				string listId = id.ToString();
				// The raw id is stored under key 1120 before any lookup; its string form keys the
				// map returned by context.__n9400f1b21cb527d7fa3d3eab.
				paragraphFormat.SetAttr(1120, (object)id);
				if (id == 0)
				{
					// Id 0 marks the list as empty and skips style resolution.
					format.IsEmptyList = true;
				}
				else if (context.__n9400f1b21cb527d7fa3d3eab().ContainsKey(listId))
				{
					string styleName = context.__n9400f1b21cb527d7fa3d3eab()[listId];
					WelriTec.Documents.ListStyle listStyle = context.__n5feceb66ffc86f38d952786c().ListStyles.FindByName(styleName);
					// When the found style's base list style name is itself a key of the map, the
					// name is resolved twice more through baseListId, and that result replaces
					// styleName.
					if (context.__n9400f1b21cb527d7fa3d3eab() != null && listStyle.BaseListStyleName != null && listStyle.BaseListStyleName != string.Empty && context.__n9400f1b21cb527d7fa3d3eab().ContainsKey(listStyle.BaseListStyleName))
					{
						string baseListId = context.__n9400f1b21cb527d7fa3d3eab()[listStyle.BaseListStyleName];
						if (context.__n9400f1b21cb527d7fa3d3eab().ContainsKey(baseListId))
						{
							styleName = context.__n9400f1b21cb527d7fa3d3eab()[baseListId];
						}
					}
					if (styleName != null)
					{
						// The possibly base-resolved style is applied first, then LFOStyleName is
						// set from context.nvo when it has the id, and last the style mapped
						// directly from listId is applied again, so that one is applied last.
						format.ApplyStyle(styleName);
					}
					if (context.nvo().ContainsKey(id))
					{
						format.LFOStyleName = context.nvo()[id].ToString();
					}
					format.ApplyStyle(context.__n9400f1b21cb527d7fa3d3eab()[listId].ToString());
				}
			}
			else if (name != WelriTec.BookmarkStart.b("", 7))
			{
				reader.jgl();
			}
		}
	}
}
