// Written from its callers (ParamInfo, NativeVariantInfo, TaggedValue, the STATPROPSTG renderings the .doc property reader
// enumerates): the variant type code of a property (VARTYPE of the structured storage API, a 16-bit VT_ value). No caller names a
// member; readers compare the code as System.Runtime.InteropServices.VarEnum.
namespace Spire.CompoundFile.Doc.Native
{
	internal enum VARTYPE : ushort
	{
	}
}
