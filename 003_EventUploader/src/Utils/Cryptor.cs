/*
 * Hashes the UTF-8 bytes of a string with SHA-256 and returns 64 lowercase hexadecimal characters,
 * with the dashes of BitConverter output removed.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace EventUploader.Utils
{
    public class Cryptor
    {
        private static readonly SHA256CryptoServiceProvider _DefaultSHA256Provider = new SHA256CryptoServiceProvider();

        public static string GenerateHash256(string s)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(s);
            return BitConverter.ToString(_DefaultSHA256Provider.ComputeHash(bytes)).Replace("-", "").ToLower();
        }
    }
}
