/*
 * Encrypts and decrypts strings with RSA-OAEP using keys held as XML strings, splitting the UTF-32
 * bytes of the text into chunks that each fit one RSA block. EncryptData encrypts every chunk,
 * reverses the bytes of each ciphertext and joins their Base64 forms. DecryptData cuts the text
 * back into fixed-length Base64 pieces, undoes the reversal and decrypts them. The fixed-size
 * wrappers pair a key with its size and encoding, so a string must be decrypted with the private
 * key that matches its public key, at the same size and encoding.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

namespace SolvaTix
{
    public static class EncryptRSAPublic
    {
        /// <summary>
        /// Full key pair used by DecryptString1024; its modulus is the same as in
        /// _publicKeyPartials, so it decrypts what EncryptString1024 produces.
        /// </summary>
        private static string _privateKeyPartials = "<RSAKeyValue><Modulus>x1O6ID01mfi5e5EU5bDFI/jp1uEfaApfr5+GA1rN8K1HMKS2zIiI+zIgwYpi3daF4x2K0XxAiWJEGFQy2P5K2saYDUvtSlmmKcnZj2E2X69po5MHWxAc5lOdP5BpmsQooaf9J+SM+stkypmbNJIwllOZoYBOZo+c+wjlrWhe1Mk=</Modulus><Exponent>AQAB</Exponent><P>9Ym5CnrOEsr3ardUDMEnh6beYfTIXBw4Uv5t+tim1HVjzRvCIYqvjLvB4jWr8fTXiVSZW/jpHqHyMeInVfdAdQ==</P><Q>z9Hx9AQN5W3z+BcoS/jqIz8kvMEvrb/EcE4855OA4LwR0R4q0vkP1Y48e1j0dls5/SVpJGm0K/lU240WV3X4hQ==</Q><DP>2JeTjiYEMFmwZQew8ctVJnlRhBFcyLvwB23+8B87EwE2d1D8L4BaGQfrILN9qOL1WmQxIAtzAJ2UuuInFtMTnQ==</DP><DQ>zWnM586iFaaKwSvSjtVoSJJ/M3sYL3sfJYqPtK4dcwUx7ysMVSANQJ6otZsFd39QYCF8PZullNmLwL9B2A0pKQ==</DQ><InverseQ>UFjUaFoiWOQ9qGFSr2Gspd0CiORG/dMcfCsIjTRoIuo0847stpgYPVx5JHjWZ/cJuqjxCl1nPqbmiAz2lyYIxw==</InverseQ><D>aE8wf96IRmMa7ccmoGy5PfHsrT5yKQgEuutIPkkurFyBfLs1ziNFS+8XpTC+PEkfF5NGKgpT25FJAVJOqa+pi5ZR+z96ItlpSdayvOsb4dgK6dT1IlULcy7KfIPwtl2Gi80wFY+3xRdjpq1mB8NCczzE53gV8+Xg1kcp256BAYE=</D></RSAKeyValue>";

        private static string _publicKeyPartials = "<RSAKeyValue><Modulus>x1O6ID01mfi5e5EU5bDFI/jp1uEfaApfr5+GA1rN8K1HMKS2zIiI+zIgwYpi3daF4x2K0XxAiWJEGFQy2P5K2saYDUvtSlmmKcnZj2E2X69po5MHWxAc5lOdP5BpmsQooaf9J+SM+stkypmbNJIwllOZoYBOZo+c+wjlrWhe1Mk=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>
        /// Public key for EncryptString2048; it has no private part here, and DecryptString2048
        /// uses _xmlPrivateKey2048 instead.
        /// </summary>
        private static string _publicKeyPassword = "<RSAKeyValue><Modulus>zxY7lJCcyWlbf0snaSTrMGDBc5MMolueKJ/HmdHDAmRbU1y5zQhID+8jVXDN0vFn0ExQh6MK8g9agvYqHpziI2AqA/WWvK9gv+rZ5duwgkSl/XaeogAMM4eu0ID7Y2T3hA70O488F9+iwyW9EKgJ4gWWwZ3YosHJEnjRi1OhtUZM1F9I+C2mZUlaCitt6Umt/Cgg10BAPibvAmfWmU5jowEz64JHDzpB4y7l2csiOmMWsAsBUIhnhX7+A65CJEb2tojRxrStj8dxQ2FDn/6juULUtbHi9vpnFhtxBjCd1cwAMsLaljyLWWK/RvrnX18WXv3UhrJ+fjZWPh5rwTnyBQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        private static string _xmlPrivateKey2048 = "RSA_PRIVATE_KEY_2048_PLACEHOLDER";

        public static string EncryptString1024(string inputString)
        {
            return EncryptData(inputString, _publicKeyPartials, 1024, Encoding.UTF32);
        }

        public static string DecryptString1024(string inputString)
        {
            return DecryptData(inputString, _privateKeyPartials, 1024, Encoding.UTF32);
        }

        public static string EncryptString2048(string inputString)
        {
            return EncryptData(inputString, _publicKeyPassword, 2048, Encoding.UTF32);
        }

        public static string EncryptData(string inputString, string xmlPublicKey, int dwKeySize, Encoding encoding)
        {

            try
            {

                StringBuilder stringBuilder = new StringBuilder();

                using (RSACryptoServiceProvider rsaCryptoServiceProvider = new RSACryptoServiceProvider(dwKeySize))
                {
                    // The key loaded from XML replaces the one the constructor generated, so
                    // dwKeySize only drives the chunk and block arithmetic below and must equal
                    // the loaded modulus size.
                    rsaCryptoServiceProvider.FromXmlString(xmlPublicKey);
                    var keySize = dwKeySize / 8;
                    var bytes = encoding.GetBytes(inputString);
                    // With OAEP padding a block carries at most the key's byte length minus 42;
                    // for 1024 bits that is 128 - 42 = 86 bytes, about 21 UTF-32 characters.
                    var maxLength = keySize - 42;
                    var dataLength = bytes.Length;
                    // Example: 120 bytes gives iterations 1, so the loop makes chunks of 86 and 34
                    // bytes. When the length is an exact multiple of maxLength, including zero,
                    // the last pass encrypts an empty chunk, which decrypts to nothing.
                    var iterations = dataLength / maxLength;
                    for (var i = 0; i <= iterations; i++)
                    {
                        var tempBytes = new byte[(dataLength - maxLength * i > maxLength) ? maxLength : dataLength - maxLength * i];
                        Buffer.BlockCopy(bytes, maxLength * i, tempBytes, 0, tempBytes.Length);
                        var encryptedBytes = rsaCryptoServiceProvider.Encrypt(tempBytes, true);
                        // Each ciphertext is keySize bytes long, so its Base64 form has a fixed
                        // length (172 characters for 1024 bits). This lets DecryptData split the
                        // joined string without separators, and it must undo the reversal before
                        // decrypting.
                        Array.Reverse(encryptedBytes);
                        stringBuilder.Append(Convert.ToBase64String(encryptedBytes));
                    }
                }

                return stringBuilder.ToString();

            }
            catch (Exception ex)
            {
                // Any failure, including a bad key string or null input, yields null rather than a
                // partial result.
                SymeMex.Logger.Error("Encryption failed: returning null Exception is", ex);
                return null;
            }
        }

        public static string DecryptData(string inputString, string xmlPrivateKey, int dwKeySize, Encoding encoding)
        {



            try
            {
                ArrayList arrayList = new ArrayList();

                using (RSACryptoServiceProvider rsaCryptoServiceProvider = new RSACryptoServiceProvider(dwKeySize))
                {
                    rsaCryptoServiceProvider.FromXmlString(xmlPrivateKey);
                    // Gives the length of one Base64 block: 128 bytes is not a multiple of 3, so
                    // the length is 42 * 4 + 4 = 172 characters. For 2048 bits, 256 bytes gives 85
                    // * 4 + 4 = 344.
                    int base64BlockSize = ((dwKeySize / 8) % 3 != 0) ? (((dwKeySize / 8) / 3) * 4) + 4 : ((dwKeySize / 8) / 3) * 4;
                    // Integer division means trailing characters that do not fill a whole block
                    // are ignored.
                    int iterations = inputString.Length / base64BlockSize;
                    for (int i = 0; i < iterations; i++)
                    {
                        byte[] encryptedBytes = Convert.FromBase64String(inputString.Substring(base64BlockSize * i, base64BlockSize));
                        Array.Reverse(encryptedBytes);
                        arrayList.AddRange(rsaCryptoServiceProvider.Decrypt(encryptedBytes, true));
                    }
                }
                // Chunks are decrypted in order, so joining their bytes rebuilds the original
                // encoded text before it is turned back into a string.
                return encoding.GetString(arrayList.ToArray(Type.GetType("System.Byte")) as byte[]);
            }
            catch (Exception ex)
            {
                SymeMex.Logger.Error("Decryption failed: returning original string Exception is", ex);
                // On any failure the input is returned unchanged instead of null, unlike
                // EncryptData.
                return inputString;
            }
        }

        public static string DecryptString2048(string inputString)
        {
            return DecryptData(inputString, _xmlPrivateKey2048, 2048, Encoding.UTF32);
        }
    }
}
