using LanvoDex;

namespace LanvoDex.Actions
{
    /// <summary>
    /// Represents a reset form action to clear all the form fields to their default values.
    /// </summary>
    public class PdfResetAction : PdfFormAction
    {
        #region constructor

        /// <summary>
        /// Initializes a new instance of the PdfResetAction.
        /// </summary>
        public PdfResetAction()
        {
        }

        #endregion

        #region Propertys
        /// <summary>
        /// Gets or sets a value that indicates whether to include or exclude the listed form fields during a reset form action.
        /// </summary>
        public override bool Include
        {
            get
            {
                return base.Include;
            }
            set
            {
                if (base.Include != value)
                {
                    base.Include = value;
                    Dictionary.SetInteger(PdfNamedAction.DecodeString("椢澤穦止洮猰耲缴\ue8ba\ue4bc\ue4be\ue2c0猂洄", 18), base.Include ? 0 : 1);
                }
            }
        }
        #endregion


        #region Methods

        /// <summary>
        /// Initializes the Dictionary.
        /// </summary>
        override protected void Initialize()
        {
            base.Initialize();
            Dictionary.SetOrRemove(PdfNamedAction.DecodeString("椢澤穦止洮猰耲缴\ue8ba\ue4bc\ue4be\ue2c0猂洄", 4), new PdfName(PdfNamedAction.DecodeString("椢澤穦止洮猰耲缴\ue8ba\ue4bc\ue4be\ue2c0猂洄", 4)));
        }

        #endregion
    }
}
