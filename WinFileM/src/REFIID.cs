/*
 * Parses a hyphen-separated hexadecimal GUID string into a struct laid out like a COM GUID, so it
 * can be passed to native calls.
 */
using System;
using System.Runtime.InteropServices;

namespace WinFileM
{
    public struct REFIID
    {
        public int Data1;
        public short Data2, Data3;
        /// <summary>
        /// SizeConst 8 makes the marshaler copy exactly eight bytes inline.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Data4;
        public REFIID(string guid)
        {
            // Expects five groups; with fewer, the indexing below throws.
            string[] array = guid.Split('-');
            Data1 = Convert.ToInt32(array[0], 16);
            // Base-16 parsing wraps high values, so "ffff" becomes -1.
            Data2 = Convert.ToInt16(array[1], 16);
            Data3 = Convert.ToInt16(array[2], 16);

            // Groups four and five give sixteen hex digits, read as eight bytes in order.
            string second8bytes = array[3] + array[4];
            Data4 = new byte[8];
            Data4[0] = Convert.ToByte(second8bytes.Substring(0, 2), 16);
            Data4[1] = Convert.ToByte(second8bytes.Substring(2, 2), 16);
            Data4[2] = Convert.ToByte(second8bytes.Substring(4, 2), 16);
            Data4[3] = Convert.ToByte(second8bytes.Substring(6, 2), 16);
            Data4[4] = Convert.ToByte(second8bytes.Substring(8, 2), 16);
            Data4[5] = Convert.ToByte(second8bytes.Substring(10, 2), 16);
            Data4[6] = Convert.ToByte(second8bytes.Substring(12, 2), 16);
            Data4[7] = Convert.ToByte(second8bytes.Substring(14, 2), 16);
        }
    }
}
