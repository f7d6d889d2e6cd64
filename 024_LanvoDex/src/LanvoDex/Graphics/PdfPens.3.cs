#if WPF
using Graphics = System.Windows.Media;
using PdfColor = System.Windows.Media.Color;
#else
using Graphics = System.Drawing;
using PdfColor = System.Drawing.Color;
#endif
namespace LanvoDex.Graphics
{
    public sealed partial class PdfPens
    {
        public static PdfPen DarkOrchid
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (penCache.ContainsKey(Graphics::KnownColor.DarkOrchid))
                        pen = penCache[Graphics::KnownColor.DarkOrchid] as PdfPen;
                    else
                        pen = null;
                    if (pen == null)
                        pen = GetPdfPen(Graphics::KnownColor.DarkOrchid);
                }
                return pen;
            }
        }
        public static PdfPen DarkRed
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (penCache.ContainsKey(Graphics::KnownColor.DarkRed))
                        pen = penCache[Graphics::KnownColor.DarkRed] as PdfPen;
                    else
                        pen = null;
                    if (pen == null)
                        pen = GetPdfPen(Graphics::KnownColor.DarkRed);
                }
                return pen;
            }
        }
        public static PdfPen DarkSalmon
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (penCache.ContainsKey(Graphics::KnownColor.DarkSalmon))
                        pen = penCache[Graphics::KnownColor.DarkSalmon] as PdfPen;
                    else
                        pen = null;
                    if (pen == null)
                        pen = GetPdfPen(Graphics::KnownColor.DarkSalmon);
                }
                return pen;
            }
        }
        public static PdfPen DarkSeaGreen
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (penCache.ContainsKey(Graphics::KnownColor.DarkSeaGreen))
                        pen = penCache[Graphics::KnownColor.DarkSeaGreen] as PdfPen;
                    else
                        pen = null;
                    if (pen == null)
                        pen = GetPdfPen(Graphics::KnownColor.DarkSeaGreen);
                }
                return pen;
            }
        }
        public static PdfPen DarkSlateBlue
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (penCache.ContainsKey(Graphics::KnownColor.DarkSlateBlue))
                        pen = penCache[Graphics::KnownColor.DarkSlateBlue] as PdfPen;
                    else
                        pen = null;
                    if (pen == null)
                        pen = GetPdfPen(Graphics::KnownColor.DarkSlateBlue);
                }
                return pen;
            }
        }
        public static PdfPen DarkSlateGray
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (penCache.ContainsKey(Graphics::KnownColor.DarkSlateGray))
                        pen = penCache[Graphics::KnownColor.DarkSlateGray] as PdfPen;
                    else
                        pen = null;
                    if (pen == null)
                        pen = GetPdfPen(Graphics::KnownColor.DarkSlateGray);
                }
                return pen;
            }
        }
        public static PdfPen DarkTurquoise
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (penCache.ContainsKey(Graphics::KnownColor.DarkTurquoise))
                        pen = penCache[Graphics::KnownColor.DarkTurquoise] as PdfPen;
                    else
                        pen = null;
                    if (pen == null)
                        pen = GetPdfPen(Graphics::KnownColor.DarkTurquoise);
                }
                return pen;
            }
        }
        public static PdfPen DarkViolet
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (penCache.ContainsKey(Graphics::KnownColor.DarkViolet))
                        pen = penCache[Graphics::KnownColor.DarkViolet] as PdfPen;
                    else
                        pen = null;
                    if (pen == null)
                        pen = GetPdfPen(Graphics::KnownColor.DarkViolet);
                }
                return pen;
            }
        }
        public static PdfPen DeepPink
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (penCache.ContainsKey(Graphics::KnownColor.DeepPink))
                        pen = penCache[Graphics::KnownColor.DeepPink] as PdfPen;
                    else
                        pen = null;
                    if (pen == null)
                        pen = GetPdfPen(Graphics::KnownColor.DeepPink);
                }
                return pen;
            }
        }
        public static PdfPen DeepSkyBlue
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (penCache.ContainsKey(Graphics::KnownColor.DeepSkyBlue))
                        pen = penCache[Graphics::KnownColor.DeepSkyBlue] as PdfPen;
                    else
                        pen = null;
                    if (pen == null)
                        pen = GetPdfPen(Graphics::KnownColor.DeepSkyBlue);
                }
                return pen;
            }
        }
        public static PdfPen DimGray
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (penCache.ContainsKey(Graphics::KnownColor.DimGray))
                        pen = penCache[Graphics::KnownColor.DimGray] as PdfPen;
                    else
                        pen = null;
                    if (pen == null)
                        pen = GetPdfPen(Graphics::KnownColor.DimGray);
                }
                return pen;
            }
        }
        public static PdfPen DodgerBlue
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (penCache.ContainsKey(Graphics::KnownColor.DodgerBlue))
                        pen = penCache[Graphics::KnownColor.DodgerBlue] as PdfPen;
                    else
                        pen = null;
                    if (pen == null)
                        pen = GetPdfPen(Graphics::KnownColor.DodgerBlue);
                }
                return pen;
            }
        }
        public static PdfPen Firebrick
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (penCache.ContainsKey(Graphics::KnownColor.Firebrick))
                        pen = penCache[Graphics::KnownColor.Firebrick] as PdfPen;
                    else
                        pen = null;
                    if (pen == null)
                        pen = GetPdfPen(Graphics::KnownColor.Firebrick);
                }
                return pen;
            }
        }
        public static PdfPen FloralWhite
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (penCache.ContainsKey(Graphics::KnownColor.FloralWhite))
                        pen = penCache[Graphics::KnownColor.FloralWhite] as PdfPen;
                    else
                        pen = null;
                    if (pen == null)
                        pen = GetPdfPen(Graphics::KnownColor.FloralWhite);
                }
                return pen;
            }
        }
        public static PdfPen ForestGreen
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (penCache.ContainsKey(Graphics::KnownColor.ForestGreen))
                        pen = penCache[Graphics::KnownColor.ForestGreen] as PdfPen;
                    else
                        pen = null;
                    if (pen == null)
                        pen = GetPdfPen(Graphics::KnownColor.ForestGreen);
                }
                return pen;
            }
        }
    }
}
