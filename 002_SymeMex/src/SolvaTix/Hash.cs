/*
 * Turns text into lowercase hex digests with the salt field appended, using SHA-512 by default and
 * SHA-1 on request. HashString and CheckHash append the salt before GetHash appends it again. So
 * CheckHash matches the output of HashString, not the output of bare GetHash.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace SolvaTix 
{
	public static class Hash
	{
		static string salt = "SALT_PLACEHOLDER";

		public static bool CheckHash(string original, string hashString)
        {                        
			return GetHash(original + salt) == hashString;
		}

        public static string HashString(string text)
		{
			return GetHash(text+salt);
		}

        public static string GetHash(string text)
        {
            // Text is encoded as UTF-16 little-endian, and SHA-512's 64 bytes give 128 hex
            // characters.
            byte[] message = new UnicodeEncoding().GetBytes(text + salt);
            string hashString = string.Empty;

            using (var sha512 = new SHA512Managed())
            {
                foreach (var x in sha512.ComputeHash(message))
                {
                    hashString += String.Format("{0:x2}", x);
                }
            }
            return hashString;
		}

		public static string GetHashSHA1(string text)
		{
            byte[] message = new UnicodeEncoding().GetBytes(text + salt);
            string hashString = string.Empty;
			
			using (var sha1 = new SHA1Managed())
			{
				foreach (var x in sha1.ComputeHash(message))
				{
					hashString += String.Format("{0:x2}", x);
				}
			}
            return hashString;
        }
	}
}
