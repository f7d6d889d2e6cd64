/*
 * Decodes text-compacted codewords: each codeword carries two symbols, and each symbol is read
 * from one of four character tables. Marker characters in the tables switch tables instead of
 * producing output: some change the table for good, others push the current table so it comes back
 * after one symbol. When TextCodec.TryDecodeToken reports a token, the mode it gives is returned
 * at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class TextCompactionDecoder : CodecState
{

    public int Process(int[] codewords, ref int position, ref int remaining, ref IntList2 output, int mode)
    {
        int table = 3;
        Stack shifts = new Stack();
        int nextMode = mode;
        while (remaining >= 0) {
          if (TextCodec.TryDecodeToken(codewords, ref position, ref remaining, mode, out nextMode) == true) {
            mode = nextMode;
            return mode;
          }

          int codeword = codewords[position];
          // Each codeword is read as two base-30 digits, high then low; for example, 65 gives high
          // 2 and low 5.
          int low = codeword % 30;
          int high = codeword / 30;
          Char[] alphabet = TextCodec.AlphabetTables[table];
          int[] values = new int[2]
          {high, low};
          for (int index = 0; index < values.Length; index++) {
            Char symbol = alphabet[values[index]];
            // The symbol has already been read from the current table, so a pushed table comes
            // back for the next symbol; a shift therefore covers exactly one symbol.
            if (shifts.Count > 0) {
              table = (int)shifts.Pop();
              alphabet = TextCodec.AlphabetTables[table];
            }

            switch (symbol) {
              case '\uFFF0':
                table = 0;
                alphabet = TextCodec.AlphabetTables[table];
                break;
              case '\uFFF1':
                table = 1;
                alphabet = TextCodec.AlphabetTables[table];
                break;
              case '\uFFF2':
                // A shift in the low half is skipped when the next codeword is 913.
                if (index != 1 || position + 1 >= codewords.Length || codewords[position + 1] != 913) {
                  shifts.Push(table);
                  table = 2;
                  alphabet = TextCodec.AlphabetTables[table];
                }
                break;
              case '\uFFF3':
                shifts.Push(table);
                table = 3;
                alphabet = TextCodec.AlphabetTables[table];
                break;
              case '\uFFF4':
                table = 3;
                alphabet = TextCodec.AlphabetTables[table];
                break;
              case '\uFFF5':
                table = 2;
                alphabet = TextCodec.AlphabetTables[table];
                break;
              default:
                output.Add((int)symbol);
                break;
            }
          }

          position = position + 1;
          remaining = remaining - 1;
        }
        return mode;
    }
}
