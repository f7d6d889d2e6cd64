/*
 * Holds two ColorValue objects, and each setter throws ArgumentNullException when
 * ColorValue.ᜁ(value, null) returns true, so that value is never stored.
 */
using System;

namespace FenteRa
{

    internal class ColorPair
    {
        ColorValue first;

        ColorValue second;

        /// <summary>
        /// The constructor assigns through the setters, so the same check runs at construction. The
        /// parameters come in the order second, then first.
        /// </summary>
        public ColorPair(ColorValue second, ColorValue first)
        {
            this.Second = second;
            this.First = first;
        }

        public ColorValue Second
        {
            get
            {
                return this.second;
            }
            set
            {
                if (ColorValue.ᜁ(value, null))
                {
                    throw new ArgumentNullException("origin");
                }
                this.second = value;
            }
        }

        public ColorValue First
        {
            get
            {
                return this.first;
            }
            set
            {
                if (ColorValue.ᜁ(value, null))
                {
                    throw new ArgumentNullException("averageCharWidth");
                }
                this.first = value;
            }
        }
    }
}
