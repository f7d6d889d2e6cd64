/*
 * Blends one layer of 8-bit pixel bytes onto another using numbered blend modes. Alpha is the last
 * channel of each pixel, and colours are stored premultiplied by it. CompositeLayers drives the
 * work: it may first scale the source by a global alpha, then finds the region from the target's
 * bounds and copies both layers from that region's start. It then walks the region row by row.
 * Without a mask it hands rows to BlendPixels, or to BlendRows for four-channel hue, saturation,
 * colour and luminosity; with a mask it uses BlendWithAlpha or BlendWithMask instead. All of these
 * un-premultiply, apply the per-channel formulas or the Apply helpers, and recombine through
 * Multiply.
 */
using System;
using System.Collections;

class BlendEngine
{
        /// <summary>
        /// Holds the sixteen entries set by the constructor; IndexOfAction and GetActionName treat
        /// an entry's position in this list as its index.
        /// </summary>
        internal ArrayList ActionNames;

        public BlendEngine()
        {
                // Every entry comes from the same call with the same arguments; the order of this
                // array is the index mapping used by IndexOfAction and GetActionName, so
                // reordering it changes which index a name gets.
                ActionNames = new ArrayList(new string[]
                {
                        LanvoDex.Actions.PdfNamedAction.b("", 8),
                        LanvoDex.Actions.PdfNamedAction.b("", 8),
                        LanvoDex.Actions.PdfNamedAction.b("", 8),
                        LanvoDex.Actions.PdfNamedAction.b("", 8),
                        LanvoDex.Actions.PdfNamedAction.b("", 8),
                        LanvoDex.Actions.PdfNamedAction.b("", 8),
                        LanvoDex.Actions.PdfNamedAction.b("", 8),
                        LanvoDex.Actions.PdfNamedAction.b("", 8),
                        LanvoDex.Actions.PdfNamedAction.b("", 8),
                        LanvoDex.Actions.PdfNamedAction.b("", 8),
                        LanvoDex.Actions.PdfNamedAction.b("", 8),
                        LanvoDex.Actions.PdfNamedAction.b("", 8),
                        LanvoDex.Actions.PdfNamedAction.b("", 8),
                        LanvoDex.Actions.PdfNamedAction.b("", 8),
                        LanvoDex.Actions.PdfNamedAction.b("", 8),
                        LanvoDex.Actions.PdfNamedAction.b("", 8)
                });
        }

        /// <summary>
        /// Rectangle of interleaved pixel bytes placed at X, Y. The blend code reads only X, Y,
        /// Width, Height, Channels and Data: a pixel starts at byte ((row * Width) + column) *
        /// Channels, and its last channel is alpha. A mask layer is read with one byte per pixel
        /// instead.
        /// </summary>
        internal class PixelLayer
        {
                internal int X = 0;

                internal int Y = 0;

                internal int Width = 0;

                internal int Height = 0;

                internal int Channels = 0;

                internal PixelLayer Parent = null;

                internal int Depth = 0;

                internal int Flags = 0;

                internal int Gap = 0;

                /// <summary>
                /// Starts empty; CompositeLayers reads Width * Height * Channels bytes from it and
                /// may scale them in place.
                /// </summary>
                internal byte[] Data = new byte[0];

                internal int Margin = 0;

        }

        /// <summary>
        /// Edges filled by GetBounds; Right and Bottom are exclusive, so Right - Left is the width.
        /// </summary>
        internal struct Bounds2
        {
                internal int Left;

                internal int Top;

                internal int Right;

                internal int Bottom;
        }

        /// <summary>
        /// These are the blendMode integers. The per-channel switches handle 0 to 5, 7, 8 and 10 to
        /// 13, and the four-channel helpers handle 14 to 17; no switch in this class has a case for
        /// 6, 9 or 18.
        /// </summary>
        internal enum SvgBlendMode : int
        {
                NORMAL = 0,
                MULTIPLY = 1,
                SCREEN = 2,
                OVERLAY = 3,
                DARKEN = 4,
                LIGHTEN = 5,
                MODEMASK = 6,
                DODGE = 7,
                BURN = 8,
                ISOLATED = 9,
                HARD_LIGHT = 10,
                SOFT_LIGHT = 11,
                DIFFERENCE = 12,
                EXCLUSION = 13,
                HUE = 14,
                SATURATION = 15,
                COLOR = 16,
                LUMINOSITY = 17,
                KNOCKOUT = 18,
        }

        /// <summary>
        /// Per-channel result for mode 5: keeps the lighter value.
        /// </summary>
        internal static int Maximum(int first, int second)
        {
                return Math.Max(first, second);
        }

        /// <summary>
        /// Mode 7 formula on 0..255 values. The source is inverted first, so a black backdrop stays
        /// 0, and any backdrop at or above the inverted source saturates to 255. Otherwise the
        /// result is 255 * backdrop / inverted, rounded. Example: backdrop 50, source 155 gives
        /// inverted 100, then (25500 + 100) / 200 = 128. A source of 255 (inverted 0) never reaches
        /// the division, because any non-zero backdrop passes the second test.
        /// </summary>
        internal static int ColorDodge(int backdrop, int source)
        {
                source = 255 - source;
                if (backdrop == 0)
                {
                        return 0;
                }
                if (backdrop >= source)
                {
                        return 255;
                }
                return (510 * backdrop + source) / (source << 1);
        }

        /// <summary>
        /// Blends source into target over the rectangle given by the target's own bounds. alpha, in
        /// 0..255, is a global opacity. A non-zero flags value runs the unmasked row blends; zero
        /// runs the masked ones, with mask read as one byte per pixel. blendMode is an SvgBlendMode
        /// value. The source and mask must cover the target's rectangle, because the start offsets
        /// are taken from it as they are.
        /// </summary>
        internal static void CompositeLayers(ref PixelLayer target, ref PixelLayer source, int alpha, int blendMode, int flags, ref PixelLayer mask)
        {
                byte[] sourceData;
                // When this test is below 255, every byte of source.Data, alpha included, is
                // scaled by alpha / 255 in place, so the caller's layer changes: at alpha 128, a
                // byte of 200 becomes 100.
                if ((flags & alpha) < 255)
                {
                        sourceData = source.Data;
                        int count = source.Width * source.Height * source.Channels;
                        int index = 0;
                        while (count-- > 0)
                        {
                                sourceData[index] = Convert.ToByte(Multiply(sourceData[index], alpha));
                                index++;
                        }
                }

                // The region is the target's rectangle, so width and height equal the target's
                // Width and Height.
                Bounds2 bounds = GetBounds(ref target);
                int left = bounds.Left;
                int top = bounds.Top;
                int width = bounds.Right - bounds.Left;
                int height = bounds.Bottom - bounds.Top;
                int channels = source.Channels;

                // Byte offset of the region's top-left pixel in the source: rows down times row
                // length, plus columns across, times bytes per pixel. With the target at (10, 20),
                // the source at (0, 0), source width 100 and 4 channels, this is ((20 * 100) + 10)
                // * 4 = 8040.
                int sourceStart = ((top - source.Y) * source.Width + (left - source.X)) * channels;
                // Working buffers copied from the region's start offsets; the blend helpers index
                // them from 0.
                sourceData = new byte[source.Data.Length - sourceStart];
                Buffer.BlockCopy(source.Data, sourceStart, sourceData, 0, sourceData.Length - sourceStart);
                int targetStart = ((top - target.Y) * target.Width + (left - target.X)) * channels;
                byte[] targetData = new byte[target.Data.Length - sourceStart];
                Buffer.BlockCopy(target.Data, targetStart, targetData, 0, targetData.Length - targetStart);

                // Unmasked path: one helper call per row of the region.
                if (flags != 0)
                {
                        int sourceOffset = 0;
                        int targetOffset = 0;
                        while (height-- > 0)
                        {
                                // Modes 14 and up on four channels need red, green and blue
                                // together, so they go to BlendRows; all other cases are blended
                                // channel by channel.
                                if (channels == 4 && blendMode >= 14)
                                {
                                        BlendRows(ref targetData, ref sourceData, width, blendMode, sourceOffset, targetOffset);
                                }
                                else
                                {
                                        BlendPixels(ref targetData, ref sourceData, channels, width, blendMode, sourceOffset, targetOffset);
                                }
                                // Each buffer advances by its own layer's row stride, since source
                                // and target can differ in width; a 100-pixel-wide RGBA layer
                                // moves 400 bytes per row.
                                sourceOffset += source.Width * channels;
                                targetOffset += target.Width * channels;
                        }
                        return;
                }

                // The mask holds one byte per pixel, so this offset is not multiplied by channels.
                int maskStart = (top - mask.Y) * mask.Width + (left - mask.X);
                byte[] maskData = new byte[mask.Data.Length - maskStart];
                Buffer.BlockCopy(mask.Data, maskStart, maskData, 0, mask.Data.Length - maskStart);
                // Masked path: one call per row, each given the whole buffers and the global
                // alpha, with the helpers starting from offset 0.
                while (height-- > 0)
                {
                        if (channels == 4 && blendMode >= 14)
                        {
                                BlendWithMask(ref targetData, ref sourceData, width, blendMode, ref maskData, alpha);
                        }
                        else
                        {
                                BlendWithAlpha(ref targetData, ref sourceData, channels, width, blendMode, ref maskData, alpha);
                        }
                }
        }

        /// <summary>
        /// Mode 8 formula, a mirror of ColorDodge. The backdrop is inverted, and a white backdrop
        /// (inverted 0) returns 255. An inverted backdrop at or above the source returns 0;
        /// otherwise the result is 255 minus 255 * inverted / source, rounded. Example: backdrop
        /// 205, source 100 gives inverted 50, then 255 - (25500 + 100) / 200 = 127. A source of 0
        /// always takes the second branch, so the division never sees zero.
        /// </summary>
        internal static int ColorBurn(int backdrop, int source)
        {
                backdrop = 255 - backdrop;
                if (backdrop == 0)
                {
                        return 255;
                }
                if (backdrop >= source)
                {
                        return 0;
                }
                return 255 - (510 * backdrop + source) / (source << 1);
        }

        /// <summary>
        /// Mode 11 formula on 0..255 values. Sources below 128 darken: the backdrop loses a share
        /// scaled by 255 - 2 * source and by backdrop * (255 - backdrop). Sources of 128 and up
        /// move the backdrop toward a curve: the square root of 255 * backdrop for backdrops of 64
        /// and up, and a cubic built from Multiply below that. Example: backdrop 128, source 200
        /// gives curve (int)sqrt(32640) = 180, then 128 + Multiply(145, 52) = 128 + 30 = 158.
        /// </summary>
        internal static int SoftLight(int backdrop, int source)
        {
                if (source < 128)
                {
                        return backdrop - Multiply(Multiply(255 - (source << 1), backdrop), 255 - backdrop);
                }
                int curve;
                if (backdrop >= 64)
                {
                        curve = (int)Math.Sqrt((double)(255f * backdrop));
                }
                else
                {
                        curve = Multiply(Multiply((backdrop << 4) - 12, backdrop) + 4, backdrop);
                }
                return backdrop + Multiply((source << 1) - 255, curve - backdrop);
        }

        /// <summary>
        /// Mode 12: absolute difference, so the order of the arguments does not matter.
        /// </summary>
        internal static int Difference(int backdrop, int source)
        {
                return Math.Abs(backdrop - source);
        }

        /// <summary>
        /// Mode 13: a + b - 2ab/255. Two inputs of 255 give 0, and an input of 0 returns the other
        /// value unchanged.
        /// </summary>
        internal static int Exclusion(int backdrop, int source)
        {
                return backdrop + source - (Multiply(backdrop, source) << 1);
        }

        /// <summary>
        /// Mode 17 helper: returns the first colour moved to the second colour's luminance. All
        /// three channels are shifted by the same luminance difference. They are then scaled about
        /// the new luminance in 16.16 fixed point, so the lowest channel lands at 0 when the shift
        /// was zero or downward, and the highest lands at 255 when it was upward. Example: a
        /// channel of 269, luminance 150 and scale (105 &lt;&lt; 16) / 119 comes out at 255.
        /// </summary>
        internal static void ApplyLuminosity(ref int red, ref int green, ref int blue, int targetRed, int targetGreen, int targetBlue, int sourceRed, int sourceGreen, int sourceBlue)
        {
                // The weights 77, 151 and 28 sum to 256, so >> 8 gives a weighted average, and the
                // + 128 rounds it.
                int delta = (sourceRed - targetRed) * 77 + (sourceGreen - targetGreen) * 151 + (sourceBlue - targetBlue) * 28 + 128 >> 8;
                int r = targetRed + delta;
                int g = targetGreen + delta;
                int b = targetBlue + delta;
                int luminance = sourceRed * 77 + sourceGreen * 151 + sourceBlue * 28 + 128 >> 8;
                int scale;
                if (delta <= 0)
                {
                        int minimum = Math.Min(r, Math.Min(g, b));
                        scale = (luminance << 16) / (luminance - minimum);
                }
                else
                {
                        int maximum = Math.Max(r, Math.Max(g, b));
                        scale = (255 - luminance << 16) / (maximum - luminance);
                }
                r = luminance + ((r - luminance) * scale + 32768 >> 16);
                g = luminance + ((g - luminance) * scale + 32768 >> 16);
                b = luminance + ((b - luminance) * scale + 32768 >> 16);
                red = r;
                green = g;
                blue = b;
        }

        /// <summary>
        /// Mode 15 helper: keeps the first colour's hue and luminance, and gives it the spread
        /// between highest and lowest channel that the second colour has. Channels are stretched
        /// about the first colour's luminance by the ratio of the two spreads in 16.16 fixed point.
        /// Any channel that leaves 0..255 is then pulled back toward the luminance.
        /// </summary>
        internal static void ApplySaturation(ref int red, ref int green, ref int blue, int targetRed, int targetGreen, int targetBlue, int sourceRed, int sourceGreen, int sourceBlue)
        {
                int maximum = Math.Max(targetRed, Math.Max(targetGreen, targetBlue));
                int minimum = Math.Min(targetRed, Math.Min(targetGreen, targetBlue));
                // All channels are equal here, so maximum - minimum would be zero; the grey is
                // returned as is, and any channel serves as its value.
                if (minimum == maximum)
                {
                        red = targetGreen;
                        green = targetGreen;
                        blue = targetGreen;
                        return;
                }
                int sourceMinimum = Math.Min(sourceRed, Math.Min(sourceGreen, sourceBlue));
                int sourceMaximum = Math.Max(sourceRed, Math.Max(sourceGreen, sourceBlue));
                // Spread ratio. Example: a first colour of (50, 100, 150) and a second colour with
                // spread 50 give 32768, a factor of one half; with luminance 90, the channels
                // become 70, 95 and 120.
                int scale = (sourceMaximum - sourceMinimum << 16) / (maximum - minimum);
                int luminance = targetRed * 77 + targetGreen * 151 + targetBlue * 28 + 128 >> 8;
                int r = luminance + ((targetRed - luminance) * scale + 32768 >> 16);
                int g = luminance + ((targetGreen - luminance) * scale + 32768 >> 16);
                int b = luminance + ((targetBlue - luminance) * scale + 32768 >> 16);
                int newMinimum = Math.Min(r, Math.Min(g, b));
                int newMaximum = Math.Max(r, Math.Max(g, b));
                int lowScale;
                // 65536 means no change; only a channel below 0 or above 255 yields a factor
                // smaller than one.
                if (newMinimum >= 0)
                {
                        lowScale = 65536;
                }
                else
                {
                        lowScale = (luminance << 16) / (luminance - newMinimum);
                }
                int highScale;
                if (newMaximum <= 255)
                {
                        highScale = 65536;
                }
                else
                {
                        highScale = (255 - luminance << 16) / (newMaximum - luminance);
                }
                // Taking the smaller factor brings both ends into range at once without pushing
                // the other end past its limit.
                scale = Math.Min(lowScale, highScale);
                r = luminance + ((r - luminance) * scale + 32768 >> 16);
                g = luminance + ((g - luminance) * scale + 32768 >> 16);
                b = luminance + ((b - luminance) * scale + 32768 >> 16);
                red = r;
                green = g;
                blue = b;
        }

        /// <summary>
        /// Mode 16 helper: swapping the colours passed to ApplyLuminosity gives the second colour's
        /// hue and saturation at the first colour's luminance.
        /// </summary>
        internal static void ApplyColor(ref int red, ref int green, ref int blue, int targetRed, int targetGreen, int targetBlue, int sourceRed, int sourceGreen, int sourceBlue)
        {
                ApplyLuminosity(ref red, ref green, ref blue, sourceRed, sourceGreen, sourceBlue, targetRed, targetGreen, targetBlue);
        }

        /// <summary>
        /// Mode 14 helper. The temporaries first receive the second colour at the first colour's
        /// luminance. ApplySaturation then takes its spread from the first colour, so the result
        /// has the second colour's hue, the first colour's spread, and about the first colour's
        /// luminance.
        /// </summary>
        internal static void ApplyHueSaturation(ref int red, ref int green, ref int blue, int targetRed, int targetGreen, int targetBlue, int sourceRed, int sourceGreen, int sourceBlue)
        {
                int num = 0;
                int num2 = 0;
                int num3 = 0;
                ApplyLuminosity(ref num, ref num2, ref num3, sourceRed, sourceGreen, sourceBlue, targetRed, targetGreen, targetBlue);
                ApplySaturation(ref red, ref green, ref blue, num, num2, num3, targetRed, targetGreen, targetBlue);
        }

        /// <summary>
        /// Linear search comparing name with each entry's ToString, and the first match wins. A
        /// name that is not found also returns 0, the same answer as a match on the first entry.
        /// </summary>
        internal int IndexOfAction(string name)
        {
                for (int i = 0; i < ActionNames.Count; i++)
                {
                        if (name == ActionNames[i].ToString())
                        {
                                return i;
                        }
                }
                return 0;
        }

        /// <summary>
        /// An index outside 0..Count-1 returns a fixed string from a separate call instead of
        /// throwing.
        /// </summary>
        internal string GetActionName(int index)
        {
                if (index < 0 || index >= ActionNames.Count)
                {
                        return LanvoDex.Actions.PdfNamedAction.b("", 18);
                }
                return ActionNames[index].ToString();
        }

        /// <summary>
        /// Rounded a * b / 255 without a division: adding 128 rounds, and adding the value shifted
        /// right by 8 before the final shift turns the divide by 256 into a divide by 255. For
        /// bytes it gives Multiply(255, 255) = 255, Multiply(x, 0) = 0 and Multiply(128, 255) =
        /// 128. Every alpha and blend product in this class goes through it.
        /// </summary>
        internal static int Multiply(int first, int second)
        {
                int num2 = first * second + 128;
                num2 += num2 >> 8;
                return num2 >> 8;
        }

        /// <summary>
        /// Mode 2: a + b - ab/255, so an input of 0 returns the other value and an input of 255
        /// gives 255.
        /// </summary>
        internal static int Screen(int first, int second)
        {
                return first + second - Multiply(first, second);
        }

        /// <summary>
        /// Mode 10: sources up to 127 multiply the backdrop by twice the source, and larger sources
        /// screen it with 2 * source - 255. So source 127 multiplies by 254, and source 200 screens
        /// with 145.
        /// </summary>
        internal static int HardLight(int backdrop, int source)
        {
                int doubled = source << 1;
                if (source <= 127)
                {
                        return Multiply(backdrop, doubled);
                }
                return Screen(backdrop, doubled - 255);
        }

        /// <summary>
        /// Mode 3 is hard light with the roles swapped, so the backdrop decides between multiply
        /// and screen.
        /// </summary>
        internal static int Overlay(int backdrop, int source)
        {
                return HardLight(source, backdrop);
        }

        /// <summary>
        /// Right and Bottom are one past the last pixel: X 10 with Width 5 gives Left 10 and Right
        /// 15.
        /// </summary>
        internal static Bounds2 GetBounds(ref PixelLayer layer)
        {
                Bounds2 result;
                result.Left = layer.X;
                result.Top = layer.Y;
                result.Right = layer.X + layer.Width;
                result.Bottom = layer.Y + layer.Height;
                return result;
        }

        /// <summary>
        /// Per-channel result for mode 4: keeps the darker value.
        /// </summary>
        internal static int Minimum(int first, int second)
        {
                return Math.Min(first, second);
        }

        /// <summary>
        /// Blends count premultiplied pixels with a per-channel mode, writing into target. Each
        /// pixel is un-premultiplied, the mode is run on each colour channel, and the result is
        /// recombined as (1 - sa)·target + (1 - ta)·source + sa·ta·blend. The first two terms use
        /// the stored premultiplied bytes. The offsets are byte positions of the first pixel and
        /// advance by channels for each pixel.
        /// </summary>
        internal static void BlendPixels(ref byte[] target, ref byte[] source, int channels, int count, int blendMode, int sourceOffset, int targetOffset)
        {
                int alphaIndex = channels - 1;
                while (count-- > 0)
                {
                        int sourceAlpha = source[alphaIndex + sourceOffset];
                        int targetAlpha = target[alphaIndex + targetOffset];
                        int commonAlpha = Multiply(sourceAlpha, targetAlpha);
                        // 65280 is 255 * 256, so colour * scale >> 8 equals colour * 255 / alpha:
                        // with alpha 128 the scale is 510, and a stored 64 becomes 127. A zero
                        // alpha gives scale 0 and colour 0 instead of a division by zero.
                        int sourceScale = sourceAlpha > 0 ? 65280 / sourceAlpha : 0;
                        int targetScale = targetAlpha > 0 ? 65280 / targetAlpha : 0;
                        int channel = 0;
                        for (; channel < alphaIndex; channel++)
                        {
                                int sourceColor = source[channel + sourceOffset] * sourceScale >> 8;
                                int targetColor = target[channel + targetOffset] * targetScale >> 8;
                                // Modes without a case here, such as 6, 9 and 14 upward, leave the
                                // blend value at 255.
                                int blended = 255;
                                switch (blendMode)
                                {
                                        case 0:
                                                blended = sourceColor;
                                                break;
                                        case 1:
                                                blended = Multiply(targetColor, sourceColor);
                                                break;
                                        case 2:
                                                blended = Screen(targetColor, sourceColor);
                                                break;
                                        case 3:
                                                blended = Overlay(targetColor, sourceColor);
                                                break;
                                        case 4:
                                                blended = Minimum(targetColor, sourceColor);
                                                break;
                                        case 5:
                                                blended = Maximum(targetColor, sourceColor);
                                                break;
                                        case 7:
                                                blended = ColorDodge(targetColor, sourceColor);
                                                break;
                                        case 8:
                                                blended = ColorBurn(targetColor, sourceColor);
                                                break;
                                        case 10:
                                                blended = HardLight(targetColor, sourceColor);
                                                break;
                                        case 11:
                                                blended = SoftLight(targetColor, sourceColor);
                                                break;
                                        case 12:
                                                blended = Difference(targetColor, sourceColor);
                                                break;
                                        case 13:
                                                blended = Exclusion(targetColor, sourceColor);
                                                break;
                                }
                                target[channel + targetOffset] = (byte)(Multiply(255 - sourceAlpha, target[channel + targetOffset]) + Multiply(255 - targetAlpha, source[channel + sourceOffset]) + Multiply(commonAlpha, blended));
                        }
                        // Alpha union ta + sa - ta·sa/255; two alphas of 128 give 128 + 128 - 64 =
                        // 192.
                        target[channel + targetOffset] = (byte)(targetAlpha + sourceAlpha - commonAlpha);
                        sourceOffset += channels;
                        targetOffset += channels;
                }
        }

        /// <summary>
        /// Four-channel RGBA counterpart of BlendPixels for modes 14 to 17, whose helpers need red,
        /// green and blue together. Alpha is byte 3 of each pixel, and the offsets advance by 4.
        /// red, green and blue start at 0, so a mode outside 14 to 17 adds nothing through the
        /// sa·ta term.
        /// </summary>
        internal static void BlendRows(ref byte[] target, ref byte[] source, int count, int blendMode, int sourceOffset, int targetOffset)
        {
                while (count-- > 0)
                {
                        int red = 0;
                        int green = 0;
                        int blue = 0;
                        int sourceAlpha = source[3 + sourceOffset];
                        int targetAlpha = target[3 + targetOffset];
                        int commonAlpha = Multiply(sourceAlpha, targetAlpha);
                        int sourceScale = sourceAlpha > 0 ? 65280 / sourceAlpha : 0;
                        int targetScale = targetAlpha > 0 ? 65280 / targetAlpha : 0;
                        int sourceRed = source[sourceOffset] * sourceScale >> 8;
                        int sourceGreen = source[1 + sourceOffset] * sourceScale >> 8;
                        int sourceBlue = source[2 + sourceOffset] * sourceScale >> 8;
                        int targetRed = target[targetOffset] * targetScale >> 8;
                        int targetGreen = target[1 + targetOffset] * targetScale >> 8;
                        int targetBlue = target[2 + targetOffset] * targetScale >> 8;
                        switch (blendMode)
                        {
                                case 14:
                                        ApplyHueSaturation(ref red, ref green, ref blue, targetRed, targetGreen, targetBlue, sourceRed, sourceGreen, sourceBlue);
                                        break;
                                case 15:
                                        ApplySaturation(ref red, ref green, ref blue, targetRed, targetGreen, targetBlue, sourceRed, sourceGreen, sourceBlue);
                                        break;
                                case 16:
                                        ApplyColor(ref red, ref green, ref blue, targetRed, targetGreen, targetBlue, sourceRed, sourceGreen, sourceBlue);
                                        break;
                                case 17:
                                        ApplyLuminosity(ref red, ref green, ref blue, targetRed, targetGreen, targetBlue, sourceRed, sourceGreen, sourceBlue);
                                        break;
                        }
                        // Same premultiplied recombination as BlendPixels, with the helper's
                        // result as the blend value for each channel.
                        target[targetOffset] = (byte)(Multiply(255 - sourceAlpha, target[targetOffset]) + Multiply(255 - targetAlpha, source[sourceOffset]) + Multiply(commonAlpha, red));
                        target[1 + targetOffset] = (byte)(Multiply(255 - sourceAlpha, target[1 + targetOffset]) + Multiply(255 - targetAlpha, source[1 + sourceOffset]) + Multiply(commonAlpha, green));
                        target[2 + targetOffset] = (byte)(Multiply(255 - sourceAlpha, target[2 + targetOffset]) + Multiply(255 - targetAlpha, source[2 + sourceOffset]) + Multiply(commonAlpha, blue));
                        target[3 + targetOffset] = (byte)(targetAlpha + sourceAlpha - commonAlpha);
                        sourceOffset += 4;
                        targetOffset += 4;
                }
        }

        /// <summary>
        /// Masked per-channel blend of count pixels. A single running offset indexes mask, source
        /// and target alike. For each pixel it reads the mask byte at offset, moves on by 1, uses
        /// that position for the pixel's channels, then moves on by channels. Coverage is mask ·
        /// alpha / 255, and pixels with zero coverage are left untouched.
        /// </summary>
        internal static void BlendWithAlpha(ref byte[] target, ref byte[] source, int channels, int count, int blendMode, ref byte[] mask, int alpha)
        {
                int alphaIndex = channels - 1;
                int offset = 0;
                // Opaque normal mode: every pixel with a non-zero mask byte is copied whole, alpha
                // included, because Multiply(m, 255) is zero only for m = 0.
                if (alpha == 255 && blendMode == 0)
                {
                        while (count-- > 0)
                        {
                                int coverage = Multiply(mask[offset], alpha);
                                offset++;
                                if (coverage != 0)
                                {
                                        for (int channel = 0; channel < channels; channel++)
                                        {
                                                target[channel + offset] = source[channel + offset];
                                        }
                                }
                                offset += channels;
                        }
                        return;
                }

                while (count-- > 0)
                {
                        int maskValue = mask[offset];
                        offset++;
                        int coverage = Multiply(maskValue, alpha);
                        if (coverage != 0)
                        {
                                int sourceAlpha = source[alphaIndex + offset];
                                int targetAlpha = target[alphaIndex + offset];
                                // effectiveAlpha is where target alpha and coverage overlap;
                                // resultAlpha = ta - ta·cov + cov is their union. Example: ta 200
                                // and coverage 100 give 200 - 78 + 100 = 222.
                                int effectiveAlpha = Multiply(targetAlpha, coverage);
                                int sourceScale = sourceAlpha > 0 ? 65280 / sourceAlpha : 0;
                                int targetScale = targetAlpha > 0 ? 65280 / targetAlpha : 0;
                                // Convert.ToByte throws rather than wrapping if the value leaves
                                // 0..255.
                                byte resultAlpha = Convert.ToByte(targetAlpha - effectiveAlpha + coverage);
                                target[alphaIndex + offset] = resultAlpha;
                                // maskScale is 255 * 256 / mask: a mask of 255 gives 256, leaving
                                // the source unchanged below, while a mask of 128 gives 510, about
                                // doubling the source's distance from the target before the clamp.
                                int maskScale = maskValue > 0 ? 65280 / maskValue : 0;
                                // A result alpha of zero leaves the colour bytes as they are.
                                if (resultAlpha != 0)
                                {
                                        for (int channel = 0; channel < alphaIndex; channel++)
                                        {
                                                int sourceColor = source[channel + offset] * sourceScale >> 8;
                                                int targetColor = target[channel + offset] * targetScale >> 8;
                                                int blended = 255;
                                                // Pushes the un-premultiplied source away from the
                                                // target colour by 255 / mask, then clamps to 0..255
                                                // so the mode formulas get byte-range inputs.
                                                sourceColor = ((sourceColor - targetColor) * maskScale >> 8) + targetColor;
                                                if (sourceColor < 0)
                                                {
                                                        sourceColor = 0;
                                                }
                                                if (sourceColor > 255)
                                                {
                                                        sourceColor = 255;
                                                }
                                                switch (blendMode)
                                                {
                                                        case 0:
                                                                blended = sourceColor;
                                                                break;
                                                        case 1:
                                                                blended = Multiply(targetColor, sourceColor);
                                                                break;
                                                        case 2:
                                                                blended = Screen(targetColor, sourceColor);
                                                                break;
                                                        case 3:
                                                                blended = Overlay(targetColor, sourceColor);
                                                                break;
                                                        case 4:
                                                                blended = Minimum(targetColor, sourceColor);
                                                                break;
                                                        case 5:
                                                                blended = Maximum(targetColor, sourceColor);
                                                                break;
                                                        case 7:
                                                                blended = ColorDodge(targetColor, sourceColor);
                                                                break;
                                                        case 8:
                                                                blended = ColorBurn(targetColor, sourceColor);
                                                                break;
                                                        case 10:
                                                                blended = HardLight(targetColor, sourceColor);
                                                                break;
                                                        case 11:
                                                                blended = SoftLight(targetColor, sourceColor);
                                                                break;
                                                        case 12:
                                                                blended = Difference(targetColor, sourceColor);
                                                                break;
                                                        case 13:
                                                                blended = Exclusion(targetColor, sourceColor);
                                                                break;
                                                }
                                                // Mix in straight colour: the uncovered share keeps
                                                // the target, the covered share over transparent
                                                // target takes the source, and the overlap takes the
                                                // blend. The sum is clamped, then premultiplied by
                                                // resultAlpha to match the stored form.
                                                blended = Multiply(255 - coverage, targetColor) + Multiply(Multiply(255 - targetAlpha, sourceColor), coverage) + Multiply(effectiveAlpha, blended);
                                                if (blended < 0)
                                                {
                                                        blended = 0;
                                                }
                                                if (blended > 255)
                                                {
                                                        blended = 255;
                                                }
                                                // The clamp above keeps this product within 0..255,
                                                // so Convert.ToByte does not throw.
                                                target[channel + offset] = Convert.ToByte(Multiply(blended, resultAlpha));
                                        }
                                }
                        }
                        offset += channels;
                }
        }

        /// <summary>
        /// Masked RGBA blend for modes 14 to 17, using BlendWithAlpha's offset scheme with alpha at
        /// byte 3: read the mask byte, step 1, use the pixel's bytes, step 4. Coverage, effective
        /// alpha and result alpha are computed the same way, and the result alpha is stored before
        /// the colours.
        /// </summary>
        internal static void BlendWithMask(ref byte[] target, ref byte[] source, int count, int blendMode, ref byte[] mask, int alpha)
        {
                int offset = 0;
                while (count-- > 0)
                {
                        int maskValue = Convert.ToInt32(mask[offset]);
                        offset++;
                        int coverage = Multiply(maskValue, alpha);
                        if (coverage != 0)
                        {
                                int sourceAlpha = source[3 + offset];
                                int targetAlpha = target[3 + offset];
                                int effectiveAlpha = Multiply(targetAlpha, coverage);
                                byte resultAlpha = Convert.ToByte(targetAlpha - effectiveAlpha + coverage);
                                target[3 + offset] = resultAlpha;
                                if (resultAlpha != 0)
                                {
                                        int maskScale = maskValue > 0 ? 65280 / maskValue : 0;
                                        // Start at 0, so a mode outside 14 to 17 adds nothing
                                        // through the effectiveAlpha term.
                                        int red = 0;
                                        int green = 0;
                                        int blue = 0;
                                        int sourceScale = sourceAlpha > 0 ? 65280 / sourceAlpha : 0;
                                        int targetScale = targetAlpha > 0 ? 65280 / targetAlpha : 0;
                                        int sourceRed = source[offset] * sourceScale >> 8;
                                        int sourceGreen = source[1 + offset] * sourceScale >> 8;
                                        int sourceBlue = source[2 + offset] * sourceScale >> 8;
                                        int targetRed = target[offset] * targetScale >> 8;
                                        int targetGreen = target[1 + offset] * targetScale >> 8;
                                        int targetBlue = target[2 + offset] * targetScale >> 8;
                                        // Same push away from the target by 255 / mask as in
                                        // BlendWithAlpha, but unclamped, so these values can leave
                                        // 0..255 before reaching the helpers.
                                        sourceRed = ((sourceRed - targetRed) * maskScale >> 8) + targetRed;
                                        sourceGreen = ((sourceGreen - targetGreen) * maskScale >> 8) + targetGreen;
                                        sourceBlue = ((sourceBlue - targetBlue) * maskScale >> 8) + targetBlue;
                                        switch (blendMode)
                                        {
                                                case 14:
                                                        ApplyHueSaturation(ref red, ref green, ref blue, targetRed, targetGreen, targetBlue, sourceRed, sourceGreen, sourceBlue);
                                                        break;
                                                case 15:
                                                        ApplySaturation(ref red, ref green, ref blue, targetRed, targetGreen, targetBlue, sourceRed, sourceGreen, sourceBlue);
                                                        break;
                                                case 16:
                                                        ApplyColor(ref red, ref green, ref blue, targetRed, targetGreen, targetBlue, sourceRed, sourceGreen, sourceBlue);
                                                        break;
                                                case 17:
                                                        ApplyLuminosity(ref red, ref green, ref blue, targetRed, targetGreen, targetBlue, sourceRed, sourceGreen, sourceBlue);
                                                        break;
                                        }
                                        // Mix as in BlendWithAlpha, except that the first term
                                        // uses the stored premultiplied target byte rather than
                                        // the un-premultiplied colour.
                                        red = Multiply(255 - coverage, target[offset]) + Multiply(Multiply(255 - targetAlpha, sourceRed), coverage) + Multiply(effectiveAlpha, red);
                                        green = Multiply(255 - coverage, target[1 + offset]) + Multiply(Multiply(255 - targetAlpha, sourceGreen), coverage) + Multiply(effectiveAlpha, green);
                                        blue = Multiply(255 - coverage, target[2 + offset]) + Multiply(Multiply(255 - targetAlpha, sourceBlue), coverage) + Multiply(effectiveAlpha, blue);
                                        // Negative sums are made positive by Math.Abs and then
                                        // premultiplied by resultAlpha; Convert.ToByte throws if
                                        // the product leaves 0..255.
                                        target[offset] = Convert.ToByte(Multiply(resultAlpha, Math.Abs(red)));
                                        target[1 + offset] = Convert.ToByte(Multiply(resultAlpha, Math.Abs(green)));
                                        target[2 + offset] = Convert.ToByte(Multiply(resultAlpha, Math.Abs(blue)));
                                }
                        }
                        offset += 4;
                }
        }
}
