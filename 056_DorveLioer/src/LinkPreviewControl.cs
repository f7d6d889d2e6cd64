using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Spire.DorveLioer;

[ToolboxItem(false)]
internal class LinkPreviewControl : Control
{
	private string target;

	private Image preview;

	private ToolTip toolTip;

	//
	// Summary:
	//     Sets the link target that is also shown as the ToolTip text.
	internal void SetTarget(string value)
	{
		if (value.StartsWith(ZoomChangedEventHandler.b("", 6)))
		{
			target = value.Replace(ZoomChangedEventHandler.b("", 6), ZoomChangedEventHandler.b("", 6));
		}
		else if (value.StartsWith(ZoomChangedEventHandler.b("ாɜ:Ф", 6)))
		{
			target = value;
		}
		else if (value.StartsWith(ZoomChangedEventHandler.b("ᝨ꣭햯䗱睳", 6)))
		{
			target = value;
		}
		else
		{
			target = value.Replace(ZoomChangedEventHandler.b("ᝨ꣭햯䗱睳", 6), ZoomChangedEventHandler.b("緵衷配碹fᨻ", 6));
		}
		UpdateToolTip();
	}

	//
	// Summary:
	//     Gets the link target that is shown as the ToolTip text.
	internal string GetTarget()
	{
		return target;
	}

	//
	// Summary:
	//     Gets the preview image.
	internal Image GetPreview()
	{
		return preview;
	}

	//
	// Summary:
	//     Sets the preview image.
	internal void SetPreview(Image value)
	{
		preview = value;
		return;
	}

	internal void SetVisibleState(bool value)
	{
		Visible = value;
		if (value)
		{
			if (!toolTip.Active)
			{
				toolTip.Active = true;
			}
		}
		else if (toolTip.Active)
		{
			toolTip.Active = false;
		}
	}

	internal LinkPreviewControl()
	{
		toolTip = new ToolTip();
		toolTip.UseAnimation = false;
		DoubleBuffered = true;
		SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, value: true);
		BackColor = Color.Transparent;
		return;
	}

	internal LinkPreviewControl(Image image)
		: this()
	{
		SetPreview(image);
		return;
	}

	protected override void OnLocationChanged(EventArgs e)
	{
		SetVisibleState(false);
		Thread.Sleep(10);
		SetVisibleState(true);
		base.OnLocationChanged(e);
		return;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && toolTip != null)
		{
			toolTip.Dispose();
		}
		base.Dispose(disposing);
	}
	//
	// Summary:
	//     See System.Windows.Forms.Control.CreateParams.
	protected override CreateParams CreateParams
	{
		get
		{
			CreateParams createParams = base.CreateParams;
			createParams.ExStyle |= 32;
			return createParams;
		}
	}
	//
	// Summary:
	//     Raises the System.Windows.Forms.Control.Paint event.
	//
	// Parameters:
	//   e:
	//     A System.Windows.Forms.PaintEventArgs that contains the event data.
	protected override void OnPaint(PaintEventArgs e)
	{
		base.OnPaint(e);
		if (GetPreview() != null)
		{
			e.Graphics.DrawImage(preview, 0, 0);
		}
		return;
	}
	//
	// Summary:
	//     Raises the System.Windows.Forms.Control.MouseLeave event.
	//
	// Parameters:
	//   e:
	//     An System.EventArgs that contains the event data.
	protected override void OnMouseLeave(EventArgs e)
	{
		base.OnMouseLeave(e);
		if (toolTip != null)
		{
			toolTip.Hide(this);
		}
		return;
	}
	//
	// Summary:
	//     Raises the System.Windows.Forms.Control.MouseEnter event.
	//
	// Parameters:
	//   e:
	//     An System.EventArgs that contains the event data.
	protected override void OnMouseEnter(EventArgs e)
	{
		UpdateToolTip();
		base.OnMouseEnter(e);
		return;
	}

	private void UpdateToolTip()
	{
		toolTip.UseAnimation = false;
		toolTip.SetToolTip(this, GetTarget());
		return;
	}

	internal void OpenLink()
	{
		try
		{
			if (!target.StartsWith(ZoomChangedEventHandler.b("䌯⨱–넳럵", 9)))
			{
				Process.Start(target);
				return;
			}
			string text = target.Replace(ZoomChangedEventHandler.b("䌯⨱–넳럵", 9), "").Replace(ZoomChangedEventHandler.b("렿닁뵃뱅풇", 9), ZoomChangedEventHandler.b("䌯⨱–넳럵", 9));
			Process.Start(text);
		}
		catch (Exception)
		{
		}
	}
}
