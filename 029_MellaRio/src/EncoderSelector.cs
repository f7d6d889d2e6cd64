/// <summary>
/// Turns formula bytes into a string by passing each call to one of two decoders, chosen by
/// workbook.adcb() at call time; both are built from the same workbook, and SetFlag sets one flag
/// on both.
/// </summary>
internal class EncoderSelector
	{
		private FormulaDecoder formulaDecoder;
		private FormulaPrinter2 formulaTextWriter;
		private Workbook2 workbook;

		internal EncoderSelector(Workbook2 A_0)
		{
			workbook = A_0;
			formulaDecoder = new FormulaDecoder(A_0);
			formulaTextWriter = new FormulaPrinter2(A_0.Sheets());
		}

		internal void SetFlag(bool A_0)
		{
			formulaDecoder.isEnabled = A_0;
			formulaTextWriter.useFastPath = A_0;
		}

		internal string Encode(int A_0, byte[] A_1, int A_2, int A_3, bool A_4)
		{
			// Fills EncodeRange's second argument with -1.
			return EncodeRange(A_0, -1, A_1, A_2, A_3, A_4);
		}

		internal string EncodeRange(int A_0, int A_1, byte[] A_2, int A_3, int A_4, bool A_5)
		{
			if (workbook.adcb())
			{
				return formulaTextWriter.DecodeFormula(A_0, A_1, A_2, A_3, A_4, A_5);
			}
			return formulaDecoder.ParseFormulaAt(A_0, A_1, A_2, A_3, A_4, A_5);
		}
	}
