/// <summary>
/// Builds a new width×height×3 byte image that shows one chosen channel of the source. Y, Cb and Cr
/// are computed per pixel from the three source channels through lookup tables, while R, G and B
/// are copied straight from the source. The tracker is set to one operation before any work and to
/// Ready afterwards. The progress reporter is called once per column with the pixel total and the
/// count of pixels already done.
/// </summary>
internal class ColorSpaceConverter
{
    public static byte[,,] ConvertToRgb(byte[,,] source, bool grayscale, int width, int height, ColorSpaceConverter.ChannelType channel, ProgressReporter progress, OperationTracker tracker)
    {
      tracker.ᜀ(sprᢖ.CurrentOperation.GetChannelData);
      // Used as the progress denominator; for a 100×50 image it is 5000, and column 3 reports 150
      // done.
      int total = width * height;
      // The new array starts zero-filled, so in colour mode the two channels that are not copied
      // stay 0.
      byte[,,] result = new byte[width, height, 3];
      switch (channel)
      {
        case ColorSpaceConverter.ChannelType.Y:
          for (int x = 0; x < width; x++)
          {
            progress.ᜀ(total, height * x);
            for (int y = 0; y < height; y++)
            {
              // Each table entry is pre-scaled by 65536, so the summed lookups shift right by 16
              // to give an integer value, and the cast keeps only the low 8 bits.
              result[x, y, 0] = (byte) (ColorTables.ᜆ[(int) source[x, y, 0]] + ColorTables.ᜇ[(int) source[x, y, 1]] + ColorTables.ᜈ[(int) source[x, y, 2]] >> 16);
              // Writing the same value to all three slots makes the derived channel display as
              // gray.
              result[x, y, 1] = result[x, y, 0];
              result[x, y, 2] = result[x, y, 0];
            }
          }
          break;
        case ColorSpaceConverter.ChannelType.Cb:
          for (int x = 0; x < width; x++)
          {
            progress.ᜀ(total, height * x);
            for (int y = 0; y < height; y++)
            {
              // As for Y, the Cb sum is shifted by 16 and cast without subtracting 128.
              result[x, y, 0] = (byte) (ColorTables.ᜉ[(int) source[x, y, 0]] + ColorTables.ᜊ[(int) source[x, y, 1]] + ColorTables.ᜋ[(int) source[x, y, 2]] >> 16);
              result[x, y, 1] = result[x, y, 0];
              result[x, y, 2] = result[x, y, 0];
            }
          }
          break;
        case ColorSpaceConverter.ChannelType.Cr:
          for (int x = 0; x < width; x++)
          {
            progress.ᜀ(total, height * x);
            for (int y = 0; y < height; y++)
            {
              // Cr uses its own three tables with the same shift-and-cast as Y and Cb.
              result[x, y, 0] = (byte) (ColorTables.ᜌ[(int) source[x, y, 0]] + ColorTables.ᜍ[(int) source[x, y, 1]] + ColorTables.ᜎ[(int) source[x, y, 2]] >> 16);
              result[x, y, 1] = result[x, y, 0];
              result[x, y, 2] = result[x, y, 0];
            }
          }
          break;
        case ColorSpaceConverter.ChannelType.R:
          CopyChannel(source, result, grayscale, width, height, total, 0, progress);
          break;
        case ColorSpaceConverter.ChannelType.G:
          CopyChannel(source, result, grayscale, width, height, total, 1, progress);
          break;
        case ColorSpaceConverter.ChannelType.B:
          CopyChannel(source, result, grayscale, width, height, total, 2, progress);
          break;
      }
      // A channel value outside the six cases runs no loop, so an all-zero array is returned.
      tracker.ᜀ(sprᢖ.CurrentOperation.Ready);
      return result;
    }

    /// <summary>
    /// Index picks source channel 0, 1 or 2; grayscale spreads it to all three outputs, otherwise
    /// it goes to the same slot only.
    /// </summary>
    private static void CopyChannel(byte[,,] source, byte[,,] result, bool grayscale, int width, int height, int total, int index, ProgressReporter progress)
    {
      for (int x = 0; x < width; x++)
      {
        progress.ᜀ(total, height * x);
        for (int y = 0; y < height; y++)
        {
          if (grayscale)
          {
            result[x, y, 0] = source[x, y, index];
            result[x, y, 1] = source[x, y, index];
            result[x, y, 2] = source[x, y, index];
          }
          else
          {
            result[x, y, index] = source[x, y, index];
          }
        }
      }
    }

    public enum ChannelType
    {
      Y,
      Cb,
      Cr,
      R,
      G,
      B,
    }
}
