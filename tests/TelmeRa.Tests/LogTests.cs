/*
 * The error log as the main window writes it (logging.WriterLine): each line goes, with its time,
 * to the end of the dated file under the documents folder.
 */
using System;
using System.IO;
using System.Threading;
using TelmeRa;
using Xunit;

public class LogTests
{
    [Fact]
    public void LinesAreAppendedWithTheirTimeToTheDatedFile()
    {
        // Documents\TelmeRa\TelmeRa<yyyyMMdd>Log.txt, as the main window's callers find it.
        string file = string.Format("{0}\\TelmeRa\\TelmeRa{1}Log.txt", Environment.GetFolderPath(Environment.SpecialFolder.Personal), DateTime.Now.ToString("yyyyMMdd"));
        // Only a log file this test created is deleted afterwards, so an existing log for the day
        // keeps its entries.
        bool existed = File.Exists(file);
        // The log may already hold lines, so the GUID marks this test's two lines, which are
        // checked as the file's last two.
        string marker = Guid.NewGuid().ToString("N");
        try
        {
            new logging().WriterLine("first " + marker);
            new logging().WriterLine("second " + marker, true);
            string[] lines = File.ReadAllLines(file);
            // Each line starts with the time in the form [yyyy-MM-dd HH:mm:ss], then a space and
            // the message.
            Assert.Matches(@"^\[\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\] first " + marker + "$", lines[lines.Length - 2]);
            Assert.EndsWith("] second " + marker, lines[lines.Length - 1]);
        }
        finally
        {
            if (!existed)
            {
                File.Delete(file);
            }
        }
    }

    [Fact]
    public void AWriteToALockedFileLetsOtherThreadsWriteLater()
    {
        string file = string.Format("{0}\\TelmeRa\\TelmeRa{1}Log.txt", Environment.GetFolderPath(Environment.SpecialFolder.Personal), DateTime.Now.ToString("yyyyMMdd"));
        bool existed = File.Exists(file);
        try
        {
            // FileShare.None blocks any other open of the file, so the logger's write fails, and
            // the IOException reaches the caller.
            using (new FileStream(file, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
            {
                Assert.ThrowsAny<IOException>(() => new logging().WriterLine("locked"));
            }
            // The write runs after the lock is released. If Join did not return within five
            // seconds, the failed write would have left later writers waiting. The thread is a
            // background thread, so a hung one does not keep the test process alive.
            Thread other = new Thread(() => new logging().WriterLine("after"));
            other.IsBackground = true;
            other.Start();
            Assert.True(other.Join(5000));
        }
        finally
        {
            if (!existed)
            {
                File.Delete(file);
            }
        }
    }
}
