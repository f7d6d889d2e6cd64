/// <summary>
/// Groups thirty-two float fields and twelve byte fields, each of them internal and writable by any
/// code in the assembly. The constructor sets nothing, so every field starts at zero until a caller
/// assigns it. No member of the class reads, checks or relates these fields, so any range or
/// meaning they carry is set by the code that fills and reads an instance.
/// </summary>
internal class ShadingParameters
{
        internal float Coefficient01;
        internal float Coefficient02;
        internal float Coefficient03;
        internal float Coefficient04;
        internal float Coefficient05;
        internal float Coefficient06;
        internal float Coefficient07;
        internal float Coefficient08;
        internal float Coefficient09;
        internal float Coefficient10;
        internal float Coefficient11;
        internal float Coefficient12;
        internal float Coefficient13;
        internal float Coefficient14;
        internal float Coefficient15;
        internal float Coefficient16;
        internal float Coefficient17;
        internal float Coefficient18;
        internal float Coefficient19;
        internal float Coefficient20;
        internal float Coefficient21;
        internal float Coefficient22;
        internal float Coefficient23;
        internal float Coefficient24;
        internal float Coefficient25;
        internal float Coefficient26;
        internal float Coefficient27;
        internal float Coefficient28;
        internal float Coefficient29;
        internal float Coefficient30;
        internal float Coefficient31;
        internal float Coefficient32;
        internal byte Flag01;
        internal byte Flag02;
        internal byte Flag03;
        internal byte Flag04;
        internal byte Flag05;
        internal byte Flag06;
        internal byte Flag07;
        internal byte Flag08;
        internal byte Flag09;
        internal byte Flag10;
        internal byte Flag11;
        internal byte Flag12;
        public ShadingParameters()
        {
        }
}
