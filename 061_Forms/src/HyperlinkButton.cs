/*
 * Transparent owner-drawn control that paints an image at its top-left corner, shows its link as a
 * tooltip, and can open that link through the shell. SetLink normalizes the text before storing it
 * and refreshes the tooltip. OpenLink hands the stored link to Process.Start. The tooltip is
 * created in the constructor that every constructor chains to.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

[ToolboxItem(false)]
internal class HyperlinkButton : Control
{
	private string link;

	private Image image;

	private ToolTip toolTip;

	internal void SetLink(string value)
	{
		if (value.StartsWith("http://"))
		{
			link = value;
		}
		else if (value.StartsWith("https://"))
		{
			link = value;
		}
		else if (value.StartsWith("file:///"))
		{
			link = value.Replace("%20", " ");
		}
		else
		{
			link = value.Replace("/", "\\");
		}
		UpdateToolTip();
	}

	internal string GetLink()
	{
		return link;
	}

	internal Image GetImage()
	{
		return image;
	}

	internal void SetImage(Image value)
	{
		image = value;
	}

	internal void SetVisible(bool value)
	{
		Visible = value;
		if (!value)
		{
			toolTip.Active = false;
		}
		else
		{
			toolTip.Active = true;
		}
	}

	internal HyperlinkButton()
	{
		toolTip = new ToolTip();
		toolTip.UseAnimation = false;
		DoubleBuffered = true;
		SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, value: true);
		BackColor = Color.Transparent;
	}

	internal HyperlinkButton(Image image)
		: this()
	{
		SetImage(image);
	}

	/// <summary>
	/// Each move hides the control and turns off its tooltip, blocks the calling thread for 10 ms,
	/// then shows both again.
	/// </summary>
	protected override void OnLocationChanged(EventArgs e)
	{
		SetVisible(value: false);
		Thread.Sleep(10);
		SetVisible(value: true);
		base.OnLocationChanged(e);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && toolTip != null)
		{
			toolTip.Dispose();
		}
		base.Dispose(disposing);
	}

	protected override CreateParams CreateParams
	{
		get
		{
			CreateParams createParams = base.CreateParams;
			// CreateParams is read whenever the window handle is created, so this extended-style
			// flag applies to every handle the control gets.
			createParams.ExStyle |= 32;
			return createParams;
		}
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		base.OnPaint(e);
		if (GetImage() != null)
		{
			e.Graphics.DrawImage(image, 0, 0);
		}
	}

	protected override void OnMouseLeave(EventArgs e)
	{
		base.OnMouseLeave(e);
		if (toolTip != null)
		{
			toolTip.Hide(this);
		}
	}

	protected override void OnMouseEnter(EventArgs e)
	{
		UpdateToolTip();
		base.OnMouseEnter(e);
	}

	private void UpdateToolTip()
	{
		toolTip.UseAnimation = false;
		toolTip.SetToolTip(this, GetLink());
	}

	internal void OpenLink()
	{
		try
		{
			if (!link.StartsWith("file:///"))
			{
				System.Diagnostics.Process.Start(link);
			}
			else
			{
				string text = link.Replace("file:///", "").Replace("/", "\\");
				System.Diagnostics.Process.Start(text);
			}
		}
		catch (Exception)
		{
		}
	}
}
