internal class ContentTypes
    {
        public const string PDF = "PDF";

        public const string Text = "Text";

        public const string ImageB = "ImageB";

        public const string ImageC = "ImageC";

        public const string ImageI = "ImageI";
    }
