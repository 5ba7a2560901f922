/*
 * Watches folders for *.Hir files and reports each one's full path through FileChange when it is
 * created, changed or renamed. Add starts a thread per folder. That thread's Run sets up a
 * FileSystemWatcher and stores it in fileWatchers, which keeps the watcher referenced after the
 * thread ends. Its events arrive on thread-pool threads, not the UI thread.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace TelmeRa
{
    public class FileWatch
    {
        public delegate void FileChangHandle(string Path);
        public event FileChangHandle FileChange;
        public List<Thread> fileWatchThread = new List<Thread>();
        private List<FileSystemWatcher> fileWatchers = new List<FileSystemWatcher>();
        public FileWatch()
        {

        }
        public void Add(string Path)
        {
            Thread myThread = new Thread(new ParameterizedThreadStart(Run));
            // The name uses the count before the add, so the first folder's thread is Thread0.
            myThread.Name = "Thread" + fileWatchThread.Count.ToString();
            myThread.Start(Path);   
            fileWatchThread.Add(myThread);
        }
        private void Run(object obj)
        {
            FileSystemWatcher fileWatcher = new FileSystemWatcher();
            fileWatcher.Path = obj.ToString();
            fileWatcher.NotifyFilter = (NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess);
            fileWatcher.Filter = "*.Hir";
            fileWatcher.Changed += new FileSystemEventHandler(OnChanged);
            fileWatcher.Created += new FileSystemEventHandler(OnChanged); 
            // RenamedEventArgs derives from FileSystemEventArgs, so OnChanged also handles renames
            // and reports the new path.
            fileWatcher.Renamed += new RenamedEventHandler(OnChanged);
            fileWatcher.EnableRaisingEvents = true;
            lock (fileWatchers)
            {
                fileWatchers.Add(fileWatcher);
            }
        }
        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            if (FileChange != null)
                FileChange(e.FullPath);
        }
          
    }
}
