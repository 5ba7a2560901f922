/*
 * The browsed folder's list model: PhotoList scans a folder by extension, and ImageManage steps the
 * editor through the listed images, wrapping at both ends.
 */
using System;
using System.IO;
using System.Linq;
using TelmeRa;
using Xunit;

public class FileListTests
{
    [Fact]
    public void TheBrowsedImagesAreScannedByExtensionAndSteppedThroughInACircle()
    {
        string folder = Path.Combine(Path.GetTempPath(), "telmera-browse-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        try
        {
            // Empty files are enough, because the list is chosen by extension alone. The .txt file
            // is the one that must be left out.
            foreach (string name in new[] { "c.vir", "b.Hir", "a.Hir", "d.jpg", "notes.txt" })
            {
                File.WriteAllText(Path.Combine(folder, name), "");
            }
            PhotoList list = new PhotoList(folder);
            string[] found = list.Select(f => Path.GetFileName(f.Path)).ToArray();
            Assert.Equal("d.jpg", found[0]);
            // Only the group position of the two .Hir files is fixed. Their order between
            // themselves is not, so they are sorted before the comparison.
            Assert.Equal(new[] { "a.Hir", "b.Hir" }, found.Skip(1).Take(2).OrderBy(n => n));
            Assert.Equal("c.vir", found[3]);
            Assert.Equal(4, found.Length);
            // Assigning the same folder to Path again must still leave four entries, not a doubled
            // list.
            list.Path = folder;
            Assert.Equal(4, list.Count);

            // ImageManage is static, so its list is cleared here and again in finally to keep
            // other tests from seeing these entries.
            ImageManage.FileList.Clear();
            for (int i = 1; i <= 3; i++)
            {
                ImageManage.FileList.Add(new IRImageFile { Index = i, Path = "IR_" + i + ".hir" });
            }
            // Indexes run from 1 to 3. Next from the last wraps to 1, previous from the first
            // wraps to 3, and from the middle the step is plain.
            ImageManage.SelectIndex = 3;
            Assert.Equal(1, ImageManage.GetNextIndex());
            ImageManage.SelectIndex = 1;
            Assert.Equal(3, ImageManage.GetPreIndex());
            ImageManage.SelectIndex = 2;
            Assert.Equal(3, ImageManage.GetNextIndex());
        }
        finally
        {
            ImageManage.FileList.Clear();
            Directory.Delete(folder, true);
        }
    }
}
