/// <summary>
/// Removes isolated extreme pixels from an 8-bit buffer taken from the context. Invoke delegates to
/// ApplyMedian. ApplyMedian compares each pixel in the context's rectangle with its 3x3
/// neighbourhood and passes a new buffer of the same size to context.ᜀ, leaving the source pixels
/// unwritten. Clone returns a fresh instance, since the filter holds no per-run state.
/// </summary>
internal class MedianFilter2 : AsyncOperation
    {
        private const int KernelSize = 3;

        internal MedianFilter2()
        {
        }

        internal override void Invoke(sprᤠ context)
        {
            this.ApplyMedian(context);
        }

        protected void ApplyMedian(sprᤠ context)
        {
            // If the context's ᜎ() value is not a PixelBuffer, the method returns without calling
            // context.ᜀ.
            PixelBuffer source = context.ᜎ() as PixelBuffer;
            if (source == null)
            {
                return;
            }
            // A new array starts all zero, so pixels outside the clipped rectangle, including the
            // one-pixel border, are 0 in the output rather than copied from the source.
            byte[] result = new byte[source.GetPixels().Length];
            System.Drawing.Rectangle area = context.ᜋ();
            int left = area.Left;
            int top = area.Top;
            int right = left + area.Width;
            int bottom = top + area.Height;
            byte[] window = new byte[9];
            int width = context.ᜁ();
            int height = context.ᜈ();
            byte[] pixels = source.GetPixels();
            // Clipping keeps a one-pixel margin: afterwards x runs from at least 1 to at most
            // width - 2, and y likewise with height. This keeps every x ± 1 and y ± 1 index inside
            // a row-major buffer of width entries per row.
            if (left < 1)
            {
                left = 1;
            }
            if (top < 1)
            {
                top = 1;
            }
            if (right >= width)
            {
                right = width - 1;
            }
            if (bottom >= height)
            {
                bottom = height - 1;
            }
            for (int y = top; y < bottom; y++)
            {
                for (int x = left; x < right; x++)
                {
                    int previousX = x - 1;
                    int previousY = y - 1;
                    int nextX = x + 1;
                    int nextY = y + 1;

                    window[0] = pixels[previousY * width + previousX];
                    window[1] = pixels[previousY * width + x];
                    window[2] = pixels[previousY * width + nextX];
                    window[3] = pixels[y * width + previousX];
                    window[4] = pixels[y * width + x];
                    window[5] = pixels[y * width + nextX];
                    window[6] = pixels[nextY * width + previousX];
                    window[7] = pixels[nextY * width + x];
                    window[8] = pixels[nextY * width + nextX];
                    // Sorting the nine values puts the neighbourhood minimum at window[0] and the
                    // maximum at window[8].
                    System.Array.Sort(window, 0, window.Length);

                    // Only an extreme centre is changed: a minimum becomes the second smallest
                    // value and a maximum the second largest, so this is not a full median.
                    // Example: a 0 amid eight 10s sorts to {0, 10, ...} and outputs 10, while a 5
                    // among values 0..10 keeps 5. A flat patch takes this branch and gets back its
                    // own value.
                    if (pixels[y * width + x] == window[0])
                    {
                        result[y * width + x] = window[1];
                    }
                    else if (pixels[y * width + x] == window[8])
                    {
                        result[y * width + x] = window[7];
                    }
                    else
                    {
                        result[y * width + x] = pixels[y * width + x];
                    }
                }
            }
            context.ᜀ(new PixelBuffer(result, width, height));
        }

        internal override AsyncOperationBase Clone()
        {
            return new MedianFilter2();
        }
    }
