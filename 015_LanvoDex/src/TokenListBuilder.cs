using System;
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class TokenListBuilder
{
	private System.Collections.ArrayList tokens;
	
	public System.Collections.ArrayList BuildTokens(ItemSequence sequence)
	{
		tokens = new System.Collections.ArrayList();
		//traverse the children of root element
		IPropertyOwner[] nodes = sequence.GetItems();
		for (int k = 0; k < nodes.Length; k++)
		{
			//get one node from all nodes 
			IPropertyOwner nodeTmp = nodes[k];
			if (nodeTmp is LayoutParent)
			{
				AddContent((LayoutParent)nodeTmp);
			}
			else if (nodeTmp is BreakToken)
			{
				AddSpacer();
			}
		}
		return tokens;
	}
	
	
	private void AddSpacer()
	{
		tokens.Add(new SpacerToken());
	}
	
	private void AddContent(LayoutParent parent)
	{
		LayoutNode t = null;
		if (tokens.Count > 0)
		{
			t = (LayoutNode)tokens[tokens.Count - 1];
		}
		
		ArrayList faContainers = ContentStreamParser2.ParseContent(parent);
		
		foreach(TextPiece inlineElement in faContainers)
		{
			if (NeedsNewSpan(inlineElement, t))
			{
				t = CreateSpan(inlineElement);
			}
			//add the piece to the current span
			((LayoutSpanBase)t).AddChild(inlineElement);
		}
	}
	
	private bool NeedsNewSpan(TextPiece piece, LayoutNode previous)
	{
		//if one is the first inline node
		if (previous == null)
		{
			return true;
		}
		//if previous one is a BreakLine
		if (previous.SpanType() == BasicLayoutSpanType.BreakLine)
		{
			return true;
		}
		//if previous one is a word and this node is not a word
		if (previous.SpanType() == BasicLayoutSpanType.Word && piece.TokenType() != TextTokenType.Word)
		{
			return true;
		}
		//if previous one is a space and this node is not a space
		if (previous.SpanType() == BasicLayoutSpanType.Space && piece.TokenType() != TextTokenType.Space)
		{
			return true;
		}
		return false;
	}
	
	private LayoutSpanBase CreateSpan(TextPiece piece)
	{
		//create a new basic layout span
		LayoutSpanBase fa = null;
		
		switch (piece.TokenType())
		{
				//if node is a TextWord
			case TextTokenType.Word:
				fa = new WordToken();
				break;
				//if node is a TextSpace or a special symbol
			case TextTokenType.SpecialSymbols:
			case TextTokenType.Space:
				fa = new SpaceLayoutSpan();
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
				
		//add fa to document
		tokens.Add(fa);
		//return the new fa
		return fa;
	}
}
