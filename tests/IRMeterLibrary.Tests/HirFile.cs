/*
 * Test helper: writes small .Hir files byte by byte after the layout in IrImageLibrary's top
 * comment, independently of the library's writer.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using IRMeterLibrary.IR160struct;

static class HirFile
{
    /// <summary>The folder of the test files, one for each test assembly.</summary>
    public static readonly string Dir = Path.Combine(Path.GetTempPath(), typeof(HirFile).Assembly.GetName().Name);

    /// <summary>
    /// A w × h frame whose AD value is ad(x, y), with the given header and optional sections; the
    /// user record is left empty. Returns the path of a new file in Dir.
    /// </summary>
    public static string Write(int w, int h, Func<int, int, int> ad, IR_Header_t header, byte[] visible = null, byte[] wav = null, string text = null)
    {
        MemoryStream ms = new MemoryStream();
        using (Bitmap preview = new Bitmap(w, h))
            preview.Save(ms, ImageFormat.Jpeg);
        int offset = (int)ms.Length;
        byte[] txt = Encoding.UTF8.GetBytes(text ?? "");
        File_Para_t fp = new File_Para_t
        {
            Flag = new byte[16], Serial_Num = "SN1", Version = "1.0", Save_Time = "20240102030405",
            IR_Width = (ushort)w, IR_Height = (ushort)h,
            IR_Data_Len = Marshal.SizeOf(typeof(IR_Header_t)) + w * h * 2,
            Visible_Len = visible == null ? 0 : visible.Length, Sound_Len = wav == null ? 0 : wav.Length, Text_Len = txt.Length,
        };
        Put(ms, Bytes(fp));
        Put(ms, Bytes(header));
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
                Put(ms, BitConverter.GetBytes((ushort)ad(x, y)));
        Put(ms, visible);
        Put(ms, wav);
        Put(ms, txt);
        Put(ms, BitConverter.GetBytes(offset));
        Directory.CreateDirectory(Dir);
        string path = Path.Combine(Dir, Guid.NewGuid() + ".Hir");
        File.WriteAllBytes(path, ms.ToArray());
        return path;
    }

    /// <summary>
    /// A small JPEG of one colour.
    /// </summary>
    public static byte[] Jpeg(int w, int h)
    {
        MemoryStream ms = new MemoryStream();
        using (Bitmap b = new Bitmap(w, h))
        {
            using (Graphics g = Graphics.FromImage(b))
                g.Clear(Color.Green);
            b.Save(ms, ImageFormat.Jpeg);
        }
        return ms.ToArray();
    }

    public static byte[] Bytes(object value)
    {
        byte[] bytes = new byte[Marshal.SizeOf(value)];
        IntPtr p = Marshal.AllocHGlobal(bytes.Length);
        Marshal.StructureToPtr(value, p, false);
        Marshal.Copy(p, bytes, 0, bytes.Length);
        Marshal.FreeHGlobal(p);
        return bytes;
    }

    static void Put(MemoryStream ms, byte[] b)
    {
        if (b != null)
            ms.Write(b, 0, b.Length);
    }
}
