namespace LanvoDex.General.Paper.Word.Doc.Structures
{
    /// <summary>
    /// Specifies type of shading pattern.
    /// </summary>
    internal enum Ipat
    {
        /// <summary>
        /// Tells parser to use automatic background pattern.
        /// </summary>
        ipatAuto,   ///0


        /*Solid Fill*/

        /// <summary>
        /// Tells parser to use solid background pattern.
        /// </summary>
        ipatSolid, ///1


        /*Light Patterns*/

        /// <summary>
        /// Tells parser to use 5 percent background pattern.
        /// </summary>
        ipatPct5,  ///2

        /// <summary>
        /// Tells parser to use 10 percent background pattern.
        /// </summary>
        ipatPct10, ///3

        /// <summary>
        /// Tells parser to use 20 percent background pattern.
        /// </summary>
        ipatPct20, ///4

        /// <summary>
        /// Tells parser to use 25 percent background pattern.
        /// </summary>
        ipatPct25, ///5

        /// <summary>
        /// Tells parser to use 30 percent background pattern.
        /// </summary>
        ipatPct30, ///6

        /// <summary>
        /// Tells parser to use 40 percent background pattern.
        /// </summary>
        ipatPct40, ///7

        /// <summary>
        /// Tells parser to use 50 percent background pattern.
        /// </summary>
        ipatPct50, ///8

        /// <summary>
        /// Tells parser to use 60 percent background pattern.
        /// </summary>
        ipatPct60, ///9

        /// <summary>
        /// Tells parser to use 70 percent background pattern.
        /// </summary>
        ipatPct70, ///10

        /// <summary>
        /// Tells parser to use 75 percent background pattern.
        /// </summary>
        ipatPct75, ///11

        /// <summary>
        /// Tells parser to use 80 percent background pattern.
        /// </summary>
        ipatPct80, ///12

        /// <summary>
        /// Tells parser to use 90 percent background pattern.
        /// </summary>
        ipatPct90, ///13


        /*Dark Patterns*/

        /// <summary>
        /// Tells parser to use dark-horizontal background pattern.
        /// </summary>
        ipatDkHorizontal, ///14

        /// <summary>
        /// Tells parser to use dark-vertical background pattern.
        /// </summary>
        ipatDkVertical, ///15

        /// <summary>
        /// Tells parser to use dark-foward-diagonal background pattern.
        /// </summary>
        ipatDkForeDiag, ///16

        /// <summary>
        /// Tells parser to use dark-backward-diagonal background pattern.
        /// </summary>
        ipatDkBackDiag, ///17

        /// <summary>
        /// Tells parser to use dark-cross background pattern.
        /// </summary>
        ipatDkCross, ///18

        /// <summary>
        /// Tells parser to use dark-diagonal-cross background pattern.
        /// </summary>
        ipatDkDiagCross, ///19


        /*Light Defined-Patterns*/

        /// <summary>
        /// Tells parser to use horizontal background pattern.
        /// </summary>
        ipatHorizontal, ///20

        /// <summary>
        /// Tells parser to use vertical background pattern.
        /// </summary>
        ipatVertical, ///21

        /// <summary>
        /// Tells parser to use fore-diagonal background pattern.
        /// </summary>
        ipatForeDiag, ///22

        /// <summary>
        /// Tells parser to use back-diagonal background pattern.
        /// </summary>
        ipatBackDiag, ///23

        /// <summary>
        /// Tells parser to use cross background pattern.
        /// </summary>
        ipatCross, ///24

        /// <summary>
        /// Tells parser to use diagonal-cross background pattern.
        /// </summary>
        ipatDiagCross, ///25


        /*Newly Defined Patterns*/

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew2 = 35, /// 35

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew7,      /// 36

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew12,     /// 37

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew15,     /// 38

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew17,     /// 39

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew22,     /// 40

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew27,     /// 41

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew32,     /// 42

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew35,     /// 43

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew37,     /// 44

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew42,     /// 45

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew45,     /// 46

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew47,     /// 47

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew52,     /// 48

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew55,     /// 49

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew57,     /// 50

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew62,     /// 51

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew65,     /// 52

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew67,     /// 53

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew72,     /// 54

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew77,     /// 55

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew82,     /// 56

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew85,     /// 57

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew87,     /// 58

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew92,     /// 59

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew95,     /// 60

        /// <summary>
        /// Tells parser to use new-defined pattern.
        /// </summary>
        ipatPctNew97,     /// 61


        /*Error Pattern*/

        /// <summary>
        /// Tells parser that the pattern property is inapplicable to the current context.
        /// </summary>
        ipatNil = 65535
    }
}
