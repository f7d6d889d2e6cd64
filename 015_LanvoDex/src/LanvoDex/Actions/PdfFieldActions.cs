using System;

namespace LanvoDex.Actions
{
	/// <summary>
	/// Use to set action on acroform field
	/// </summary>
	public class PdfFieldActions : IDictionaryProvider
	{
		//Fields
		PdfAnnotationActions annotationActions = null;
		PdfDictionary dictionary = new PdfDictionary();
		PdfJavaScriptAction keyPressed = null;
		PdfJavaScriptAction format = null;
		PdfJavaScriptAction validate = null;
		PdfJavaScriptAction calculate = null;

		/// <summary>
		/// Represents a constructor with <see cref="PdfAnnotationActions"/> parameter.
		/// </summary>
		/// <param name="annotationActions">AnnotationActions</param>
		public PdfFieldActions(PdfAnnotationActions annotationActions)
		{
			if(annotationActions == null)
			{
				throw new ArgumentNullException("annotationActions");
			}
			this.annotationActions = annotationActions;
			this.dictionary = annotationActions.Dictionary;
			this.calculate = annotationActions.Caculate;
			this.validate = annotationActions.Validate;
			this.keyPressed = annotationActions.KeyPressed;
			this.format = annotationActions.Format;
		}

		/// <summary>
		/// Gets/Sets the action which triggered  
		/// by key strike in field.
		/// </summary>
		public PdfJavaScriptAction KeyPressed
		{
			get { return this.keyPressed; }
			set
			{
				if (this.keyPressed != value)
				{
					this.keyPressed = value;
					this.dictionary.PutEntryOrRemove(SR.GetString(SR.OnKeyStrike), this.keyPressed);
				}
			}
		}

		/// <summary>
		/// Gets/Sets the action which triggered 
		/// before a field is formated to formated its value
		/// </summary>
		public PdfJavaScriptAction Format
		{
			get { return this.format; }
			set
			{
				if (this.format != value)
				{
					this.format = value;
					this.dictionary.PutEntryOrRemove(SR.GetString(SR.WhenBeingFormatting), this.format);
				}
			}
		}

		/// <summary>
		/// Gets/Sets the action which triggered  
		/// when the field's value is changed to check
		/// data validity
		/// </summary>
		public PdfJavaScriptAction Validate
		{
			get { return this.validate; }
			set
			{
				if (this.validate != value) 
				{
					this.validate = value;
					this.dictionary.PutEntryOrRemove(SR.GetString(SR.Validating), this.validate);
				}
			}
		}
		
		/// <summary>
		/// Gets/Sets the action which triggered  
		/// when one field value is changed to compute
		/// other field values.
		/// </summary>
		public PdfJavaScriptAction Calculate 
		{
			get { return this.calculate; }
			set
			{
				if (this.calculate != value)
				{
					this.calculate = value;
					this.dictionary.PutEntryOrRemove(SR.GetString(SR.Triggerevent), this.calculate);
				}
			}
		}

		/// <summary>
		/// Gets/sets the action to be performed when
		/// the cursor enters the field's annotation
		/// rectangle
		/// </summary>
		public PdfAction MouseEnter
		{
			get
			{
				return this.annotationActions.MouseEnter;
			}
			set
			{
				this.annotationActions.MouseEnter = value;
			}
		}

		/// <summary>
		/// Gets/sets the action to be performed when 
		/// the cursor exits the field's annotation
		/// rectangle
		/// </summary>
		public PdfAction MouseLeave 
		{
			get
			{
				return this.annotationActions.MouseLeave;
			}
			set
			{
				this.annotationActions.MouseLeave = value;
			}
		}

		/// <summary>
		/// Gets/Sets the action to be performed when 
		/// the mouse button is released inside
		/// annotation's active area
		/// </summary>
		public PdfAction MouseUp
		{
			get
			{
				return this.annotationActions.MouseUp;
			}
			set
			{
				this.annotationActions.MouseUp = value;
			}
		}

		/// <summary>
		/// Gets/Sets the action to be performed when 
		/// the mouse button is pressed insied the
		/// annotation's active area
		/// </summary>
		public PdfAction MouseDown 
		{
			get
			{
				return this.annotationActions.MouseDown;
			}
			set
			{
				this.annotationActions.MouseDown = value;
			}
		}

		/// <summary>
		/// Gets/Sets the action to be performed when
		/// the field receives the input focus
		/// </summary>
		public PdfAction GotFocus 
		{
			get
			{
				return this.annotationActions.GotFocus;
			}
			set
			{
				this.annotationActions.GotFocus = value;
			}
		}

		/// <summary>
		/// Gets/Sets the action to be performed when
		/// the field loses the input focus
		/// </summary>
		public PdfAction LostFocus
		{
			get
			{
				return this.annotationActions.LostFocus;
			}
			set
			{
				this.annotationActions.LostFocus = value;
			}
		}

		#region IDictionaryProvider Members
		[System.Runtime.CompilerServices.SpecialName]
		IPdfPrimitive IDictionaryProvider.Dictionary2()
		{
			return this.dictionary;
		}
		#endregion
	}
}
