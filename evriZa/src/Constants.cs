/*
 * Declares three enumerations; Bitness is a flag set whose members combine.
 */
namespace qualelia.evriZa
{
    internal enum BaseType
    {
        /// <summary>
        /// Zero means an unset BaseType reads as Invalid.
        /// </summary>
        Invalid = 0,
        HKCR = 1,
        HKCU = 2,
        HKLM = 3,
        HKU = 4,
        HKCC = 5,
    }

    [System.Flags]
    internal enum Bitness
    {
        /// <summary>
        /// Distinct bits, so x64 | x86 gives 3.
        /// </summary>
        x64 = 1
        , x86 = 2
    }

    internal enum Category
    {
        Common = 0
        , Player = 1
        , Manager = 2
        , Server = 3
        , Encoder = 4
    }
}
