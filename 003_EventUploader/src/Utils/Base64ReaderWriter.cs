/*
 * Reads and writes text files whose whole content is Base64 of UTF-8 text, and converts strings
 * and bytes to and from Base64.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace EventUploader.Utils
{
    public class Base64ReaderWriter
    {
        private const int BUFFER_SIZE = 1024;

        public static String ReadAll(String filename)
        {
            // An empty file name throws ArgumentNullException as well, not only null.
            if (String.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException();
            }

            IEnumerable<string> lines = File.ReadLines(filename);
            StringBuilder sb = new StringBuilder();
            foreach (var line in lines)
            {
                // Lines are rejoined with line breaks, which Convert.FromBase64String skips as
                // white space, so wrapped Base64 decodes the same as one line.
                sb.AppendLine(line);
            }

            return DecodeToString(sb.ToString());
        }

        public static void Write(string text, String filename)
        {
            string buff = string.Empty;
            // Null text is written the same way as empty text.
            if (!String.IsNullOrEmpty(text)) { buff = text; }

            string encoded = Convert.ToBase64String(
                Encoding.UTF8.GetBytes(buff));

            File.WriteAllText(filename, encoded);
        }

        public static string DecodeToString(string encoded)
        {
            string ret = string.Empty;
            if (String.IsNullOrEmpty(encoded)) { return ret; }

            // Text that is not valid Base64 throws FormatException to the caller.
            byte[] bytes = Convert.FromBase64String(encoded);
            ret = Encoding.UTF8.GetString(bytes);
            return ret;
        }

        public static String Encode(byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }


        public static String Encode(string text)
        {
            return Encode(Encoding.UTF8.GetBytes(text));
        }
    }

}
