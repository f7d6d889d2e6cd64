/*
 * Declares an empty base class and a derived class that stores a header or footer field's type,
 * position and text, each through a plain get/set property.
 */
using MellaRio.Conversion;
using MellaRio.Conversion.Element.HeaderFooter;
using System;

namespace MellaRio.Converter.Core
{
    class HeaderFooterHelper
    {
    }
    class HeaderFooterContent : HeaderFooterHelper
    {
        private HFFieldType _HFFieldType;
        private HeaderFooterPosition _position;
        /// <summary>
        /// May be null, since nothing here checks or defaults it.
        /// </summary>
        private string _content;
        internal HFFieldType HFFieldType
        {
            get { return _HFFieldType; }
            set { _HFFieldType = value; }
        }
        internal HeaderFooterPosition Position
        {
            get { return _position; }
            set { _position = value; }
        }
        internal string Content
        {
            get { return _content; }
            set { _content = value; }
        }
    }
}
