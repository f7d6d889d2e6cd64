/*
 * Makes this user control copy a source control's back color, background image, font and fore
 * color, and keeps its own size equal to its parent's client size. SetSourceControl copies the
 * four values once and then follows their change events; the handlers read designTarget, so they
 * only work while a target is set. When sited, the control registers itself as a service under its
 * own type in the site's designer host. Dispose detaches from both the source control and the
 * parent.
 */
namespace Spire.Designer
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing.Design;
	using System.Collections;
	using System.Windows.Forms.Design;
	using System.Windows.Forms;

	internal class ParentAppearanceMirror :  UserControl
	{
		/// <summary>
		///    <para>
		///       Gets or sets the <see cref='System.ComponentModel.ISite'/> of the associated <see cref='System.ComponentModel.IComponent'/>.
		///    </para>
		/// </summary>
		public override ISite Site {
			get {
				return base.Site;
			}
			// The old host drops the service before the new host adds it, so re-siting into the
			// same host does not register the type twice.
			set {
			
				IServiceContainer oldSC = null;
				if (base.Site != null) {
					oldSC = (IDesignerHost)base.Site.GetService(typeof(IDesignerHost));
				}

				IServiceContainer newSC = null;
				if (value != null) {
					newSC = (IDesignerHost)value.GetService(typeof(IDesignerHost));
				}

				if (oldSC != null) {
					oldSC.RemoveService(typeof(ParentAppearanceMirror));
				}
				if (newSC != null) {
					newSC.AddService(typeof(ParentAppearanceMirror), this);
				}
				base.Site = value;
			}
		}



		/// <summary>
		/// The parent whose SizeChanged is currently hooked, kept so that exact instance can be
		/// unhooked after Parent has already changed.
		/// </summary>
		Control oldParent;
		/// <summary>
		/// The control being mirrored; it is null when nothing is mirrored.
		/// </summary>
		Control designTarget;

		public ParentAppearanceMirror() : base() {
			oldParent = this.Parent;
		}

		protected override void Dispose(bool disposing) {
			SetSourceControl(null);
			if (oldParent != null) {
                oldParent.SizeChanged -= OnTargetSizeChanged;
			}

			base.Dispose(disposing);
		}

		private void OnTargetForeColorChanged(object sender, EventArgs e) {
			ForeColor = designTarget.ForeColor;
		}

		private void OnTargetFontChanged(object sender, EventArgs e) {
			Font = designTarget.Font;
		}
	
		private void OnTargetBackgroundImageChanged(object sender, EventArgs e) {
			BackgroundImage = designTarget.BackgroundImage;
		}

		private void OnTargetBackColorChanged(object sender, EventArgs e) {
			BackColor = designTarget.BackColor;
		}

		protected override void OnParentChanged(EventArgs e) {
			if (oldParent != null) {
				oldParent.SizeChanged -= OnTargetSizeChanged;
			}

			if (Parent != null) {
				Parent.SizeChanged += OnTargetSizeChanged;
			}
			
			oldParent = Parent;

			if (this.Parent is System.Windows.Forms.ScrollableControl) {
                ((System.Windows.Forms.ScrollableControl)this.Parent).AutoScroll = false;
			}
			
			base.OnParentChanged(e);
		}




	
		/// <summary>
		/// Clearing the selection before resizing and restoring it afterward means the resize
		/// happens with nothing selected. It takes the sender's client size, so a parent with an
		/// 800x600 client area makes this control 800x600.
		/// </summary>
		private void OnTargetSizeChanged(object o, EventArgs e) {
			this.SuspendLayout();
			ISelectionService selSvc = (ISelectionService)GetService(typeof(ISelectionService));
			ICollection selComps = selSvc.GetSelectedComponents();
			selSvc.SetSelectedComponents(null);
			this.Size = ((Control)o).ClientSize;
			selSvc.SetSelectedComponents(selComps);
			this.ResumeLayout();
		}

        /// <summary>
        /// Passing null only detaches; the last copied appearance stays. Removing a new delegate
        /// works because delegates compare equal by target and method.
        /// </summary>
        internal void SetSourceControl(Control value) {
				if (designTarget != null) {
					designTarget.BackColorChanged -= new EventHandler(OnTargetBackColorChanged);
					designTarget.BackgroundImageChanged -= new EventHandler(this.OnTargetBackgroundImageChanged);
					designTarget.FontChanged -= new EventHandler(this.OnTargetFontChanged);
					designTarget.ForeColorChanged -= new EventHandler(this.OnTargetForeColorChanged);
				}
				
				if (value != null) {
					this.BackColor = value.BackColor;
					this.BackgroundImage = value.BackgroundImage;
					this.Font = value.Font;
					this.ForeColor = value.ForeColor;
					value.BackColorChanged += new EventHandler(OnTargetBackColorChanged);
					value.BackgroundImageChanged += new EventHandler(this.OnTargetBackgroundImageChanged);
					value.FontChanged += new EventHandler(this.OnTargetFontChanged);
					value.ForeColorChanged += new EventHandler(this.OnTargetForeColorChanged);
				}
				
				designTarget = value;
		}
	}
}
