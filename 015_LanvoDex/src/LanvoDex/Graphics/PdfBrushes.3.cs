using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Represents the predefined pdf graphics Brushes for each of the 141 predefined colors.
    /// </summary>
    public sealed partial class PdfBrushes
    {
        #region Properties
        /// <summary>
        /// A System.Drawing.Brushes with a system color that is the color of a Win32 dark orange.
        /// </summary>
        public static PdfBrush DarkOrange
        {
            // Every getter in this region follows the same steps and differs only in its
            // KnownColor key. A change to one should be copied to all of them, or the colors will
            // behave differently.
            get
            {
                object val;

                // The lookup and the creation both run under the one lock on brushCache. Without
                // it, two threads could both miss the key and both reach CreateCachedBrush for the
                // same color.
                lock (brushCache)
                {
                    // val is reset inside the lock, so a miss always leaves it null and the
                    // creation branch always runs on a miss.
                    val = null;
                    // ContainsKey is checked first so that a color not yet requested gives a miss
                    // rather than an indexer lookup on an absent key.
                    if (brushCache.ContainsKey(System.Drawing.KnownColor.DarkOrange))
                        val = (brushCache[System.Drawing.KnownColor.DarkOrange] as PdfBrush);

                    // Creation runs on an absent key, on a stored null, and on a stored value that
                    // is not a PdfBrush, because the "as" cast turns all three into null.
                    if (val == null)
                    {
                        // This branch is reached only while the lock is held. Any cache update
                        // made by CreateCachedBrush is therefore finished before another caller
                        // can test the key.
                        val = CreateCachedBrush(System.Drawing.KnownColor.DarkOrange);
                    }
                }

                // The lock is released before this cast. If CreateCachedBrush returns something
                // that is not a PdfBrush, the cast throws InvalidCastException instead of
                // returning null.
                return (PdfBrush)val;
            }
        }

        /// <summary>
        /// A System.Drawing.Brushes with a system color that is the color of a Win32 dark orchid.
        /// </summary>
        public static PdfBrush DarkOrchid
        {
            get
            {
                object val;

                // Every color shares the lock on brushCache, so a first request for one color
                // waits behind a first request for any other.
                lock (brushCache)
                {
                    val = null;
                    // The key is the System.Drawing KnownColor value, so each entry is tied to
                    // that enumeration member and not to a color name string.
                    if (brushCache.ContainsKey(System.Drawing.KnownColor.DarkOrchid))
                        val = (brushCache[System.Drawing.KnownColor.DarkOrchid] as PdfBrush);

                    // A cache hit skips creation, so repeated reads of DarkOrchid return whatever
                    // instance the cache holds for that key.
                    if (val == null)
                    {
                        val = CreateCachedBrush(System.Drawing.KnownColor.DarkOrchid);
                    }
                }

                return (PdfBrush)val;
            }
        }

        /// <summary>
        /// A System.Drawing.Brushes with a system color that is the color of a Win32 dark red.
        /// </summary>
        public static PdfBrush DarkRed
        {
            get
            {
                object val;

                // This is the same lock-then-check sequence as DarkOrange. Keep both the lookup
                // and the creation inside it.
                lock (brushCache)
                {
                    val = null;
                    if (brushCache.ContainsKey(System.Drawing.KnownColor.DarkRed))
                        val = (brushCache[System.Drawing.KnownColor.DarkRed] as PdfBrush);

                    // A null result from the lookup, whatever its cause, falls through to creation
                    // for DarkRed.
                    if (val == null)
                    {
                        val = CreateCachedBrush(System.Drawing.KnownColor.DarkRed);
                    }
                }

                return (PdfBrush)val;
            }
        }

        /// <summary>
        /// A System.Drawing.Brushes with a system color that is the color of a Win32 dark salmon.
        /// </summary>
        public static PdfBrush DarkSalmon
        {
            get
            {
                object val;

                // The lookup and creation are kept inside the lock so that the test of the key
                // cannot interleave with another thread's creation.
                lock (brushCache)
                {
                    val = null;
                    if (brushCache.ContainsKey(System.Drawing.KnownColor.DarkSalmon))
                        val = (brushCache[System.Drawing.KnownColor.DarkSalmon] as PdfBrush);

                    if (val == null)
                    {
                        val = CreateCachedBrush(System.Drawing.KnownColor.DarkSalmon);
                    }
                }

                return (PdfBrush)val;
            }
        }

        /// <summary>
        /// A System.Drawing.Brushes with a system color that is the color of a Win32 dark sea green.
        /// </summary>
        public static PdfBrush DarkSeaGreen
        {
            get
            {
                object val;

                lock (brushCache)
                {
                    val = null;
                    if (brushCache.ContainsKey(System.Drawing.KnownColor.DarkSeaGreen))
                        val = (brushCache[System.Drawing.KnownColor.DarkSeaGreen] as PdfBrush);

                    // On a hit this branch is skipped entirely, so the cost of creating a brush
                    // falls only on a first request or on an unusable stored entry.
                    if (val == null)
                    {
                        val = CreateCachedBrush(System.Drawing.KnownColor.DarkSeaGreen);
                    }
                }

                return (PdfBrush)val;
            }
        }

        /// <summary>
        /// A System.Drawing.Brushes with a system color that is the color of a Win32 dark slate blue.
        /// </summary>
        public static PdfBrush DarkSlateBlue
        {
            get
            {
                object val;

                // The lock is taken for every read, so even cached colors pay for one lock
                // acquisition per access.
                lock (brushCache)
                {
                    val = null;
                    if (brushCache.ContainsKey(System.Drawing.KnownColor.DarkSlateBlue))
                        val = (brushCache[System.Drawing.KnownColor.DarkSlateBlue] as PdfBrush);

                    if (val == null)
                    {
                        val = CreateCachedBrush(System.Drawing.KnownColor.DarkSlateBlue);
                    }
                }

                return (PdfBrush)val;
            }
        }

        /// <summary>
        /// A System.Drawing.Brushes with a system color that is the color of a Win32 dark slate gray.
        /// </summary>
        public static PdfBrush DarkSlateGray
        {
            get
            {
                object val;

                lock (brushCache)
                {
                    val = null;
                    // Two dictionary lookups run here, ContainsKey and then the indexer. Both are
                    // under the lock, so no other thread can change the entry between them.
                    if (brushCache.ContainsKey(System.Drawing.KnownColor.DarkSlateGray))
                        val = (brushCache[System.Drawing.KnownColor.DarkSlateGray] as PdfBrush);

                    if (val == null)
                    {
                        val = CreateCachedBrush(System.Drawing.KnownColor.DarkSlateGray);
                    }
                }

                return (PdfBrush)val;
            }
        }

        /// <summary>
        /// A System.Drawing.Brushes with a system color that is the color of a Win32 dark turquoise.
        /// </summary>
        public static PdfBrush DarkTurquoise
        {
            get
            {
                object val;

                lock (brushCache)
                {
                    val = null;
                    // The "as" cast yields null for a stored entry of the wrong type, and that
                    // value is then rebuilt rather than returned.
                    if (brushCache.ContainsKey(System.Drawing.KnownColor.DarkTurquoise))
                        val = (brushCache[System.Drawing.KnownColor.DarkTurquoise] as PdfBrush);

                    if (val == null)
                    {
                        val = CreateCachedBrush(System.Drawing.KnownColor.DarkTurquoise);
                    }
                }

                return (PdfBrush)val;
            }
        }

        /// <summary>
        /// A System.Drawing.Brushes with a system color that is the color of a Win32 dark violet.
        /// </summary>
        public static PdfBrush DarkViolet
        {
            get
            {
                object val;

                lock (brushCache)
                {
                    val = null;
                    if (brushCache.ContainsKey(System.Drawing.KnownColor.DarkViolet))
                        val = (brushCache[System.Drawing.KnownColor.DarkViolet] as PdfBrush);

                    if (val == null)
                    {
                        val = CreateCachedBrush(System.Drawing.KnownColor.DarkViolet);
                    }
                }

                // The cast happens outside the lock. The value it reads is held in a local, so
                // later changes to the cache do not affect it.
                return (PdfBrush)val;
            }
        }

        /// <summary>
        /// A System.Drawing.Brushes with a system color that is the color of a Win32 deep pink.
        /// </summary>
        public static PdfBrush DeepPink
        {
            get
            {
                object val;

                lock (brushCache)
                {
                    val = null;
                    if (brushCache.ContainsKey(System.Drawing.KnownColor.DeepPink))
                        val = (brushCache[System.Drawing.KnownColor.DeepPink] as PdfBrush);

                    if (val == null)
                    {
                        // DeepPink uses its own KnownColor key. Using a neighbouring key here
                        // would hand out another color's brush under this name.
                        val = CreateCachedBrush(System.Drawing.KnownColor.DeepPink);
                    }
                }

                return (PdfBrush)val;
            }
        }

        /// <summary>
        /// A System.Drawing.Brushes with a system color that is the color of a Win32 deep sky blue.
        /// </summary>
        public static PdfBrush DeepSkyBlue
        {
            get
            {
                object val;

                lock (brushCache)
                {
                    val = null;
                    if (brushCache.ContainsKey(System.Drawing.KnownColor.DeepSkyBlue))
                        val = (brushCache[System.Drawing.KnownColor.DeepSkyBlue] as PdfBrush);

                    if (val == null)
                    {
                        val = CreateCachedBrush(System.Drawing.KnownColor.DeepSkyBlue);
                    }
                }

                return (PdfBrush)val;
            }
        }

        /// <summary>
        /// A System.Drawing.Brushes with a system color that is the color of a Win32 dim gray.
        /// </summary>
        public static PdfBrush DimGray
        {
            get
            {
                object val;

                lock (brushCache)
                {
                    val = null;
                    if (brushCache.ContainsKey(System.Drawing.KnownColor.DimGray))
                        val = (brushCache[System.Drawing.KnownColor.DimGray] as PdfBrush);

                    if (val == null)
                    {
                        // A creation failure inside CreateCachedBrush propagates out of the
                        // getter. The lock statement still releases brushCache on the way out.
                        val = CreateCachedBrush(System.Drawing.KnownColor.DimGray);
                    }
                }

                return (PdfBrush)val;
            }
        }

        /// <summary>
        /// A System.Drawing.Brushes with a system color that is the color of a Win32 dodger blue.
        /// </summary>
        public static PdfBrush DodgerBlue
        {
            get
            {
                object val;

                lock (brushCache)
                {
                    val = null;
                    if (brushCache.ContainsKey(System.Drawing.KnownColor.DodgerBlue))
                        val = (brushCache[System.Drawing.KnownColor.DodgerBlue] as PdfBrush);

                    if (val == null)
                    {
                        val = CreateCachedBrush(System.Drawing.KnownColor.DodgerBlue);
                    }
                }

                return (PdfBrush)val;
            }
        }

        /// <summary>
        /// A System.Drawing.Brushes with a system color that is the color of a Win32 firebrick.
        /// </summary>
        public static PdfBrush Firebrick
        {
            get
            {
                object val;

                lock (brushCache)
                {
                    val = null;
                    // The key must match the one passed to CreateCachedBrush below. A mismatch
                    // would make every read for this color a miss.
                    if (brushCache.ContainsKey(System.Drawing.KnownColor.Firebrick))
                        val = (brushCache[System.Drawing.KnownColor.Firebrick] as PdfBrush);

                    if (val == null)
                    {
                        val = CreateCachedBrush(System.Drawing.KnownColor.Firebrick);
                    }
                }

                return (PdfBrush)val;
            }
        }

        /// <summary>
        /// A System.Drawing.Brushes with a system color that is the color of a Win32 floral white.
        /// </summary>
        public static PdfBrush FloralWhite
        {
            get
            {
                object val;

                lock (brushCache)
                {
                    val = null;
                    if (brushCache.ContainsKey(System.Drawing.KnownColor.FloralWhite))
                        val = (brushCache[System.Drawing.KnownColor.FloralWhite] as PdfBrush);

                    if (val == null)
                    {
                        val = CreateCachedBrush(System.Drawing.KnownColor.FloralWhite);
                    }
                }

                // Callers receive a brush from a shared cache. Changes made to the returned
                // instance are seen by every later reader of FloralWhite.
                return (PdfBrush)val;
            }
        }
        #endregion
    }
}
