/*
 * The fixed-size records of a .Hir file (layout in IrImageLibrary), marshalled byte for byte with
 * Pack = 1, and the whole-image measurement setup. Temperatures stored as integers use the
 * protocol encoding (°C + 100) × 10; emissivity and humidity stored as integers are percent.
 */
using System.Runtime.InteropServices;
namespace IRMeterLibrary.IR160struct
{
    /// <summary>
    /// 文件信息: the file header at the offset held by the trailer; it gives the thermal size, the
    /// blend calibration and the length of every section that follows it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct File_Para_t
    {
        /// <summary>ASCII product tag, NUL padded.</summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] Flag;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Serial_Num;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string Version;
        /// <summary>Capture time, "yyyyMMddHHmmss".</summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string Save_Time;
        public ushort IR_Width;
        public ushort IR_Height;
        /// <summary>Blend zooms in percent; 0 or 65535 means unset.</summary>
        public ushort Mix_IR_Zoom;
        public ushort Mix_Visible_Zoom;
        public short Mix_IR_Hor_Offset;
        public short Mix_IR_Ver_Offset;
        public short Mix_Visible_Hor_Offset;
        public short Mix_Visible_Ver_Offset;
        /// <summary>Section lengths in bytes, in file order: infrared, visible JPEG, WAV sound, user record, text.</summary>
        public int IR_Data_Len;
        public int Visible_Len;
        public int Sound_Len;
        public int User_Len;
        public int Text_Len;
    }

    /// <summary>
    /// 红外头: capture parameters at the start of the infrared section.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IR_Header_t
    {
        /// <summary>Temperature library; 0 is the protocol one, AD = (T + 100) × 10.</summary>
        public ushort templibtype;
        /// <summary>Palette window in AD (index = (AD − level) · 255 / span); the automatic window is the image's own AD range.</summary>
        public int FPGA_Level;
        public int FPGA_Span;
        /// <summary>Emissivity in percent.</summary>
        public ushort Emiss;
        /// <summary>Ambient and reflected temperature, (°C + 100) × 10; 0 means not set.</summary>
        public int Env;
        public int Ref_Temp;
        /// <summary>Relative humidity in percent; 0 means not set.</summary>
        public ushort Humid;
        /// <summary>Distance in 0.1 m.</summary>
        public ushort Dist;
        /// <summary>Temperature offset in 0.1 °C.</summary>
        public short Offset;
    }

    /// <summary>
    /// 图像测温参数: the whole-image measurement setup (not stored as such in the file).
    /// </summary>
    public struct _IR_Para_Setup
    {
        /// <summary>0..1</summary>
        public float Emiss;
        /// <summary>°C</summary>
        public float Env;
        /// <summary>fraction 0..1</summary>
        public float Humid;
        /// <summary>°C</summary>
        public float Reflec;
        /// <summary>m, 0..4095</summary>
        public float Dist;
        /// <summary>°C, −100..100</summary>
        public float Offset;
    }

    /// <summary>
    /// 用户基本设置: the per-file view settings at the start of the user record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IR_UserBasic_Struct
    {
        public ushort UserImageType;
        public float MaxTemp;
        public float MinTemp;
        public ushort UserColor;
        public int UserLevel;
        public int UserSpan;
        /// <summary>0 = shown.</summary>
        public byte ShowMax;
        public byte ShowMin;
        public float IrUserOfficeX;
        public float IrUserOfficeY;
        public short ShowDataType;
        public ushort VersionCode;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IR_Point_Struct
    {
        public ushort ID;
        public byte Lock;
        public byte ShowPoint;
        public float PointX;
        public float PointY;
        public float Temp;
        public int Eess;
        public int Offset;
        public float Dist;
        public float Env;
        public float humd;
        public float Reflec;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IR_Line_Struct
    {
        public ushort ID;
        public ushort Lock;
        public float StartPointX;
        public float StartPointY;
        public float EndPointX;
        public float EndPointY;
        public float MaxTemp;
        public float MinTemp;
        public float AvgTemp;
        public byte ShowMark;
        public byte ShowAvg;
        public byte ShowMax;
        public byte ShowMin;
        public int Eess;
        public int Offset;
        public float Dist;
        public float Env;
        public float humd;
        public float Reflec;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IR_Rect_Struct
    {
        public ushort ID;
        public ushort Lock;
        public float Left;
        public float Top;
        public float Right;
        public float Bottom;
        public float MaxTemp;
        public float MinTemp;
        public float AvgTemp;
        public byte ShowMark;
        public byte ShowAvg;
        public byte ShowMax;
        public byte ShowMin;
        public int Eess;
        public int Offset;
        public float Dist;
        public float Env;
        public float humd;
        public float Reflec;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IR_PointToPoint_Struct
    {
        public ushort ID;
        public ushort Lock;
        public float StartPointX;
        public float StartPointY;
        public float EndPointX;
        public float EndPointY;
        public float PointATemp;
        public float PointBTemp;
        public float DeltaTemp;
        public byte ShowMark;
        public byte showPointA;
        public byte showPointB;
        public byte showDelta;
        public int Eess;
        public int Offset;
        public float Dist;
        public float Env;
        public float humd;
        public float Reflec;
    }
}
