/*
 * Runs sszip.exe in a fresh folder and checks that it zips the named files, and that bad input
 * gives exit code 1.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace Tests
{
    public class SszipTests
    {
        [Fact]
        public void FilesFromTwoFoldersBecomeOneZipNamedByFileName()
        {
            var dir = Programs.NewFolder();
            Directory.CreateDirectory(Path.Combine(dir, "x"));
            Directory.CreateDirectory(Path.Combine(dir, "y"));
            File.WriteAllText(Path.Combine(dir, "x", "a.txt"), "A");
            File.WriteAllText(Path.Combine(dir, "y", "b.txt"), "B");

            Assert.Equal(0, Programs.Run("sszip.exe", dir, out _, "out.zip", "x/a.txt", "y/b.txt"));

            using (var zip = ZipFile.OpenRead(Path.Combine(dir, "out.zip")))
            {
                // Names are sorted so entry order doesn't matter; expecting a.txt rather than
                // x/a.txt shows that folder paths are dropped.
                Assert.Equal(new[] { "a.txt", "b.txt" }, zip.Entries.Select(e => e.FullName).OrderBy(n => n));
            }
        }

        [Fact]
        public void TooFewArgumentsShowUsageAndExit1()
        {
            // With only the zip name given, the output must contain lowercase "usage".
            Assert.Equal(1, Programs.Run("sszip.exe", Programs.NewFolder(), out var output, "out.zip"));
            Assert.Contains("usage", output);
        }

        [Fact]
        public void MissingSourceFileExits1()
        {
            Assert.Equal(1, Programs.Run("sszip.exe", Programs.NewFolder(), out _, "out.zip", "missing.txt"));
        }
    }
}
