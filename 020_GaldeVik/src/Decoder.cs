/*
 * Decodes a codeword array as a mode-driven state machine. Bind hands each CodecState with its
 * mode number to the states object. Decode casts what states returns for the current mode to a
 * CodecState, and that state's Process consumes codewords, appends to Output and returns the next
 * mode.
 */
using System;
using System.Text;

internal class Decoder
{
    private int currentMode;

    private sprោ states = new sprោ();


    private IntList2 output = new IntList2();

    internal Decoder()
    {

    }

    internal virtual void Decode(int[] codewords, int position, int remaining)
    {

        while (remaining > 0) {

          // A negative mode ends decoding even with codewords left, so a state can return -1 to
          // stop. Output is never cleared, so results from successive calls pile up.
          if (currentMode <= -1) {
            break;
          }

          CodecState state = (CodecState)states.ᜅ(currentMode);

          if (state != null) {
            currentMode = state.Process(codewords, ref position, ref remaining, ref output, currentMode);
          }
        }
       
       }
        



    internal void Bind(int mode, CodecState state) {
        states.ᜂ(mode, state);
    }

    internal Int32 Mode {
        get {
            return currentMode;
        }
        set {
            currentMode = value;
        }
    }

    internal IntList2 Output {
        get {
            return output;
        }
    }
}
