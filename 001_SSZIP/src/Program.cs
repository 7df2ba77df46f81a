/*
 * Builds a zip archive from command-line arguments: the first names the archive, each later one a
 * file stored at its root under its bare file name; exit code 0 means success, 1 any failure.
 */
using System.IO;
using System.IO.Compression;

namespace SSZIP
{
    class Program
    {
        static int Main(string[] args)
        {
            try
            {
                if (args.Length < 2)
                {
                    System.Console.WriteLine("SSZIP...zip archiver");
                    System.Console.WriteLine("usage : sszip.exe DstFile.zip SrcFileA.txt [SrcFileB.txt [...]] ");
                    System.Console.WriteLine("return code : 0=success 1=failure");
                    return 1;
                }

                string dst = args[0];
                // Deleted first because Create mode opens the archive as a new file and would fail
                // if one already exists.
                if (File.Exists(dst))
                {
                    File.Delete(dst);
                }

                using (var zip = ZipFile.Open(dst, ZipArchiveMode.Create))
                {
                    for (int i = 1; i < args.Length; i++)
                    {
                        string src = args[i];

                        zip.CreateEntryFromFile(src, Path.GetFileName(src), CompressionLevel.Optimal);
                    }
                }

                return 0;
            }
            catch (System.Exception ex)
            {
                // Any error, such as a missing source file, prints its message and returns 1.
                System.Console.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
