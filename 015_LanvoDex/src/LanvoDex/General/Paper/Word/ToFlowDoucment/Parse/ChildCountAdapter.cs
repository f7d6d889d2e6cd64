/*
 * Reports an item count from the owner's data, taken as an encoding table's entry list, or zero
 * when the owner has no data.
 */
using System.Windows;
using System.Windows.Controls;
namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Parse
{
	internal class ChildCountAdapter : ListNodeBase, ICountable
	{
		internal ChildCountAdapter(CffFontProgram program) : base(program)
		{
		}
		[System.Runtime.CompilerServices.SpecialName]
		public override long ItemCount()
		{
			if (owner.GetData() != null)
			{
				return (long)((EncodingTable2)owner.GetData()).Entries().Count;
			}
			return 0L;
		}
	}
}
