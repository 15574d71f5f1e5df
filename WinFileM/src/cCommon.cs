using System;
using System.IO;
using System.Linq;

namespace WinFileM
{
    /// <summary>
    /// Helpers shared by the dialogs
    /// </summary>
    public class cCommon
    {
        /// <summary>
        /// Returns the array without the given entry
        /// </summary>
        public static string[] ReduceStringArray(string[] strArray, string str)
        {
            return strArray.Where(strEntry => strEntry != str).ToArray();
        }

        /// <summary>
        /// Gives the target file the creation, last-write and last-access times of the source file
        /// </summary>
        public static void SetDateTimeAttributes(string strSource, string strTarget)
        {
            FileInfo fiSource = new FileInfo(strSource);
            File.SetCreationTime(strTarget, fiSource.CreationTime);
            File.SetLastAccessTime(strTarget, fiSource.LastAccessTime);
            File.SetLastWriteTime(strTarget, fiSource.LastWriteTime);
        }
    }
}
