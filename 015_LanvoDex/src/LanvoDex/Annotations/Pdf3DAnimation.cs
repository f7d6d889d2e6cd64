using System;

namespace LanvoDex.Annotations
{
    /// <summary>
    /// Represents the Pdf3D view animations in PDF document
    /// </summary>
    public class Pdf3DAnimation: IProvider2
    {
        #region fields
        private long startTime = 0;
        private bool startFlag = false;
        private PDF3DAnimationType type;
        private int[] value;
        private int playCount = 0;
        private float timeMultiplier;

        private PdfObjectDictionary dict = new PdfObjectDictionary();
        #endregion

        #region properties
        /// <summary>
        /// Get or Set the type of Pdf3D animation
        /// </summary>
        public PDF3DAnimationType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }
        /// <summary>
        /// Get or Set the play count of 3D animation
        /// </summary>
        public int PlayCount
        {
            get
            {
                return playCount;
            }
            set
            {
                playCount = value;
            }
        }
        /// <summary>
        /// Get or Set the time multiplier of Pdf3D animation
        /// </summary>
        public float TimeMultiplier
        {
            get
            {
                return timeMultiplier;
            }
            set
            {
                timeMultiplier = value;
            }
        }
        /// <summary>
        /// Gets 3D animation dictionary
        /// </summary>
        internal PdfObjectDictionary Dictionary
        {
            get
            {
                return dict;
            }
        }

        IEnabledState IProvider2.Content()
        {
            {
                return dict;
            }
        }
        #endregion
        #region methods
        /// <summary>
        /// Create an instance of <see cref="Pdf3DAnimation"/>
        /// </summary>
        public Pdf3DAnimation() {
            Initialize();
        }
        /// <summary>
        /// Create an instance of <see cref="Pdf3DAnimation"/>
        /// with the specifed animation type.
        /// </summary>
        /// <param name="type">Animation type</param>
        public Pdf3DAnimation(PDF3DAnimationType type) : this() { 
            this.type = type;
        }
        /// <summary>
        /// Initializes the field in 3D animation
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
        /// Saves the animation to its dictionary.
        /// </summary>
        protected virtual void Save()
        {
            dict.SetValue(PdfName.XAAn.Value, new PdfName(type));
            dict.PutEntry(PdfName.PC.Value, new PdfNumber(playCount));
            dict.PutEntry(PdfName.A.Value, new PdfNumber(timeMultiplier));
        }
        #endregion
    }
}
