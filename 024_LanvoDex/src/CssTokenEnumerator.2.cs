/*
 * Wraps a TokenReader as both an enumerable of CssToken and its own enumerator, advancing the
 * reader once on construction. MoveNext skips Invalid tokens, ReadToken throws when none remain,
 * and Current always returns the reader's current token.
 */
using System; 
using System.Collections;
using System.Collections.Generic; 
using LanvoDex.General.Paper.Css.Parser;

internal class CssTokenEnumerator : IEnumerable<CssToken>, IEnumerator<CssToken> { 
    private TokenReader reader; 
    public CssTokenEnumerator(String text) {
        reader = new TokenReader(text); reader.Advance(); 
    }


    public void PutBack(TokenFilter filter) {
        reader.Accept(filter); 
    }


    public void Dispose() {
        if (reader != null) {
            reader.Dispose();
            reader = null;
        }
    }


    public Boolean AcceptAny(params TokenType[] types) {
        return reader.Accept(types); 
    }

    public Boolean MoveNext() { 
        while (reader.MoveNext()) {
            // Advances past every Invalid token, so callers never see one. It returns false only
            // when the reader has no more tokens.
            if (((IEnumerator<CssToken>)this).Current.GetTokenType() != TokenType.Invalid) {
                return true;
            }
        }

        return false;
    }

    public CssToken ReadToken() { 
        if (!MoveNext()) {
            // Thrown when no valid token remains.
            throw new InvalidOperationException( "Index was out of range."); 
        } 
        return ((IEnumerator<CssToken>)this).Current; 
    }

		public void
		Reset()
		{

			reader.Reset();

		}



		CssToken
		IEnumerator<CssToken>.Current
		{
			get
			{

                return reader.CurrentToken();
                
            }
		}

		object
		System.Collections.IEnumerator.Current
		{
			get
			{

               return ((IEnumerator<CssToken>)this).Current;
            }
		}



		public IEnumerator<CssToken>
		GetEnumerator()
		{

            // Returns this same instance, so two enumerations share one position unless Reset is
            // called.
            return this;
		}
		IEnumerator
		System.Collections.IEnumerable.GetEnumerator()
		{

            return GetEnumerator();
		}
}
