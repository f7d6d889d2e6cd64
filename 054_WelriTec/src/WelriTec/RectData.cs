/*
 * Holds three int fields and a pointer-sized Height, so the struct's size differs between 32-bit
 * and 64-bit processes.
 */
using System;

namespace WelriTec
{
    internal struct RectData
    {
        public int X;

        public int Y;

        public int Width;

        public IntPtr Height;
    }
}
