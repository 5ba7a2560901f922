/*
 * Tests of the video control: live frames from the stand-in camera, a snapshot reopened as .Hir,
 * a recording played back (seek, previous/next, stop, repeat), pause and close. Each test hosts
 * the control in a shown form and pumps messages while it waits, since the control raises its
 * events on its UI thread.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using IRImageView;
using IRImageView.DrawIRObj;
using IRMeterLibrary;
using Xunit;

/// <summary>
/// The video control with its protected mouse method opened up.
/// </summary>
class TestVideo : IRVideoPictureBox
{
    public TestVideo(VideoTypeEnum type, string file) : base(type, file)
    {
    }

    /// <summary>
    /// A left click on thermal pixel (x, y)'s centre.
    /// </summary>
    public void ClickAt(int x, int y)
    {
        Point p = new Point((int)(IrDrawRect.X + (x + 0.5f) * IrDrawRect.Width / IRImageLibrary.FilePara.IR_Width),
            (int)(IrDrawRect.Y + (y + 0.5f) * IrDrawRect.Height / IRImageLibrary.FilePara.IR_Height));
        OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
        OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
    }
}

public class VideoTests : IDisposable
{
    readonly Form form = new Form();
    readonly string dir = Path.Combine(Path.GetTempPath(), "IRVideo.Tests." + Guid.NewGuid().ToString("N"));

    public VideoTests()
    {
        Directory.CreateDirectory(dir);
    }

    public void Dispose()
    {
        form.Dispose();
        Directory.Delete(dir, true);
    }

    TestVideo Show(IRVideoPictureBox.VideoTypeEnum type, string file)
    {
        TestVideo pic = new TestVideo(type, file);
        pic.Dock = DockStyle.Fill;
        form.Controls.Add(pic);
        form.Show();
        return pic;
    }

    /// <summary>
    /// Pumps messages until cond holds; false after the timeout.
    /// </summary>
    static bool WaitFor(Func<bool> cond, int ms = 3000)
    {
        DateTime end = DateTime.Now.AddMilliseconds(ms);
        while (!cond())
        {
            if (DateTime.Now > end)
                return false;
            Application.DoEvents();
            Thread.Sleep(5);
        }
        return true;
    }

    /// <summary>
    /// The AD value at (x, y) of frame index in a .vir, read by the format of the control's top
    /// comment.
    /// </summary>
    static int VirAD(string path, int index, int x, int y)
    {
        byte[] b = File.ReadAllBytes(path);
        int w = BitConverter.ToUInt16(b, 4), h = BitConverter.ToUInt16(b, 6);
        return BitConverter.ToUInt16(b, 12 + index * (4 + w * h * 2) + 4 + (y * w + x) * 2);
    }

    [Fact]
    public void LiveFramesReachTheControlOnItsThreadWithTemperatures()
    {
        // As in the program's page, the camera starts before the control has a window.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        IRVideoPictureBox pic = new IRVideoPictureBox(IRVideoPictureBox.VideoTypeEnum.Camera, null);
        int frames = 0;
        bool otherThread = false;
        int ui = Thread.CurrentThread.ManagedThreadId;
        pic.IrRawEvent += () => { frames++; otherThread |= Thread.CurrentThread.ManagedThreadId != ui; };
        Assert.True(pic.InitVideoControl(IRVideoPictureBox.VideoTypeEnum.Camera));
        Assert.True(WaitFor(() => frames >= 2));
        form.Controls.Add(pic);
        form.Show();
        Assert.True(WaitFor(() => frames >= 4));
        Assert.False(otherThread);
        IrImageLibrary lib = pic.IRImageLibrary;
        Assert.Equal(160, lib.IrImage.Width);
        // The scene: 20..30 °C from left to right, and a spot 40 °C warmer.
        Assert.InRange(lib.getPointTemp(0, 0), 19.9f, 20.1f);
        Assert.InRange(lib.getPointTemp(159, 0), 29.9f, 30.1f);
        Assert.InRange(lib.RectMaxTemp, 60f, 70f);
        // A shown frame is disposed once newer frames have replaced it; the current one stays.
        Assert.True(WaitFor(() => pic.Image != null));
        Image shown = pic.Image;
        int seen = frames;
        Assert.True(WaitFor(() => frames >= seen + 3));
        Assert.Throws<ArgumentException>(() => shown.Width);
        Assert.True(pic.Image.Width > 0);
    }

    [Fact]
    public void SnapshotReopensAsHirWithTheSameTemperatures()
    {
        IRVideoPictureBox pic = Show(IRVideoPictureBox.VideoTypeEnum.Camera, null);
        int frames = 0;
        pic.IrRawEvent += () => frames++;
        pic.InitVideoControl(IRVideoPictureBox.VideoTypeEnum.Camera);
        Assert.True(WaitFor(() => frames >= 2));
        pic.Pause();
        string hir = Path.Combine(dir, "snap.hir");
        Assert.True(pic.SaveVideoBmp(hir, IRCustomerType.IRNul));

        IrImageLibrary live = pic.IRImageLibrary;
        IrImageLibrary file = new IrImageLibrary();
        Assert.True(file.OpenImage(hir));
        Assert.Equal(live.RectMaxTemp, file.RectMaxTemp, 1);
        Assert.Equal(live.RectMaxTempPoint, file.RectMaxTempPoint);
        foreach (Point p in new[] { new Point(0, 0), new Point(80, 60), new Point(159, 119) })
            Assert.Equal(live.getPointTemp(p.X, p.Y), file.getPointTemp(p.X, p.Y), 1);
        file.CloseImage();
    }

    [Fact]
    public void RecordingPlaysBackWithSeekStepsStopAndRepeat()
    {
        string vir = Path.Combine(dir, "rec.vir");
        IRVideoPictureBox cam = Show(IRVideoPictureBox.VideoTypeEnum.Camera, null);
        int frames = 0;
        cam.IrRawEvent += () => frames++;
        cam.InitVideoControl(IRVideoPictureBox.VideoTypeEnum.Camera);
        Assert.True(WaitFor(() => frames >= 1));
        cam.StartRecording(vir);
        int start = frames;
        Assert.True(WaitFor(() => frames >= start + 10));
        cam.StopRecording();
        cam.CloseVideo();
        form.Controls.Remove(cam);
        cam.Dispose();

        TestVideo pic = Show(IRVideoPictureBox.VideoTypeEnum.FilePack, vir);
        int thumbs = 0, stops = 0;
        long lastIndex = -1;
        pic.IrVideoThumbnailEnvnt += (f, i, len, bmp) => thumbs++;
        pic.IrVideoStopEnvnt += f => stops++;
        pic.IrVideoProgressUpdata += (f, time, count, index, length) => lastIndex = index;
        Assert.True(pic.InitVideoControl(IRVideoPictureBox.VideoTypeEnum.FilePack));
        int n = pic.VideoFrameCount;
        // Frame events reach the UI a little after the frames, so a few less may be written.
        Assert.InRange(n, 5, 60);
        Assert.Equal(Math.Min(12, n), thumbs);

        // Played to the end without repeat: the stop event, at the last frame.
        Assert.True(WaitFor(() => stops == 1));
        Assert.Equal(n - 1, lastIndex);

        IrImageLibrary lib = pic.IRImageLibrary;
        Point hot = lib.RectMaxTempPoint;
        pic.VideoFrameSeek(3);
        Assert.Equal(VirAD(vir, 3, hot.X, hot.Y), lib.PointToAD(hot.X, hot.Y));
        pic.PreviousFrame();
        Assert.Equal(VirAD(vir, 2, hot.X, hot.Y), lib.PointToAD(hot.X, hot.Y));
        pic.NextFrame();
        pic.NextFrame();
        Assert.Equal(VirAD(vir, 4, hot.X, hot.Y), lib.PointToAD(hot.X, hot.Y));
        pic.VideoFrameSeek(n + 5);
        Assert.Equal(VirAD(vir, n - 1, hot.X, hot.Y), lib.PointToAD(hot.X, hot.Y));

        // A spot placed with the mouse reads the frame shown, and follows the frames.
        Point last = lib.RectMaxTempPoint;
        float lastTemp = lib.getPointTemp(last.X, last.Y);
        pic.DrawMode = IRObjType.Point;
        pic.ClickAt(last.X, last.Y);
        IRPointObj spot = Assert.Single(pic.ListPoint);
        Assert.Equal(lastTemp, spot.Tempobj.AvgTemp, 1);
        pic.VideoFrameSeek(0);
        Assert.Equal(lib.getPointTemp(last.X, last.Y), spot.Tempobj.AvgTemp, 1);
        Assert.True(Math.Abs(lastTemp - spot.Tempobj.AvgTemp) > 1);

        // With repeat, the end starts the file again instead of stopping.
        pic.RepeatPlay = true;
        pic.VideoFrameSeek(n - 2);
        pic.Play();
        Assert.True(WaitFor(() => lastIndex == 0));
        pic.Pause();
        Assert.Equal(1, stops);
    }

    [Fact]
    public void PauseHoldsTheFrameAndCloseStopsTheCamera()
    {
        // A page without a file (SetModeCamera's File) shows the camera.
        IRVideoPictureBox pic = Show(IRVideoPictureBox.VideoTypeEnum.File, null);
        int frames = 0;
        pic.IrRawEvent += () => frames++;
        Assert.True(pic.InitVideoControl(IRVideoPictureBox.VideoTypeEnum.File));
        Assert.True(WaitFor(() => frames >= 1));
        pic.Pause();
        WaitFor(() => false, 150);
        int paused = frames;
        WaitFor(() => false, 200);
        Assert.Equal(paused, frames);
        pic.Play();
        Assert.True(WaitFor(() => frames > paused));
        pic.CloseVideo();
        WaitFor(() => false, 150);
        int closed = frames;
        WaitFor(() => false, 200);
        Assert.Equal(closed, frames);
        Assert.Equal(0, pic.VideoFrameCount);
    }

    [Fact]
    public void AFileThatIsNotAVirDoesNotOpen()
    {
        string bad = Path.Combine(dir, "bad.vir");
        File.WriteAllText(bad, "not a video");
        IRVideoPictureBox pic = Show(IRVideoPictureBox.VideoTypeEnum.FilePack, bad);
        Assert.False(pic.InitVideoControl(IRVideoPictureBox.VideoTypeEnum.FilePack));
        Assert.Equal(0, pic.VideoFrameCount);
    }
}
