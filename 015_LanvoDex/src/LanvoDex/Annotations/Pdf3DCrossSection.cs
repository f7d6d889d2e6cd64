using System;
using LanvoDex.Graphics;

namespace LanvoDex.Annotations
{
    /// <summary>
    /// Represents a cross section of a 3D view.
    /// </summary>
    public  class Pdf3DCrossSection:IProvider2
    {
        #region Fields
        private float[] center;
        private PdfRGBColor color = new PdfRGBColor();
        private PdfRGBColor intersectionColor = new PdfRGBColor();
        private float[] orientation;
        private bool intersectionIsVisible = false;
        private object[] plane;
        private float opacity;
        private PdfObjectDictionary dict = new PdfObjectDictionary();
        #endregion

        #region constructors
        /// <summary>
        /// Create an instance of <see cref="Pdf3DCrossSection"/>
        /// </summary>
        public Pdf3DCrossSection() { 
            Initialize();
        }
        #endregion

        #region properties
        /// <summary>
        /// (Required) An array of three numbers (in the range 0 to 1) specifying
        /// the point in x,y,z coordinates through which the cross section plane passes.
        /// </summary>
        public float[] Center
        {
            get { return center; }
            set { 
                if(value == null || value.Length < 3)
                    throw new ArgumentOutOfRangeException("Array","Center under cross section should has 3 items at least");
                center = value; 
            }
        }
        /// <summary>
        /// Outline color of a cross section's plane.
        /// </summary>
        public PdfRGBColor Color
        {
            get { return color; }
            set { color = value; }
        }
        /// <summary>
        /// Outline color of a cross section's intersection with geometry.
        /// </summary>
        public PdfRGBColor IntersectionColor
        {
            get { return intersectionColor; }
            set { intersectionColor = value; }
        }
        /// <summary>
        /// A flag, which if true, indicates that any intersection
        /// between the cross section plane and the 3D geometry should be rendered .
        /// </summary>
        public bool IntersectionIsVisible
        {
            get { return intersectionIsVisible; }
            set { intersectionIsVisible = value; }
        }
        /// <summary>
        /// Opacity of a cross section's plane (0-1)
        /// </summary>
        public float Opacity
        {
            get { return opacity; }
            set { opacity = value; }
        }
        /// <summary>
        /// (Required) An array of three elements specifying a
        /// 3D unit normal direction, the pitch (in degrees) with
        /// which to rotate the normal toward the positive x-axis about
        /// the y-axis, and the yaw (in degrees) by which to further rotate
        /// the normal about the z-axis. The orientation vector shall be normalized
        /// (that is, of unit length).
        /// </summary>
        public object[] Orientation
        {
            get { return plane; }
            set {
                if (value == null || value.Length < 3)
                    throw new ArgumentOutOfRangeException("Array", "Orientation under cross section should has 3 items at least");
                plane = value; 
            }
        }
        /// <summary>
        /// Gets 3D cross section dictionary
        /// </summary>
        internal PdfObjectDictionary Dictionary
        {
            get
            {
                return dict;
            }
        }

        IEnabledState IProvider2.Content
        {
            get
            {
                return dict;
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Initializes 3D cross section before saving 
        /// </summary>
        protected virtual void Initialize()
        {
            dict.AddChanging(new ChangeHandler(BeginSave));
            dict.PutEntry(PdfName.Subtype.Value, new PdfName(PdfName.XA.Value));
        }
        void BeginSave(object sender, PayloadEventArgs e)
        {
            Save();
        }
        /// <summary>
        /// Save the 3D cross section, all fields should be set correctly before.
        /// </summary>
        protected virtual void Save()
        {
            PdfArray2 arr;
            float r, g, b;
            PdfArray2 intersectionColorArray;
            float ri, gi, bi;

            if (center != null)
            {
                dict.PutEntry(PdfName.N.Value, new PdfArray2(center));
            }
            if (plane != null)
            {
                arr = new PdfArray2();
                if (plane[0] != null)
                    arr.Insert(0, new PdfName((string)plane[0]));
                else
                    arr.Insert(0, new PdfName(PdfName.Plane.Value));
                if (plane[1] != null)
                    arr.Insert(1, new PdfName((string)plane[1]));
                else
                    arr.Insert(1, new PdfName(PdfName.Plane.Value));
                if (plane[2] != null)
                    arr.Insert(2, new PdfName((string)plane[2]));
                else
                    arr.Insert(2, new PdfName(PdfName.Plane.Value));
                dict.SetValue(PdfName.N.Value, new PdfArray2(arr));
            }
            dict.PutEntry(PdfName.Opacity.Value, new PdfNumber(opacity));
            r = color.RedByte / 255f;
            g = color.GreenByte / 255f;
            b = color.BlueByte / 255f;
            PdfArray2 colorArray = new PdfArray2();
            colorArray.Insert(0, new PdfName(PdfName.G.Value));
            colorArray.Insert(1, new PdfNumber(r));
            colorArray.Insert(2, new PdfNumber(g));
            colorArray.Insert(3, new PdfNumber(b));
            dict.SetValue(PdfName.Opacity.Value, new PdfArray2(colorArray));
            ri = intersectionColor.RedByte / 255f;
            gi = intersectionColor.GreenByte / 255f;
            bi = intersectionColor.BlueByte / 255f;
            intersectionColorArray = new PdfArray2();
            intersectionColorArray.Insert(0, new PdfName(PdfName.G.Value));
            intersectionColorArray.Insert(1, new PdfNumber(ri));
            intersectionColorArray.Insert(2, new PdfNumber(gi));
            intersectionColorArray.Insert(3, new PdfNumber(bi));
            dict.SetValue(PdfName.Opacity.Value, new PdfArray2(intersectionColorArray));
            dict.PutEntry(PdfName.IV.Value, new PdfActionState(intersectionIsVisible));
        }
        #endregion
    }
}
