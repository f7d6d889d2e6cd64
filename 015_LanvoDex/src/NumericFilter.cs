/*
 * Collects processed bytes as ASCII text and, in Finish, sets Value from ListHelper.aequ applied
 * to that text. Both marker lists are empty, so the two ListHelper.aequ checks on the byte data
 * are the only way to get a boundary.
 */
using System.Text;

internal class NumericFilter : ActionBase
{
   private double value;

   private StringBuilder buffer;

   public NumericFilter(ActionBase parent, byte[] data)
       : base(parent, data)
   {
       hpl = new byte[0][];
       hpk = new byte[0][];
       buffer = new StringBuilder();
   }

   public double Value
   {
       get
       {
           return value;
       }
       set
       {
           this.value = value;
       }
   }

   public override void __n0e17daca5f3e175f448bacac()
   {
       // double.MinValue stays in Value until Finish assigns a result.
       value = double.MinValue;
       buffer = new StringBuilder();
       base.hqe();
   }

   protected override bool TryReadEmpty(int position, out byte[] bytes, out int end)
   {
       end = -1;
       bytes = null;
       if (ListHelper.aequ(hpn, position))
       {
           end = position;
           // Succeeds with no bytes, with end at the position that passed the check.
           bytes = new byte[0];
           return true;
       }
       return false;
   }

   protected override byte[] ReadEmpty(int position, out int end)
   {
       end = -1;
       // This is the inverse test: a failing byte ends the value one position earlier, at position
       // - 1.
       if (!ListHelper.aequ(hpn, position))
       {
           end = position - 1;
           return new byte[0];
       }
       return null;
   }

   protected override void ProcessByte(int position)
   {
       buffer.Append(Encoding.ASCII.GetString(new byte[1] { hpn[position] }));
       base.hpz(position);
   }

   protected override void Finish()
   {
       value = ListHelper.aequ(buffer.ToString());
       base.hqg();
   }
}
