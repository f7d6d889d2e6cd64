namespace RenvoNex.Outlook
{
    #region using statements

    using System;
    using System.Web.Services;
    using System.Drawing;
    using System.ComponentModel.Design;
    using Spire;
    using System.Net.Sockets;
    using RenvoNex;
    #endregion

    /// <summary>
    /// Specifies a note and also describes the events common to all notes.
    /// </summary>
    public class OutlookNote: OutlookItem{
        private global::OutlookNote note;

        /// <summary>
        /// Initializes a new instance of the OutlookNote class.
        /// </summary>
        public OutlookNote()
        {
            this.note = new global::OutlookNote();
        }

        internal OutlookNote(OutlookMessage2 source): base(source)
        {
            this.note = new global::OutlookNote(source);
        }

        ///<summary>
        /// Gets or sets the color of the note.
        ///</summary>
        public NoteColor Color                                                 
        {
            get{
                return this.note.GetColor();
            }
            set{
                this.note.SetColor(value);
            }
        }

        ///<summary>
        /// Gets or sets the height of the note.
        ///</summary>
        public int Height
        {
            get{
                return this.note.GetHeight();
            }
            set{
                this.note.SetHeight(value);
            }
        }

        ///<summary>
        /// Gets or sets the left of the note.
        ///</summary>
        public int Left
        {
            get{
                return this.note.GetLeft();
            }
            set{
                this.note.SetLeft(value);
            }
        }

        ///<summary>
        /// Gets or sets the Top of a note.
        ///</summary>
        public int Top
        {
            get {
                return this.note.GetTop();
            }
            set {
                this.note.SetTop(value);
            }
        }

        ///<summary>
        /// Gets or sets the Width of a note.
        ///</summary>
        public int Width
        {
            get {
                return this.note.GetWidth();
            }
            set {
                this.note.SetWidth(value);
            }
        }

        ///<summary>
        /// Gets the displayed creation date and time for a note.
        ///</summary>
        public DateTime CreationDate
        {
            get {
                return this.note.GetCreated();
            }
        }
    }
}
