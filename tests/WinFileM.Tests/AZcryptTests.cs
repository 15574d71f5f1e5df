/*
 * Tests the file encryption routines of AZcrypt and its REFIID type, working directly on files in
 * a temporary folder that each test gets to itself. A round-trip theory encrypts random bytes with
 * each algorithm, with and without an IV, and then decrypts them. It checks that the ciphertext
 * differs from the input and that decrypting restores the input. Other tests expect false and a
 * non-empty message for bad input, check which output files exist afterwards, and check how a GUID
 * string is split into its parts.
 */
using System;
using System.IO;
using System.Linq;
using CryptAlgorithms;
using WinFileM;
using Xunit;

namespace WinFileM.Tests
{
    public class AZcryptTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder, and Dispose
        /// deletes that folder with all of its contents.
        /// </summary>
        private readonly string m_strDirectory = Path.Combine(Path.GetTempPath(), "AZcryptTests" + Guid.NewGuid().ToString("N"));
        private readonly AZcrypt m_AZcrypt = new AZcrypt();

        public AZcryptTests()
        {
            Directory.CreateDirectory(m_strDirectory);
        }

        public void Dispose()
        {
            Directory.Delete(m_strDirectory, true);
        }

        private string Write(string strName, int nLength)
        {
            byte[] bData = new byte[nLength];
            // The random generator is seeded with the length, so the same length always gives the
            // same bytes and a failing case can be reproduced.
            new Random(nLength).NextBytes(bData);
            string strPath = Path.Combine(m_strDirectory, strName);
            File.WriteAllBytes(strPath, bData);
            return strPath;
        }

        /// <summary>
        /// Calls AZcrypt's public methods by name so one theory can cover every algorithm. With a
        /// null IV it looks up the four-parameter overload, otherwise the five-parameter one. The
        /// third parameter is typed as a by-reference string because it is the out message.
        /// Reflection writes that out value back into args[2], which is where strMessage is read
        /// from.
        /// </summary>
        private bool Crypt(string strMethod, string strIn, string strOut, out string strMessage, string strKey, string strIV)
        {
            object[] args = strIV == null ? new object[] { strIn, strOut, null, strKey } : new object[] { strIn, strOut, null, strKey, strIV };
            Type[] types = args.Select((arg, i) => i == 2 ? typeof(string).MakeByRefType() : typeof(string)).ToArray();
            bool bResult = (bool)typeof(AZcrypt).GetMethod(strMethod, types).Invoke(m_AZcrypt, args);
            strMessage = (string)args[2];
            return bResult;
        }

        [Theory]
        [InlineData("DES", "k3y!", null)]
        [InlineData("DES", "k3y!5678", "iv-of-8!")]
        [InlineData("RC2", "rc2 key", null)]
        [InlineData("RC2", "rc2 key 16 chars", "iv for rc2")]
        [InlineData("TDES", "triple des key 24 chars!", null)]
        [InlineData("TDES", "triple des key 24 chars!", "tdes iv!")]
        [InlineData("AES", "aes", null)]
        [InlineData("AES", "aes key of exactly 32 characters", "iv of 32 characters for rijndael")]
        public void EncryptThenDecryptWithSameKey_GivesBackTheSameBytes(string strAlgorithm, string strKey, string strIV)
        {
            string strMessage;
            string strSource = Write("plain.bin", 1003);

            // The output names are built by appending suffixes, such as plain.bin.enc for the
            // ciphertext and plain.bin.dec for the decrypted copy.
            Assert.True(Crypt(strAlgorithm + "_Encrypt", strSource, strSource + ".enc", out strMessage, strKey, strIV), strMessage);
            Assert.NotEqual(File.ReadAllBytes(strSource), File.ReadAllBytes(strSource + ".enc"));
            Assert.True(Crypt(strAlgorithm + "_Decrypt", strSource + ".enc", strSource + ".dec", out strMessage, strKey, strIV), strMessage);

            Assert.Equal(File.ReadAllBytes(strSource), File.ReadAllBytes(strSource + ".dec"));
        }

        [Fact]
        public void ExistingOutputInvalidKeysAndMissingInput_GiveFalseAndAMessage()
        {
            string strMessage;
            string strSource = Write("plain.bin", 20);
            string strExisting = Write("plain.bin.enc", 5);

            // The output file already exists, so the call must return false and leave that file at
            // its original 5 bytes.
            Assert.False(m_AZcrypt.DES_Encrypt(strSource, strExisting, out strMessage, "key"));
            Assert.NotEqual("", strMessage);
            Assert.Equal(5, new FileInfo(strExisting).Length);

            // The test expects a TDES key that is too short, a 17-character RC2 key and a
            // 33-character AES key each to be rejected with a message. In the TDES case no output
            // file may be created.
            Assert.False(m_AZcrypt.TDES_Encrypt(strSource, strSource + ".tdes", out strMessage, "short"));
            Assert.NotEqual("", strMessage);
            Assert.False(File.Exists(strSource + ".tdes"));

            Assert.False(m_AZcrypt.RC2_Encrypt(strSource, strSource + ".rc2", out strMessage, "key of 17 letters"));
            Assert.NotEqual("", strMessage);
            Assert.False(m_AZcrypt.AES_Decrypt(strExisting, strSource + ".aes", out strMessage, new string('k', 33)));
            Assert.NotEqual("", strMessage);

            // A missing input file must also fail without creating the output file.
            Assert.False(m_AZcrypt.AES_Decrypt(Path.Combine(m_strDirectory, "missing.enc"), strSource + ".dec", out strMessage, "key"));
            Assert.NotEqual("", strMessage);
            Assert.False(File.Exists(strSource + ".dec"));
        }

        [Fact]
        public void DecryptOfAFileShorterThanTheHeader_WritesAnEmptyFileInsteadOfThrowing()
        {
            string strMessage;
            string strSource = Path.Combine(m_strDirectory, "plain.txt");
            File.WriteAllText(strSource, "first file, not a whole block");

            // The return value is not checked; the test only requires that the call does not throw
            // and that an empty output file exists afterwards.
            m_AZcrypt.DES_Decrypt(strSource, strSource + ".dec", out strMessage, "key");

            Assert.Equal(0, new FileInfo(strSource + ".dec").Length);
        }

        [Fact]
        public void REFIID_GivesTheGuidsParts_AShortGroupOf8000OrMoreStaysNegative()
        {
            // Each group of the GUID string is read as a signed value. So 8000 becomes -32768
            // (short.MinValue) and FFFE becomes -2, while the last two groups give the eight bytes
            // of Data4 in the order they are written.
            REFIID refiid = new REFIID("0123abcd-8000-FFFE-0102-a0b0c0d0e0f0");

            Assert.Equal(0x0123abcd, refiid.Data1);
            Assert.Equal(short.MinValue, refiid.Data2);
            Assert.Equal((short)-2, refiid.Data3);
            Assert.Equal(new byte[] { 0x01, 0x02, 0xa0, 0xb0, 0xc0, 0xd0, 0xe0, 0xf0 }, refiid.Data4);
        }
    }
}
