/*
 * Keeps static, shared lists of image files and folders plus a 1-based current position, and steps
 * that position forward and back with wraparound.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Forms;

namespace TelmeRa
{
    public static class ImageManage
    {
        public static List<IRImageFile> FileList = new List<IRImageFile>();
        public static List<IRFold> LstFoldList = new List<IRFold>();
        /// <summary>
        /// 当前图片序号
        /// </summary>
        public static int SelectIndex = 0;
        /// <summary>
        /// 下一张图序号
        /// </summary>
        /// <returns></returns>
        public static int GetNextIndex()
        {           
            // With Count 3 and SelectIndex 3, SelectIndex becomes 4 and 1 is returned; only the
            // returned value wraps, and the field keeps 4.
            int num = ++SelectIndex;
            return ((num > FileList.Count) ? 1 : num);
        }
        /// <summary>
        /// 获取前一张图片序号
        /// </summary>
        /// <returns></returns>
        public static int GetPreIndex()
        {     
            // SelectIndex 1 becomes 0 and Count is returned; with an empty list this returns 0.
            int num = --SelectIndex;
            return ((num < 1) ? FileList.Count : num);
        }

    }
    /// <summary>
    /// One image entry, holding its position, its absolute path and the ImageControl attached to
    /// it.
    /// </summary>
    public class IRImageFile
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 文件绝对路径
        /// </summary>
        public string Path { get; set; }
        public ImageControl ImgControl;
        public IRImageFile()
        {
            
        }

    }
    public class IRFold
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public IRFold()
        {

        }
    }
}
