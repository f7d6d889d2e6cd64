/*
 * Loader subclass that reads buffers as a sequence of names and numbers. Names are handed to the
 * current target as operators, while integers and reals both go onto the number stack as reals.
 */
using System.Security.Policy;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Controls;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Automation;
using LanvoDex.General.Paper.Font.PostScript.Objects;

internal class PostScriptLoader : ObjectLoaderBase
{
	protected override void ProcessObject(ByteReader reader)
	{
		// The cast relies on CreateObject returning a NumberReader, and a failed cast is wrapped
		// by LoadObject like any other error.
		NumberReader @object = (NumberReader)reader;
		PSObjectTypeEnum pSObjectTypeEnum = @object.ReadObjectType();
		switch (pSObjectTypeEnum)
		{
		case PSObjectTypeEnum.Name:
		{
			string text = @object.ReadName();
			if (text != null)
			{
				// A target must be set through SetCurrentTarget before a name arrives, or this
				// call throws on null.
				CurrentTarget().ProcessOperator(text);
				return;
			}
			RegisterName(text);
			break;
		}
		case PSObjectTypeEnum.Int:
			numberStack.PushReal(@object.ReadInteger());
			break;
		case PSObjectTypeEnum.Real:
			numberStack.PushReal(@object.ReadReal());
			break;
		}
	}

	protected override ByteReader CreateObject(SegmentedByteBuffer buffer)
	{
		return new NumberReader(buffer);
	}
}
