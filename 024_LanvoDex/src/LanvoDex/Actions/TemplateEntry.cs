/*
 * Pairs a PdfTemplate with a title string, supplied either through the two-argument constructor or
 * by setting the properties later; the template setter rejects null.
 */
using LanvoDex.Graphics;
using System;

namespace LanvoDex.Actions
{
    internal class TemplateEntry
    {
        #region Variables
        /// <summary>
        /// Encapsulates the template.
        /// </summary>
        private PdfTemplate template;
        /// <summary>
        /// Title of the template.
        /// </summary>
        private string title = String.Empty; 
        #endregion
        #region Constructors
        /// <summary>
        /// Leaves the template null until the Template property is assigned.
        /// </summary>
        public TemplateEntry()
        {
        }

        /// <summary>
        /// Assigns through the property setters, so a null template throws here just as a direct
        /// assignment would.
        /// </summary>
        public TemplateEntry(PdfTemplate template, string title)
        {
            this.Template = template;
            this.Title = title;
        }
        #endregion
        #region Properties
        public PdfTemplate Template
        {
            get
            {
                return template;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("template");
                template = value;
            }
        }
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                if (title == null)
                    throw new ArgumentNullException("formName");
                title = value;
            }
        } 
        #endregion
    }
}
