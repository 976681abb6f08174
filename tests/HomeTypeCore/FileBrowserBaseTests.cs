/*
 * Checks FileBrowserBase navigation against a real folder tree. It starts at the drive list, lists
 * subfolders and pattern-matched files of a folder, hands a chosen file to its callback and steps
 * back up. Each test builds its own temporary tree in the constructor and deletes it in Dispose.
 */
using System;
using System.IO;
using HomeTypeCore;
using Xunit;

namespace Tests.HomeTypeCoreTests
{
    public class FileBrowserBaseTests : IDisposable
    {
        readonly string root;

        public FileBrowserBaseTests()
        {
            // A fresh GUID in the name keeps trees from separate test instances from clashing.
            root = Path.Combine(Path.GetTempPath(), "fbb_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "plans"));
            File.WriteAllText(Path.Combine(root, "a.JPG"), "");
            File.WriteAllText(Path.Combine(root, "b.png"), "");
            File.WriteAllText(Path.Combine(root, "c.txt"), "");
        }

        public void Dispose()
        {
            // The recursive delete also removes the plans subfolder and the three files.
            Directory.Delete(root, true);
        }

        [Fact]
        public void StartsAtTheDriveList()
        {
            FileBrowserBase fb = new FileBrowserBase(null);

            // At the start there is no current folder, so Directories is null and only Drives is
            // filled.
            Assert.Equal(string.Empty, fb.CurrentDirectory);
            Assert.Null(fb.Directories);
            Assert.NotEmpty(fb.Drives);
            // At the drive list there is no level above, so ReturnUpLevel reports false.
            Assert.False(fb.ReturnUpLevel());
        }

        [Fact]
        public void FolderListsItsSubfoldersAndTheFilesMatchingThePattern()
        {
            FileBrowserBase fb = new FileBrowserBase(null);
            // Patterns are separated by '|'. The expected list shows a.JPG matching *.jpg
            // regardless of case, and c.txt left out.
            fb.Pattern = "*.jpg|*.png";

            fb.IntoDirectory(root);

            Assert.Equal(new[] { "plans" }, fb.Directories);
            // Entries come back as bare names without the folder path, in name order.
            Assert.Equal(new[] { "a.JPG", "b.png" }, fb.Files);
        }

        [Fact]
        public void GoingIntoAFileHandsItToTheCallback()
        {
            string chosen = null;
            FileBrowserBase fb = new FileBrowserBase(p => chosen = p);
            fb.IntoDirectory(root);

            // The path names a file, so it is passed to the callback instead of being entered.
            fb.IntoDirectory(Path.Combine(root, "b.png"));

            Assert.Equal(Path.Combine(root, "b.png"), chosen);
            // Choosing a file leaves the current folder where it was.
            Assert.Equal(root, fb.CurrentDirectory);
        }

        [Fact]
        public void ReturnGoesUpOneFolder()
        {
            FileBrowserBase fb = new FileBrowserBase(null);
            fb.IntoDirectory(Path.Combine(root, "plans"));

            // ReturnDirectory reports true when it can step up, and the current folder becomes the
            // parent.
            Assert.True(fb.ReturnDirectory());

            Assert.Equal(root, fb.CurrentDirectory);
        }
    }
}
