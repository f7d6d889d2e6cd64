/*
 * An ArrayList with a read-only indexer that casts each item to Paragraph.
 */
using System.Collections;
using WelriTec.Documents;

internal class ParagraphList : ArrayList
{
   public new Paragraph this[int index]
   {
      get
      {
         return (Paragraph)base[index];
      }
   }
   
   public ParagraphList()
   {
   }
}
