/*
 * Reads an infrared image file whose last four bytes hold the file offset of its header. OpenImage
 * marshals the header struct from that offset, fills default overlay zooms for files that left
 * them as 0 or 65535, and then moves readOffset just past the header so derived classes can read
 * the sections that follow; it returns false, instead, for a file that is no such image (no trailer
 * pointing at a header, a zero size, or sections that overrun the file). The protected helpers pull raw byte ranges through irFileInfo and turn
 * them into a bitmap, sound bytes or custom data. irFileInfo is set only in OpenImage, so it must
 * be called before any helper.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
namespace IRMeterLibrary
{
    public class Base_Irimage_data
    {
        public bool OpenImage(string path)
        {
            filePath = path;
            // The name is the text after the last backslash; with no backslash LastIndexOf gives
            // -1, so the whole path is kept.
            filename = path.Substring(path.LastIndexOf("\\") + 1);
            irFileInfo = new IrFileInfo(path);

            //初始化的数据实际是文件的长度减去4  文件长度减去4表示 标记数据 存储了数据结构的开始位置
            //减去4 就是倒数第 4，3，2，1
            // A file too short for a trailer and header, or whose trailer points outside it, is
            // not a .Hir.
            int length = irFileInfo.FileLength;
            int headsize = Marshal.SizeOf(typeof(IR160struct.File_Para_t));
            if (length < 4 + headsize)
                return false;
            byte[] trailer = irFileInfo.file2byte(irFileInfo.FileLength - 4, 4);
            // BitConverter reads the four bytes in the machine's byte order.
            Int32 headerOffset = BitConverter.ToInt32(trailer, 0);
            if (headerOffset < 0 || headerOffset > length - 4 - headsize)
                return false;
            readOffset = headerOffset;
            //headdata包含所有的图像信息
            headdata = (IR160struct.File_Para_t)BytesToStruct(typeof(IR160struct.File_Para_t), readOffset);
            // The header must give a size and sections that fit between it and the trailer.
            IR160struct.File_Para_t h = headdata;
            if (h.IR_Width == 0 || h.IR_Height == 0 || h.IR_Data_Len < (long)h.IR_Width * h.IR_Height * 2 || h.Visible_Len < 0 || h.Sound_Len < 0 || h.User_Len < 0 || h.Text_Len < 0
                || (long)headerOffset + headsize + h.IR_Data_Len + h.Visible_Len + h.Sound_Len + h.User_Len + h.Text_Len > length - 4)
                return false;
            // Defaults are written into headdata before the offset moves, so any later reader and
            // isMerge see the filled zoom values.
            possOldIRFile();
            // readOffset now points just past the header; for example, a header at 1000 with a
            // 200-byte struct leaves it at 1200.
            readOffset += Marshal.SizeOf(headdata);
            return true;
        }


        /// <summary>
        /// 打开文件的全路径
        /// </summary>
        public string FilePath
        {
            get
            {
                return this.filePath;
            }
        }

        public string FileName
        {
            get { return this.filename; }
        }
        /// <summary>
        /// 图片信息
        /// </summary>
        public IR160struct.File_Para_t FilePara
        {
            get
            {
                return this.headdata;
            }
            set
            {
                this.headdata = value;
            }
        }

        public Base_Irimage_data() { }
        protected string filename;
        /// <summary>
        /// Running file offset shared with derived classes.
        /// </summary>
        protected int readOffset;
        protected IR160struct.File_Para_t headdata;

        protected string filePath;

        protected IRMeterLibrary.IRObject.ReadType filetype = IRObject.ReadType.Hir;
        public IRMeterLibrary.IRObject.ReadType ReadFileType
        {
            get
            {
                return filetype;
            }
            set
            {
                filetype = value;
            }
        }
        /// <summary>
        /// Reads exactly the struct's marshalled size from startnum, copies it into unmanaged
        /// memory and builds the struct from there; finally frees that memory even if marshalling
        /// throws.
        /// </summary>
        protected Object BytesToStruct(Type strcutType, int startnum)
        {

            int size = Marshal.SizeOf(strcutType);
            byte[] bytes = irFileInfo.file2byte(startnum, size);
            IntPtr dataHandle = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(bytes, 0, dataHandle, size);
                return Marshal.PtrToStructure(dataHandle, strcutType);
            }
            finally
            {
                Marshal.FreeHGlobal(dataHandle);
            }
        }



        protected byte[] SoundFile(int startnum, int length)
        {
            return irFileInfo.file2byte(startnum, length);
        }

        protected Bitmap DealVisibleLightImage(int startnum, int length)
        {
            byte[] bytes = irFileInfo.file2byte(startnum, length);


            MemoryStream memStream = new MemoryStream(bytes);
            // The stream stays open, because a GDI+ Bitmap reads from its source stream for its
            // whole lifetime.
            return new Bitmap(memStream);
        }

        protected byte[] CustomData(int startnum, int length)
        {
            return irFileInfo.file2byte(startnum, length);
        }
        protected ushort getShort(byte[] bytes, int startindex)
        {
            return BitConverter.ToUInt16(bytes, startindex);
        }

        protected IrFileInfo irFileInfo;

        /// <summary>
        /// 是否合并过
        /// </summary>
        public bool isMerge
        {
            get
            {
                // A zoom of 0 or 65535 in either field counts as unset, so the image is reported
                // as not merged.
                if (headdata.Mix_IR_Zoom == 0 || headdata.Mix_Visible_Zoom == 0 || headdata.Mix_IR_Zoom == ushort.MaxValue || headdata.Mix_Visible_Zoom == ushort.MaxValue)
                {

                    return false;
                }
                else
                {

                    return true;
                }
            }
        }

        private void possOldIRFile()
        {
            // Uses the same unset test as isMerge; only 160x120, 384x288 and 80x80 sensors get
            // defaults, and other sizes keep their stored values.
            if (headdata.Mix_IR_Zoom == 0 || headdata.Mix_Visible_Zoom == 0 || headdata.Mix_IR_Zoom == ushort.MaxValue || headdata.Mix_Visible_Zoom == ushort.MaxValue)
            {
                if (headdata.IR_Width == 160 && headdata.IR_Height == 120)
                {
                    headdata.Mix_IR_Zoom = 400;
                    headdata.Mix_Visible_Zoom = 146;

                }
                else if (headdata.IR_Width == 384 && headdata.IR_Height == 288)
                {
                    headdata.Mix_IR_Zoom = 200;
                    headdata.Mix_Visible_Zoom = 220;
                }
                else if (headdata.IR_Width == 80 && headdata.IR_Height == 80)
                {
                    headdata.Mix_IR_Zoom = 800;
                    headdata.Mix_Visible_Zoom = 125;
                }
            }
        }

        /// <summary>
        /// 更新合并参数
        /// </summary>
        /// <param name="dist"></param>
        protected void updataMixParm(int dist)
        {
            // Only an unmerged header at distance 200 changes, to 4 and 120 for both sensor sizes;
            // every other distance or size leaves it as it is.
            if (!isMerge)
            {
                if (headdata.IR_Width == 160 && headdata.IR_Height == 120)
                {
                    switch (dist)
                    {
                        case 50: break;
                        case 100: break;
                        case 200: headdata.Mix_IR_Zoom = 4; headdata.Mix_Visible_Zoom = 120; break;
                        case 300: break;
                    }
                }
                else if (headdata.IR_Width == 384 && headdata.IR_Height == 288)
                {
                    switch (dist)
                    {
                        case 50: break;
                        case 100: break;
                        case 200: headdata.Mix_IR_Zoom = 4; headdata.Mix_Visible_Zoom = 120; break;
                        case 300: break;
                    }
                }
            }
        }
        public string byte2str(byte[] bytes)
        {
            string text = Encoding.GetEncoding("us-ascii", EncoderFallback.ReplacementFallback, new DecoderReplacementFallback("")).GetString(bytes);
            // ASCII decoding drops bytes above 127 and the NUL padding is removed, for example
            // "AB\0\0" becomes "AB"; a real '?' in the text stays.
            text = text.Replace("\0", "");
            return text;
        }
    }
}
