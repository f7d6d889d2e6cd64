// Plain stand-in for the maker's PowerPoint engine (not to be had): the slide list of a presentation,
// always empty here, and a slide whose renderer refuses.
using System.Collections.Generic;
using System.Drawing;

namespace Spire.Presentation
{
    public class SlideList
    {
        private readonly List<Slide> slides = new List<Slide>();

        public int Count => slides.Count;

        public Slide this[int index] => slides[index];
    }

    public class Slide
    {
        public Image SaveAsImage()
        {
            throw Unavailable.Engine();
        }

        public Image SaveAsEMF()
        {
            throw Unavailable.Engine();
        }
    }
}
