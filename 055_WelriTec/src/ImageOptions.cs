/// <summary>
/// Holds on/off switches for an image and six optional settings, and ToFlags packs them into one
/// integer bit mask. The two ImageFlagSetting fields are kept alongside but never enter that mask.
/// </summary>
internal class ImageOptions
    {
        internal bool HasAlpha;
        internal bool IsCompressed;
        internal bool IsEmbedded;
        internal bool IsLinked;
        internal bool IsScaled;
        internal bool IsCropped;
        internal bool IsGrayscale;
        internal ImageFlagSetting Settings;
        internal ImageFlagSetting Options;
        /// <summary>
        /// Each optional setting starts as its own new OptionalSetting, so ToFlags can call
        /// HasValue() on it directly unless a caller later assigns null.
        /// </summary>
        internal OptionalSetting ScaleX = new OptionalSetting();
        internal OptionalSetting ScaleY = new OptionalSetting();
        internal OptionalSetting Rotation = new OptionalSetting();
        internal OptionalSetting Opacity = new OptionalSetting();
        internal OptionalSetting Sharpness = new OptionalSetting();
        internal OptionalSetting Blur = new OptionalSetting();

        /// <summary>
        /// Each true switch, and each setting whose HasValue() is true, ORs in its own power-of-two
        /// bit, so the order of steps does not change the result; for example IsEmbedded plus a set
        /// Rotation gives 16 | 128 = 144, and nothing set gives 0.
        /// </summary>
        internal int ToFlags()
        {
            int flags = 0;

            flags |= ScaleX.HasValue() ? 2048 : 0;
            flags |= ScaleY.HasValue() ? 4096 : 0;
            flags |= Rotation.HasValue() ? 128 : 0;
            flags |= Opacity.HasValue() ? 256 : 0;
            flags |= Sharpness.HasValue() ? 512 : 0;
            flags |= Blur.HasValue() ? 1024 : 0;
            flags |= HasAlpha ? 8192 : 0;
            flags |= IsCompressed ? 32 : 0;
            flags |= IsEmbedded ? 16 : 0;
            flags |= IsLinked ? 8 : 0;
            flags |= IsScaled ? 4 : 0;
            flags |= IsGrayscale ? 2 : 0;
            flags |= IsCropped ? 1 : 0;

            return flags;
        }
	}
