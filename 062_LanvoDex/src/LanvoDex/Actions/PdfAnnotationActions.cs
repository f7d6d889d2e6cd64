/*
 * Collects the actions a PDF annotation runs on pointer and focus events and mirrors each one into
 * a single dictionary under the standard additional-actions keys. Each property setter updates its
 * backing field and writes the same action into that dictionary, so the dictionary reflects every
 * assignment made so far. Callers reach the dictionary only through the IPdfWrapper interface,
 * which hands out the live instance rather than a snapshot.
 */
namespace LanvoDex.Actions
{
    public class PdfAnnotationActions : IPdfWrapper
    {
        float _displayDuration;
        PdfAction _mouseEnter;
        PdfAction _mouseLeave;
        PdfAction _mouseDown;
        long _mouseMask;
        PdfAction _mouseUp;
        PdfAction _gotFocus;
        PdfAction _lostFocus;
        /// <summary>
        /// Created once per instance and never replaced; it holds only the keys whose property has
        /// been assigned a different value.
        /// </summary>
        PdfDictionary _dic = new PdfDictionary() ;


        public PdfAnnotationActions()
        {
        }

        public PdfAction MouseEnter
        {
            get
            {
                return _mouseEnter;
            }
            set
            {
                // The comparison skips the dictionary write when the same action is assigned
                // again; the same guard appears in every setter.
                if (_mouseEnter != value)
                {
                    _mouseEnter = value;
                    _dic.SetItem("E", _mouseEnter);
                }
            }
        }

        public PdfAction MouseLeave
        {
            get
            {
                return _mouseLeave; ;
            }
            set
            {
                if (_mouseLeave != value)
                {
                    _mouseLeave = value;
                    _dic.SetItem("X", _mouseLeave);
                }
            }
        }
        public PdfAction MouseDown
        {
            get
            {
                return _mouseDown;
            }
            set
            {
                if (_mouseDown!= value)
                {
                    _mouseDown = value;
                    _dic.SetItem("D", _mouseDown);
                }
            }
        }

        public PdfAction MouseUp
        {
            get
            {
                return _mouseUp;
            }
            set
            {
                if (_mouseUp != value)
                {
                    _mouseUp = value;
                    _dic.SetItem("U", _mouseUp);
                }
            }
        }

        public PdfAction GotFocus
        {
            get
            {
                return _gotFocus;
            }
            set
            {
                if (_gotFocus != value)
                {
                    _gotFocus = value;
                    _dic.SetItem("Fo", _gotFocus);
                }
            }
        }

        public PdfAction LostFocus
        {
            get
            {
                return _lostFocus;
            }
            set
            {
                if (_lostFocus!= value)
                {
                    _lostFocus = value;
                    _dic.SetItem("Bl", _lostFocus);
                }
            }
        }


        #region IPdfWrapper Members

       
        /// <summary>
        /// Explicit implementation, so Element is visible only through an IPdfWrapper reference;
        /// later property assignments still show up in the returned dictionary.
        /// </summary>
        IPdfPrimitive IPdfWrapper.Element
        {
            get
            {
                return _dic;
            }
        }

        #endregion
    }

}
