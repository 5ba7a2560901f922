/*
 * The records of a .rephir report package. The file is a sequence of records, each a fixed-size
 * header marshalled from RPControl or RPPageControls, followed by Length bytes of payload: first
 * cover.xml, then per image its .hir (an Image header) and its page layout (a Page header with no
 * payload). Common.ReadImg reads every header with the size of RPControl, so both headers have the
 * same size (2600 bytes) and keep Id, Length and Name at the same offsets.
 */
using System.Runtime.InteropServices;
using System.Windows;

namespace TelmeRa
{
    /// <summary>
    /// What a record or a dragged item is. Image is 0 and Page is 1: the package records are
    /// written with these numbers.
    /// </summary>
    public enum ControlType
    {
        Image = 0,
        Page = 1,
        TextBox
    }

    /// <summary>
    /// Header of a payload record: the file name, its byte count, the page comment and which
    /// parts of the report page are shown.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct RPControl
    {
        public int Id;
        public int Length;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string Name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string Comment;
        [MarshalAs(UnmanagedType.Bool)]
        public bool IsShowIR;
        [MarshalAs(UnmanagedType.Bool)]
        public bool IsShowVL;
        [MarshalAs(UnmanagedType.Bool)]
        public bool IsShowInfo;
        [MarshalAs(UnmanagedType.Bool)]
        public bool IsShowData;
        [MarshalAs(UnmanagedType.Bool)]
        public bool IsShowComment;
        [MarshalAs(UnmanagedType.Bool)]
        public bool IsShowFuse;
    }

    /// <summary>
    /// Layout record of the report page of the image Name: the rectangle of each of its six items,
    /// at index key - 1. It carries no payload.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct RPPageControls
    {
        public int Id;
        public int Length;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string Name;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public RPPageControlXY[] controlXY;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1832)]
        public byte[] Reserved;
    }

    /// <summary>
    /// The rectangle of one report page item, Id 1 to 6.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RPPageControlXY
    {
        public int Id;
        public Rect coordinate;
    }
}
