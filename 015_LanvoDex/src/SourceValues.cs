    internal partial class SourceValues : ResourceBase, IFontTable {
        private readonly IBitmapSource2 _Source;
        private readonly double[] _Values;
        /// <summary>
        /// Both references are stored as given, so later changes to the caller's array show through
        /// Values.
        /// </summary>
        public SourceValues(IBitmapSource2 source, double[] values) {
            _Source = source;
            _Values = values;
        }

        /// <summary>
        /// Both properties are read-only; the fields are set only in the constructor.
        /// </summary>
        public IBitmapSource2 Source {
            get { 
                return _Source; 
            }
        }

        public double[] Values {
            get {
                return _Values;
            }
        }
    }
