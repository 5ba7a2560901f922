/*
 * Tests of the picture control: what a host does with IRPictureBoxLibrary, driven
 * by mouse and key events, then the rules they rest on. The .Hir files are made by the tests:
 * HirFile writes the frame, the library's SaveAs and SaveImage write the user records.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IRImageView;
using IRImageView.DrawIRObj;
using IRMeterLibrary;
using IRMeterLibrary.IR160struct;
using IRMeterLibrary.IRObject;
using Xunit;

/// <summary>
/// The control with its protected mouse and key methods opened up. 640 × 480 shows a 40 × 30
/// frame at 16 screen pixels per thermal pixel.
/// </summary>
class TestBox : IRPictureBoxLibrary
{
    /// <summary>
    /// Each control event is logged here as its kind plus the shape's Type, in the order raised, so
    /// a test can assert exactly which events one gesture produced.
    /// </summary>
    public List<string> Raised = new List<string>();

    public TestBox()
    {
        Width = 640;
        Height = 480;
        // Drawing a new rectangle is expected to log only "over Rect", and dragging an existing
        // line to log "click Line" then "move Line", so these four handlers tell drawing,
        // selecting, moving and deleting apart.
        ondrawOverObj += (s, o) => Raised.Add("over " + o.Type);
        onDrawMoveObj += (s, o) => Raised.Add("move " + o.Type);
        onDrawClickObj += (s, o) => Raised.Add("click " + o.Type);
        onDrawDeleteObj += (s, o) => Raised.Add("delete " + o.Type);
    }

    /// <summary>
    /// Screen point of thermal pixel (x, y)'s centre.
    /// </summary>
    Point screen(float x, float y)
    {
        // Adding 0.5 aims at the pixel's centre, so the control's own screen-to-thermal conversion
        // maps back to the same pixel. For example, if IrDrawRect is 640 × 480 at the origin and
        // IR_Width is 40, x = 2 gives 0 + 2.5 × 640 / 40 = 40.
        return new Point((int)(IrDrawRect.X + (x + 0.5f) * IrDrawRect.Width / IRImageLibrary.FilePara.IR_Width),
            (int)(IrDrawRect.Y + (y + 0.5f) * IrDrawRect.Height / IRImageLibrary.FilePara.IR_Height));
    }

    /// <summary>
    /// Mouse arguments at thermal pixel (x, y) with a wheel delta of 0; clicks stays 1 except for
    /// the second press of a double click.
    /// </summary>
    MouseEventArgs args(float x, float y, MouseButtons button, int clicks = 1)
    {
        Point p = screen(x, y);
        return new MouseEventArgs(button, clicks, p.X, p.Y, 0);
    }

    /// <summary>
    /// Down, one move with the left button held, then up at the end point, so the control sees the
    /// whole gesture as a single jump.
    /// </summary>
    public void Drag(float x0, float y0, float x1, float y1)
    {
        OnMouseDown(args(x0, y0, MouseButtons.Left));
        OnMouseMove(args(x1, y1, MouseButtons.Left));
        OnMouseUp(args(x1, y1, MouseButtons.Left));
    }

    /// <summary>
    /// Down and up at the same point with no move in between, which the control treats as a click,
    /// not a drag.
    /// </summary>
    public void ClickAt(float x, float y)
    {
        OnMouseDown(args(x, y, MouseButtons.Left));
        OnMouseUp(args(x, y, MouseButtons.Left));
    }

    public void DoubleClickAt(float x, float y)
    {
        // The calls follow the Windows Forms order for a double click: a full first click, then a
        // second MouseDown with Clicks = 2, MouseDoubleClick, and MouseUp.
        ClickAt(x, y);
        OnMouseDown(args(x, y, MouseButtons.Left, 2));
        OnMouseDoubleClick(args(x, y, MouseButtons.Left, 2));
        OnMouseUp(args(x, y, MouseButtons.Left));
    }

    public void Hover(float x, float y)
    {
        // With no button held, a move only updates the cursor temperature and never drags a shape.
        OnMouseMove(args(x, y, MouseButtons.None));
    }

    public void Key(Keys key)
    {
        // Only KeyDown is sent, and the tests expect nudging and deleting to act on it alone.
        OnKeyDown(new KeyEventArgs(key));
    }

    public string MouseText
    {
        // Null until the control has created mouseTemp; otherwise it is the text the control shows
        // at the cursor.
        get { return mouseTemp == null ? null : mouseTemp.MouseTemp; }
    }
}

public class PictureBoxTests
{
    /// <summary>
    /// A 40 × 30 frame at ε = 1 and 45 % humidity whose pixel (x, y) is 20 + x °C.
    /// </summary>
    static string makeHir()
    {
        // AD = (T + 100) × 10, so column x holds 20 + x °C. For example, x = 10 gives AD 1300,
        // which the hover test reads as 30.0°C; every row of a column is equally warm.
        return HirFile.Write(40, 30, (x, y) => (20 + x + 100) * 10, new IR_Header_t { Emiss = 100, Humid = 45 });
    }

    static TestBox open(string path)
    {
        TestBox box = new TestBox();
        Assert.True(box.OpenImage(path));
        // As the report writers do: a control without a window shows the image once asked.
        box.ImageShowType = 0;
        return box;
    }

    [Fact]
    public void OpeningRestoresTheSavedShapesAndView()
    {
        string path = makeHir();
        IrImageLibrary lib = new IrImageLibrary();
        lib.OpenImage(path);
        ReadUserIRObject user = new ReadUserIRObject();
        // The saved flags are inverted: 0 means shown. So ShowMax = 0 with ShowMin = 1 must come
        // back as ShowRectMaxTemp true and ShowRectMinTemp false. ShowDataType holds the
        // IRObjShowType value minus one.
        user.IRBaseData.ShowMax = 0;
        user.IRBaseData.ShowMin = 1;
        user.IRBaseData.ShowDataType = (short)(IRObjShowType.Rect - 1);
        // Eess is stored in percent and Offset as 10 × offset + 1000, so 95 is read as 0.95 and
        // 975 as (975 − 1000) / 10 = −2.5. Humidity is left at 0 here.
        user.PointListData = new List<IR_Point_Struct> { new IR_Point_Struct { ID = 3, Lock = 1, ShowPoint = 1, PointX = 5, PointY = 6, Temp = 25, Eess = 95, Offset = 975 } };
        // The saved MaxTemp is ignored for the extreme's location: column 10 is the warmest on the
        // line at 30 °C, so MaxTempPoint must be found again as (10, 0).
        user.LineListData = new List<IR_Line_Struct> { new IR_Line_Struct { ID = 1, StartPointX = 0, EndPointX = 10, MaxTemp = 30, Eess = 100 } };
        // Every row of column 4 is equally warm, and the test expects the top row, (4, 1), as the
        // rectangle's maximum.
        user.RectListData = new List<IR_Rect_Struct> { new IR_Rect_Struct { ID = 2, Left = 1, Top = 1, Right = 4, Bottom = 3 } };
        user.PointToPointListData = new List<IR_PointToPoint_Struct> { new IR_PointToPoint_Struct { ID = 1, EndPointX = 9, PointATemp = 29 } };
        // SaveAs returns 0 on success. A null drawing is passed, and the last argument is the
        // UserImageType stored in the record.
        Assert.Equal(0, lib.SaveAs(path, null, user, 0));
        // The library is closed before the control opens the same path.
        lib.CloseImage();

        TestBox box = new TestBox();
        Assert.True(box.OpenImage(path));
        IRPointObj p = Assert.Single(box.ListPoint);
        Assert.Equal(new PointF(5, 6), new PointF(p.PointX, p.PointY));
        Assert.Equal(3, p.Index);
        Assert.True(p.Islock);
        Assert.Equal(0.95f, p.Tempobj.Eess, 3);
        Assert.Equal(-2.5f, p.Tempobj.Offset, 3);
        // A humidity saved as 0 falls back to the file's, in percent as on a new shape.
        Assert.Equal(45, p.Tempobj.Humid, 3);
        Assert.Equal(45, box.ListRect[0].Tempobj.Humid, 3);
        Assert.Equal(25, p.Tempobj.MaxTemp);
        Assert.True(p.Tempobj.ShowAvgTemp);
        // Lines and rectangles get their extremes' pixels found again.
        Assert.Equal(new Point(10, 0), Assert.Single(box.ListLine).Tempobj.MaxTempPoint);
        Assert.Equal(new Point(4, 1), Assert.Single(box.ListRect).Tempobj.MaxTempPoint);
        Assert.Equal(29, Assert.Single(box.ListPointToPoint).Tempobj.MaxTemp);
        Assert.True(box.ShowRectMaxTemp);
        Assert.False(box.ShowRectMinTemp);
        Assert.Equal(IRObjShowType.Rect, box.ShowIrObjType);
        // The saved IDs 3, 1, 2 and 1 repeat across shape kinds, yet the four Keys must all
        // differ, so Key is not taken from the saved ID.
        Assert.Equal(4, new HashSet<int> { p.Key, box.ListLine[0].Key, box.ListRect[0].Key, box.ListPointToPoint[0].Key }.Count);
    }

    [Fact]
    public void DrawingARectangleWithTheMouseMeasuresIt()
    {
        TestBox box = open(makeHir());
        box.DrawMode = IRObjType.Rect;
        // Columns 2 to 10 hold 22 to 30 °C, so the maximum is 30, the minimum 22 and the mean of
        // the equally weighted columns 26.
        box.Drag(2, 2, 10, 5);
        IRRectObj r = Assert.Single(box.ListRect);
        // Mouse points land on pixel centres, so the corners are floored before they are compared
        // with the pixel indices.
        Assert.Equal(new[] { 2f, 2f, 10f, 5f }, new[] { (float)Math.Floor(r.Left), (float)Math.Floor(r.Top), (float)Math.Floor(r.Right), (float)Math.Floor(r.Bottom) });
        Assert.Equal(30, r.Tempobj.MaxTemp, 2);
        Assert.Equal(22, r.Tempobj.MinTemp, 2);
        Assert.Equal(26, r.Tempobj.AvgTemp, 2);
        Assert.Equal(1, r.Index);
        // The shape just drawn becomes the selection, yet drawing raises only the over event and
        // no click.
        Assert.Same(r, box.ClickObj);
        Assert.Equal(new[] { "over Rect" }, box.Raised);

        box.DrawMode = IRObjType.Point;
        box.ClickAt(7, 3);
        // A point on column 7 reads 20 + 7 = 27 °C.
        Assert.Equal(27, Assert.Single(box.ListPoint).Tempobj.AvgTemp, 2);
    }

    [Fact]
    public void DraggingMovesAndResizesAShapeAndKeysNudgeIt()
    {
        TestBox box = open(makeHir());
        box.DrawMode = IRObjType.Line;
        box.Drag(2, 5, 6, 5);
        IRLineObj line = box.ListLine[0];
        box.DrawMode = IRObjType.None;
        box.Raised.Clear();

        // The grab at (4, 5) is on the line but away from its ends, so the whole line moves by
        // (+10, +3). The end goes from 6 to 16, and the maximum follows it to column 16, which is
        // 36 °C.
        box.Drag(4, 5, 14, 8);
        Assert.Equal(12, (int)line.StartX);
        Assert.Equal(16, (int)line.EndX);
        Assert.Equal(8, (int)line.EndY);
        Assert.Equal(36, line.Tempobj.MaxTemp, 2);
        Assert.Equal(new[] { "click Line", "move Line" }, box.Raised);

        // The end handle resizes.
        box.Drag(16, 8, 20, 8);
        Assert.Equal(12, (int)line.StartX);
        Assert.Equal(20, (int)line.EndX);
        Assert.Equal(40, line.Tempobj.MaxTemp, 2);

        // One Left press moves EndX by one thermal pixel, and the measurement is redone, dropping
        // it to 39 °C.
        box.Key(Keys.Left);
        Assert.Equal(19, (int)line.EndX);
        Assert.Equal(39, line.Tempobj.MaxTemp, 2);
    }

    [Fact]
    public void DeleteKeyRemovesTheSelectedShape()
    {
        TestBox box = open(makeHir());
        box.DrawMode = IRObjType.Point;
        // With DrawMode Point, each click adds a point. After switching to None, a click on (3, 3)
        // selects the first point instead.
        box.ClickAt(3, 3);
        box.ClickAt(20, 20);
        box.DrawMode = IRObjType.None;
        box.ClickAt(3, 3);
        box.Key(Keys.Delete);
        IRPointObj left = Assert.Single(box.ListPoint);
        Assert.Equal(20, (int)left.PointX);
        // Deleting the selected shape also clears ClickObj.
        Assert.Null(box.ClickObj);
        Assert.Contains("delete Point", box.Raised);
    }

    [Fact]
    public void GetIRDrawImageDrawsWithoutAWindow()
    {
        TestBox box = new TestBox();
        box.OpenImage(makeHir());
        box.AddDrawObj(new IRRectObj { Left = 2, Top = 2, Right = 10, Bottom = 20 });
        // GetIRDrawImage renders at the control's 640 × 480 size without creating a window handle.
        Bitmap bmp = box.GetIRDrawImage();
        Assert.False(box.IsHandleCreated);
        Assert.Equal(new Size(640, 480), bmp.Size);
        // The rectangle's left edge is white over the cold end of the palette.
        Point edge = new Point(2 * 16, 10 * 16);
        Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(edge.X, edge.Y).ToArgb());
        // The 40 × 30 frame at 16 pixels per thermal pixel fills all 480 rows, so a pixel near the
        // bottom shows the image and not BackColor.
        Assert.NotEqual(box.BackColor.ToArgb(), bmp.GetPixel(320, 470).ToArgb());
        box.ShowIrObjType = IRObjShowType.None;
        // With ShowIrObjType None, the same edge pixel is no longer drawn white.
        Assert.NotEqual(Color.White.ToArgb(), box.GetIRDrawImage().GetPixel(edge.X, edge.Y).ToArgb());
    }

    [Fact]
    public void DisplayModesShowTheImagesAndTheBlend()
    {
        // An 80 × 80 sensor has blend defaults (IR 8×, photo 1.25×): a 512 × 512 photo lies under it.
        string path = HirFile.Write(80, 80, (x, y) => (20 + x + 100) * 10, new IR_Header_t { Emiss = 100 }, HirFile.Jpeg(512, 512));
        TestBox box = open(path);
        Assert.True(box.IsMerge);
        // ImageShowType 0 shows the thermal bitmap, 1 the photo, and 2 the photo with the infrared
        // blended over it at render time. Mode 3 shows neither bitmap as Image, but it still lays
        // out a non-empty IrDrawRect.
        Assert.Same(box.IrImage, box.Image);
        box.ImageShowType = 1;
        Assert.Same(box.VisibleImage, box.Image);
        Color photo = box.GetIRDrawImage().GetPixel(320, 240);
        box.ImageShowType = 2;
        Assert.Same(box.VisibleImage, box.Image);
        // Re-rendered in another palette, the infrared still lies over the photo half seen.
        box.ColorType = 1;
        Color blend = box.GetIRDrawImage().GetPixel(320, 240);
        // The blend pixel at the centre must differ from the plain photo pixel, and changing
        // IrTransparency must change it again.
        Assert.NotEqual(photo.ToArgb(), blend.ToArgb());
        box.IrTransparency = 255;
        Assert.NotEqual(blend.ToArgb(), box.GetIRDrawImage().GetPixel(320, 240).ToArgb());
        box.ImageShowType = 3;
        Assert.NotSame(box.VisibleImage, box.Image);
        Assert.True(box.IrDrawRect.Width > 0);

        // Without blend calibration the blend modes fall back to the thermal image.
        TestBox plain = open(makeHir());
        plain.ImageShowType = 2;
        // Without the photo and the blend calibration, setting mode 2 is refused and the control
        // reverts to 0.
        Assert.Equal(0, plain.ImageShowType);
    }

    [Fact]
    public void HitTestingFollowsEachShape()
    {
        IRLineObj line = new IRLineObj { StartX = 0, StartY = 0, EndX = 10, EndY = 10 };
        // (6, 4) lies about 1.4 pixels from the diagonal and counts as on it, while (8, 2) lies
        // about 4.2 away and does not. (14, 14) is on the extended diagonal but past the end at
        // (10, 10).
        Assert.True(line.isContainsPoint(6, 4));
        Assert.False(line.isContainsPoint(8, 2));
        Assert.False(line.isContainsPoint(14, 14));
        // The corners are given reversed (Left > Right, Top > Bottom), yet points between them
        // still hit.
        IRRectObj rect = new IRRectObj { Left = 10, Top = 10, Right = 2, Bottom = 2 };
        Assert.True(rect.isContainsPoint(5, 5));
        Assert.False(rect.isContainsPoint(5, 13));
        IRPointObj point = new IRPointObj { PointX = 5, PointY = 5 };
        // (6, 6) is one pixel from the point on each axis and hits, while (8, 5) is three pixels
        // away and misses.
        Assert.True(point.isContainsPoint(6, 6));
        Assert.False(point.isContainsPoint(8, 5));

        // The control selects the shape under the cursor and clears the selection elsewhere.
        TestBox box = open(makeHir());
        box.AddDrawObj(new IRRectObj { Left = 20, Top = 10, Right = 30, Bottom = 20 });
        box.AddDrawObj(line);
        box.ClickAt(5, 5);
        Assert.Same(line, box.ClickObj);
        box.ClickAt(25, 15);
        Assert.Same(box.ListRect[0], box.ClickObj);
        // A click where no shape lies clears the selection.
        box.ClickAt(35, 3);
        Assert.Null(box.ClickObj);
    }

    [Fact]
    public void SavingEncodesParametersAndFlagsAsTheRecordHoldsThem()
    {
        string path = makeHir();
        TestBox box = open(path);
        // Index and Islock are saved as the record's ID and Lock, checked below as 7 and 1.
        IRPointObj p = new IRPointObj { PointX = 5, PointY = 5, Islock = true, Index = 7 };
        box.AddDrawObj(p);
        // Of these values, the test checks that the 0.95 comes back as Eess 95, the −2.5 as Offset
        // 975 and the 40 as humd 40.
        box.setObjParameter(p, 0.95f, 2, -2.5f, 25, 40, 30);
        box.ShowRectMaxTemp = true;
        box.ShowIrObjType = IRObjShowType.Line;
        Assert.True(box.SaveImage());

        IrImageLibrary lib = new IrImageLibrary();
        lib.OpenImage(path);
        ReadUserIRObject user = lib.getUserSaveObject();
        IR_Point_Struct s = Assert.Single(user.PointListData);
        Assert.Equal(new[] { 95, 975, 7, 1 }, new[] { s.Eess, s.Offset, s.ID, s.Lock });
        Assert.Equal(40, s.humd);
        // No line was drawn, so the line list is saved as null and not as an empty list.
        Assert.Null(user.LineListData);
        Assert.Equal(0, user.IRBaseData.ShowMax);
        Assert.Equal(1, user.IRBaseData.ShowMin);
        Assert.Equal((short)(IRObjShowType.Line - 1), user.IRBaseData.ShowDataType);
        lib.CloseImage();
        // The preview at the start of the file is the drawing.
        using (Image preview = Image.FromFile(path))
            Assert.Equal(new Size(640, 480), preview.Size);
    }

    [Fact]
    public void AutoSaveWritesOnlyAfterAChange()
    {
        string path = makeHir();
        TestBox box = open(path);
        box.AddDrawObj(new IRPointObj { PointX = 1.5f, PointY = 1.5f });
        // Passing false still writes this save, unlike the argument-free SaveImage calls below.
        Assert.True(box.SaveImage(path, false));
        box = open(path);
        DateTime old = new DateTime(2020, 1, 1);
        File.SetLastWriteTimeUtc(path, old);
        // Nothing has changed since the file was opened, so the auto save is expected to skip the
        // write and leave the backdated time untouched.
        Assert.True(box.SaveImage());
        Assert.Equal(old, File.GetLastWriteTimeUtc(path));

        // New image parameters, then a new palette window, are each written by the auto save.
        box.setIrImageParameter(0.85f);
        Assert.True(box.SaveImage());
        Assert.NotEqual(old, File.GetLastWriteTimeUtc(path));
        File.SetLastWriteTimeUtc(path, old);
        box.IRImageLibrary.SetLevel_Span(35, 45);
        Assert.True(box.SaveImage());
        Assert.NotEqual(old, File.GetLastWriteTimeUtc(path));
        // Reopening shows that the emissivity and the level were actually stored, not just marked
        // as changed.
        TestBox saved = open(path);
        Assert.Equal(0.85f, saved.getIrImageParameter().Emiss, 3);
        Assert.Equal(35, saved.IRImageLibrary.LevelSpanMinTemp);
        saved.Dispose();
        File.SetLastWriteTimeUtc(path, old);

        // Saving elsewhere always writes.
        string other = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".Hir");
        // SaveImage with a path writes even when nothing has changed.
        Assert.True(box.SaveImage(other));
        Assert.True(File.Exists(other));

        box.DrawMode = IRObjType.None;
        // The point added at (1.5, 1.5) lies inside pixel 1, so this click selects it; the Right
        // key then moves it, which counts as a change for the auto save.
        box.ClickAt(1, 1);
        box.Key(Keys.Right);
        Assert.True(box.SaveImage());
        Assert.NotEqual(old, File.GetLastWriteTimeUtc(path));
    }

    [Fact]
    public void LockedShapesStayAndNewShapesFollowTheRules()
    {
        TestBox box = open(makeHir());
        box.DrawMode = IRObjType.Point;
        box.ClickAt(5, 5);
        box.DrawMode = IRObjType.None;
        // In None mode with DoubleLock on, a double click on a shape locks it. A locked point
        // ignores both the drag and the Down key.
        box.DoubleClickAt(5, 5);
        IRPointObj p = box.ListPoint[0];
        Assert.True(p.Islock);
        box.Drag(5, 5, 9, 9);
        box.Key(Keys.Down);
        Assert.Equal(5, (int)p.PointX);
        Assert.Equal(5, (int)p.PointY);
        box.DoubleLock = false;
        // With DoubleLock off, a double click no longer toggles the lock, so the point stays
        // locked.
        box.DoubleClickAt(5, 5);
        Assert.True(p.Islock);

        // A line needs a drag, a double click adds one point, and the limit holds.
        box.DrawMode = IRObjType.Line;
        // In Line mode, a click with no movement adds nothing.
        box.ClickAt(10, 10);
        Assert.Empty(box.ListLine);
        box.DrawMode = IRObjType.Point;
        // The double click's first click and its double click together add only one point, making
        // two in total.
        box.DoubleClickAt(12, 12);
        Assert.Equal(2, box.ListPoint.Count);
        box.MaxDrawObjLength = 2;
        // With MaxDrawObjLength at 2 and two shapes present, a third click adds nothing.
        box.ClickAt(15, 15);
        Assert.Equal(2, box.ListPoint.Count);
    }

    [Fact]
    public void CursorTemperatureIsReadInsideTheImageOnly()
    {
        TestBox box = open(makeHir());
        box.Hover(10, 5);
        // Column 10 is 30 °C and is shown with one decimal and the unit.
        Assert.Equal("30.0°C", box.MouseText);
        box.IrTempType = TempType.Fahrenheit;
        box.Hover(0, 5);
        // Column 0 is 20 °C, which is 20 × 9 / 5 + 32 = 68 °F.
        Assert.Equal("68.0°F", box.MouseText);
        box.Hover(45, 5);
        // Column 45 is outside the 40-wide frame, so the text keeps its last value.
        Assert.Equal("68.0°F", box.MouseText);
    }
}
