/*
 * Encrypts and decrypts whole files with RC2, Rijndael (named AES here), Triple DES or DES, all in
 * CBC mode with zero padding, and raises a progress event as each block is processed. Each
 * algorithm has a pair of overloads. The four-argument one pads the key with spaces to the
 * cipher's key length and reuses it as the IV string, then calls the five-argument one, which does
 * the work. Encryption first writes a plaintext 64-byte CRYPT_HDR holding a 12-char id and the
 * original file length, then streams the input through a CryptoStream one cipher block at a time.
 * Decryption reads that header directly from the input before the CryptoStream's first read,
 * decrypts the whole blocks, and trims the last block to the stored length so the zero padding is
 * dropped. A rejected key or a file that cannot be opened returns false with the exception message
 * in strMessage; any other exception propagates to the caller.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace CryptAlgorithms
{
    /// 
    /// AZcrypt Cryptographic Algorithms
    /// 
    public class AZcrypt
    {
        /// <summary>
        /// Handlers receive the byte count credited for one step. During encryption this is the
        /// block size for every block. During decryption it is the block size for each full block
        /// and the remainder length for the trimmed last block.
        /// </summary>
        public delegate void StepProgressBar(long nBlockSize);
        /// <summary>
        /// Raised synchronously through FireProgressBar once per block by each of the eight
        /// five-argument methods, on the thread that called them.
        /// </summary>
        public event StepProgressBar OnProgressBar;

        /// 
        /// AZcrypt File header structure
        /// 
        public struct CRYPT_HDR
        {
            public Int32 cbLength;      // HDR Length in bytes
            public char[] chrId;        // Char [12] - this contains the type of crypto stream "RC2+N.N.N.N" 
            /// <summary>
            /// Stored at header offsets 16 to 23; the decrypt methods use it to cut the zero
            /// padding from the last block.
            /// </summary>
            public Int64 nLength;       // File Length in bytes before encryption
            public Int64 nReserved1;    // 0
            public Int64 nReserved2;    // 0
            public Int64 nReserved3;    // 0
            public Int64 nReserved4;    // 0
            public Int64 nReserved5;    // 0

            public CRYPT_HDR(string strId, Int64 nLen) // Constructor
            {
                // Write and Read each recompute this as 64 before using it.
                cbLength = 0; // this is the total hdr length - just for sanity
                strId = strId.PadRight(5);
                strId = strId + "2.1.0.0";
                chrId = strId.ToCharArray(0, 12);
                nLength = nLen;
                nReserved1 = nReserved2 = nReserved3 = nReserved4 = nReserved5 = 0;
            }

            /// <summary>
            /// Writes straight to fsOut and not through any CryptoStream, so the header stays
            /// readable. The size sums to 4 for this Int32, 12 for the id chars, 8 for the length
            /// and 5 × 8 for the reserved fields: 64 bytes. Callers must call this before their
            /// first CryptoStream write so the header lands at offset 0.
            /// </summary>
            public bool Write(FileStream fsOut)
            {
                //	Get the length of this header
                cbLength = System.Runtime.InteropServices.Marshal.SizeOf(cbLength) +
                    chrId.Length +
                    System.Runtime.InteropServices.Marshal.SizeOf(nLength) +
                    5 * System.Runtime.InteropServices.Marshal.SizeOf(nReserved1);
                // The writer is left open because closing it would also close fsOut, which still
                // has to receive the encrypted data.
                BinaryWriter bw = new BinaryWriter(fsOut);
                bw.Write(cbLength);
                // BinaryWriter's default UTF-8 encoding writes each ASCII char as one byte, so
                // these 12 chars take exactly 12 bytes, matching the count used for cbLength.
                bw.Write(chrId);
                // Written little-endian at offset 16, which is the byte order Read reassembles by
                // hand.
                bw.Write(nLength);
                // The five reserved fields fill offsets 24 to 63 with zeros, and Read does not
                // parse them.
                bw.Write(nReserved1);
                bw.Write(nReserved2);
                bw.Write(nReserved3);
                bw.Write(nReserved4);
                bw.Write(nReserved5);
                return true;
            }

            /// <summary>
            /// Reads the 64-byte header from the current position of fsIn and rebuilds chrId and
            /// nLength from fixed offsets. It returns the original plaintext length. chrId must
            /// already hold 12 chars, which the constructor guarantees, because its length sizes
            /// the buffer.
            /// </summary>
            public Int64 Read(FileStream fsIn)
            {
                // Recomputed as 4 + 12 + 8 + 40 = 64, the same value Write stores. The decrypt
                // methods subtract it from the file length to count cipher blocks.
                cbLength = System.Runtime.InteropServices.Marshal.SizeOf(cbLength) +
                    chrId.Length +
                    System.Runtime.InteropServices.Marshal.SizeOf(nLength) +
                    5 * System.Runtime.InteropServices.Marshal.SizeOf(nReserved1);
                byte[] bHDR = new byte[cbLength];
                BinaryReader br = new BinaryReader(fsIn);
                // Reads directly from fsIn and advances it to offset 64, so a CryptoStream
                // wrapping fsIn starts at the first cipher block.
                br.Read(bHDR, 0, cbLength);
                // Bytes 0 to 3 hold the stored cbLength and are skipped; bytes 4 to 15 are the id,
                // one byte per char, as Write produced them.
                chrId[0] = (char)bHDR[4];
                chrId[1] = (char)bHDR[5];
                chrId[2] = (char)bHDR[6];
                chrId[3] = (char)bHDR[7];
                chrId[4] = (char)bHDR[8];
                chrId[5] = (char)bHDR[9];
                chrId[6] = (char)bHDR[10];
                chrId[7] = (char)bHDR[11];
                chrId[8] = (char)bHDR[12];
                chrId[9] = (char)bHDR[13];
                chrId[10] = (char)bHDR[14];
                chrId[11] = (char)bHDR[15];
                // Rebuilds the little-endian Int64 from bytes 16 to 23 as two 32-bit halves. For a
                // 1000-byte file those bytes are E8 03 00 00 00 00 00 00, so low = 3 × 256 + 232 =
                // 1000 and high = 0.
                Int64 nLowOrder = (((((((Int64)bHDR[19]) * 256) + bHDR[18]) * 256) + bHDR[17]) * 256) + bHDR[16];
                Int64 nHighOrder = (((((((Int64)bHDR[23]) * 256) + bHDR[22]) * 256) + bHDR[21]) * 256) + bHDR[20];
                // Moves the high half up by 2^32 and adds the low half.
                Int64 nfileLength = nHighOrder * (256L * 256L * 256L * 256L) + nLowOrder;
                nLength = nfileLength;
                return nLength;
            }
        }

        /// <summary>
        /// Shared by every work method through StepProgress; when no handler is attached the call
        /// does nothing.
        /// </summary>
        private void FireProgressBar(Int64 nBlockSize)
        {
            if (OnProgressBar != null)
            {
                OnProgressBar(nBlockSize);
            }
        }

        /// 
        /// RC2 Encryption function
        /// 
        public bool RC2_Encrypt(string strFileIn, string strFileOut, out string strMessage, string strKey)
        {
            // Padding with spaces makes a 16-char key, which as ASCII is a 16-byte, 128-bit RC2
            // key. A key longer than 16 chars is not shortened, and the RC2 Key setter then
            // rejects it.
            strKey = strKey.PadRight(16);
            // The padded key doubles as the IV string, so the IV is its first 8 chars: a key of
            // "abc" gives an IV of "abc" followed by five spaces.
            string strIV = strKey;
            return RC2_Encrypt(strFileIn, strFileOut, out strMessage, strKey, strIV);
        }

        /// <summary>
        /// Encrypts strFileIn into a new file, strFileOut. It configures RC2, writes the plaintext
        /// header, then feeds the input through a CryptoStream 8 bytes at a time. strIV needs at
        /// least 8 chars, or the Substring call throws outside any catch.
        /// </summary>
        public bool RC2_Encrypt(string strFileIn, string strFileOut, out string strMessage, string strKey, string strIV)
        {
            strMessage = "";	// If something goes wrong - this will be replaced with a message...
            RC2CryptoServiceProvider RC2 = new
                    RC2CryptoServiceProvider();
            // Zero padding fills a partial last block with zero bytes and adds nothing to an exact
            // multiple. The ciphertext is therefore the input length rounded up to whole blocks,
            // and the decryptor relies on the header length to cut the padding off.
            RC2.Padding = System.Security.Cryptography.PaddingMode.Zeros;
            RC2.Mode = System.Security.Cryptography.CipherMode.CBC;
            // RC2 allows only 64-bit blocks, so this sets 64 and nRC2BytesPerBlock becomes 8.
            RC2.BlockSize = RC2.LegalBlockSizes[0].MaxSize;
            try	// might have an exception thrown if the key is not valid
            {
                // ASCII gives one byte per char, so the key has as many bytes as strKey has chars.
                // A length outside RC2's range throws here and is reported through strMessage.
                RC2.Key = System.Text.Encoding.ASCII.GetBytes(strKey);
            }
            catch (Exception exKey)
            {
                strMessage = exKey.Message;
                return false;
            }
            int nRC2BytesPerBlock = RC2.BlockSize / 8;
            // Takes exactly one block's worth of chars, because the IV must match the block size.
            RC2.IV = System.Text.Encoding.ASCII.GetBytes(strIV.Substring(0, nRC2BytesPerBlock));
            string strName = RC2.GetType().BaseType.Name;
            ICryptoTransform Encrypter = RC2.CreateEncryptor();

            FileStream fsIn = null, fsOut;
            BinaryReader brIn;
            try
            {
                fsIn = new FileStream(strFileIn, FileMode.Open, FileAccess.Read);
                brIn = new BinaryReader(fsIn);
                // CreateNew makes opening fail when strFileOut already exists. The resulting
                // IOException goes to the catch below.
                fsOut = new FileStream(strFileOut, FileMode.CreateNew, FileAccess.Write);
            }
            catch (Exception ex)
            {
                // fsIn is still null if opening the input failed; otherwise the output open
                // failed, and the input must be closed here.
                if (fsIn != null)
                {
                    fsIn.Close();
                }
                strMessage = ex.Message;
                return false;
            }
            // Nothing passes through this stream until the header has been written directly to
            // fsOut below, which keeps the header as plaintext at the start.
            CryptoStream csOut = new
               CryptoStream(fsOut, Encrypter, CryptoStreamMode.Write);
            // fsIn.Length is the plaintext length that the decryptor later uses to trim the
            // padding.
            CRYPT_HDR crhHDR = new CRYPT_HDR(strName, fsIn.Length);
            crhHDR.Write(fsOut);

            // Ceiling division: a 20-byte file gives (20 + 7) / 8 = 3 blocks, read as 8, 8 and 4
            // bytes. An empty file gives 0, and the loop is skipped.
            Int64 nBlockCount = (fsIn.Length + nRC2BytesPerBlock - 1) / nRC2BytesPerBlock;
            try
            {
                for (int i = 0; i < nBlockCount; i++)
                {
                    // ReadBytes returns fewer bytes only at the end of the file, so only the last
                    // block can be short. CryptoStream keeps that partial block until
                    // FlushFinalBlock pads it.
                    byte[] inData = brIn.ReadBytes(nRC2BytesPerBlock);
                    csOut.Write(inData, 0, inData.Length);
                    // Credits a full block even for a short last read.
                    StepProgress(nRC2BytesPerBlock);
                }
            }
            finally
            {
                // Runs even when the loop throws. It transforms the held partial block with zero
                // padding and writes it; without this step the last block would never be written.
                // Closing csOut also closes fsOut, and closing brIn closes fsIn.
                csOut.FlushFinalBlock();
                csOut.Flush();
                csOut.Close();
                brIn.Close();
            }
            // In the 20-byte example the output is 64 header bytes plus 24 cipher bytes, 88 bytes
            // in all.
            return true;
        }

        /// 
        /// RC2 Decryption function
        /// 
        public bool RC2_Decrypt(string strFileIn, string strFileOut, out string strMessage, string strKey)
        {
            // Must pad exactly as RC2_Encrypt's short overload does, because the key and the IV
            // derived from it have to match the ones used to encrypt.
            strKey = strKey.PadRight(16);
            string strIV = strKey;
            return RC2_Decrypt(strFileIn, strFileOut, out strMessage, strKey, strIV);
        }

        /// <summary>
        /// Reverses RC2_Encrypt. It reads the header for the original length, decrypts whole
        /// blocks, then writes only the needed part of the last block. The output file must not
        /// exist yet.
        /// </summary>
        public bool RC2_Decrypt(string strFileIn, string strFileOut, out string strMessage, string strKey, string strIV)
        {
            strMessage = "";	// If something goes wrong - this will be replaced with a message...
            RC2CryptoServiceProvider RC2 = new
                    RC2CryptoServiceProvider();
            RC2.Padding = System.Security.Cryptography.PaddingMode.Zeros;
            RC2.Mode = System.Security.Cryptography.CipherMode.CBC;
            RC2.BlockSize = RC2.LegalBlockSizes[0].MaxSize;
            try	// might have an exception thrown if the key is not valid
            {
                RC2.Key = System.Text.Encoding.ASCII.GetBytes(strKey);
            }
            catch (Exception exKey)
            {
                strMessage = exKey.Message;
                return false;
            }
            int nRC2BytesPerBlock = RC2.BlockSize / 8;
            RC2.IV = System.Text.Encoding.ASCII.GetBytes(strIV.Substring(0, nRC2BytesPerBlock));
            // strName only gives the constructor a valid id. Read replaces chrId and nLength with
            // the file's own values, and the id read back is not compared with the algorithm.
            string strName = RC2.GetType().BaseType.Name;
            ICryptoTransform Decrypter = RC2.CreateDecryptor();

            FileStream fsIn = null, fsOut;
            BinaryWriter bwOut;
            try
            {
                fsIn = new FileStream(strFileIn, FileMode.Open, FileAccess.Read);
                fsOut = new FileStream(strFileOut, FileMode.CreateNew, FileAccess.Write);
                bwOut = new BinaryWriter(fsOut);
            }
            catch (Exception ex)
            {
                if (fsIn != null)
                {
                    fsIn.Close();
                }
                strMessage = ex.Message;
                return false;
            }
            // Created before the header is read but not yet read from, so its first Read starts
            // where crhHDR.Read leaves fsIn: offset 64.
            CryptoStream csIn = new
               CryptoStream(fsIn, Decrypter, CryptoStreamMode.Read);
            // fsIn.Length here only fills nLength until Read overwrites it.
            CRYPT_HDR crhHDR = new CRYPT_HDR(strName, fsIn.Length);
            // Must run before any csIn.Read, so the header bytes are skipped rather than
            // decrypted.
            Int64 nfileLength = crhHDR.Read(fsIn);

            // Calculate the number of blocks to read
            Int64 nBlockCount = (fsIn.Length - crhHDR.cbLength) / nRC2BytesPerBlock;
            // For the 88-byte file from a 20-byte input, nBlockCount is (88 - 64) / 8 = 3 and
            // nLast is 20 % 8 = 4. The last block is therefore handled separately, and 2 blocks go
            // through the loop.
            Int64 nLast = nfileLength % nRC2BytesPerBlock;	// does not divide evenly?
            if (nLast != 0)	// if we have a remainder, drop an extra block
            {
                nBlockCount--;
            }

            try
            {
                // One reusable block buffer. Each write uses nRead, so a short read writes only
                // what arrived.
                byte[] buffer = new byte[nRC2BytesPerBlock];
                for (int i = 0; i < nBlockCount; i++)
                {
                    int nRead = csIn.Read(buffer, 0, buffer.Length);
                    bwOut.Write(buffer, 0, nRead);
                    StepProgress(nRC2BytesPerBlock);
                }
                // Handle the last block-read, it may have extra padding?
                if (nLast != 0)	// If not evenly divisible....
                {
                    // Reads the final block and keeps only nLast bytes of it, dropping the zero
                    // padding. In the example that is 4 of 8 bytes, for 8 + 8 + 4 = 20 bytes out.
                    int nRead = csIn.Read(buffer, 0, buffer.Length);
                    bwOut.Write(buffer, 0, Math.Min(nRead, (int)nLast));	// Write the remainder  (int) cast is ok, nLast is a local remainder
                    // Credits only the real bytes, so the decryption progress total equals the
                    // original length when every read returns a full block.
                    StepProgress(nLast);
                }
            }
            finally
            {
                if (!csIn.HasFlushedFinalBlock)	// a read that met the end of a too short input has transformed the final block already
                {
                    csIn.FlushFinalBlock();
                }
                // Closing csIn closes fsIn; closing bwOut flushes and closes the output file.
                csIn.Flush();
                csIn.Close();
                bwOut.Close();
            }
            return true;
        }
        // End RC2 methods

        // AES Methods
        public bool AES_Encrypt(string strFileIn, string strFileOut, out string strMessage, string strKey)
        {
            // A 32-char key becomes a 32-byte, 256-bit Rijndael key.
            strKey = strKey.PadRight(32);
            // With 32-byte blocks, the IV uses all 32 chars of the padded key.
            string strIV = strKey;
            return AES_Encrypt(strFileIn, strFileOut, out strMessage, strKey, strIV);
        }

        public bool AES_Encrypt(string strFileIn, string strFileOut, out string strMessage, string strKey, string strIV)
        {
            strMessage = "";	// If something goes wrong - this will be replaced with a message...
            RijndaelManaged AES = new RijndaelManaged();
            AES.Padding = System.Security.Cryptography.PaddingMode.Zeros;
            AES.Mode = System.Security.Cryptography.CipherMode.CBC;
            // RijndaelManaged's largest legal block size is 256 bits, so blocks here are 32 bytes.
            // Any decryptor of these files must use the same 256-bit block.
            AES.BlockSize = AES.LegalBlockSizes[0].MaxSize;
            try	// might have an exception thrown if the key is not valid
            {
                // Rijndael accepts 16-, 24- or 32-byte keys; other lengths throw and are reported.
                AES.Key = System.Text.Encoding.ASCII.GetBytes(strKey);
            }
            catch (Exception exKey)
            {
                strMessage = exKey.Message;
                return false;
            }
            int nAESBytesPerBlock = AES.BlockSize / 8;
            AES.IV = System.Text.Encoding.ASCII.GetBytes(strIV.Substring(0, nAESBytesPerBlock));
            string strName = "AES";
            ICryptoTransform Encrypter = AES.CreateEncryptor();

            FileStream fsIn = null, fsOut;
            BinaryReader brIn;
            try
            {
                fsIn = new FileStream(strFileIn, FileMode.Open, FileAccess.Read);
                brIn = new BinaryReader(fsIn);
                fsOut = new FileStream(strFileOut, FileMode.CreateNew, FileAccess.Write);
            }
            catch (Exception ex)
            {
                if (fsIn != null)
                {
                    fsIn.Close();
                }
                strMessage = ex.Message;
                return false;
            }
            CryptoStream csOut = new
               CryptoStream(fsOut, Encrypter, CryptoStreamMode.Write);
            CRYPT_HDR crhHDR = new CRYPT_HDR(strName, fsIn.Length);
            crhHDR.Write(fsOut);

            // With 32-byte blocks, a 100-byte file gives (100 + 31) / 32 = 4 blocks, or 128 cipher
            // bytes after padding.
            Int64 nBlockCount = (fsIn.Length + nAESBytesPerBlock - 1) / nAESBytesPerBlock;
            try
            {
                for (int i = 0; i < nBlockCount; i++)
                {
                    byte[] inData = brIn.ReadBytes(nAESBytesPerBlock);
                    csOut.Write(inData, 0, inData.Length);
                    StepProgress(nAESBytesPerBlock);
                }
            }
            finally
            {
                // Pads and writes the last block, then closes both files, even when the loop
                // throws.
                csOut.FlushFinalBlock();
                csOut.Flush();
                csOut.Close();
                brIn.Close();
            }
            return true;
        }

        public bool AES_Decrypt(string strFileIn, string strFileOut, out string strMessage, string strKey)
        {
            // Must match AES_Encrypt's padding so that the key and the 32-char IV are the same.
            strKey = strKey.PadRight(32);
            string strIV = strKey;
            return AES_Decrypt(strFileIn, strFileOut, out strMessage, strKey, strIV);
        }

        /// <summary>
        /// Reverses AES_Encrypt with the same 256-bit block, reading the header before any
        /// decryption.
        /// </summary>
        public bool AES_Decrypt(string strFileIn, string strFileOut, out string strMessage, string strKey, string strIV)
        {
            strMessage = "";	// If something goes wrong - this will be replaced with a message...
            RijndaelManaged AES = new RijndaelManaged();
            AES.Padding = System.Security.Cryptography.PaddingMode.Zeros;
            AES.Mode = System.Security.Cryptography.CipherMode.CBC;
            AES.BlockSize = AES.LegalBlockSizes[0].MaxSize;
            try	// might have an exception thrown if the key is not valid
            {
                AES.Key = System.Text.Encoding.ASCII.GetBytes(strKey);
            }
            catch (Exception exKey)
            {
                strMessage = exKey.Message;
                return false;
            }
            int nAESBytesPerBlock = AES.BlockSize / 8;
            AES.IV = System.Text.Encoding.ASCII.GetBytes(strIV.Substring(0, nAESBytesPerBlock));
            string strName = "AES";
            ICryptoTransform Decrypter = AES.CreateDecryptor();

            FileStream fsIn = null, fsOut;
            BinaryWriter bwOut;
            try
            {
                fsIn = new FileStream(strFileIn, FileMode.Open, FileAccess.Read);
                fsOut = new FileStream(strFileOut, FileMode.CreateNew, FileAccess.Write);
                bwOut = new BinaryWriter(fsOut);
            }
            catch (Exception ex)
            {
                if (fsIn != null)
                {
                    fsIn.Close();
                }
                strMessage = ex.Message;
                return false;
            }
            CryptoStream csIn = new
               CryptoStream(fsIn, Decrypter, CryptoStreamMode.Read);
            // The id and length given here are placeholders that Read replaces with the header's
            // contents.
            CRYPT_HDR crhHDR = new CRYPT_HDR(strName, fsIn.Length);
            Int64 nfileLength = crhHDR.Read(fsIn);

            // Calculate the number of blocks to read
            Int64 nBlockCount = (fsIn.Length - crhHDR.cbLength) / nAESBytesPerBlock;
            // For the 100-byte example the file is 64 + 128 = 192 bytes. That gives (192 - 64) /
            // 32 = 4 blocks and nLast = 100 % 32 = 4, so the loop handles 3 blocks and the last
            // write keeps 4 bytes.
            Int64 nLast = nfileLength % nAESBytesPerBlock;	// does not divide evenly?
            if (nLast != 0)	// if we have a remainder, drop an extra block
            {
                nBlockCount--;
            }

            try
            {
                byte[] buffer = new byte[nAESBytesPerBlock];
                for (int i = 0; i < nBlockCount; i++)
                {
                    int nRead = csIn.Read(buffer, 0, buffer.Length);
                    bwOut.Write(buffer, 0, nRead);
                    StepProgress(nAESBytesPerBlock);
                }
                // Handle the last block-read, it may have extra padding?
                if (nLast != 0)	// If not evenly divisible....
                {
                    int nRead = csIn.Read(buffer, 0, buffer.Length);
                    // Math.Min also covers a short final read, so no more is written than arrived.
                    bwOut.Write(buffer, 0, Math.Min(nRead, (int)nLast));	// Write the remainder  (int) cast is ok, nLast is a local remainder
                    StepProgress(nLast);
                }
            }
            finally
            {
                if (!csIn.HasFlushedFinalBlock)	// a read that met the end of a too short input has transformed the final block already
                {
                    csIn.FlushFinalBlock();
                }
                // Closing csIn closes fsIn; closing bwOut closes the output.
                csIn.Flush();
                csIn.Close();
                bwOut.Close();
            }
            return true;
        }
        ////// end AES methods


        ////// begin TDES methods
        /// 
        /// triple DES methods  TDES_Encrypt
        /// 
        public bool TDES_Encrypt(string strFileIn, string strFileOut, out string strMessage, string strKey)
        {
            // A 24-char key gives a 24-byte, 192-bit key, the three-key form of Triple DES.
            strKey = strKey.PadRight(24);
            // Blocks are 8 bytes, so only the first 8 chars of the padded key become the IV.
            string strIV = strKey;
            return TDES_Encrypt(strFileIn, strFileOut, out strMessage, strKey, strIV);
        }

        public bool TDES_Encrypt(string strFileIn, string strFileOut, out string strMessage, string strKey, string strIV)
        {
            strMessage = "";	// If something goes wrong - this will be replaced with a message...
            TripleDESCryptoServiceProvider TDES = new
                    TripleDESCryptoServiceProvider();
            TDES.Padding = System.Security.Cryptography.PaddingMode.Zeros;
            TDES.Mode = System.Security.Cryptography.CipherMode.CBC;
            TDES.BlockSize = TDES.LegalBlockSizes[0].MaxSize;
            try	// might have an exception thrown if the key is not valid
            {
                // The setter accepts only 16- or 24-byte keys and also throws for a key that
                // TripleDES.IsWeakKey flags; either message goes back in strMessage.
                TDES.Key = System.Text.Encoding.ASCII.GetBytes(strKey);
            }
            catch (Exception exKey)
            {
                strMessage = exKey.Message;
                return false;
            }
            int nTDESBytesPerBlock = TDES.BlockSize / 8;
            TDES.IV = System.Text.Encoding.ASCII.GetBytes(strIV.Substring(0, nTDESBytesPerBlock));
            string strName = "TDES";
            ICryptoTransform Encrypter = TDES.CreateEncryptor();

            FileStream fsIn = null, fsOut;
            BinaryReader brIn;
            try
            {
                fsIn = new FileStream(strFileIn, FileMode.Open, FileAccess.Read);
                brIn = new BinaryReader(fsIn);
                fsOut = new FileStream(strFileOut, FileMode.CreateNew, FileAccess.Write);
            }
            catch (Exception ex)
            {
                if (fsIn != null)
                {
                    fsIn.Close();
                }
                strMessage = ex.Message;
                return false;
            }
            CryptoStream csOut = new
               CryptoStream(fsOut, Encrypter, CryptoStreamMode.Write);
            CRYPT_HDR crhHDR = new CRYPT_HDR(strName, fsIn.Length);
            crhHDR.Write(fsOut);

            // A 20-byte file gives (20 + 7) / 8 = 3 blocks and 24 cipher bytes.
            Int64 nBlockCount = (fsIn.Length + nTDESBytesPerBlock - 1) / nTDESBytesPerBlock;
            try
            {
                for (int i = 0; i < nBlockCount; i++)
                {
                    byte[] inData = brIn.ReadBytes(nTDESBytesPerBlock);
                    csOut.Write(inData, 0, inData.Length);
                    StepProgress(nTDESBytesPerBlock);
                }
            }
            finally
            {
                // Padding and closing happen here even if a read or write in the loop throws.
                csOut.FlushFinalBlock();
                csOut.Flush();
                csOut.Close();
                brIn.Close();
            }
            return true;
        }

        public bool TDES_Decrypt(string strFileIn, string strFileOut, out string strMessage, string strKey)
        {
            // Must pad exactly as TDES_Encrypt's short overload does, or decryption yields
            // different bytes.
            strKey = strKey.PadRight(24);
            string strIV = strKey;
            return TDES_Decrypt(strFileIn, strFileOut, out strMessage, strKey, strIV);
        }

        /// <summary>
        /// Reverses TDES_Encrypt with 8-byte blocks, using the header length to trim the final
        /// block.
        /// </summary>
        public bool TDES_Decrypt(string strFileIn, string strFileOut, out string strMessage, string strKey, string strIV)
        {
            strMessage = "";	// If something goes wrong - this will be replaced with a message...
            TripleDESCryptoServiceProvider TDES = new
                    TripleDESCryptoServiceProvider();
            TDES.Padding = System.Security.Cryptography.PaddingMode.Zeros;
            TDES.Mode = System.Security.Cryptography.CipherMode.CBC;
            TDES.BlockSize = TDES.LegalBlockSizes[0].MaxSize;
            try	// might have an exception thrown if the key is not valid
            {
                TDES.Key = System.Text.Encoding.ASCII.GetBytes(strKey);
            }
            catch (Exception exKey)
            {
                strMessage = exKey.Message;
                return false;
            }
            int nTDESBytesPerBlock = TDES.BlockSize / 8;
            TDES.IV = System.Text.Encoding.ASCII.GetBytes(strIV.Substring(0, nTDESBytesPerBlock));
            string strName = "TDES";
            ICryptoTransform Decrypter = TDES.CreateDecryptor();

            FileStream fsIn = null, fsOut;
            BinaryWriter bwOut;
            try
            {
                fsIn = new FileStream(strFileIn, FileMode.Open, FileAccess.Read);
                fsOut = new FileStream(strFileOut, FileMode.CreateNew, FileAccess.Write);
                bwOut = new BinaryWriter(fsOut);
            }
            catch (Exception ex)
            {
                if (fsIn != null)
                {
                    fsIn.Close();
                }
                strMessage = ex.Message;
                return false;
            }
            CryptoStream csIn = new
               CryptoStream(fsIn, Decrypter, CryptoStreamMode.Read);
            // Read replaces the placeholder id and length, leaving fsIn at the first cipher block.
            CRYPT_HDR crhHDR = new CRYPT_HDR(strName, fsIn.Length);
            Int64 nfileLength = crhHDR.Read(fsIn);

            // Calculate the number of blocks to read
            Int64 nBlockCount = (fsIn.Length - crhHDR.cbLength) / nTDESBytesPerBlock;
            // A 20-byte original gives nLast = 4, so one block is held back from the loop and
            // trimmed to 4 bytes.
            Int64 nLast = nfileLength % nTDESBytesPerBlock;	// does not divide evenly?
            if (nLast != 0)	// if we have a remainder, drop an extra block
            {
                nBlockCount--;
            }

            try
            {
                byte[] buffer = new byte[nTDESBytesPerBlock];
                for (int i = 0; i < nBlockCount; i++)
                {
                    int nRead = csIn.Read(buffer, 0, buffer.Length);
                    bwOut.Write(buffer, 0, nRead);
                    StepProgress(nTDESBytesPerBlock);
                }
                // Handle the last block-read, it may have extra padding?
                if (nLast != 0)	// If not evenly divisible....
                {
                    int nRead = csIn.Read(buffer, 0, buffer.Length);
                    // Writes at most nLast bytes, dropping the zeros that encryption added.
                    bwOut.Write(buffer, 0, Math.Min(nRead, (int)nLast));	// Write the remainder  (int) cast is ok, nLast is a local remainder
                    StepProgress(nLast);
                }
            }
            finally
            {
                if (!csIn.HasFlushedFinalBlock)	// a read that met the end of a too short input has transformed the final block already
                {
                    csIn.FlushFinalBlock();
                }
                csIn.Flush();
                csIn.Close();
                bwOut.Close();
            }
            return true;
        }
        /// 
        ///    TDES Routines
        /// 

        /// 
        /// DES Methods
        /// 
        public bool DES_Encrypt(string strFileIn, string strFileOut, out string strMessage, string strKey)
        {
            // An 8-char key gives the 8-byte key DES requires, and with 8-byte blocks the IV
            // equals the whole padded key.
            strKey = strKey.PadRight(8);
            string strIV = strKey;
            return DES_Encrypt(strFileIn, strFileOut, out strMessage, strKey, strIV);
        }

        public bool DES_Encrypt(string strFileIn, string strFileOut, out string strMessage, string strKey, string strIV)
        {
            strMessage = "";	// If something goes wrong - this will be replaced with a message...
            DESCryptoServiceProvider DES = new
                    DESCryptoServiceProvider();
            DES.Padding = System.Security.Cryptography.PaddingMode.Zeros;
            DES.Mode = System.Security.Cryptography.CipherMode.CBC;
            DES.BlockSize = DES.LegalBlockSizes[0].MaxSize;
            // weak keys throw here, report them instead of failing
            try
            {
                DES.Key = System.Text.Encoding.ASCII.GetBytes(strKey);
            }
            catch (Exception exKey)
            {
                strMessage = exKey.Message;
                return false;
            }
            int nDESBytesPerBlock = DES.BlockSize / 8;
            DES.IV = System.Text.Encoding.ASCII.GetBytes(strIV.Substring(0, nDESBytesPerBlock));
            string strName = DES.GetType().BaseType.Name;

            ICryptoTransform Encrypter = DES.CreateEncryptor();

            FileStream fsIn = null, fsOut;
            BinaryReader brIn;
            try
            {
                fsIn = new FileStream(strFileIn, FileMode.Open, FileAccess.Read);
                brIn = new BinaryReader(fsIn);
                fsOut = new FileStream(strFileOut, FileMode.CreateNew, FileAccess.Write);
            }
            catch (Exception ex)
            {
                if (fsIn != null)
                {
                    fsIn.Close();
                }
                strMessage = ex.Message;
                return false;
            }
            CryptoStream csOut = new
               CryptoStream(fsOut, Encrypter, CryptoStreamMode.Write);
            CRYPT_HDR crhHDR = new CRYPT_HDR(strName, fsIn.Length);
            crhHDR.Write(fsOut);

            // Ceiling division again: a 16-byte file gives (16 + 7) / 8 = 2 full blocks and needs
            // no padding.
            Int64 nBlockCount = (fsIn.Length + nDESBytesPerBlock - 1) / nDESBytesPerBlock;
            try
            {
                for (int i = 0; i < nBlockCount; i++)
                {
                    byte[] inData = brIn.ReadBytes(nDESBytesPerBlock);
                    csOut.Write(inData, 0, inData.Length);
                    StepProgress(nDESBytesPerBlock);
                }
            }
            finally
            {
                // Pads and writes any partial block, then closes both files, even when the loop
                // throws.
                csOut.FlushFinalBlock();
                csOut.Flush();
                csOut.Close();
                brIn.Close();
            }
            return true;
        }

        public bool DES_Decrypt(string strFileIn, string strFileOut, out string strMessage, string strKey)
        {
            // Must pad as DES_Encrypt's short overload does so that the key and IV match.
            strKey = strKey.PadRight(8);
            string strIV = strKey;
            return DES_Decrypt(strFileIn, strFileOut, out strMessage, strKey, strIV);
        }

        /// <summary>
        /// Reverses DES_Encrypt. When the original length is a multiple of 8, nLast is 0 and every
        /// block is written whole.
        /// </summary>
        public bool DES_Decrypt(string strFileIn, string strFileOut, out string strMessage, string strKey, string strIV)
        {
            strMessage = "";	// If something goes wrong - this will be replaced with a message...
            System.Security.Cryptography.DESCryptoServiceProvider DES = new
                    System.Security.Cryptography.DESCryptoServiceProvider();
            DES.Padding = System.Security.Cryptography.PaddingMode.Zeros;
            DES.Mode = System.Security.Cryptography.CipherMode.CBC;
            DES.BlockSize = DES.LegalBlockSizes[0].MaxSize;
            try
            {
                DES.Key = System.Text.Encoding.ASCII.GetBytes(strKey);
            }
            catch (Exception exKey)
            {
                strMessage = exKey.Message;
                return false;
            }
            int nDESBytesPerBlock = DES.BlockSize / 8;
            DES.IV = System.Text.Encoding.ASCII.GetBytes(strIV.Substring(0, nDESBytesPerBlock));
            string strName = DES.GetType().BaseType.Name;

            ICryptoTransform Decrypter = DES.CreateDecryptor();

            FileStream fsIn = null, fsOut;
            BinaryWriter bwOut;
            try
            {
                fsIn = new FileStream(strFileIn, FileMode.Open, FileAccess.Read);
                fsOut = new FileStream(strFileOut, FileMode.CreateNew, FileAccess.Write);
                bwOut = new BinaryWriter(fsOut);
            }
            catch (Exception ex)
            {
                if (fsIn != null)
                {
                    fsIn.Close();
                }
                strMessage = ex.Message;
                return false;
            }
            // Wraps fsIn before the header read, but reads nothing until the loop, so decryption
            // starts at offset 64.
            CryptoStream csIn = new CryptoStream(fsIn, Decrypter, CryptoStreamMode.Read);
            CRYPT_HDR crhHDR = new CRYPT_HDR(strName, fsIn.Length);
            Int64 nfileLength = crhHDR.Read(fsIn);

            // Calculate the number of blocks to read
            Int64 nBlockCount = (fsIn.Length - crhHDR.cbLength) / nDESBytesPerBlock;
            // For a 16-byte original the file is 80 bytes: (80 - 64) / 8 = 2 and nLast = 0, so
            // both blocks go through the loop.
            Int64 nLast = nfileLength % nDESBytesPerBlock;	// does not divide evenly?
            if (nLast != 0)	// if we have a remainder, drop an extra block
            {
                nBlockCount--;
            }

            try
            {
                byte[] buffer = new byte[nDESBytesPerBlock];
                for (int i = 0; i < nBlockCount; i++)
                {
                    int nRead = csIn.Read(buffer, 0, buffer.Length);
                    bwOut.Write(buffer, 0, nRead);
                    StepProgress(nDESBytesPerBlock);
                }
                // Handle the last block-read, it may have extra padding?
                if (nLast != 0)	// If not evenly divisible....
                {
                    int nRead = csIn.Read(buffer, 0, buffer.Length);
                    // Only runs when the original length is not a multiple of 8, writing the
                    // leftover real bytes.
                    bwOut.Write(buffer, 0, Math.Min(nRead, (int)nLast));	// Write the remainder  (int) cast is ok, nLast is a local remainder
                    StepProgress(nLast);
                }
            }
            finally
            {
                if (!csIn.HasFlushedFinalBlock)	// a read that met the end of a too short input has transformed the final block already
                {
                    csIn.FlushFinalBlock();
                }
                csIn.Flush();
                csIn.Close();
                bwOut.Close();
            }
            return true;
        }
        ////// end DES methods
        /// 
        /// StepProgress method - using the public caller delegate defined above
        /// 
        private bool StepProgress(Int64 nBlockSize)
        {
            FireProgressBar(nBlockSize);
            return true;
        }
    } // AZcrypt class
} // namespace CryptAlgorithms
