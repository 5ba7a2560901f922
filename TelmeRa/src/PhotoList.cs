/*
 * Builds an observable list of image files from one folder. Setting Directory or Path, or using a
 * constructor with an argument, rescans the folder. The scan adds every .jpg, .Hir, .Rephir and
 * .vir file, grouped in that extension order.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;

namespace TelmeRa
{
    public class ImageFile
    {
        private string _path;
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        private Uri _uri;
        public Uri Uri
        {
            get { return _uri; }
            set { _uri = value; }
        }

        public ImageFile(String path)
        {
            _path = path;
            // Uri needs an absolute path, and a relative one throws UriFormatException; the
            // FullName values passed by Update are always absolute.
            _uri = new Uri(_path);
        }

        public override string ToString()
        {
            return Path;
        }
    }
    public class PhotoList : ObservableCollection<ImageFile>
    {
        private DirectoryInfo _directory;
        public DirectoryInfo Directory
        {
            get { return _directory; }
            set
            {
                _directory = value;
                // Update clears the earlier scan's items first, so only this folder's files stay.
                Update();
            }
        }

        public string Path
        {
            // After the parameterless constructor, _directory stays null until Directory or Path
            // is set, and reading this then throws.
            get { return _directory.FullName; }
            set
            {
                _directory = new DirectoryInfo(value);
                Update();
            }
        }

        public PhotoList()
        {
        }

        public PhotoList(DirectoryInfo directory)
        {
            _directory = directory;
            Update();
        }
        public PhotoList(String path)
            : this(new DirectoryInfo(path))
        {
        }

        private void Update()
        {
            // Refresh re-reads the folder from disk, so files added since the DirectoryInfo was
            // created are seen.
            _directory.Refresh();
            Clear();
            // Windows matches these patterns without regard to case. A three-letter extension
            // pattern such as *.jpg also matches longer extensions that begin with it, such as
            // .jpeg. Each Add raises CollectionChanged.
            foreach (FileInfo file in _directory.GetFiles("*" + Common.FileJpg))
            {
                Add(new ImageFile(file.FullName));
            }

            foreach (FileInfo file in _directory.GetFiles("*" + ".Hir"))
            {
                Add(new ImageFile(file.FullName));
            }

            foreach (FileInfo file in _directory.GetFiles("*" + ".Rephir"))
            {
                Add(new ImageFile(file.FullName));
            }

            foreach (FileInfo file in _directory.GetFiles("*" + Common.FileVideo))
            {
                Add(new ImageFile(file.FullName));
            }
        }

    }
}
