using System.Diagnostics;
using LanvoDex.General.Paper.Structure.Token;

/// <summary>
/// TokenEx.
/// </summary>
[System.Diagnostics.DebuggerDisplay("{" + nameof(token) + "}")]
internal class TokenEx
{
   /// <summary>
   /// The pdf token.
   /// </summary>
   private alh token;

   /// <summary>
   /// Creates a new instance of a TokenEx.
   /// </summary>
   /// <param name="token">The pdf token.</param>
   internal TokenEx(alh token)
   {
      this.token = token;
   }

   /// <summary>
   /// Gets the pdf token.
   /// </summary>
   /// <value>
   /// The pdf token.
   /// </value>
   internal alh Token
   {
      get
      {
         return token;
      }
   }

   /// <summary>
   /// Gets the string.
   /// </summary>
   /// <value>
   /// The string.
   /// </value>
   public string Text
   {
      get
      {
         return token.ᜁ();
      }
   }

   /// <summary>
   /// Gets the line.
   /// </summary>
   /// <value>
   /// The line.
   /// </value>
   public int Line
   {
      get
      {
         return token.ᜂ().ᜃ();
      }
   }

   /// <summary>
   /// Gets the position.
   /// </summary>
   /// <value>
   /// The position.
   /// </value>
   public int Position
   {
      get
      {
         return token.ᜂ().ᜁ();
      }
   }

   /// <summary>
   /// Gets the length.
   /// </summary>
   /// <value>
   /// The length.
   /// </value>
   public int Length
   {
      get
      {
         return token.ᜂ().ᜅ();
      }
   }

   /// <summary>
   /// Returns a <see cref="string"/> that represents this instance.
   /// </summary>
   public override string ToString()
   {
      int messageKey = 6;
      {
         return string.Format(LanvoDex.Actions.PdfNamedAction.b("", messageKey), Token);
      }
   }
}
