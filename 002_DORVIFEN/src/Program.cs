/*
 * Extracts a ZIP archive into a target folder (the current directory unless a second argument
 * gives one), first deleting existing files that the archive's entries would replace. Main returns
 * one of the exit codes below. Extraction runs only if the deletion pass finishes without error,
 * because ExtractToDirectory without an overwrite flag throws when a destination file already
 * exists.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace DORVIFEN
{
    class Program
    {
        const int EC_GOOD = 0;
        const int EC_OPTION_ERR = 10;
        const int EC_ZIPFILE_OPEN_ERR = 20;
        const int EC_FILE_DEL_ERR = 30;
        const int EC_UNZIP_ARGUMENT_ERR = 40;
        const int EC_FILE_ACCESS_ERR = 50;

        static int Main(string[] args)
        {
            string zipFileName;
            string unzipDirectory = Directory.GetCurrentDirectory();
            // Starting at the option error means zero arguments, or more than two, skip all work
            // and return 10.
            int errorLevel = EC_OPTION_ERR;

            if (args.Length > 0 && args.Length < 3)
            {
                errorLevel = EC_GOOD;

                zipFileName = args[0];
                if (args.Length == 2)
                {
                    unzipDirectory = args[1];
                }

                // ZIPファイルの情報を読み取る
                // 解凍先に同名ファイルがある場合は削除する
                try
                {
                    using (ZipArchive arc = ZipFile.OpenRead(zipFileName))
                    {
                        foreach (var entry in arc.Entries)
                        {
                            // ZIP entry names use '/' as the separator, so "docs/a.txt" becomes
                            // "docs\a.txt" on Windows before it is joined to the target folder.
                            string filename =  entry.FullName.Replace('/', Path.DirectorySeparatorChar);
                            FileInfo fi = new FileInfo(unzipDirectory + Path.DirectorySeparatorChar + filename);
                            // Directory entries end in a separator, and FileInfo.Exists is false
                            // for a directory, so existing folders are never deleted.
                            if (fi.Exists)
                            {
                                // Entries whose path resolves outside the target folder (such as
                                // through "..") are skipped and never deleted. Trimming and
                                // re-adding the directory separator means a sibling folder sharing the
                                // prefix does not match.
                                string rootPath = Path.GetFullPath(unzipDirectory + Path.DirectorySeparatorChar).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                                if (!fi.FullName.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
                                {
                                    continue;
                                }
                                // Clearing the read-only flag first lets Delete remove files
                                // marked read-only.
                                if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                {
                                    fi.Attributes = FileAttributes.Normal;
                                }
                                try
                                {
                                    fi.Delete();
                                }
                                catch
                                {
                                    // Only this deletion failure is caught here; the loop then
                                    // stops at the check below.
                                    errorLevel = EC_FILE_DEL_ERR;
                                }
                            }

                            // Stops at the first failure, leaving later entries' files untouched.
                            if (errorLevel != EC_GOOD)
                            {
                                break;
                            }
                        }
                    }
                }
                catch
                {
                    // Any exception from opening or reading the archive, or from changing
                    // attributes, ends up here as 20.
                    errorLevel = EC_ZIPFILE_OPEN_ERR;
                }

                // 解凍を実行する
                if (errorLevel == EC_GOOD)
                {
                    try
                    {
                        ZipFile.ExtractToDirectory(zipFileName, unzipDirectory);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        errorLevel = EC_FILE_ACCESS_ERR;
                    }
                    catch (System.NotSupportedException)
                    {
                        errorLevel = EC_FILE_ACCESS_ERR;
                    }
                    catch (System.IO.InvalidDataException)
                    {
                        // A corrupt archive gets the same code as one that failed to open.
                        errorLevel = EC_ZIPFILE_OPEN_ERR;
                    }
                    catch
                    {
                        // Any other exception, such as an IOException, returns 40.
                        errorLevel = EC_UNZIP_ARGUMENT_ERR;
                    }
                }
            }

            return errorLevel;
        }
    }
}
