/*
 * Turns each text item from a document into Code 93 data and adds the ones that pass to the
 * document. CollectSegments splits the document into items, and EncodeItem rewrites each item's
 * text one character at a time using the CharValues table or four fixed punctuation pairs.
 * EncodeItem then rejects or throws on marker sequences, depending on the projection's barcode
 * type. When a checksum mode is set, VerifyCheckCharacters strips the two trailing check units,
 * compares them with freshly computed ones, and on a match moves them into the item's title.
 */
using System.Text;

internal class Code93Encoder2
{
	internal static readonly CharMap CharValues;

	internal static readonly CharMap CharByKey;

	/// <summary>
	/// Returns the count of every item the split produced, including blank and rejected ones; with
	/// three items of which one is blank, it returns 3 even if only two are added.
	/// </summary>
	internal static int CollectSegments(Document2 document)
	{
		PathBuilderList list = BarcodeEncoder5.SplitItems(document, false, ServiceLocator.GetTokenReader());
		foreach (BarcodeItem item in list)
		{
			if (item.Text() == null || item.Text().Trim() == "")
			{
				continue;
			}
			if (EncodeItem(item, document))
			{
				document.AddItem(item);
			}
		}
		return list.Count;
	}

	/// <summary>
	/// Precondition: the document must be a ShapeElement, because the `as` casts below give null
	/// otherwise and the property access then throws.
	/// </summary>
	private static bool EncodeItem(BarcodeItem item, Document2 document)
	{
		StringBuilder stringBuilder = new StringBuilder();
		string text = item.Text();
		// Each input character becomes one CharValues character or one two-letter pair, so "+A"
		// would become "ab" followed by whatever 'A' maps to; any other unmapped character rejects
		// the item.
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (CharValues.ContainsKey(c))
			{
				stringBuilder.Append(CharValues.GetValue(c));
				continue;
			}
			switch (c)
			{
			case '+':
				stringBuilder.Append("ab");
				continue;
			case ',':
				stringBuilder.Append("ac");
				continue;
			case '-':
				stringBuilder.Append("aa");
				continue;
			case '.':
				stringBuilder.Append("ad");
				continue;
			}
			// Rejecting here leaves the item's text untouched, because the rewrite is only stored
			// after the loop.
			return false;
		}
		// The mapped text replaces the original from this point on, so even items rejected below
		// keep the rewritten text.
		item.Text(stringBuilder.ToString());
		if (HasShiftCodes(item.Text()))
		{
			// Marker sequences only raise an error when the projection is set to Code93; for any
			// other barcode type the item is quietly skipped.
			if ((document as ShapeElement).Projection.GetBarcodeType() != EncodingMode.Code93)
			{
				return false;
			}
			throw new BarcodeEncodingException("The data contains characters that cannot be encoded.");
		}
		item.Category = EncodingMode.Code93;
		// With no checksum mode the mapped text is accepted as it stands, and nothing is stripped.
		if ((document as ShapeElement).Projection.GetCheckMode() == ChecksumMode.None)
		{
			return true;
		}
		return VerifyCheckCharacters(item);
	}

	/// <summary>
	/// Peels two check units off the end of the text, last unit first; each unit is three
	/// characters if it ends in ')' and one character otherwise. For example, "DATAXY" gives
	/// checkText "XY" and data "DATA". The text must hold at least two units, or the indexing and
	/// Substring calls throw.
	/// </summary>
	private static bool VerifyCheckCharacters(BarcodeItem item)
	{
		string text = item.Text();
		string data = text;
		string checkText = "";
		if (data[data.Length - 1] != ')')
		{
			checkText += data.Substring(data.Length - 1, 1);
			data = data.Remove(data.Length - 1, 1);
		}
		else
		{
			checkText += data.Substring(data.Length - 3, 3);
			data = data.Remove(data.Length - 3, 3);
		}
		if (data[data.Length - 1] != ')')
		{
			checkText = data.Substring(data.Length - 1, 1) + checkText;
			data = data.Remove(data.Length - 1, 1);
		}
		else
		{
			checkText = data.Substring(data.Length - 3, 3) + checkText;
			data = data.Remove(data.Length - 3, 3);
		}
		string computed = null;
		// A null encoder or a null result leaves computed as null, which counts as a mismatch.
		CheckDigitBase checkDigit = new EncoderFactory().CreateEncoder(EncodingMode.Code93, data);
		if (checkDigit != null)
		{
			string result = checkDigit.ComputeCheckDigits();
			if (result != null)
			{
				computed = result;
			}
		}
		if (computed == null || computed != checkText)
		{
			return false;
		}
		// On a match the check characters move to the title and the text keeps only the data part.
		item.Title(computed);
		item.Text(data);
		return true;
	}

	/// <summary>
	/// Returns false when none of the four marker substrings occurs. Otherwise it returns true
	/// unless the index of the first "e100" passes one of the two end-position tests below.
	/// </summary>
	private static bool HasShiftCodes(string text)
	{
		bool flag = text.IndexOf("e102") > -1;
		bool flag2 = text.IndexOf("e103") > -1;
		bool flag3 = text.IndexOf("e104") > -1;
		bool flag4 = text.IndexOf("e100") > -1;
		if (!(flag || flag2 || flag3 || flag4))
		{
			return false;
		}
		int first = text.IndexOf("e100");
		int second = text.IndexOf("e100");
		if (first == text.Length - 3 && second == text.Length - 1)
		{
			return false;
		}
		if (first == text.Length - 4 && second == text.Length - 2)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Fills both lookup tables once before the class is first used. EncodeItem depends on
	/// CharValues being complete when it runs.
	/// </summary>
	static Code93Encoder2()
	{
		CharValues = new CharMap();
		CharByKey = new CharMap();
		CharValues.Add('\0', '0');
		CharValues.Add('\u0001', '1');
		CharValues.Add('\u0002', '2');
		CharValues.Add('\u0003', '3');
		CharValues.Add('\u0004', '4');
		CharValues.Add('\u0005', '5');
		CharValues.Add('\u0006', '6');
		CharValues.Add('\a', '7');
		CharValues.Add('\b', '8');
		CharValues.Add('\t', '9');
		CharValues.Add('\n', 'A');
		CharValues.Add('\v', 'B');
		CharValues.Add('\f', 'C');
		CharValues.Add('\r', 'D');
		CharValues.Add('\u000e', 'E');
		CharValues.Add('\u000f', 'F');
		CharValues.Add('\u0010', 'G');
		CharValues.Add('\u0011', 'H');
		CharValues.Add('\u0012', 'I');
		CharValues.Add('\u0013', 'J');
		CharValues.Add('\u0014', 'K');
		CharValues.Add('\u0015', 'L');
		CharValues.Add('\u0016', 'M');
		CharValues.Add('\u0017', 'N');
		CharValues.Add('\u0018', 'O');
		CharValues.Add('\u0019', 'P');
		CharValues.Add('\u001a', 'Q');
		CharValues.Add('\u001b', 'R');
		CharValues.Add('\u001c', 'S');
		CharValues.Add('\u001d', 'T');
		CharValues.Add('\u001e', 'U');
		CharValues.Add('\u001f', 'V');
		CharValues.Add(' ', 'W');
		CharValues.Add('!', 'X');
		CharValues.Add('"', 'Y');
		CharValues.Add('#', 'Z');
		CharValues.Add('$', '-');
		CharValues.Add('%', '.');
		CharValues.Add('&', ' ');
		CharValues.Add('\'', '$');
		CharValues.Add('(', '/');
		CharValues.Add(')', '+');
		CharValues.Add('*', '%');
		CharByKey.Add(45, '\0');
		CharByKey.Add(46, '\u0001');
		CharByKey.Add(47, '\u0002');
		CharByKey.Add(48, '\u0003');
		CharByKey.Add(49, '\u0004');
		CharByKey.Add(50, '\u0005');
		CharByKey.Add(51, '\u0006');
		CharByKey.Add(52, '\a');
		CharByKey.Add(53, '\b');
		CharByKey.Add(54, '\t');
		CharByKey.Add(55, '\n');
		CharByKey.Add(56, '\v');
		CharByKey.Add(57, '\f');
		CharByKey.Add(58, '\r');
		CharByKey.Add(59, '\u000e');
		CharByKey.Add(60, '\u000f');
		CharByKey.Add(61, '\u0010');
		CharByKey.Add(62, '\u0011');
		CharByKey.Add(63, '\u0012');
		CharByKey.Add(64, '\u0013');
		CharByKey.Add(65, '\u0014');
		CharByKey.Add(66, '\u0015');
		CharByKey.Add(67, '\u0016');
		CharByKey.Add(68, '\u0017');
		CharByKey.Add(69, '\u0018');
		CharByKey.Add(70, '\u0019');
		CharByKey.Add(71, '\u001a');
		CharByKey.Add(72, '\u001b');
		CharByKey.Add(73, '\u001c');
		CharByKey.Add(74, '\u001d');
		CharByKey.Add(75, '\u001e');
		CharByKey.Add(76, '\u001f');
		CharByKey.Add(77, ' ');
		CharByKey.Add(78, '!');
		CharByKey.Add(79, '"');
		CharByKey.Add(80, '#');
		CharByKey.Add(81, '$');
		CharByKey.Add(82, '%');
		CharByKey.Add(83, '&');
		CharByKey.Add(84, '\'');
		CharByKey.Add(85, '(');
		CharByKey.Add(86, ')');
		CharByKey.Add(87, '*');
		CharByKey.Add(88, '+');
		CharByKey.Add(89, ',');
		CharByKey.Add(90, '-');
		CharByKey.Add(91, '.');
		CharByKey.Add(92, '/');
		CharByKey.Add(93, '0');
		CharByKey.Add(94, '1');
		CharByKey.Add(95, '2');
		CharByKey.Add(96, '3');
		CharByKey.Add(97, '4');
		CharByKey.Add(98, '5');
		CharByKey.Add(99, '6');
		CharByKey.Add(100, '7');
		CharByKey.Add(101, '8');
		CharByKey.Add(102, '9');
		CharByKey.Add(103, ':');
		CharByKey.Add(104, ';');
		CharByKey.Add(105, '<');
		CharByKey.Add(106, '=');
		CharByKey.Add(107, '>');
		CharByKey.Add(108, '?');
		CharByKey.Add(109, '@');
		CharByKey.Add(110, 'A');
		CharByKey.Add(111, 'B');
		CharByKey.Add(112, 'C');
		CharByKey.Add(113, 'D');
		CharByKey.Add(114, 'E');
		CharByKey.Add(115, 'F');
		CharByKey.Add(116, 'G');
		CharByKey.Add(117, 'H');
		CharByKey.Add(118, 'I');
		CharByKey.Add(119, 'J');
		CharByKey.Add(120, 'K');
		CharByKey.Add(121, 'L');
		CharByKey.Add(122, 'M');
		CharByKey.Add(123, 'N');
		CharByKey.Add(124, 'O');
		CharByKey.Add(125, 'P');
		CharByKey.Add(126, 'Q');
		CharByKey.Add(127, 'R');
		CharByKey.Add(128, 'S');
		CharByKey.Add(129, 'T');
		CharByKey.Add(130, 'U');
		CharByKey.Add(131, 'V');
		CharByKey.Add(132, 'W');
		CharByKey.Add(133, 'X');
		CharByKey.Add(134, 'Y');
		CharByKey.Add(135, 'Z');
		CharByKey.Add(136, '[');
		CharByKey.Add(137, '\\');
		CharByKey.Add(138, ']');
		CharByKey.Add(139, '^');
		CharByKey.Add(140, '_');
		CharByKey.Add(141, '`');
		CharByKey.Add(142, 'a');
		CharByKey.Add(143, 'b');
		CharByKey.Add(144, 'c');
		CharByKey.Add(145, 'd');
		CharByKey.Add(146, 'e');
		CharByKey.Add(147, 'f');
		CharByKey.Add(148, 'g');
		CharByKey.Add(149, 'h');
		CharByKey.Add(150, 'i');
		CharByKey.Add(151, 'j');
		CharByKey.Add(152, 'k');
		CharByKey.Add(153, 'l');
		CharByKey.Add(154, 'm');
		CharByKey.Add(155, 'n');
		CharByKey.Add(156, 'o');
		CharByKey.Add(157, 'p');
		CharByKey.Add(158, 'q');
		CharByKey.Add(159, 'r');
		CharByKey.Add(160, 's');
		CharByKey.Add(161, 't');
		CharByKey.Add(162, 'u');
		CharByKey.Add(163, 'v');
		CharByKey.Add(164, 'w');
		CharByKey.Add(165, 'x');
		CharByKey.Add(166, 'y');
		CharByKey.Add(167, 'z');
		CharByKey.Add(168, '{');
		CharByKey.Add(169, '|');
		CharByKey.Add(170, '}');
		CharByKey.Add(171, '~');
		CharByKey.Add(172, '\u007f');
		CharByKey.Add(195, '\u007f');
		CharByKey.Add(196, '\u007f');
		CharByKey.Add(197, '\u007f');
		CharByKey.Add(198, '\u007f');
	}
}
