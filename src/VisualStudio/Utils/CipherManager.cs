/*
 * Turns strings into uppercase hex ciphertext and back with AES-128 (Rijndael with a 128-bit
 * block) in ECB mode with PKCS7 padding, using one static key for both directions. Encrypt goes
 * text → UTF-8 bytes → cipher → hex, and Decrypt runs the same chain in reverse, so the two
 * private hex helpers must stay exact inverses of each other.
 */
using System;
using System.Security.Cryptography;
using System.Text; 

namespace RalneRex.Collaborator.VisualStudio.Utils
{
    class CipherManager
    {
        private static byte[] _cipherKeyArray = { 
            0x00, 0x00, 0x00, 0x00, 
            0x00, 0x00, 0x00, 0x00, 
            0x00, 0x00, 0x00, 0x00, 
            0x00, 0x00, 0x00, 0x00 
        };

        /// <summary>
        /// Writes two uppercase digits per byte, so {0x0A, 0xFF} becomes "0AFF" and the output is
        /// always twice as long as the input.
        /// </summary>
        private static string getHexStringFromBytes(byte[] data)
        {
            string sHexString = "";
            for (int i = 0; i < data.Length; i++)
            {
                int iByteValue = data[i] & 0xff;
                sHexString += String.Format("{0:X2}", iByteValue);
            }
            return sHexString;
        }

        /// <summary>
        /// Odd-length input returns null. Each pair is read high digit first, so "0AFF" gives
        /// 0*16+10 = 10 and 15*16+15 = 255. A non-hex character makes Convert.ToInt32 throw
        /// FormatException.
        /// </summary>
        private static byte[] getBytesFromHexString(string hexString)
        {
            char[] charArray = hexString.ToCharArray();
            if ((charArray.Length & 1) != 0)
            {
                return null;
            }

            byte[] result = new byte[charArray.Length / 2];
            for (int i = 0; i < charArray.Length; i += 2)
            {
                int iH = Convert.ToInt32(charArray[i].ToString(), 16);
                int iL = Convert.ToInt32(charArray[i + 1].ToString(), 16);
                if (iH == -1 || iL == -1)
                {
                    return null;
                }
                result[i / 2] = (byte)(iH * 16 + iL);
            }
            return result;
        }

        public static string Decrypt(string value)
        {
            // Null or empty ciphertext yields an empty string rather than an exception.
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.BlockSize = 128;
            rijndael.KeySize = 128;
            rijndael.Mode = CipherMode.ECB;
            rijndael.Padding = PaddingMode.PKCS7;
            rijndael.Key = _cipherKeyArray;
            rijndael.IV = new byte[16];

            ICryptoTransform crypto = rijndael.CreateDecryptor();
            byte[] hexBulk = getBytesFromHexString(value);
            byte[] plainText = crypto.TransformFinalBlock(hexBulk, 0, hexBulk.Length);
            return System.Text.Encoding.UTF8.GetString(plainText);
        }

        public static string Encrypt(string value)
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.BlockSize = 128;
            rijndael.KeySize = 128;
            rijndael.Mode = CipherMode.ECB;
            rijndael.Padding = PaddingMode.PKCS7;
            rijndael.Key = _cipherKeyArray;
            rijndael.IV = new byte[16];
           
            ICryptoTransform crypto = rijndael.CreateEncryptor();
            byte[] plainText = System.Text.Encoding.UTF8.GetBytes(value);
            // PKCS7 always adds padding, so the output is a whole number of 16-byte blocks: an
            // empty string gives 16 bytes, which is 32 hex characters.
            byte[] cipherText = crypto.TransformFinalBlock(plainText, 0, plainText.Length);
            return getHexStringFromBytes(cipherText);
        }
    }
}
