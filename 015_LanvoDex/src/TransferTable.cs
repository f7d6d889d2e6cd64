/// <summary>
/// Maps each byte i to (int)(Step*i + Bias*255 + 0.5), clamped to 0..255, and rebuilds Table on
/// every GetTable call. For example, with Step 0.5 and Bias 0.1, entry 10 is (int)(5 + 25.5 + 0.5)
/// = 31.
/// </summary>
internal class TransferTable : LookupBase
{
  public float Bias;

  public byte[] Table;

  public float Step;

  public TransferTable(float step, float bias)
  {
      Step = step;
      Bias = bias;
  }

  public TransferTable()
  {
  }

  public virtual byte[] GetTable()
  {
      BuildTable();
      return Table;
  }

  private void BuildTable()
  {
      Table = new byte[256];
      float offset = Bias * 255f + 0.5f;
      for (int index = 0; index <= 255; index++)
      {
          int value = (int)(Step * index + offset);
          if (value < 0)
          {
              value = 0;
          }
          else if (value > 255)
          {
              value = 255;
          }
          Table[index] = (byte)(255 & value);
      }
  }
}
