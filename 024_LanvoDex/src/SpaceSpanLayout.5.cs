	/*
	 * Identifies a layout span as a space: its only member overrides the span-type query of
	 * LayoutSpanBase to report BasicLayoutSpanType.Space, and it adds no fields of its own.
	 */
	using System.Drawing.Imaging;
	using System.Drawing.Printing;
	using System.Resources;
	using System.Runtime.CompilerServices;
	using System.Security.Cryptography;
	using Microsoft.Win32;
	using Spire.License;
	using LanvoDex;
	using LanvoDex.Actions;
	using LanvoDex.Attachments;
	using LanvoDex.Exporting.Text;
	using LanvoDex.Exporting.XPS;
	using LanvoDex.Exporting.XPS.Exceptions;
	using LanvoDex.Fields;
	using LanvoDex.General;
	using LanvoDex.General.Find;
	using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
	using LanvoDex.Graphics;
	using LanvoDex.Grid;
	using LanvoDex.HtmlConverter;
	using LanvoDex.HtmlRender;
	using LanvoDex.Lists;
	using LanvoDex.NewRichText;
	using LanvoDex.Prepress;
	using LanvoDex.Print;
	using LanvoDex.RadioButton;
	using LanvoDex.Security;
	using LanvoDex.Tables;
	using LanvoDex.Widget;
	using LanvoDex.Xml;
	
	internal class SpaceSpanLayout : LayoutSpanBase
	{
		[SpecialName]
		public override BasicLayoutSpanType GetSpanType()
		{
			// The result is a constant, so every instance of this class reports the same span type
			// whatever its content.
			return BasicLayoutSpanType.Space;
		}
	}
