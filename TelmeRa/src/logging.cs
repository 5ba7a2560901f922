/*
 * Appends timestamped UTF-8 lines to a log file whose path is a static field, so every instance
 * writes to the same file. Constructing an instance points that path at a dated file in a folder
 * named after the assembly, under the user's documents folder. WriterLine then removes an
 * oversized file, makes sure the folder exists and writes the line while holding an unnamed mutex
 * that serializes this process's threads.
 */
using System;
using System.Text;
using System.Reflection;
using System.Threading;

namespace TelmeRa
{
    public class logging
    {
        private const int LogFileSize = 10485760;
        public logging()
        {
            string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            // The date is read only once here, so an instance kept past midnight goes on writing
            // to the earlier day's file.
            logFilePath = string.Format("{0}\\{1}\\{2}Log.txt", Environment.GetFolderPath(Environment.SpecialFolder.Personal), assemblyName, assemblyName + DateTime.Now.ToString("yyyyMMdd"));
        }


        private void Open()
        {    
            logMutex.WaitOne();
            try
            {
                String directoryName = System.IO.Path.GetDirectoryName(logFilePath);
                if (directoryName != null && directoryName != String.Empty)
                {
                    if (!System.IO.Directory.Exists(directoryName))
                    {
                        System.IO.Directory.CreateDirectory(directoryName);
                    }
                }
            }
            catch
            { }
            logMutex.ReleaseMutex();
        }

        public void WriterLine(string text,bool append=true)
        {
            System.IO.FileInfo logInfo = new System.IO.FileInfo(logFilePath);
            if (logInfo != null)
            {
                try
                {
                    // FileInfo.Length throws when the file does not exist yet, and the empty catch
                    // lets the first write go ahead.
                    if (logInfo.Length > LogFileSize)
                    {
                        System.IO.File.Delete(logFilePath);
                    }
                }
                catch
                {
                }
            }
            // Open takes and releases the mutex by itself before the write below takes it again.
            Open();
            logMutex.WaitOne();
            try
            {
                if (logFilePath != String.Empty)
                {
                    // When append is false, the file's contents are replaced rather than added to.
                    using (System.IO.StreamWriter logWriter = new System.IO.StreamWriter(logFilePath, append, Encoding.UTF8))
                    {
                        text = text + "\r\n";
                        try
                        {
                            if (logWriter != null)
                            {
                                logWriter.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
                            }
                        }
                        catch (Exception ex)
                        {
                            throw (new Exception(ex.Message));
                        }
                    }
                }
            }
            finally
            {
                logMutex.ReleaseMutex();
            }
        }
        private static String logFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\TelmeRaLog.txt";
        private static Mutex logMutex = new Mutex();
    }
}
