/*
 * A page-layout subclass that adds nothing of its own and passes the conversion context to its
 * base.
 */
using System;
using System.Windows;
namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Converter
{
	internal class StubOperation : PageLayout
	{
		internal StubOperation(ConversionContext context) : base(context)
		{
		}
	}
}
