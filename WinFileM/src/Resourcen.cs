namespace WinFileM
{
    /// <summary>
    /// Texts that the dialogs show
    /// </summary>
    public class Resourcen
    {
        public const string strFile       = "File";
        public const string strFolder     = "Folder";
        public const string strEncrypting = "Encrypting";
        public const string strDecrypting = "Decrypting";
    }
}
