/// <summary>
/// Median-filters a grayscale image with a square window. It keeps a 256-bin histogram of the
/// window and slides it over the image in a serpentine path, left to right on one row and right to
/// left on the next, so each step only swaps one column or row of pixels. FilterImage copies the
/// source into a ByteImage, builds the first window at (0,0), and updates the histogram and median
/// as it moves. It then writes the result back to the image as a new source. Reads outside the
/// image take the nearest edge pixel.
/// </summary>
internal class MedianFilter : FilterBase {
    internal override void Apply(GrayImage image) {
        this.FilterImage(image);
    }

    internal void FilterImage(GrayImage image) {
        ImageSource source = image.GetSource();
        // The window side comes from the image on each call, replacing the field's initial value.
        windowSize = image.GetFilterSize();
        int width = image.GetWidth();
        int height = image.GetHeight();
        byte[] result = new byte[source.GetData().Length];
        ByteImage input = new ByteImage(width, height);
        for (int x = 0; x < height; x++)
        {
            for (int y = 0; y < width; y++)
            {
                SetPixel(source.GetData()[x * width + y], y, x, input);
            }
        }

        ByteImage output = new ByteImage(width, height);
        int[] histogram = new int[256];
        int direction = 1;
        int radiusX = windowSize / 2;
        int radiusY = windowSize / 2;
        // Rank of the median within the window: for a 3x3 window, (9+1)/2 = 5, the fifth smallest
        // value.
        int half = (windowSize * windowSize + 1) / 2;
        for (int i = 0; i < 256; i++)
        {
            histogram[i] = 0;
        }

        // Window centred on (0,0); out-of-image rows and columns clamp to the edge, so border
        // pixels count more than once.
        for (int row = -radiusY; row <= radiusY; row++)
        {
            for (int column = -radiusX; column <= radiusX; column++)
            {
                histogram[GetPixel(column, row, input)]++;
            }
        }

        int cumulative = 0;
        byte median = 0;
        // Smallest gray level whose cumulative count reaches half. Example with 1,1,2,3,4,4,4,7,9:
        // counts reach 4 by level 3 and 7 at level 4, so median is 4 and below is 7-3 = 4.
        while (true)
        {
            cumulative += histogram[median];
            if (cumulative >= half)
                break;
            median++;
        }

        // below counts window pixels strictly darker than median; every update keeps this true.
        int below = cumulative - histogram[median];
        SetPixel(median, 0, 0, output);
        int col = 1;
        int r = 0;
        while (r < input.GetHeight())
        {
            if (col >= 0 && col < input.GetWidth())
            {
                // Stepping in direction, the column radiusX+1 behind leaves and the column radiusX
                // ahead enters.
                int leaving = col - direction * (radiusX + 1);
                int entering = col + direction * radiusX;
                for (int y = r - radiusY; y <= r + radiusY; y++)
                {
                    byte outgoing = GetPixel(leaving, y, input);
                    byte incoming = GetPixel(entering, y, input);
                    // Equal pixels cancel, so nothing changes.
                    if (outgoing != incoming)
                    {
                        histogram[outgoing]--;
                        if (outgoing < median)
                            below--;
                        histogram[incoming]++;
                        if (incoming < median)
                            below++;
                    }
                }

                // Move median up while darker pixels plus its bin fall short of half, or down
                // while too many pixels are darker.
                if (below < half)
                {
                    while (below + histogram[median] < half)
                    {
                        below += histogram[median];
                        median++;
                    }
                }
                else
                {
                    while (below >= half)
                    {
                        median--;
                        below -= histogram[median];
                    }
                }

                SetPixel(median, col, r, output);
                col += direction;
            }
            else if (r >= input.GetHeight() - 1)
            {
                r++;
            }
            else
            {
                // Step back onto the last valid column, reverse direction and slide the window
                // down one row, writing the pixel below.
                col -= direction;
                direction *= -1;
                int leavingRow = r - radiusX;
                int enteringRow = r + radiusX + 1;
                for (int x = col - radiusX; x <= col + radiusX; x++)
                {
                    byte outgoing = GetPixel(x, leavingRow, input);
                    byte incoming = GetPixel(x, enteringRow, input);
                    if (outgoing != incoming)
                    {
                        histogram[outgoing]--;
                        if (outgoing < median)
                            below--;
                        histogram[incoming]++;
                        if (incoming < median)
                            below++;
                    }
                }

                if (below < half)
                {
                    while (below + histogram[median] < half)
                    {
                        below += histogram[median];
                        median++;
                    }
                }
                else
                {
                    while (below >= half)
                    {
                        median--;
                        below -= histogram[median];
                    }
                }

                SetPixel(median, col, r + 1, output);
                col += direction;
                r++;
            }
        }

        for (int i = 0; i < output.GetHeight(); i++)
        {
            for (int j = 0; j < output.GetWidth(); j++)
            {
                result[i * output.GetWidth() + j] = GetPixel(j, i, output);
            }
        }
        image.SetSource(new ImageSource(result, width));
    }

    /// <summary>
    /// Clamps coordinates so reads outside return the nearest edge pixel.
    /// </summary>
    private static byte GetPixel(int x, int y, ByteImage image)
    {
        if (x < 0)
        {
            x = 0;
        }
        else if (x >= image.GetWidth())
        {
            x = image.GetWidth() - 1;
        }

        if (y < 0)
        {
            y = 0;
        }
        else if (y >= image.GetHeight())
        {
            y = image.GetHeight() - 1;
        }
        return image.GetData()[y * image.GetWidth() + x];
    }

    private static void SetPixel(byte value, int x, int y, ByteImage image)
    {
        if (x < 0)
        {
            x = 0;
        }
        else if (x >= image.GetWidth())
        {
            x = image.GetWidth() - 1;
        }

        if (y < 0)
        {
            y = 0;
        }
        else if (y >= image.GetHeight())
        {
            y = image.GetHeight() - 1;
        }

        image.GetData()[y * image.GetWidth() + x] = value;
    }

    internal override IFilter Duplicate()
    {
        return new MedianFilter();
    }
    
    private int windowSize = 3;
}
