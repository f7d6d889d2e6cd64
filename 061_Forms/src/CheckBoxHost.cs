using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

[ToolStripItemDesignerAvailability(
    ToolStripItemDesignerAvailability.ToolStrip)]
internal class CheckBoxHost : ToolStripControlHost
{
	public CheckBoxHost() : base(new CheckBox())
	{
		BackColor = Color.Transparent;
	}

	public CheckBox CheckBox
	{
		get
		{
			// Control is the CheckBox created in the constructor, so this cast gives that same
			// box.
			return Control as CheckBox;
		}
	}

	public bool Checked
	{
		get
		{
			return CheckBox.Checked;
		}
		set
		{
			CheckBox.Checked = value;
		}
	}

	#region "Events"

	public event EventHandler CheckedChanged;

	#endregion

	/// <summary>
	/// Relays the hosted box's CheckedChanged. The unsubscribe override must remove the same
	/// handler, or events would repeat after re-hosting.
	/// </summary>
	protected override void OnSubscribeControlEvents(Control control)
	{
		// Call the base
		base.OnSubscribeControlEvents(control);
		// Cast the control to a CheckBox control.
		CheckBox checkbox = control as CheckBox;
		// Add the event.
		checkbox.CheckedChanged += new EventHandler(OnCheckedChanged);
	}

	protected override void OnUnsubscribeControlEvents(Control control)
	{
		// Call the base
		base.OnUnsubscribeControlEvents(control);
		// Cast the control to a CheckBox control.
		CheckBox checkbox = control as CheckBox;
		// Remove the event.
		checkbox.CheckedChanged -= new EventHandler(OnCheckedChanged);
	}

	public void OnCheckedChanged(object sender, EventArgs e)
	{
		// If there is an event defined for CheckedChanged raise it.
		if (CheckedChanged != null)
		{
			// The sender passed on is the inner CheckBox, not this host item.
			CheckedChanged(sender, e);
		}
	}
}
