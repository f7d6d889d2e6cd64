/*
 * Emits a group to a document writer. It opens the group with the stored measure, the current
 * extent and the flag, hands the writer to each child in enumeration order, then closes the group.
 */
using System.Timers;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using System.Windows;

using LanvoDex;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System.Security.Permissions;
using System.ComponentModel.Design;
using LanvoDex.Widget;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using LanvoDex.Graphics;
using Microsoft.Win32;
using LanvoDex.Actions;

internal class GroupElement : BaseVisitor
{
	private readonly float measure;

	private readonly bool option;

	internal GroupElement(float measure, bool option)
	{
		this.measure = measure;
		this.option = option;
	}

	internal override void Accept(DocumentWriterBase writer)
	{
		writer.BeginGroup(measure, GetExtent(), option);
		foreach (BaseVisitor item in this)
		{
			item.Accept(writer);
		}
		// The group closes only after the loop, so every child's output falls between the begin
		// and end calls.
		writer.EndGroup();
	}
}
