/*
 * Draws one bitmap record given as a device-independent bitmap (DIB) header and bits. It also
 * converts a transform component into a rotation angle in degrees. DrawDibBitmap first builds a
 * Bitmap when the input is usable. If the destination sits off the top edge, it pushes a
 * VerticalSpan onto the state stack. It then chooses one of two pzw overloads based on the current
 * brush, and finally disposes the bitmap it created.
 */
using System;
using LanvoDex.Native;

using System.Drawing;

internal partial class EmfRecordPlayer : DrawingBase
        {
            private void DrawDibBitmap(int headerSize, uint bitsSize, IntPtr header, IntPtr bits, RectangleF destRect, RectangleF srcRect, RASTER_CODE rasterCode, int colorUsage)
            {
                Bitmap bitmap = null;

                // A bitmap is built only when both sizes are positive and the destination has
                // positive width and height; otherwise bitmap stays null and is still handed to
                // pzw below.
                if (headerSize > 0 && bitsSize > 0)
                {
                    if (destRect.Width > 0 && destRect.Height > 0)
                    {
                        bitmap = CreateBitmapFromDib(headerSize, bitsSize, header, bits, colorUsage);
                    }
                }

                if (destRect.Height > 0)
                {
                    PointF location = destRect.Location;
                    // A span is recorded only for a positive height with a nonzero top, so a
                    // rectangle at Y = 0 adds nothing to the state stack.
                    if (location.Y != 0)
                    {
                        PointF pointF = destRect.Location;
                        VerticalSpan span = new VerticalSpan(pointF.Y, destRect.Height);

                        StateStack().mzd(span);
                    }
                }

                // A solid brush with alpha 0 takes the overload without brush or raster code, with
                // the source in pixels; any other brush passes the raster code as uint.
                if (Context().van() is SolidBrush && ((SolidBrush)Context().van()).Color.A == 0)
                {
                    ldx().pzw(bitmap, destRect, srcRect, GraphicsUnit.Pixel);
                }
                else
                {
                    ldx().pzw(bitmap, Context().van(), destRect, srcRect, (uint)rasterCode);
                }

                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
            }

            private float GetRotationAngle(TransformState transform)
            {
                float num = transform.aewa.aewd;
                double num2 = num;

                // Math.Asin yields radians in [-π/2, π/2], or NaN for input outside [-1, 1]; e.g.
                // 0.5 gives 0.5236 rad, which becomes 30 degrees.
                double num3 = Math.Asin(num2);
                float result = (float)(num3 * 180.0 / 3.1415926535897931);

                return result;
            }
        }
