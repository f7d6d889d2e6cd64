/*
 * Wraps a WinForms CheckBox so it can sit on a ToolStrip. It exposes the box's Checked state and
 * re-raises the box's CheckedChanged as the host's own event. The base class calls the subscribe
 * and unsubscribe overrides that wire this forwarding.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip)]
internal class CheckBoxHost : ToolStripControlHost
{
    public event EventHandler CheckedChanged;

    public CheckBoxHost()
        : base(new CheckBox())
    {
        this.BackColor = Color.Transparent;
    }

    public CheckBox HostedCheckBox
    {
        get { return Control as CheckBox; }
    }

    public bool Checked
    {
        get { return HostedCheckBox.Checked; }
        set { HostedCheckBox.Checked = value; }
    }

    public void HandleCheckedChanged(object sender, EventArgs e)
    {
        if (CheckedChanged != null)
        {
            // Forwards the original sender, so handlers receive the CheckBox rather than this
            // host.
            CheckedChanged(sender, e);
        }
    }

    protected override void OnSubscribeControlEvents(Control control)
    {
        base.OnSubscribeControlEvents(control);
        (control as CheckBox).CheckedChanged += new EventHandler(HandleCheckedChanged);
    }

    protected override void OnUnsubscribeControlEvents(Control control)
    {
        base.OnUnsubscribeControlEvents(control);
        (control as CheckBox).CheckedChanged -= new EventHandler(HandleCheckedChanged);
    }
}
