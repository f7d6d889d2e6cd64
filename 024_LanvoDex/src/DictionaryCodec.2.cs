using System;
using System.Collections;
using System.Text;

internal class DictionaryCodec 
{
	const int TOKEN_RMOVETO = 21;

	private static readonly Hashtable SUB_OPERATORS;
	private static readonly int[] EXPANDED_OPERATORS = 
		{ 
			15,
			16,
			17,
			18,
			19,
			1236,
			1237
		};

	private const int TOKEN_RESERVED_0 = 0;
	private const int TOKEN_ESCAPE = 12;
	private const int TOKEN_RESERVED_3 = 14;
	private const int TOKEN_RESERVED_4 = 15;

	private const int NIBBLE_POINT = 10;
	private const int NIBBLE_EXPONENT = 11;
	private const int NIBBLE_NEGATIVE_EXPONENT = 12;

	private const int TOKEN_REPEAT = 30;

	private const int TOKEN_SINGLE_BYTE_OFFSET = 32;
	private const int TOKEN_SINGLE_BYTE_MAX = 246;
	private const int TOKEN_DOUBLE_BYTE_INTEGER_SHIFT_POS = 247;
	private const int TOKEN_DOUBLE_BYTE_POS_MAX = 250;
	private const int TOKEN_DOUBLE_BYTE_INTEGER_SHIFT_NEG = 251;
	private const int TOKEN_DOUBLE_BYTE_NEG_MAX = 254;
	private const int TOKEN_DOUBLE_BYTE_INTEGER_BIAS = 108;

	private const int TOKEN_THREE_BYTE_OFFSET = 28;
	private const int TOKEN_FIVE_BYTE_PREFIX = 29;
	
	private const int OPERATOR_BYTE_OFFSET = 1200;	

	static DictionaryCodec()
	{
		SUB_OPERATORS = new Hashtable();

		int i = 0;
		SUB_OPERATORS.Add(1220, i++);
		SUB_OPERATORS.Add(1230, i++);
		SUB_OPERATORS.Add(0, i++);
		SUB_OPERATORS.Add(1, i++);
		SUB_OPERATORS.Add(1200, i++);
		SUB_OPERATORS.Add(2, i++);
		SUB_OPERATORS.Add(3, i++);
		SUB_OPERATORS.Add(4, i++);
		SUB_OPERATORS.Add(1201, i++);
		SUB_OPERATORS.Add(1202, i++);
		SUB_OPERATORS.Add(1203, i++);
		SUB_OPERATORS.Add(1204, i++);
		SUB_OPERATORS.Add(1205, i++);
		SUB_OPERATORS.Add(1206, i++);
		SUB_OPERATORS.Add(1207, i++);
		SUB_OPERATORS.Add(13, i++);
		SUB_OPERATORS.Add(5, i++);
		SUB_OPERATORS.Add(1208, i++);
		SUB_OPERATORS.Add(14, i++);
		SUB_OPERATORS.Add(15, i++);
		SUB_OPERATORS.Add(16, i++);
		SUB_OPERATORS.Add(17, i++);
		SUB_OPERATORS.Add(1221, i++);
		SUB_OPERATORS.Add(1222, i++);
		SUB_OPERATORS.Add(1223, i++);
		SUB_OPERATORS.Add(1231, i++);
		SUB_OPERATORS.Add(1232, i++);
		SUB_OPERATORS.Add(1233, i++);
		SUB_OPERATORS.Add(1234, i++);
		SUB_OPERATORS.Add(1235, i++);
		SUB_OPERATORS.Add(1237, i++);
		SUB_OPERATORS.Add(1236, i++);
		SUB_OPERATORS.Add(1238, i++);
		SUB_OPERATORS.Add(18, i++);
		SUB_OPERATORS.Add(6, i++);
		SUB_OPERATORS.Add(7, i++);
		SUB_OPERATORS.Add(8, i++);
		SUB_OPERATORS.Add(9, i++);
		SUB_OPERATORS.Add(1209, i++);
		SUB_OPERATORS.Add(1210, i++);
		SUB_OPERATORS.Add(1211, i++);
		SUB_OPERATORS.Add(10, i++);
		SUB_OPERATORS.Add(11, i++);
		SUB_OPERATORS.Add(1212, i++);
		SUB_OPERATORS.Add(1213, i++);
		SUB_OPERATORS.Add(1214, i++);
		SUB_OPERATORS.Add(1217, i++);
		SUB_OPERATORS.Add(1218, i++);
		SUB_OPERATORS.Add(1219, i++);
		SUB_OPERATORS.Add(20, i++);
		SUB_OPERATORS.Add(21, i++);
		SUB_OPERATORS.Add(19, i);
	}

	/// <summary>
	/// Decodes an encoded dictionary into a table of operators and their operands.
	/// </summary>
	/// <param name="data"> Encoded dictionary bytes. </param>
	/// <returns> Decoded dictionary. </returns>
	public static DictionaryTable ReadDictionary(byte[] data)
	{
		ByteStream @in = new ByteStream(data);

		while (!@in.affz())
		{
			decodeEntry(@in);
		}
		return new DictionaryTable(@in.affy());
	}

	/// <summary>
	/// Writes a dictionary in encoded form, operators in their standard order.
	/// </summary>
	/// <param name="out"> Writer to write output to. </param>
	/// <param name="dictionary"> Dictionary to encode. </param>
	public static void WriteDictionary(ByteWriter @out, DictionaryTable dictionary)
	{
		ArrayList operators = sort(dictionary);

		foreach (int operatorIndex in operators)
		{
			encodeEntry(@out, operatorIndex, (ArrayList) dictionary.ajlb()[operatorIndex]);
		}
	}

	/// <summary>
	/// Sorts the operators of the given dictionary by their writing order.
	/// </summary>
	/// <param name="dictionary"> Dictionary holding the operators. </param>
	/// <returns> sorted ArrayList of the operator numbers. </returns>
	private static ArrayList sort(DictionaryTable dictionary)
	{
		ArrayList operators = new ArrayList(dictionary.ajlb().Keys);

		bool swapped;

		do 
		{
			swapped = false;

			for (int i = 0; i < operators.Count - 1; i++)
			{
				if (!compare((int) operators[i], (int) operators[i + 1]))
				{
					int aux = (int) operators[i];
					operators[i] = operators[i + 1];
					operators[i + 1] = aux;
					swapped = true;
				}
			}
		} while (swapped);
		
		return operators;
	}

	/// <summary>
	/// Tells whether two operators already stand in writing order.
	/// Operators without a known position go after the known ones.
	/// </summary>
	/// <param name="op1"> Integer operator number 1. </param>
	/// <param name="op2"> Integer operator number 2. </param>
	/// <returns> true if op1 may stay before op2. </returns>
	private static bool compare(int op1, int op2)
	{
		int i, j;

		if (SUB_OPERATORS.ContainsKey(op1))
		{
			if (SUB_OPERATORS.ContainsKey(op2))
			{
				i = (int)SUB_OPERATORS[op1];
				j = (int)SUB_OPERATORS[op2];

				return i <= j;
			}
			else
			{
				return true;
			}
		}
		else
		{
			if (SUB_OPERATORS.ContainsKey(op2))
			{
				return false;
			}
			else
			{
				return true;
			}
		}

	}

	/// <summary>
	/// Decodes one operator or operand from the input.
	/// </summary>
	/// <param name="in"> Stream to read input from. </param>
	private static void decodeEntry(ByteStream @in)
	{
		byte b1 = @in.afga();

		if (b1 <= TOKEN_RMOVETO)
		{
			decodeOperator(b1, @in);
		}
		else if (b1 >= TOKEN_SINGLE_BYTE_OFFSET && b1 <= TOKEN_SINGLE_BYTE_MAX)
		{
			decodeSingleByte(b1, @in);
		}
		else if (b1 >= TOKEN_DOUBLE_BYTE_INTEGER_SHIFT_POS && b1 <= TOKEN_DOUBLE_BYTE_POS_MAX)
		{
			decodeDoubleBytePositive(b1, @in);
		}
		else if (b1 >= TOKEN_DOUBLE_BYTE_INTEGER_SHIFT_NEG && b1 <= TOKEN_DOUBLE_BYTE_NEG_MAX)
		{
			decodeDoubleByteNegative(b1, @in);
		}
		else if (b1 == TOKEN_THREE_BYTE_OFFSET)
		{
			decodeThreeByteShort(@in);
		}
		else if (b1 == TOKEN_FIVE_BYTE_PREFIX)
		{
			decodeFiveByte(@in);
		}
		else if (b1 == TOKEN_REPEAT)
		{
			decodeReal(@in);
		}
	}

	/// <summary>
	/// Decodes an operator; the escape byte introduces a two-byte operator.
	/// </summary>
	/// <param name="b1"> First byte of the operator. </param>
	/// <param name="in"> Stream to read input from. </param>
	private static void decodeOperator(byte b1, ByteStream @in)
	{
		if (b1 == TOKEN_ESCAPE)
		{
			@in.afga(OPERATOR_BYTE_OFFSET + @in.afga());
			return;
		}
		@in.afga((int) b1);
	}

	/// <summary>
	/// Encodes one operator together with its operands.
	/// </summary>
	/// <param name="out"> Writer to write output to. </param>
	/// <param name="op"> Operator number. </param>
	/// <param name="operands"> Operands of the operator. </param>
	private static void encodeEntry(ByteWriter @out, int op, ArrayList operands)
	{
		if (!isValidOperator(op))
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 15));

		bool isOffset = isOffsetOperator(op);

		foreach (object token in operands)
		{
			if (isOffset)
			{
				if (!(token is int))
					throw new InvalidOperationException("Invalid token type");
				encodeFiveByteActual(@out, (int) token);
			}
			else
			{
				encodeActual(@out, token);
			}
		}
		encodeOperator(@out, op);
	}

	/// <summary>
	/// Tells whether the given number is a one-byte or escaped two-byte operator.
	/// </summary>
	private static bool isValidOperator(int op)
	{
		if (op >= TOKEN_RESERVED_0 && op <= TOKEN_RMOVETO && op != TOKEN_ESCAPE)
			return true;

		return op >= OPERATOR_BYTE_OFFSET && op <= OPERATOR_BYTE_OFFSET + 255;
	}

	/// <summary>
	/// Tells whether the given operator takes offsets, which are always written in five bytes.
	/// </summary>
	private static bool isOffsetOperator(int op)
	{
		foreach (int expanded in EXPANDED_OPERATORS)
		{
			if (op == expanded)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Encodes an operator, so that it could be written out to an output file.
	/// </summary>
	/// <param name="out"> Writer to write output to. </param>
	/// <param name="op"> Operator; values from 1200 on are written as two bytes. </param>
	private static void encodeOperator(ByteWriter @out, int op)
	{
		if (op >= OPERATOR_BYTE_OFFSET)
		{
			// Two byte encoding
			@out.absm((byte) TOKEN_ESCAPE);
			@out.absm((byte) (op - OPERATOR_BYTE_OFFSET));
		}
		else
		{
			// One byte encoding
			@out.absm((byte) op);
		}
	}

	/// <summary>
	/// Encodes an operand, so that it could be written out to an output file.
	/// </summary>
	/// <param name="out"> Writer to write output to. </param>
	/// <param name="token"> Operand, an integer or a double. </param>
	private static void encodeActual(ByteWriter @out, object token)
	{
		if (!(token is int))
		{
			if (token is double)
			{
				encodeReal(@out, (double) token);
				return;
			}
			else
			{
				throw new System.InvalidOperationException("Token type not supported");
			}
		}
		else
		{
			encodeInteger(@out, (int) token);
		}
	}

	/// <summary>
	/// Encodes an integer operand in the shortest form that holds it.
	/// </summary>
	/// <param name="out"> Writer to write output to. </param>
	/// <param name="integer"> Value to encode. </param>
	private static void encodeInteger(ByteWriter @out, int integer)
	{
		if (integer >= -107 && integer <= 107)
		{
			encodeSingleByteActual(@out, integer);
		}
		else if (integer >= 108 && integer <= 1131)
		{
			encodeDoubleBytePositiveActual(@out, integer);
		}
		else if (integer >= -1131 && integer <= -108)
		{
			encodeDoubleByteNegativeActual(@out, integer);
		}
		else if (integer >= -32768 && integer <= 32767)
		{
			encodeThreeByteActual(@out, integer);
		}
		else
		{
			encodeFiveByteActual(@out, integer);
		}
	}

	/// <summary>
	/// Decodes a single-byte integer in the range of -107...107.
	/// </summary>
	/// <param name="b1"> Encoded byte. </param>
	/// <param name="in"> Stream to read input from. </param>
	private static void decodeSingleByte(byte b1, ByteStream @in)
	{
		@in.affz(decodeSingleByteValue((int) b1));
	}

	/// <summary>
	/// Encodes a value in the range of -107...107 into a single-byte integer.
	/// </summary>
	/// <param name="out"> Writer to write output to. </param>
	/// <param name="integer"> Value to encode. </param>
	private static void encodeSingleByteActual(ByteWriter @out, int integer)
	{
		// Single byte encoding
		short value = (short) (integer + 139);
		@out.absm((byte) value);
	}

	/// <summary>
	/// Returns the value of a single-byte integer.
	/// </summary>
	private static int decodeSingleByteValue(int b1)
	{
		return b1 - 139;
	}

	/// <summary>
	/// Decodes a two-byte positive integer in the range of 108...1131.
	/// </summary>
	/// <param name="b1"> First byte. </param>
	/// <param name="in"> Stream to read input from. </param>
	private static void decodeDoubleBytePositive(byte b1, ByteStream @in)
	{
		byte b2 = @in.afga();
		@in.affz(decodePositiveValue((int) b1, (int) b2));
	}

	/// <summary>
	/// Encodes a value larger than 107 and smaller than 1132
	/// to a two-byte positive integer.
	/// </summary>
	/// <param name="out"> Writer to write output to. </param>
	/// <param name="integer"> Value to encode. </param>
	private static void encodeDoubleBytePositiveActual(ByteWriter @out, int integer)
	{
		short encInteger1 = (short) ((integer - TOKEN_DOUBLE_BYTE_INTEGER_BIAS) / 256 + TOKEN_DOUBLE_BYTE_INTEGER_SHIFT_POS);
		short encInteger2 = (short) ((integer - TOKEN_DOUBLE_BYTE_INTEGER_BIAS) % 256);

		@out.absm((byte) encInteger1);
		@out.absm((byte) encInteger2);
	}

	/// <summary>
	/// Returns the value of a two-byte positive integer.
	/// </summary>
	/// <param name="b1"> First byte. </param>
	/// <param name="b2"> Second byte. </param>
	private static int decodePositiveValue(int b1, int b2)
	{
		return (b1 - TOKEN_DOUBLE_BYTE_INTEGER_SHIFT_POS) * 256 + b2 + TOKEN_DOUBLE_BYTE_INTEGER_BIAS;
	}

	/// <summary>
	/// Decodes a two-byte negative integer in the range of -1131...-108.
	/// </summary>
	/// <param name="b1"> First byte. </param>
	/// <param name="in"> Stream to read input from. </param>
	private static void decodeDoubleByteNegative(byte b1, ByteStream @in)
	{
		byte b2 = @in.afga();
		@in.affz(decodeNegativeValue((int) b1, (int) b2));
	}

	/// <summary>
	/// Encodes a value less than -107 and greater than -1132 into a two-byte negative integer.
	/// </summary>
	/// <param name="out"> Writer to write output to. </param>
	/// <param name="integer"> Value to encode. </param>
	private static void encodeDoubleByteNegativeActual(ByteWriter @out, int integer)
	{
		short encInteger1 = (short) ((-integer - TOKEN_DOUBLE_BYTE_INTEGER_BIAS) / 256 + TOKEN_DOUBLE_BYTE_INTEGER_SHIFT_NEG);
		short encInteger2 = (short) ((-integer - TOKEN_DOUBLE_BYTE_INTEGER_BIAS) % 256);

		@out.absm((byte) encInteger1);
		@out.absm((byte) encInteger2);
	}

	/// <summary>
	/// Returns the value of a two-byte negative integer.
	/// </summary>
	/// <param name="b1"> First byte. </param>
	/// <param name="b2"> Second byte. </param>
	private static int decodeNegativeValue(int b1, int b2)
	{
		return -(b1 - TOKEN_DOUBLE_BYTE_INTEGER_SHIFT_NEG) * 256 - b2 - TOKEN_DOUBLE_BYTE_INTEGER_BIAS;
	}

	/// <summary>
	/// Decodes a three-byte integer in the range of -32768...32767.
	/// </summary>
	/// <param name="in"> Stream to read input from. </param>
	private static void decodeThreeByteShort(ByteStream @in)
	{
		byte shortMSB = @in.afga();
		byte shortLSB = @in.afga();
		@in.affz((int) (short) (shortMSB << 8 | shortLSB));
	}

	/// <summary>
	/// Encodes a value in the range of -32768...32767 to a three-byte integer.
	/// </summary>
	/// <param name="out"> Writer to write output to. </param>
	/// <param name="integer"> Value to encode. </param>
	private static void encodeThreeByteActual(ByteWriter @out, int integer)
	{
		@out.absm((byte) TOKEN_THREE_BYTE_OFFSET);
		@out.abso((int) (short) integer);
	}

	/// <summary>
	/// Decodes a five-byte integer.
	/// "5-byte" integer syntax is:
	/// "TOKEN_FIVE_BYTE_PREFIX int1 int2 int3 int4".
	/// </summary>
	/// <param name="in"> Stream to read input from. </param>
	private static void decodeFiveByte(ByteStream @in)
	{
		byte int1 = @in.afga();
		byte int2 = @in.afga();
		byte int3 = @in.afga();
		byte int4 = @in.afga();

		@in.affz(int1 << 24 | int2 << 16 | int3 << 8 | int4);
	}

	/// <summary>
	/// Encodes a value to a five-byte integer.
	/// </summary>
	/// <param name="out"> Writer to write output to. </param>
	/// <param name="integer"> Value to encode. </param>
	private static void encodeFiveByteActual(ByteWriter @out, int integer)
	{
		@out.absm((byte) TOKEN_FIVE_BYTE_PREFIX);
		@out.absn(integer);
	}

	/// <summary>
	/// Decodes a real number written as packed nibbles.
	/// </summary>
	/// <param name="in"> Stream to read input from. </param>
	private static void decodeReal(ByteStream @in)
	{
		ArrayList nibbles = readNibbles(@in);
		@in.affz(nibblesToReal(nibbles));
	}

	/// <summary>
	/// Reads the nibbles of a real number up to its end nibble.
	/// </summary>
	/// <param name="in"> Stream to read input from. </param>
	/// <returns> The nibbles without the end nibble. </returns>
	private static ArrayList readNibbles(ByteStream @in)
	{
		ArrayList nibbles = new ArrayList();

		while (true)
		{
			byte b = @in.afga();
			int high = (b & 0xF0) >> 4;
			int low = b & 0x0F;

			if (high == TOKEN_RESERVED_4)
				return nibbles;
			nibbles.Add(high);

			if (low == TOKEN_RESERVED_4)
				return nibbles;
			nibbles.Add(low);
		}
	}

	/// <summary>
	/// Turns the nibbles of a real number into its value.
	/// </summary>
	/// <param name="nibbles"> Nibbles of the number. </param>
	/// <returns> The decoded value. </returns>
	private static double nibblesToReal(ArrayList nibbles)
	{
		StringBuilder text = new StringBuilder();

		foreach (int nibble in nibbles)
		{
			switch (nibble)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
					text.Append(ColorFormatter.athd(nibble));
					break;

				case NIBBLE_POINT:
					text.Append(LanvoDex.Actions.PdfNamedAction.b("", 1));
					break;

				case NIBBLE_EXPONENT:
					text.Append(LanvoDex.Actions.PdfNamedAction.b("", 1));
					break;

				case NIBBLE_NEGATIVE_EXPONENT:
					text.Append(LanvoDex.Actions.PdfNamedAction.b("", 1));
					break;

				case TOKEN_RESERVED_3:
					text.Append(LanvoDex.Actions.PdfNamedAction.b("", 1));
					break;

				default:
					throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
			}
		}

		return ColorFormatter.athb(text.ToString());
	}

	/// <summary>
	/// Encodes a floating-point value as packed nibbles, so that it could be written out to an output file.
	/// </summary>
	/// <param name="out"> Writer to write output to. </param>
	/// <param name="token"> Value to encode. </param>
	private static void encodeReal(ByteWriter @out, double token)
	{
		string text = ColorFormatter.atgs(token);
		ArrayList nibbles = new ArrayList();

		for (int i = 0; i < text.Length; i++)
		{
			switch (text[i])
			{
				case '-':
					nibbles.Add(TOKEN_RESERVED_3);
					break;

				case '.':
					nibbles.Add(NIBBLE_POINT);
					break;

				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
					nibbles.Add(ColorFormatter.athj(text.Substring(i, 1)));
					break;

				case 'E':
					if (text[i + 1] == '-')
					{
						nibbles.Add(NIBBLE_NEGATIVE_EXPONENT);
						i++;
					}
					else if (text[i + 1] == '+')
					{
						nibbles.Add(NIBBLE_EXPONENT);
						i++;
					}
					else
					{
						nibbles.Add(NIBBLE_EXPONENT);
					}
					break;
			}
		}

		nibbles.Add(TOKEN_RESERVED_4);
		if (nibbles.Count % 2 == 1)
			nibbles.Add(TOKEN_RESERVED_4);

		@out.absm((byte) TOKEN_REPEAT);
		for (int j = 0; j < nibbles.Count / 2; j++)
		{
			int high = (int) nibbles[2 * j];
			int low = (int) nibbles[2 * j + 1];
			short pair = (short) (high << 4 | low);
			@out.absm((byte) pair);
		}
	}

	public DictionaryCodec()
	{
	}

}
