using System;
using System.Collections.Generic;

namespace FenteRa
{
    /// <summary>
    /// Represents a class used to render the text of a variable.
    /// </summary>
    internal class VariableTextRenderer : VariableRendererBase
    {
        string _FormatString = string.Empty;

        string _VariableName = string.Empty;

        /// <summary>
        /// Gets or sets the _formatString value.
        /// </summary>
        /// <value>The _formatString value</value>
        public string FormatString
        {
            get
            {
                // A null assigned through the setter is replaced with an empty string on first
                // read, so callers never see null.
                if (_FormatString == null)
                {
                    _FormatString = string.Empty;
                }
                return _FormatString;
            }
            set
            {
                _FormatString = value;
            }
        }

        /// <summary>
        /// Gets or sets the _variableName value.
        /// </summary>
        /// <value>The _variableName value</value>
        public string VariableName
        {
            get
            {
                if (_VariableName == null)
                {
                    _VariableName = string.Empty;
                }
                return _VariableName;
            }
            set
            {
                _VariableName = value;
            }
        }

        /// <summary>
        /// Get the content to be rendered.
        /// </summary>
        /// <param name="rc">RenderContext</param>
        /// <returns>Content for rendering</returns>
        protected override RenderContent CreateContent(RenderContext rc)
        {
            // An empty name, including one set to null, yields RenderContent.Empty, so an unset
            // placeholder renders nothing.
            if (VariableName.Length == 0)
            {
                return RenderContent.Empty;
            }
            else
            {
                // The content is built from the name alone; FormatString plays no part here.
                return RenderHelper.GetImageFromText(VariableName);
            }
        }

        /// <summary>
        /// Clone the current UI element
        /// </summary>
        /// <returns>Return the cloned UI element</returns>
        public override UIElementWrapper Clone()
        {
            VariableTextRenderer newRender = new VariableTextRenderer();
            // The getters are used, so a null setting reaches the copy as an empty string.
            newRender.FormatString = FormatString;
            newRender.VariableName = VariableName;
            // Base settings are copied after the two own properties, so they are carried into the
            // duplicate as well.
            this.CopyTo(newRender);
            return newRender;
        }
    }
}
