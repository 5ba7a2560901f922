/*
 * Tests of the .Hir library: one per use (open and measure, save and read back, live frame,
 * palette and level/span), then the rules they rest on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using IRMeterLibrary;
using IRMeterLibrary.IR160struct;
using IRMeterLibrary.IRObject;
using Xunit;

/// <summary>
/// xUnit creates a new instance of this class for each test, so each test starts with the folder
/// present and ends with it deleted.
/// </summary>
public class HirTests : IDisposable
{
    public HirTests()
    {
        Directory.CreateDirectory(HirFile.Dir);
    }

    public void Dispose()
    {
        // The recursive delete removes every file that HirFile.Write put into the folder during
        // the test.
        Directory.Delete(HirFile.Dir, true);
    }

    /// <summary>AD = 1200 + 10·x + y: 20 °C at (0,0), rising 1 °C per column, 0.1 °C per row.</summary>
    static int Ramp(int x, int y)
    {
        // For example, (7, 5) gives 1275, which is 27.5 °C under AD = (T + 100) × 10, the warmest
        // pixel of an 8 × 6 frame.
        return 1200 + 10 * x + y;
    }

    /// <summary>
    /// Only Emiss is set, to 100, read as ε = 1; all other header fields are zero.
    /// </summary>
    static readonly IR_Header_t Bb = new IR_Header_t { Emiss = 100 };

    static void Near(float expected, float actual)
    {
        // A tolerance of ±0.01 °C allows for float rounding in the temperature formulas.
        Assert.InRange(actual, expected - 0.01f, expected + 0.01f);
    }

    [Fact]
    public void OpenReadsTemperaturesSectionsAndRaisesEventsInside()
    {
        // The header stores scaled integers: Emiss 95 → 0.95; Env 1250 and Ref_Temp 1200 → 25 and
        // 20 °C through the AD formula; Humid 60 → 0.6; Dist 25 → 2.5; Offset 5 → 0.5.
        IR_Header_t hdr = new IR_Header_t { Emiss = 95, Env = 1250, Ref_Temp = 1200, Humid = 60, Dist = 25, Offset = 5 };
        // The file has all optional sections: a 16 × 12 photo, 50 bytes of sound, and text with a
        // non-ASCII character to check the UTF-8 round trip.
        string path = HirFile.Write(8, 6, Ramp, hdr, HirFile.Jpeg(16, 12), new byte[50], "note ü");
        IrImageLibrary lib = new IrImageLibrary();
        List<Bitmap> raised = new List<Bitmap>();
        bool opened = false;
        lib.IrBimapUpdata += (f, n, b) => raised.Add(b);
        // opened is true only if exactly one bitmap was raised before IrOpenEvent, which checks
        // that the render comes first.
        lib.IrOpenEvent += (f, n) => opened = raised.Count == 1;

        Assert.True(lib.OpenImage(path));
        Assert.True(opened);
        Assert.Equal(new Size(8, 6), raised[0].Size);
        Assert.Same(raised[0], lib.IrImage);
        _IR_Para_Setup s = lib.IrParaSetupAll();
        Assert.Equal(new[] { 0.95f, 25f, 20f, 0.6f, 2.5f, 0.5f }, new[] { s.Emiss, s.Env, s.Reflec, s.Humid, s.Dist, s.Offset });
        Assert.Equal(new Point(7, 5), lib.RectMaxTempPoint);
        Assert.Equal(new Point(0, 0), lib.RectMinTempPoint);
        // The middle point is (w / 2, h / 2) = (4, 3) for the 8 × 6 frame.
        Assert.Equal(new Point(4, 3), lib.RectMidTempPoint);
        Assert.Equal(lib.getPointTemp(7, 5), lib.RectMaxTemp);
        Assert.Equal(lib.getPointTemp(4, 3), lib.RectMidTemp);
        // Coordinates outside the frame, even int.MinValue, are clamped to the nearest edge pixel
        // rather than rejected.
        Assert.Equal(lib.getPointTemp(7, 5), lib.getPointTemp(100, 100));
        Assert.Equal(lib.getPointTemp(0, 0), lib.getPointTemp(int.MinValue, -1));
        Assert.Equal(new Size(16, 12), lib.VisibleImage.Size);
        Assert.Equal(50, lib.AudioFile.Length);
        Assert.Equal("note ü", lib.getUserStr);
        // A file whose user record is empty gives null here, not an empty object.
        Assert.Null(lib.getUserSaveObject());
        Assert.Equal(1250, lib.IRHeader.Env);
        Assert.Equal("SN1", lib.FilePara.Serial_Num);
        using (Image preview = Image.FromFile(path))
            Assert.Equal(8, preview.Width);
    }

    [Fact]
    public void SaveAsRewritesTheOpenFileAndShapesComeBack()
    {
        string path = HirFile.Write(8, 6, Ramp, Bb, HirFile.Jpeg(16, 12), null, "t");
        IrImageLibrary lib = new IrImageLibrary();
        Assert.True(lib.OpenImage(path));
        _IR_Para_Setup setup = lib.IrParaSetupAll();
        setup.Emiss = 0.9f;
        setup.Reflec = 20;
        lib.SetIrParaSetupAll(setup);
        float before = lib.getPointTemp(3, 2);
        ReadUserIRObject u = new ReadUserIRObject
        {
            IRBaseData = new IR_UserBasic_Struct { MaxTemp = 30, MinTemp = 21, UserColor = 5, ShowMax = 1, IrUserOfficeX = 1.5f, ShowDataType = 2, VersionCode = 1 },
            PointListData = new List<IR_Point_Struct> { new IR_Point_Struct { ID = 1, PointX = 2, PointY = 3, Temp = 22.5f, Eess = 95, Offset = 1000 } },
            RectListData = new List<IR_Rect_Struct> { new IR_Rect_Struct { ID = 2, Left = 1, Top = 1, Right = 4, Bottom = 5, MaxTemp = 25, humd = 40 } },
            PointToPointListData = new List<IR_PointToPoint_Struct> { new IR_PointToPoint_Struct { ID = 3, PointATemp = 26, DeltaTemp = 1 } },
        };
        using (Bitmap drawn = new Bitmap(40, 30))
            Assert.Equal(0, lib.SaveAs(path, drawn, u, 3));

        IrImageLibrary again = new IrImageLibrary();
        Assert.True(again.OpenImage(path));
        ReadUserIRObject r = again.getUserSaveObject();
        Assert.Equal(3, r.IRBaseData.UserImageType);
        Assert.Equal(u.IRBaseData.MaxTemp, r.IRBaseData.MaxTemp);
        Assert.Equal(1.5f, r.IRBaseData.IrUserOfficeX);
        // The lists are compared element by element with the structs' value equality, so every
        // saved field must survive.
        Assert.Equal(u.PointListData, r.PointListData);
        Assert.Null(r.LineListData);
        Assert.Equal(u.RectListData, r.RectListData);
        Assert.Equal(u.PointToPointListData, r.PointToPointListData);
        // The frame is unchanged, and with the stored parameters unchanged too, the temperature
        // read back matches the one before saving.
        Assert.Equal(before, again.getPointTemp(3, 2));
        Assert.Equal(new Size(16, 12), again.VisibleImage.Size);
        Assert.Equal("t", again.getUserStr);
        using (Image preview = Image.FromFile(path))
            Assert.Equal(40, preview.Width);
    }

    [Fact]
    public void LiveFrameRendersWithoutAFile()
    {
        IrImageLibrary lib = new IrImageLibrary();
        // FilePara is a struct, so the copy is changed and then assigned back; without the
        // assignment the library would keep 0 × 0.
        File_Para_t fp = lib.FilePara;
        fp.IR_Width = 4;
        fp.IR_Height = 2;
        lib.FilePara = fp;
        List<string> raised = new List<string>();
        lib.IrBimapUpdata += (f, n, b) => raised.Add(f + n + b.Width + "x" + b.Height);
        // Ten bytes do not match the 4 × 2 × 2 = 16 a frame needs, so the frame is dropped and
        // nothing is raised.
        lib.AdToBmp(new byte[10]);
        Assert.Empty(raised);

        byte[] frame = new byte[16];
        for (int i = 0; i < 8; i++)
            BitConverter.GetBytes((ushort)(1000 + 100 * i)).CopyTo(frame, 2 * i);
        ((Irimage_data)lib).AdToBmp(frame);
        Assert.Equal(new[] { "04x2" }, raised);
        Near(0, lib.RectMinTemp);
        Near(70, lib.RectMaxTemp);
        // Pixel (1, 1) is index 5, with AD 1000 + 500 = 1500, which is 50 °C; PointToAD returns
        // that raw value.
        Near(50, lib.getPointTemp(1, 1));
        Assert.Equal(1500, lib.PointToAD(1, 1));
    }

    [Fact]
    public void PaletteAndLevelSpanPickTheColours()
    {
        string path = HirFile.Write(11, 1, (x, y) => 1000 + 100 * x, Bb);
        IrImageLibrary lib = new IrImageLibrary();
        Bitmap last = null;
        lib.IrBimapUpdata += (f, n, b) => last = b;
        Assert.True(lib.OpenImage(path));
        Func<int, Color> colour = i => Color.FromArgb(lib.ColorArray[i, 0], lib.ColorArray[i, 1], lib.ColorArray[i, 2]);

        // In the automatic window the coldest pixel maps to step 0 and the hottest to step 255.
        // Pixel 5 (AD 1500) maps to (1500 − 1000) × 255 / 1000 = 127.5, truncated to 127.
        lib.ColorType = 6;
        Assert.Equal(colour(0).ToArgb(), last.GetPixel(0, 0).ToArgb());
        Assert.Equal(colour(255).ToArgb(), last.GetPixel(10, 0).ToArgb());
        Assert.Equal(colour(127).ToArgb(), last.GetPixel(5, 0).ToArgb());

        Bitmap auto = last;
        lib.SetLevel_Span(20, 60);
        // Each render makes a new bitmap, so after the level change, last is no longer the
        // automatic one.
        Assert.NotSame(auto, last);
        Assert.Equal(lib.TempToAD(20), lib.UserLevel);
        Assert.Equal(400, lib.UserSpan);
        Assert.Equal(colour(0).ToArgb(), last.GetPixel(2, 0).ToArgb());
        Assert.Equal(colour(255).ToArgb(), last.GetPixel(6, 0).ToArgb());
        // The window is now 1200 to 1600: 20 °C maps to step 0, 60 °C to step 255, and 40 °C to
        // (1400 − 1200) × 255 / 400 = 127.
        Assert.Equal(colour(127).ToArgb(), last.GetPixel(4, 0).ToArgb());
        Assert.Equal(60, lib.LevelSpanMaxTemp);

        // Level and span of 0 return to the automatic window, so the frame's 0 to 100 °C range is
        // used again.
        lib.SetLevel_Span(0, 0);
        Assert.Equal(0, lib.UserLevel + lib.UserSpan);
        Assert.Equal(colour(255).ToArgb(), last.GetPixel(10, 0).ToArgb());
        Near(100, lib.MaxTempHead());
        Near(0, lib.MinTempHead());

        // Colours painted into the table (isotherms) show in this reader's next render only.
        lib.ColorArray[255, 0] = 1;
        lib.RefreshBitmap();
        Assert.Equal(1, last.GetPixel(10, 0).R);
        Assert.NotEqual(1, new IrImageLibrary { ColorType = 6 }.ColorArray[255, 0]);
    }

    [Fact]
    public void EightDistinctPalettesAndTheLegendHasTheHotEndOnTop()
    {
        HashSet<string> seen = new HashSet<string>();
        for (int t = 0; t < 8; t++)
        {
            int[,] c = new IrImageLibrary { ColorType = t }.ColorArray;
            Assert.Equal(256, c.GetLength(0));
            seen.Add(string.Join(",", c.Cast<int>()));
            using (Bitmap legend = Colordata.getColorImage(t, "9", "1", Color.White))
                Assert.Equal(Color.FromArgb(c[255, 0], c[255, 1], c[255, 2]).ToArgb(), legend.GetPixel(legend.Width / 2, 18).ToArgb());
        }
        Assert.Equal(8, seen.Count);
        // Type 2 is Kelvin: 25 + 273.15 = 298.15, shown with one decimal.
        Assert.Equal("298.2K", IR_Tools.TempToString(25, 2));
    }

    [Fact]
    public void OpenReturnsFalseForFilesThatAreNoHir()
    {
        string dir = HirFile.Dir;
        string jpg = Path.Combine(dir, Guid.NewGuid() + ".jpg");
        File.WriteAllBytes(jpg, HirFile.Jpeg(40, 30));
        string tiny = Path.Combine(dir, Guid.NewGuid() + ".Hir");
        File.WriteAllBytes(tiny, new byte[3]);
        string good = HirFile.Write(4, 3, Ramp, Bb);
        byte[] bytes = File.ReadAllBytes(good);

        string outside = Path.Combine(dir, Guid.NewGuid() + ".Hir");
        byte[] b1 = (byte[])bytes.Clone();
        // The trailing offset is set to the file's own length, so the header would begin past the
        // end of the file.
        BitConverter.GetBytes(b1.Length).CopyTo(b1, b1.Length - 4);
        File.WriteAllBytes(outside, b1);

        int at = BitConverter.ToInt32(bytes, bytes.Length - 4);
        // The test takes widthAt to be the position of IR_Width in File_Para_t, counted from the
        // header's start; zeroing it gives a width of 0.
        int widthAt = at + 16 + 32 + 16 + 16;
        string zero = Path.Combine(dir, Guid.NewGuid() + ".Hir");
        byte[] b2 = (byte[])bytes.Clone();
        b2[widthAt] = b2[widthAt + 1] = 0;
        File.WriteAllBytes(zero, b2);

        string overrun = Path.Combine(dir, Guid.NewGuid() + ".Hir");
        byte[] b3 = (byte[])bytes.Clone();
        // One later File_Para_t field is set to 1000, and the test expects this file to be
        // refused.
        BitConverter.GetBytes(1000).CopyTo(b3, widthAt + 16 + 12);
        File.WriteAllBytes(overrun, b3);

        Base_Irimage_data check = new Base_Irimage_data();
        foreach (string bad in new[] { jpg, tiny, outside, zero, overrun })
            Assert.False(check.OpenImage(bad), bad);
        // The same reader still opens a good file after five failures and reports its 4 × 3 size.
        Assert.True(check.OpenImage(good));
        Assert.Equal(new Size(4, 3), new Size(check.FilePara.IR_Width, check.FilePara.IR_Height));
        IrImageLibrary lib = new IrImageLibrary();
        int raised = 0;
        lib.IrBimapUpdata += (f, n, b) => raised++;
        Assert.False(lib.OpenImage(zero));
        // A failed open raises no bitmap.
        Assert.Equal(0, raised);
    }

    [Fact]
    public void BalanceGivesTheProtocolTemperatureAtEmissivityOne()
    {
        string path = HirFile.Write(4, 1, (x, y) => new[] { 0, 1000, 1234, 3000 }[x], Bb);
        IrImageLibrary lib = new IrImageLibrary();
        Assert.True(lib.OpenImage(path));
        // At ε = 1 with all other parameters 0, the protocol formula holds exactly: AD 0 → −100
        // °C, 1234 → 23.4 °C, 3000 → 200 °C.
        Near(-100, lib.getSpotTemp_para(new Point(0, 0), 1, 0, 0, 0, 0, 0));
        Near(23.4f, lib.getSpotTemp_para(new Point(2, 0), 1, 0, 0, 0, 0, 0));
        Near(200, lib.getPointTemp(3, 0));
        Assert.Equal(3000, lib.TempToAD(200));
        // TempToAD inverts getPointTemp, so AD 1234 survives the round trip.
        Assert.Equal(1234, lib.TempToAD(lib.getPointTemp(2, 0)));
    }

    [Fact]
    public void BalanceCompensatesEmissivityReflectionDistanceAndOffset()
    {
        string path = HirFile.Write(2, 1, (x, y) => x == 0 ? 1500 : 1400, Bb);
        IrImageLibrary lib = new IrImageLibrary();
        Assert.True(lib.OpenImage(path));
        Func<double, double> w = t => Math.Pow(t + 273.15, 4);
        float obj = lib.getSpotTemp_para(new Point(0, 0), 0.8f, 0, 0, 0, 0, 20);
        // The check is a T⁴ balance in kelvin: the apparent 50 °C equals 0.8 of the object plus
        // 0.2 of the 20 °C reflection, so obj comes out warmer than 50 °C.
        Assert.InRange(w(50) / (0.8 * w(obj) + 0.2 * w(20)), 0.9999, 1.0001);
        // The third numeric argument is expected to add its value directly to the result.
        Near(obj + 2, lib.getSpotTemp_para(new Point(0, 0), 0.8f, 0, 2, 0, 0, 20));
        float far = lib.getSpotTemp_para(new Point(0, 0), 1, 100, 0, 10, 0.5f, 0);
        Assert.True(far > 50.5f);
        // The sixth argument gives the same result whether it is 0.5 or 50.
        Assert.Equal(far, lib.getSpotTemp_para(new Point(0, 0), 1, 100, 0, 10, 50, 0));

        _IR_Para_Setup s = lib.IrParaSetupAll();
        s.Emiss = 0.8f;
        s.Reflec = 20;
        lib.SetIrParaSetupAll(s);
        Assert.Equal(obj, lib.RectMaxTemp);
        // Passing all zeros is expected to give the same result as the stored setup of 0.8 and 20.
        Assert.Equal(obj, lib.getSpotTemp_para(new Point(0, 0), 0, 0, 0, 0, 0, 0));

        // The point (5, 5) lies outside the 2 × 1 frame and is skipped, not clamped, so the
        // average is (50 + 40) / 2 = 45.
        IrRectDataObj r = lib.getRectTemp(new[] { new Point(0, 0), new Point(1, 0), new Point(5, 5) }, 1, 0, 0, 0, 0, 0);
        Near(50, r.MaxTemp);
        Near(40, r.MinTemp);
        Near(45, r.AvgTemp);
        Assert.Equal(new Point(1, 0), r.MinTempPoint);
        // When no listed point lies in the frame, the result is null.
        Assert.Null(lib.getRectTemp(new[] { new Point(-1, 0) }, 1, 0, 0, 0, 0, 0));
    }
}
