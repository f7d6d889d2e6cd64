/*
 * Wraps a WPF FontFamily together with a display name. Built from a name, the native family is
 * created from that name. Built from an existing family, the name comes from its Source with
 * everything up to the last '#' removed.
 */
using System;
using System.Windows.Media;


namespace LanvoDex.General.Render.Graphics
{
    public sealed class WPFFontFamily
    {
        private readonly string name = null;

        internal FontFamily nativeFamily;

        /// <summary>
        /// Leaves both the name and the native family null.
        /// </summary>
        internal WPFFontFamily()
        { }

        internal WPFFontFamily(FontFamily family)
        {
            name = family.Source;
            int index = name.LastIndexOf('#');
            // For example, "./Fonts/#Arial" has '#' at index 8 and becomes "Arial", while "#Arial"
            // has it at index 0 and is kept whole.
            if (index > 0)
            {
                name = name.Substring(index + 1);
            }
            nativeFamily = family;
        }
        public WPFFontFamily(string name)
        {
            this.name = name;
            nativeFamily = new FontFamily(name);
        }
        public string Name
        {
            get
            {
                return name;
            }
        }

        public static WPFFontFamily[] Families
        {
            get
            {
                return null;
            }
        }
    }
}
