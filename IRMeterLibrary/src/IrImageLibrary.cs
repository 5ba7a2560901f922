/*
 * Opens, measures and saves .Hir files. Layout of a .Hir (all numbers little-endian):
 *
 *   0               preview: a complete JPEG of the image as drawn, so any viewer opens the file
 *   H               File_Para_t (marshalled, Pack = 1); its *_Len fields give the sections below
 *   H + header      infrared: IR_Header_t, then W × H UInt16 AD values, row by row   (IR_Data_Len)
 *                   visible-light photo, JPEG                                        (Visible_Len, 0 = none)
 *                   sound, WAV (44-byte RIFF header, 16-bit PCM)                     (Sound_Len, 0 = none)
 *                   user record: IR_UserBasic_Struct, then for points, lines,
 *                   rectangles and point pairs in turn an Int32 count and that many
 *                   IR_Point/Line/Rect/PointToPoint_Struct                           (User_Len, 0 = none)
 *                   text annotation, UTF-8                                           (Text_Len, 0 = none)
 *   length − 4      Int32 H
 *
 * OpenImage keeps every section in memory, so SaveAs rewrites the whole file, the open one too,
 * with a new preview and user record.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using IRMeterLibrary.IR160struct;
using IRMeterLibrary.IRObject;
namespace IRMeterLibrary
{
    public class IrImageLibrary : Irimage_data
    {
        private Bitmap visibleImage;
        private byte[] visibleBytes;
        private byte[] audio;
        private ReadUserIRObject userObject;
        private string userStr;

        /// <summary>
        /// 打开图片: reads every section, sets the setup from the header and the automatic
        /// palette window, renders (raising IrBimapUpdata) and raises IrOpenEvent. False when the
        /// file is no .Hir.
        /// </summary>
        public new bool OpenImage(string path)
        {
            CloseImage();
            int hsize = Marshal.SizeOf(typeof(IR_Header_t));
            if (!base.OpenImage(path) || headdata.IR_Data_Len != hsize + headdata.IR_Width * headdata.IR_Height * 2)
            {
                headdata = new File_Para_t();
                return false;
            }
            int pos = readOffset;
            irHeader = (IR_Header_t)BytesToStruct(typeof(IR_Header_t), pos);
            byte[] frame = irFileInfo.file2byte(pos + hsize, headdata.IR_Data_Len - hsize);
            pos += headdata.IR_Data_Len;
            if (headdata.Visible_Len > 0)
            {
                visibleBytes = CustomData(pos, headdata.Visible_Len);
                visibleImage = DealVisibleLightImage(pos, headdata.Visible_Len);
            }
            pos += headdata.Visible_Len;
            if (headdata.Sound_Len > 0)
                audio = SoundFile(pos, headdata.Sound_Len);
            pos += headdata.Sound_Len;
            if (headdata.User_Len > 0)
                userObject = ReadUser(pos, pos + headdata.User_Len);
            pos += headdata.User_Len;
            userStr = headdata.Text_Len > 0 ? Encoding.UTF8.GetString(CustomData(pos, headdata.Text_Len)) : "";
            setup = new _IR_Para_Setup
            {
                Emiss = irHeader.Emiss == 0 ? 1 : irHeader.Emiss / 100f,
                Env = irHeader.Env == 0 ? 0 : irHeader.Env / 10f - 100,
                Reflec = irHeader.Ref_Temp == 0 ? 0 : irHeader.Ref_Temp / 10f - 100,
                Humid = irHeader.Humid / 100f,
                Dist = irHeader.Dist / 10f,
                Offset = irHeader.Offset / 10f,
            };
            fileHandle++;
            // The stored frame is taken as a camera frame is.
            AdToBmp(frame);
            OnOpen();
            return true;
        }

        /// <summary>
        /// 关闭图片: drops the frame and sections; bitmaps already handed out stay with their
        /// owners.
        /// </summary>
        public void CloseImage()
        {
            adData = null;
            irImage = null;
            irHeader = new IR_Header_t();
            setup = new _IR_Para_Setup { Emiss = 1 };
            DefaultLevel_Span();
            visibleImage = null;
            visibleBytes = null;
            audio = null;
            userObject = null;
            userStr = null;
        }

        /// <summary>
        /// 另存为: writes the whole file to path (which may be the open file) with drawImage as
        /// the preview, the current header with the current setup, the frame, the photo, sound and
        /// text as opened, and userData as the user record, its UserImageType set to showType.
        /// Returns 0 on success.
        /// </summary>
        public int SaveAs(string path, Bitmap drawImage, ReadUserIRObject userData, int showType)
        {
            try
            {
                if (adData == null)
                    return 1;
                if (userData != null)
                    userData.IRBaseData.UserImageType = (ushort)showType;
                MemoryStream ms = new MemoryStream();
                (drawImage ?? irImage).Save(ms, ImageFormat.Jpeg);
                int preview = (int)ms.Length;
                byte[] user = WriteUser(userData);
                byte[] text = Encoding.UTF8.GetBytes(userStr ?? "");
                File_Para_t fp = headdata;
                fp.IR_Width = (ushort)adWidth;
                fp.IR_Height = (ushort)adHeight;
                if (fp.Flag == null)
                    fp.Flag = new byte[16];
                if (string.IsNullOrEmpty(fp.Save_Time))
                    fp.Save_Time = DateTime.Now.ToString("yyyyMMddHHmmss");
                fp.IR_Data_Len = Marshal.SizeOf(typeof(IR_Header_t)) + adData.Length * 2;
                fp.Visible_Len = visibleBytes == null ? 0 : visibleBytes.Length;
                fp.Sound_Len = audio == null ? 0 : audio.Length;
                fp.User_Len = user.Length;
                fp.Text_Len = text.Length;
                // The header takes the setup the temperatures are measured with, so the file
                // reopens with the same temperatures.
                irHeader.Emiss = (ushort)Math.Round(setup.Emiss * 100);
                irHeader.Env = setup.Env == 0 ? 0 : (int)Math.Round((setup.Env + 100) * 10);
                irHeader.Ref_Temp = setup.Reflec == 0 ? 0 : (int)Math.Round((setup.Reflec + 100) * 10);
                irHeader.Humid = (ushort)Math.Round(setup.Humid * 100);
                irHeader.Dist = (ushort)Math.Round(setup.Dist * 10);
                irHeader.Offset = (short)Math.Round(setup.Offset * 10);
                Write(ms, StructToBytes(fp));
                Write(ms, StructToBytes(irHeader));
                foreach (ushort v in adData)
                    Write(ms, BitConverter.GetBytes(v));
                Write(ms, visibleBytes);
                Write(ms, audio);
                Write(ms, user);
                Write(ms, text);
                Write(ms, BitConverter.GetBytes(preview));
                File.WriteAllBytes(path, ms.ToArray());
                if (userData != null)
                    userObject = userData;
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 红外头 of the open file.
        /// </summary>
        public IR_Header_t IRHeader
        {
            get { return irHeader; }
        }

        /// <summary>
        /// 可见光图片, or null; the caller owns it.
        /// </summary>
        public Bitmap VisibleImage
        {
            get { return visibleImage; }
        }

        /// <summary>
        /// 用户保存的数据, or null when the file holds none.
        /// </summary>
        public ReadUserIRObject getUserSaveObject()
        {
            return userObject;
        }

        /// <summary>
        /// 声音: the WAV bytes, or null.
        /// </summary>
        public byte[] AudioFile
        {
            get { return audio; }
        }

        /// <summary>
        /// 文字注释, "" when there is none.
        /// </summary>
        public string getUserStr
        {
            get { return userStr; }
        }

        /// <summary>
        /// Whether the infrared section holds temperatures instead of AD values; this library's
        /// files always hold AD values (temperature library 0).
        /// </summary>
        public bool EnableIrMapTemp
        {
            get { return false; }
        }

        /// <summary>
        /// Reads the user record between start and end.
        /// </summary>
        private ReadUserIRObject ReadUser(int start, int end)
        {
            ReadUserIRObject u = new ReadUserIRObject();
            u.IRBaseData = (IR_UserBasic_Struct)BytesToStruct(typeof(IR_UserBasic_Struct), start);
            start += Marshal.SizeOf(typeof(IR_UserBasic_Struct));
            u.PointListData = ReadList<IR_Point_Struct>(ref start, end);
            u.LineListData = ReadList<IR_Line_Struct>(ref start, end);
            u.RectListData = ReadList<IR_Rect_Struct>(ref start, end);
            u.PointToPointListData = ReadList<IR_PointToPoint_Struct>(ref start, end);
            return u;
        }

        /// <summary>
        /// An Int32 count and that many structs; null for a count of 0.
        /// </summary>
        private List<T> ReadList<T>(ref int pos, int end)
        {
            int count = BitConverter.ToInt32(irFileInfo.file2byte(pos, 4), 0);
            int size = Marshal.SizeOf(typeof(T));
            pos += 4;
            if (count < 0 || (long)count * size > end - pos)
                throw new InvalidDataException("User record overruns its section");
            if (count == 0)
                return null;
            List<T> list = new List<T>();
            for (int i = 0; i < count; i++, pos += size)
                list.Add((T)BytesToStruct(typeof(T), pos));
            return list;
        }

        private byte[] WriteUser(ReadUserIRObject u)
        {
            if (u == null)
                return new byte[0];
            MemoryStream ms = new MemoryStream();
            Write(ms, StructToBytes(u.IRBaseData));
            WriteList(ms, u.PointListData);
            WriteList(ms, u.LineListData);
            WriteList(ms, u.RectListData);
            WriteList(ms, u.PointToPointListData);
            return ms.ToArray();
        }

        private void WriteList<T>(MemoryStream ms, List<T> list)
        {
            Write(ms, BitConverter.GetBytes(list == null ? 0 : list.Count));
            if (list != null)
                foreach (T item in list)
                    Write(ms, StructToBytes(item));
        }

        private static void Write(MemoryStream ms, byte[] bytes)
        {
            if (bytes != null)
                ms.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// The marshalled bytes of a struct, the inverse of BytesToStruct.
        /// </summary>
        private static byte[] StructToBytes(object value)
        {
            int size = Marshal.SizeOf(value);
            byte[] bytes = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(value, ptr, false);
                Marshal.Copy(ptr, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return bytes;
        }
    }
}
