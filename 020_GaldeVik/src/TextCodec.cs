/// <summary>
/// Runs a table of CodecState handlers, keyed by mode number, over one codeword array. Each handler
/// consumes codewords, appends to the shared output list and returns the next mode. TryDecodeToken
/// is the shared step handlers use to spot control codewords and map them to mode numbers. After a
/// run, Count, IsCompact and Text expose values copied from the BlockHeader and sprៈ handlers.
/// Output is created once per instance, so repeated runs add to the same list.
/// </summary>
class TextCodec
{
	/// <summary>
	/// These code points stand for the non-printing entries inside AlphabetTables rather than for
	/// literal characters.
	/// </summary>
	internal const char MarkerSpace = '\uFFF0';

	internal const char MarkerShift = '\uFFF1';

	internal const char MarkerEscape = '\uFFF2';

	internal const char MarkerPad = '\uFFF3';

	internal const char MarkerNewline = '\uFFF4';

	internal const char MarkerSeparator = '\uFFF5';

	internal static char[][] AlphabetTables;

	private sprោ handlers;

	private int currentMode;

	private int count;

	private bool compact;

	private string text;

	private IntList2 output;

	internal TextCodec()
	{
		handlers = new sprោ();
		output = new IntList2();
		currentMode = 0;
		// Keys are the mode numbers that TryDecodeToken returns, so 901 or 924 selects
		// SymbolDecoder2 (mode 2). Mode 0 is where every run starts.
		handlers.ᜂ(0, new ArrayHeadReader());
		handlers.ᜂ(1, new TextCompactionDecoder());
		handlers.ᜂ(2, new SymbolDecoder2());
		handlers.ᜂ(3, new SingleItemCopier());
		handlers.ᜂ(4, new spr៝());
		handlers.ᜂ(6, new Calculator());
		handlers.ᜂ(5, new BlockHeader());
		handlers.ᜂ(7, new sprៈ());
		handlers.ᜂ(8, new AcceptingPatternMatcher());
		handlers.ᜂ(-1, new NullPatternMatcher());
	}

	internal static bool TryDecodeToken(int[] codewords, ref int index, ref int remaining, int mode, out int nextMode)
	{
		bool isControl = true;
		// At end of input this still moves index and remaining, so remaining 0 becomes -1 and the
		// callers' remaining >= 0 loops stop.
		if (index >= codewords.Length || remaining < 1)
		{
			nextMode = -1;
			index++;
			remaining--;
			return isControl;
		}
		switch (codewords[index])
		{
		case 900:
			index++;
			remaining--;
			mode = 1;
			break;
		case 901:
			index++;
			remaining--;
			mode = 2;
			break;
		case 902:
			index++;
			remaining--;
			mode = 4;
			break;
		case 913:
			index++;
			remaining--;
			mode = 3;
			break;
		case 921:
			index++;
			remaining--;
			mode = 8;
			break;
		case 922:
			mode = 7;
			index++;
			remaining--;
			break;
		case 923:
			index++;
			remaining--;
			mode = 6;
			break;
		case 924:
			index++;
			remaining--;
			mode = 2;
			break;
		case 928:
			index++;
			remaining--;
			mode = 5;
			break;
		default:
			// Data codewords 0–899 are left unconsumed for the caller. Unlisted codewords of 900
			// or more, such as 925, are skipped, and the mode passed in is kept.
			if (codewords[index] <= 899)
			{
				isControl = false;
			}
			else
			{
				index++;
				remaining--;
				isControl = true;
			}
			break;
		}
		nextMode = mode;
		return isControl;
	}

	internal virtual IntList2 DecodeSource(sprᤸ source)
	{
		int[] array = source.ᜂ();
		// The first element is treated as the length, and scanning starts at index 0, so mode 0
		// sees that length codeword first.
		int length = array[0];
		RunStateMachine(array, 0, length);
		return output;
	}

	internal virtual void RunStateMachine(int[] codewords, int index, int remaining)
	{
		CodecState handler = null;
		sprៈ compactHandler = null;
		BlockHeader header = null;
		// The loop stops once a handler returns a negative mode, as happens at end of input, or
		// leaves remaining below zero.
		while (remaining >= 0 && currentMode > -1)
		{
			handler = (CodecState)handlers.ᜅ(currentMode);
			if (handler != null)
			{
				currentMode = handler.ᜀ(codewords, ref index, ref remaining, ref output, currentMode);
				// These fields are copied after every run of those handlers, so the last run wins.
				if (handler is BlockHeader)
				{
					header = (BlockHeader)handler;
					count = header.zg;
					text = header.ᜁ;
				}
				if (handler is sprៈ)
				{
					compactHandler = (sprៈ)handler;
					compact = compactHandler.acu;
				}
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Count()
	{
		return count;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsCompact()
	{
		return compact;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string Text()
	{
		return text;
	}

	static TextCodec()
	{
		// There are four tables of 30 entries each: lowercase, digits with punctuation, more
		// punctuation, and uppercase. Marker characters sit where the text is not printable.
		AlphabetTables = new char[4][]
		{
			new char[30]
			{
				'a', 'b', 'c', 'd', 'e', 'f', 'g', 'h', 'i', 'j',
				'k', 'l', 'm', 'n', 'o', 'p', 'q', 'r', 's', 't',
				'u', 'v', 'w', 'x', 'y', 'z', ' ', '\uFFF3', '\uFFF1', '\uFFF2'
			},
			new char[30]
			{
				'0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
				'&', '\r', '\t', ',', ':', '#', '-', '.', '$', '/',
				'+', '%', '*', '=', '^', '\uFFF5', ' ', '\uFFF0', '\uFFF4', '\uFFF2'
			},
			new char[30]
			{
				';', '<', '>', '@', '[', '\\', ']', '_', '`', '~',
				'!', '\r', '\t', ',', ':', '\n', '-', '.', '$', '/',
				'"', '|', '*', '(', ')', '?', '{', '}', '\'', '\uFFF4'
			},
			new char[30]
			{
				'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J',
				'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T',
				'U', 'V', 'W', 'X', 'Y', 'Z', ' ', '\uFFF0', '\uFFF1', '\uFFF2'
			}
		};
	}
}
