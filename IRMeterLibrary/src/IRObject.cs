/*
 * The objects exchanged with the picture control: the kind of file read, the user record (view
 * settings and measuring shapes saved in a .Hir) and the result of a region measurement.
 */
using System.Collections.Generic;
using System.Drawing;
using IRMeterLibrary.IR160struct;
namespace IRMeterLibrary.IRObject
{
    /// <summary>
    /// 读取文件类型
    /// </summary>
    public enum ReadType
    {
        Hir
    }

    /// <summary>
    /// 用户保存的数据: a list left null holds no shape of that kind.
    /// </summary>
    public class ReadUserIRObject
    {
        public IR_UserBasic_Struct IRBaseData;
        public List<IR_Point_Struct> PointListData;
        public List<IR_Line_Struct> LineListData;
        public List<IR_Rect_Struct> RectListData;
        public List<IR_PointToPoint_Struct> PointToPointListData;
    }

    /// <summary>
    /// 区域温度: the extremes and mean of a set of pixels, with the pixels where the extremes lie.
    /// </summary>
    public class IrRectDataObj
    {
        public float MaxTemp;
        public float MinTemp;
        public float AvgTemp;
        public Point MaxTempPoint;
        public Point MinTempPoint;
    }
}
