/*
 * Runs DORVIFEN.exe through Programs.Run, which returns the exit code, in a fresh folder from
 * Programs.NewFolder for each test. The cases pin down these behaviors: extracting a zip into a
 * given folder, replacing a read-only file already there, and extracting into the working folder
 * when no folder is given. They also check exit code 10 for a wrong argument count and 20 for a
 * file that isn't a zip.
 */
using System.IO;
using System.IO.Compression;
using Xunit;

namespace Tests
{
    public class DorvifenTests
    {
        /// <summary>
        /// Entries land at the zip root as a.txt and b.txt; a.txt holds "new" so that a replaced
        /// file can be told apart from the "old" one.
        /// </summary>
        private static string MakeZip(string dir)
        {
            var src = Path.Combine(dir, "src");
            Directory.CreateDirectory(src);
            File.WriteAllText(Path.Combine(src, "a.txt"), "new");
            File.WriteAllText(Path.Combine(src, "b.txt"), "B");
            var zip = Path.Combine(dir, "in.zip");
            ZipFile.CreateFromDirectory(src, zip);
            return zip;
        }

        [Fact]
        public void ReadOnlyFileInTargetFolderIsReplaced()
        {
            var dir = Programs.NewFolder();
            var zip = MakeZip(dir);
            var target = Path.Combine(dir, "target");
            Directory.CreateDirectory(target);
            File.WriteAllText(Path.Combine(target, "a.txt"), "old");
            // The read-only flag checks that an existing protected file is still replaced.
            File.SetAttributes(Path.Combine(target, "a.txt"), FileAttributes.ReadOnly);

            Assert.Equal(0, Programs.Run("DORVIFEN.exe", dir, out _, zip, target));
            Assert.Equal("new", File.ReadAllText(Path.Combine(target, "a.txt")));
            Assert.Equal("B", File.ReadAllText(Path.Combine(target, "b.txt")));
        }

        [Fact]
        public void WithoutFolderExtractsIntoCurrentFolder()
        {
            var dir = Programs.NewFolder();
            var zip = MakeZip(dir);
            var work = Path.Combine(dir, "work");
            Directory.CreateDirectory(work);

            Assert.Equal(0, Programs.Run("DORVIFEN.exe", work, out _, zip));
            Assert.Equal("B", File.ReadAllText(Path.Combine(work, "b.txt")));
        }

        [Fact]
        public void WrongArgumentCountGives10()
        {
            // Passing no arguments at all counts as a wrong argument count.
            Assert.Equal(10, Programs.Run("DORVIFEN.exe", Programs.NewFolder(), out _));
        }

        [Fact]
        public void FileThatIsNotAZipGives20()
        {
            var dir = Programs.NewFolder();
            File.WriteAllText(Path.Combine(dir, "in.zip"), "not a zip");
            // in.zip is given relative to the working folder, dir.
            Assert.Equal(20, Programs.Run("DORVIFEN.exe", dir, out _, "in.zip", "out"));
        }
    }
}
