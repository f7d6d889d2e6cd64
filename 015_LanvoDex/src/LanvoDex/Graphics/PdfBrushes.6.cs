/*
 * Exposes a run of named colors as static PdfBrush properties, each resolved through the static
 * brushCache. Every getter follows the same path: it locks brushCache, looks up its boxed
 * KnownColor value, and returns the stored object when it is a non-null PdfBrush. Otherwise it
 * passes the color to the static CreateCachedBrush and returns that call's result unchanged. All
 * getters lock the same object, so concurrent reads of different colors are serialized. Any
 * property can be read first, but brushCache must already be non-null, because locking a null
 * reference throws ArgumentNullException.
 */
namespace LanvoDex.Graphics
{
    /// <summary>
    /// Specifies all the brushes of the System.Drawing.Brushes.
    /// </summary>
    public sealed partial class PdfBrushes
    {
        #region Static Properties
        ///<summary>
        ///Gets a System.Drawing.Brush structure that is this System.Drawing.Color structure's LightSteelBlue property.
        ///</summary>
        public static PdfBrush LightSteelBlue
        {
            // The getter runs its lookup and any creation call inside one lock, so no other code
            // that locks brushCache can change the entry between the check and the return.
            get
            {
                // The cache object itself is the lock. Any other code that reads or writes
                // brushCache must lock the same instance, or it can interleave with this getter.
                lock (brushCache)
                {
                    // The enum is boxed because the keys are used as object. Boxed enum values
                    // compare by value, so a fresh box of LightSteelBlue matches an entry stored
                    // under an earlier box.
                    if (brushCache.ContainsKey((object)System.Drawing.KnownColor.LightSteelBlue))
                    {
                        // The "as" cast yields null instead of throwing when the stored entry is
                        // null or is not a PdfBrush, which sends such entries to the creation path
                        // below.
                        PdfBrush targetBrush = brushCache[((object)System.Drawing.KnownColor.LightSteelBlue)] as PdfBrush;
                        // Only a real PdfBrush ends the lookup early. A null entry is treated the
                        // same as a missing key.
                        if (targetBrush != null)
                        {
                            return targetBrush;
                        }
                    }
                    // This is reached on a miss, a null entry, or a non-PdfBrush entry. Whatever
                    // CreateCachedBrush returns, null included, goes straight to the caller.
                    return CreateCachedBrush(System.Drawing.KnownColor.LightSteelBlue);
                }
            }
        }
        ///<summary>
        ///Gets a System.Drawing.Brush structure that is this System.Drawing.Color structure's LightYellow property.
        ///</summary>
        public static PdfBrush LightYellow
        {
            // Same lookup-then-create pattern as LightSteelBlue, keyed on KnownColor.LightYellow.
            get
            {
                lock (brushCache)
                {
                    // ContainsKey and the indexer below are two separate lookups. Both sit inside
                    // the lock, so another locker cannot remove the key between them.
                    if (brushCache.ContainsKey((object)System.Drawing.KnownColor.LightYellow))
                    {
                        // Trace: if the entry under LightYellow is a PdfBrush, that same object is
                        // returned. If it holds a string or null, targetBrush is null and the code
                        // falls through.
                        PdfBrush targetBrush = brushCache[((object)System.Drawing.KnownColor.LightYellow)] as PdfBrush;
                        if (targetBrush != null)
                        {
                            return targetBrush;
                        }
                    }
                    // The lock is still held during this call, so any work CreateCachedBrush does
                    // also blocks readers of every other color.
                    return CreateCachedBrush(System.Drawing.KnownColor.LightYellow);
                }
            }
        }
        ///<summary>
        ///Gets a System.Drawing.Brush structure that is this System.Drawing.Color structure's Lime property.
        ///</summary>
        public static PdfBrush Lime
        {
            // Key is KnownColor.Lime; the flow matches the properties above.
            get
            {
                lock (brushCache)
                {
                    // The key passed here and to CreateCachedBrush below must name the same color,
                    // or a cached Lime entry would never be found.
                    if (brushCache.ContainsKey((object)System.Drawing.KnownColor.Lime))
                    {
                        PdfBrush targetBrush = brushCache[((object)System.Drawing.KnownColor.Lime)] as PdfBrush;
                        if (targetBrush != null)
                        {
                            return targetBrush;
                        }
                    }
                    // On a cache miss for Lime, the brush comes from
                    // CreateCachedBrush(KnownColor.Lime).
                    return CreateCachedBrush(System.Drawing.KnownColor.Lime);
                }
            }
        }
        ///<summary>
        ///Gets a System.Drawing.Brush structure that is this System.Drawing.Color structure's LimeGreen property.
        ///</summary>
        public static PdfBrush LimeGreen
        {
            // Resolves KnownColor.LimeGreen through the shared cache under the common lock.
            get
            {
                lock (brushCache)
                {
                    if (brushCache.ContainsKey((object)System.Drawing.KnownColor.LimeGreen))
                    {
                        // A wrong-typed entry here does not raise InvalidCastException. It is
                        // skipped and handled as absent.
                        PdfBrush targetBrush = brushCache[((object)System.Drawing.KnownColor.LimeGreen)] as PdfBrush;
                        if (targetBrush != null)
                        {
                            return targetBrush;
                        }
                    }
                    // The fallback uses the same LimeGreen value that was looked up, keeping the
                    // key and the created brush in step.
                    return CreateCachedBrush(System.Drawing.KnownColor.LimeGreen);
                }
            }
        }
        ///<summary>
        ///Gets a System.Drawing.Brush structure that is this System.Drawing.Color structure's Linen property.
        ///</summary>
        public static PdfBrush Linen
        {
            // Resolves KnownColor.Linen with the same locked check, cast and fallback.
            get
            {
                lock (brushCache)
                {
                    if (brushCache.ContainsKey((object)System.Drawing.KnownColor.Linen))
                    {
                        PdfBrush targetBrush = brushCache[((object)System.Drawing.KnownColor.Linen)] as PdfBrush;
                        if (targetBrush != null)
                        {
                            return targetBrush;
                        }
                    }
                    // Linen reaches CreateCachedBrush only when no usable PdfBrush is stored under
                    // its key.
                    return CreateCachedBrush(System.Drawing.KnownColor.Linen);
                }
            }
        }
        ///<summary>
        ///Gets a System.Drawing.Brush structure that is this System.Drawing.Color structure's Magenta property.
        ///</summary>
        public static PdfBrush Magenta
        {
            // Resolves KnownColor.Magenta through brushCache, returning a stored PdfBrush when one
            // exists.
            get
            {
                lock (brushCache)
                {
                    if (brushCache.ContainsKey((object)System.Drawing.KnownColor.Magenta))
                    {
                        PdfBrush targetBrush = brushCache[((object)System.Drawing.KnownColor.Magenta)] as PdfBrush;
                        if (targetBrush != null)
                        {
                            return targetBrush;
                        }
                    }
                    // The miss path for Magenta runs while the lock is held, so it cannot overlap
                    // another getter's lookup.
                    return CreateCachedBrush(System.Drawing.KnownColor.Magenta);
                }
            }
        }
        ///<summary>
        ///Gets a System.Drawing.Brush structure that is this System.Drawing.Color structure's Maroon property.
        ///</summary>
        public static PdfBrush Maroon
        {
            // Resolves KnownColor.Maroon with the same pattern.
            get
            {
                lock (brushCache)
                {
                    if (brushCache.ContainsKey((object)System.Drawing.KnownColor.Maroon))
                    {
                        PdfBrush targetBrush = brushCache[((object)System.Drawing.KnownColor.Maroon)] as PdfBrush;
                        if (targetBrush != null)
                        {
                            return targetBrush;
                        }
                    }
                    // Maroon's fallback result is returned without any further check.
                    return CreateCachedBrush(System.Drawing.KnownColor.Maroon);
                }
            }
        }
        ///<summary>
        ///Gets a System.Drawing.Brush structure that is this System.Drawing.Color structure's MediumAquamarine property.
        ///</summary>
        public static PdfBrush MediumAquamarine
        {
            // Resolves KnownColor.MediumAquamarine through the shared, locked cache.
            get
            {
                lock (brushCache)
                {
                    if (brushCache.ContainsKey((object)System.Drawing.KnownColor.MediumAquamarine))
                    {
                        PdfBrush targetBrush = brushCache[((object)System.Drawing.KnownColor.MediumAquamarine)] as PdfBrush;
                        if (targetBrush != null)
                        {
                            return targetBrush;
                        }
                    }
                    // On a miss, CreateCachedBrush receives KnownColor.MediumAquamarine.
                    return CreateCachedBrush(System.Drawing.KnownColor.MediumAquamarine);
                }
            }
        }
        ///<summary>
        ///Gets a System.Drawing.Brush structure that is this System.Drawing.Color structure's MediumBlue property.
        ///</summary>
        public static PdfBrush MediumBlue
        {
            // Resolves KnownColor.MediumBlue, checking the cache before creating anything.
            get
            {
                lock (brushCache)
                {
                    if (brushCache.ContainsKey((object)System.Drawing.KnownColor.MediumBlue))
                    {
                        PdfBrush targetBrush = brushCache[((object)System.Drawing.KnownColor.MediumBlue)] as PdfBrush;
                        if (targetBrush != null)
                        {
                            return targetBrush;
                        }
                    }
                    // Reached when the MediumBlue entry is missing, null or not a PdfBrush.
                    return CreateCachedBrush(System.Drawing.KnownColor.MediumBlue);
                }
            }
        }
        ///<summary>
        ///Gets a System.Drawing.Brush structure that is this System.Drawing.Color structure's MediumOrchid property.
        ///</summary>
        public static PdfBrush MediumOrchid
        {
            // Resolves KnownColor.MediumOrchid through the same locked lookup.
            get
            {
                lock (brushCache)
                {
                    if (brushCache.ContainsKey((object)System.Drawing.KnownColor.MediumOrchid))
                    {
                        PdfBrush targetBrush = brushCache[((object)System.Drawing.KnownColor.MediumOrchid)] as PdfBrush;
                        if (targetBrush != null)
                        {
                            return targetBrush;
                        }
                    }
                    // MediumOrchid's miss path passes its own enum value to CreateCachedBrush.
                    return CreateCachedBrush(System.Drawing.KnownColor.MediumOrchid);
                }
            }
        }
        ///<summary>
        ///Gets a System.Drawing.Brush structure that is this System.Drawing.Color structure's MediumPurple property.
        ///</summary>
        public static PdfBrush MediumPurple
        {
            // Resolves KnownColor.MediumPurple with the check, cast and fallback pattern.
            get
            {
                lock (brushCache)
                {
                    if (brushCache.ContainsKey((object)System.Drawing.KnownColor.MediumPurple))
                    {
                        PdfBrush targetBrush = brushCache[((object)System.Drawing.KnownColor.MediumPurple)] as PdfBrush;
                        if (targetBrush != null)
                        {
                            return targetBrush;
                        }
                    }
                    // CreateCachedBrush runs here for MediumPurple only when the cached lookup
                    // yields nothing usable.
                    return CreateCachedBrush(System.Drawing.KnownColor.MediumPurple);
                }
            }
        }
        ///<summary>
        ///Gets a System.Drawing.Brush structure that is this System.Drawing.Color structure's MediumSeaGreen property.
        ///</summary>
        public static PdfBrush MediumSeaGreen
        {
            // Resolves KnownColor.MediumSeaGreen; the lock is released when the block exits, on
            // return or on exception.
            get
            {
                lock (brushCache)
                {
                    if (brushCache.ContainsKey((object)System.Drawing.KnownColor.MediumSeaGreen))
                    {
                        PdfBrush targetBrush = brushCache[((object)System.Drawing.KnownColor.MediumSeaGreen)] as PdfBrush;
                        if (targetBrush != null)
                        {
                            return targetBrush;
                        }
                    }
                    // If CreateCachedBrush throws for MediumSeaGreen, the lock statement still
                    // releases brushCache.
                    return CreateCachedBrush(System.Drawing.KnownColor.MediumSeaGreen);
                }
            }
        }
        ///<summary>
        ///Gets a System.Drawing.Brush structure that is this System.Drawing.Color structure's MediumSlateBlue property.
        ///</summary>
        public static PdfBrush MediumSlateBlue
        {
            // Resolves KnownColor.MediumSlateBlue via the shared cache.
            get
            {
                lock (brushCache)
                {
                    if (brushCache.ContainsKey((object)System.Drawing.KnownColor.MediumSlateBlue))
                    {
                        PdfBrush targetBrush = brushCache[((object)System.Drawing.KnownColor.MediumSlateBlue)] as PdfBrush;
                        if (targetBrush != null)
                        {
                            return targetBrush;
                        }
                    }
                    // Fallback for MediumSlateBlue uses the same key as the lookup above it.
                    return CreateCachedBrush(System.Drawing.KnownColor.MediumSlateBlue);
                }
            }
        }
        ///<summary>
        ///Gets a System.Drawing.Brush structure that is this System.Drawing.Color structure's MediumSpringGreen property.
        ///</summary>
        public static PdfBrush MediumSpringGreen
        {
            // Resolves KnownColor.MediumSpringGreen under the common lock.
            get
            {
                lock (brushCache)
                {
                    if (brushCache.ContainsKey((object)System.Drawing.KnownColor.MediumSpringGreen))
                    {
                        PdfBrush targetBrush = brushCache[((object)System.Drawing.KnownColor.MediumSpringGreen)] as PdfBrush;
                        if (targetBrush != null)
                        {
                            return targetBrush;
                        }
                    }
                    // Reached on any unusable or absent MediumSpringGreen entry.
                    return CreateCachedBrush(System.Drawing.KnownColor.MediumSpringGreen);
                }
            }
        }
        ///<summary>
        ///Gets a System.Drawing.Brush structure that is this System.Drawing.Color structure's MediumTurquoise property.
        ///</summary>
        public static PdfBrush MediumTurquoise
        {
            // Resolves KnownColor.MediumTurquoise with the same lookup-then-create steps as every
            // property here.
            get
            {
                lock (brushCache)
                {
                    if (brushCache.ContainsKey((object)System.Drawing.KnownColor.MediumTurquoise))
                    {
                        PdfBrush targetBrush = brushCache[((object)System.Drawing.KnownColor.MediumTurquoise)] as PdfBrush;
                        if (targetBrush != null)
                        {
                            return targetBrush;
                        }
                    }
                    // The MediumTurquoise miss is handled inside the lock, like the others, so its
                    // lookup and creation are one step to other lockers.
                    return CreateCachedBrush(System.Drawing.KnownColor.MediumTurquoise);
                }
            }
        }
        #endregion
    }
}
