using WelriTec.Documents;
using WelriTec.Collections;

namespace WelriTec.Fields
{
    /// <summary>
    /// This class contains the picture object information
    /// </summary>
    public class GroupedShapePicture : DocPicture
    {
       
        #region Constructors

        /// <summary>
        /// Overloaded constructor
        /// </summary>
        /// <param name="doc">document object</param>

        public GroupedShapePicture(Interface.IDocumentObject doc)
            : base((Document)doc)
        {

        }

        #endregion

        #region Fields

        /// <summary>
        /// Offsets from the top-left of the containing group, added to the group's location when
        /// drawing.
        /// </summary>
        private float _topPosition;
        private float _leftPosition;
        private bool _isIngroupedshape = false;
        private GroupedShapeOrigin _topOrigin;
        private GroupedShapeOrigin _leftOrigin;
       
        #endregion

        #region Public methods        
        /// <summary>
        /// LeftPosition property of picture,has setget method.
        /// </summary>                 
        public float LeftPosition
        {
            get { return _leftPosition; }
            set { _leftPosition = value; }
        }

        /// <summary>
        /// LeftOrigin property of picture,has setget method.
        /// </summary>                        
        public GroupedShapeOrigin LeftOrigin
        {
            get { return _leftOrigin; }
            set { _leftOrigin = value; }
        }

        /// <summary>
        /// TopPosition property of picture,has setget method.
        /// </summary>                 
        public float TopPosition
        {
            get { return _topPosition; }
            set { _topPosition = value; }
        }

        /// <summary>
        /// TopOrigin property of picture,has setget method.
        /// </summary>              
        public GroupedShapeOrigin TopOrigin
        {
            get { return _topOrigin; }
            set { _topOrigin = value; }
        }

        internal bool IsInGroupedShape
        {
            get
            {
                return this._isIngroupedshape;
            }
            set
            {
                this._isIngroupedshape = value;
            }
        }

        /// <summary>
        /// Represents the Width attribute of picture object.
        /// </summary>
        new public float Width
        {
            get
            {
                // Passes straight through to DocPicture, so the group and the base class always
                // share one value.
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        /// <summary>
        /// Represents the Height attribute of picture object.
        /// </summary>
        new public float Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        /// <summary>
        /// Represents the WidthScale attribute of picture object.
        /// </summary>
        new public float WidthScale
        {
            get
            {
                return base.WidthScale;
            }
            set
            {
                base.WidthScale = value;
            }
        }

        
        /// <summary>
        /// Represents the HeightScale attribute of picture object.
        /// </summary>
        new public float HeightScale
        {
            get
            {
                return base.HeightScale;
            }
            set
            {
                base.HeightScale = value;
            }
        }

        
        /// <summary>
        /// Represents the image data of picture object.
        /// </summary>
        internal byte[] ImageData
        {
            get
            {
                // Same bytes as the inherited ImageBytes.
                return ImageBytes;
            }
        }

        
        /// <summary>
        ///  Represents the image of picture object.
        /// </summary>
        internal System.Drawing.Image Image
        {
            get
            {
                return base.Image;
            }
        }
        #endregion
    }
}
