namespace LanvoDex.Barcode
{
    /// <summary>
    /// Represents supplementary area surrounding the barcode.
    /// </summary>
    public
    sealed
        class PdfBarcodeQuietZones
    {

        float
            left,
            right,
            top,
            bottom;

        /// <summary>
        /// Gets ot sets quite zone at the right side of the barcode.
        /// </summary>
        public
            float
            Right
        {
            get
            {
                return
                    this.right;
            }
            set
            {
                this.right =
                    value;
            }
        }

        /// <summary>
        /// Gets or sets quiet zone at the top of the barcode.
        /// </summary>
        public
            float
            Top
        {
            get
            {
                return
                    this.top;
            }
            set
            {
                this.top =
                    value;
            }
        }

        /// <summary>
        /// Gets or sets quiet zone at the left side of the barcode.
        /// </summary>
        public
            float
            Left
        {
            get
            {
                return
                    this.left;
            }
            set
            {
                this.left =
                    value;
            }
        }

        /// <summary>
        /// Gets or sets quiet zone at the bottom of the barcode.
        /// </summary>
        public
            float
            Bottom
        {
            get
            {
                return
                    this.bottom;
            }
            set
            {
                this.bottom =
                    value;
            }
        }

        /// <summary>
        /// Gets or sets quiet zone at any side of the barcode.
        /// </summary>
        public
            float
            All
        {
            get
            {
                return
                    this.right;
            }
            set
            {
                this.right =
                    this.top =
                    this.left =
                    this.bottom =
                        value;
            }
        }

        /// <summary>
        /// Gets whether all quiet zones are equal.
        /// </summary>
        public
            bool
            IsAll
        {
            get
            {
                return

                    this.left ==
                    this.right &&
                    this.left ==
                    this.top &&
                    this.left ==
                    this.bottom;
            }
        }
    }
}
