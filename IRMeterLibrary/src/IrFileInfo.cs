/*
 * Random-access reads from a file on disk. Every read opens the file, reads and closes it again
 * (sharing read and write), so the file is never kept locked: SaveAs may rewrite the open file.
 */
using System;
using System.IO;
namespace IRMeterLibrary
{
    public class IrFileInfo
    {
        private readonly string path;

        public IrFileInfo(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// 文件长度 (bytes)
        /// </summary>
        public int FileLength
        {
            get { return (int)new FileInfo(path).Length; }
        }

        /// <summary>
        /// Returns exactly length bytes from the absolute offset start; a range outside the file
        /// throws, so a caller never gets fewer bytes than it asked for.
        /// </summary>
        public byte[] file2byte(int start, int length)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                if (start < 0 || length < 0 || (long)start + length > fs.Length)
                    throw new EndOfStreamException("Range " + start + "+" + length + " lies outside " + path);
                byte[] bytes = new byte[length];
                fs.Seek(start, SeekOrigin.Begin);
                int read = 0;
                while (read < length)
                {
                    int n = fs.Read(bytes, read, length - read);
                    if (n <= 0)
                        throw new EndOfStreamException(path);
                    read += n;
                }
                return bytes;
            }
        }
    }
}
