/*
 * Adds live thermal input to the picture control. When the control is created, it opens the .vir
 * file given to its constructor, or, with none or the Camera type, the first USB camera whose name
 * matches one of two expected names, and copies the frame size into irdata's file parameters and
 * the drawing area. After that, every raw byte frame goes to irdata's AdToBmp, and the shapes'
 * readings follow it.
 *
 * It also plays and records videos. VideoTypeEnum says where the frames come from (the camera, or
 * the .vir file given to the constructor) and what the page around the control offers; Play,
 * Pause, seek and the previous/next frame steer a file, and every frame shown, from either source,
 * is written while recording. A snapshot saves the frame shown as a complete .Hir.
 *
 * .vir, a plain recording, little-endian throughout:
 *     offset 0    "VIR1"            4 ASCII bytes
 *            4    UInt16 width      the frame size W x H
 *            6    UInt16 height
 *            8    Int32 count       the number of frames, written when the recording stops
 *            12   count frames, each: Int32 time in ms since the recording started, then the
 *                 W x H UInt16 AD values row by row (the camera's raw frame)
 * Every frame has the same size, so frame i starts at 12 + i * (4 + W * H * 2).
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
namespace IRImageView
{
    /// <summary>
    /// 实时画面支持
    /// </summary>
    public class IRVideoPictureBox : IRPictureBoxLibrary
    {
        /// <summary>
        /// 视频类型: where the frames come from and what the page around the control offers.
        /// </summary>
        public enum VideoTypeEnum
        {
            /// <summary>
            /// The live USB camera, whatever file was given (also the camera's MJPG roaming mode,
            /// where SetImageMode applies).
            /// </summary>
            Camera,
            /// <summary>
            /// The .vir file played as with File, without thumbnails (the program opens videos as
            /// FilePack); the live camera when no file was given.
            /// </summary>
            MJPG,
            /// <summary>
            /// The .vir file stepped frame by frame (previous, next, repeat); the live camera, with
            /// the analysis panels, when no file was given.
            /// </summary>
            File,
            /// <summary>
            /// The .vir file with its index: thumbnails on init, start, progress and stop events,
            /// seeking, recording a clip and temperature statistics.
            /// </summary>
            FilePack
        }

        public delegate void IrVideoRawEventHandler();
        public delegate void IrVideoProgressEventHandler(string fileName, int time, int count, long index, long length);
        public delegate void IrVideoStartEventHandler(string fileName, int fps, long videoLen, long len);
        public delegate void IrVideoStopEventHandler(string fileName);
        public delegate void IrVideoThumbnailEventHandler(string fileName, int index, long videoLen, Bitmap bmp);

        /// <summary>
        /// A frame was shown; raised on the control's UI thread.
        /// </summary>
        public event IrVideoRawEventHandler IrRawEvent;
        /// <summary>
        /// A frame did not have the size of the video (a camera mode that is not supported).
        /// </summary>
        public event IrVideoRawEventHandler IrBadRawEvent;
        /// <summary>
        /// A file frame was played: its time (ms), the frames played since Play, its index and
        /// the frame count.
        /// </summary>
        public event IrVideoProgressEventHandler IrVideoProgressUpdata;
        /// <summary>
        /// A file started playing: frames a second, length (ms) and frame count.
        /// </summary>
        public event IrVideoStartEventHandler IrVideoStartEnvnt;
        /// <summary>
        /// A file played to its end without RepeatPlay.
        /// </summary>
        public event IrVideoStopEventHandler IrVideoStopEnvnt;
        /// <summary>
        /// One of the file's thumbnails, raised by InitVideoControl(FilePack); the handler owns it.
        /// </summary>
        public event IrVideoThumbnailEventHandler IrVideoThumbnailEnvnt;

        bool loadDefaulDev = true;
        /// <summary>
        /// Becomes true only when the opened device reports a thermal width greater than zero.
        /// </summary>
        bool IsDeviceOpen = false;
        UVCService.USBCamTools uSBCamTools;

        const int VirHead = 12;
        const int ThumbCount = 12;
        VideoTypeEnum videoType;
        string fileName;
        bool inited;
        /// <summary>
        /// Frames are shown while true; Pause clears it.
        /// </summary>
        volatile bool playing = true;
        /// <summary>
        /// Guards the file, the position and the recorder between the UI, camera and play threads.
        /// </summary>
        readonly object videoLock = new object();
        FileStream virFile;
        int virWidth, virHeight, virCount;
        /// <summary>
        /// Index of the file frame shown last; playing goes on from the next one.
        /// </summary>
        int current = -1;
        /// <summary>
        /// Each Play starts a play thread with a new number; a thread whose number is no longer
        /// current ends.
        /// </summary>
        int playGen;
        BinaryWriter recorder;
        Stopwatch recordClock;
        int recordCount;
        /// <summary>
        /// The thread that made the control, and its context: events raised elsewhere before the
        /// window exists are posted there.
        /// </summary>
        readonly int uiThread;
        readonly SynchronizationContext uiContext;

        /// <summary>
        /// The live camera, opened when the control is created.
        /// </summary>
        public IRVideoPictureBox() : this(VideoTypeEnum.Camera, null)
        {
        }

        /// <summary>
        /// A video of the given type; file is the .vir to play, or null for the camera.
        /// </summary>
        public IRVideoPictureBox(VideoTypeEnum type, string file)
        {
            videoType = type;
            fileName = file;
            uiThread = Thread.CurrentThread.ManagedThreadId;
            uiContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// Closes the camera and the file before the window goes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                CloseVideo();
            base.Dispose(disposing);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (!inited)
                InitVideoControl(videoType);
        }

        /// <summary>
        /// Opens the source of <paramref name="type"/>: the camera, or the file given to the
        /// constructor (its first frame is shown, and it plays unless paused). Returns whether it
        /// opened.
        /// </summary>
        public bool InitVideoControl(VideoTypeEnum type)
        {
            inited = true;
            videoType = type;
            if (type == VideoTypeEnum.Camera || string.IsNullOrEmpty(fileName))
            {
                closeFile();
                if (uSBCamTools == null)
                {
                    uSBCamTools = new UVCService.USBCamTools();
                    // The frame handler is attached before iniDev opens the device.
                    uSBCamTools.IrRawEvent += new UVCService.USBCamTools.IrRawCallbackEvent(USBCamTools_IrRawEvent);
                    iniDev();
                }
                return IsDeviceOpen;
            }
            closeCamera();
            try
            {
                openFile();
            }
            catch (Exception ex)
            {
                log("打开视频失败：" + ex.Message);
                closeFile();
                return false;
            }
            if (type == VideoTypeEnum.FilePack)
                raiseThumbnails();
            VideoFrameSeek(0);
            if (playing)
                Play();
            return true;
        }

        /// <summary>
        /// 播放: the camera's frames are shown again; a file plays on from the frame shown, or
        /// from its start once it has ended.
        /// </summary>
        public void Play()
        {
            playing = true;
            int gen;
            lock (videoLock)
            {
                if (virFile == null)
                    return;
                if (current >= virCount - 1)
                    current = -1;
                gen = ++playGen;
            }
            raise(() => IrVideoStartEnvnt?.Invoke(fileName, Fps, VideoLength, virCount));
            Thread t = new Thread(playLoop);
            t.IsBackground = true;
            t.Start(gen);
        }

        /// <summary>
        /// 暂停: the frame shown stays.
        /// </summary>
        public void Pause()
        {
            playing = false;
            lock (videoLock)
            {
                playGen++;
            }
        }

        /// <summary>
        /// Stops recording and closes the camera and the file.
        /// </summary>
        public void CloseVideo()
        {
            StopRecording();
            closeCamera();
            closeFile();
        }

        /// <summary>
        /// 循环播放: at its end, a file starts again instead of stopping.
        /// </summary>
        public bool RepeatPlay { get; set; }

        /// <summary>
        /// The file's frame count; 0 for the camera.
        /// </summary>
        public int VideoFrameCount
        {
            get { return virFile == null ? 0 : virCount; }
        }

        /// <summary>
        /// Shows file frame <paramref name="index"/> (kept within the file); playing goes on from
        /// there.
        /// </summary>
        public void VideoFrameSeek(int index)
        {
            lock (videoLock)
            {
                if (virFile == null || virCount == 0)
                    return;
                current = Math.Max(0, Math.Min(virCount - 1, index));
                int time;
                showFrame(readFrame(current, out time));
            }
        }

        /// <summary>
        /// 上一帧: pauses and shows the frame before.
        /// </summary>
        public void PreviousFrame()
        {
            Pause();
            VideoFrameSeek(current - 1);
        }

        /// <summary>
        /// 下一帧: pauses and shows the frame after.
        /// </summary>
        public void NextFrame()
        {
            Pause();
            VideoFrameSeek(current + 1);
        }

        /// <summary>
        /// 抓图: saves the frame shown, with the measurement objects and view settings, as a
        /// complete .Hir. customer is the product variant; IRNul keeps the camera's Flag.
        /// </summary>
        public bool SaveVideoBmp(string path, IRMeterLibrary.IRCustomerType customer)
        {
            lock (videoLock)
            {
                IRMeterLibrary.IR160struct.File_Para_t tpara = irdata.FilePara;
                tpara.Save_Time = DateTime.Now.ToString("yyyyMMddHHmmss");
                irdata.FilePara = tpara;
                return SaveImage(path, false);
            }
        }

        /// <summary>
        /// 录像: from now on every frame shown is written to the .vir at <paramref name="path"/>.
        /// </summary>
        public void StartRecording(string path)
        {
            StopRecording();
            lock (videoLock)
            {
                IRMeterLibrary.IR160struct.File_Para_t para = irdata.FilePara;
                recorder = new BinaryWriter(new FileStream(path, FileMode.Create, FileAccess.Write));
                recorder.Write(Encoding.ASCII.GetBytes("VIR1"));
                recorder.Write(para.IR_Width);
                recorder.Write(para.IR_Height);
                recorder.Write(0);
                recordCount = 0;
                recordClock = Stopwatch.StartNew();
            }
        }

        /// <summary>
        /// 停止录像: writes the frame count and closes the .vir.
        /// </summary>
        public void StopRecording()
        {
            lock (videoLock)
            {
                if (recorder == null)
                    return;
                recorder.Seek(8, SeekOrigin.Begin);
                recorder.Write(recordCount);
                recorder.Close();
                recorder = null;
            }
        }

        /// <summary>
        /// 色带 of the camera's own picture stream.
        /// </summary>
        public void SetPalette(UVCService.IRPalette palette)
        {
            if (uSBCamTools != null)
                uSBCamTools.setPalette(palette);
        }

        /// <summary>
        /// 图像模式 of the camera's own picture stream.
        /// </summary>
        public void SetImageMode(UVCService.ImageMode mode)
        {
            if (uSBCamTools != null)
                uSBCamTools.setImageMode(mode);
        }

        /// <summary>
        /// The display mode as BaseEditView.ImageShowTypeEnum; the same value as the base's int.
        /// </summary>
        public new ImageShowTypeEnum ImageShowType
        {
            get { return (ImageShowTypeEnum)base.ImageShowType; }
            set { base.ImageShowType = (int)value; }
        }

        /// <summary>
        /// A camera frame; shown unless paused.
        /// </summary>
        private void USBCamTools_IrRawEvent(object sendr, byte[] bytes)
        { 
            lock (videoLock)
            {
                // Read under the lock, so that no frame is shown once Pause has returned.
                if (playing)
                    showFrame(bytes);
            }
        }

        /// <summary>
        /// Shows one raw frame and writes it while recording; a frame of another size raises
        /// IrBadRawEvent instead. Called under videoLock.
        /// </summary>
        void showFrame(byte[] bytes)
        {
            IRMeterLibrary.IR160struct.File_Para_t para = irdata.FilePara;
            if (bytes == null || bytes.Length != para.IR_Width * para.IR_Height * 2)
            {
                raise(() => IrBadRawEvent?.Invoke());
                return;
            }
            irdata.AdToBmp(bytes);
            if (recorder != null)
            {
                recorder.Write((int)recordClock.ElapsedMilliseconds);
                recorder.Write(bytes);
                recordCount++;
            }
            raise(() =>
            {
                // The shapes' readings and the whole-image extremes follow the frame shown, unless
                // the control has been disposed meanwhile.
                lock (videoLock)
                {
                    if (irdata != null)
                        RefreshTemps();
                }
                IrRawEvent?.Invoke();
            });
        }

        /// <summary>
        /// Raises an event on the control's UI thread: through the window once it exists, before
        /// that through the context of the thread that made the control. The thread is told by
        /// its id, since InvokeRequired can still answer false while the window is being made.
        /// </summary>
        void raise(MethodInvoker call)
        {
            bool elsewhere = Thread.CurrentThread.ManagedThreadId != uiThread;
            if (elsewhere && IsHandleCreated)
            {
                try
                {
                    BeginInvoke(call);
                }
                catch (InvalidOperationException)
                {
                    // The window closed meanwhile; nobody is left to tell.
                }
            }
            else if (elsewhere && uiContext != null)
            {
                uiContext.Post(delegate { call(); }, null);
            }
            else
            {
                call();
            }
        }

        /// <summary>
        /// Plays file frames from the one after current, paced by their recorded times, until
        /// Pause, another Play or the end.
        /// </summary>
        void playLoop(object state)
        {
            int gen = (int)state;
            Stopwatch clock = Stopwatch.StartNew();
            int played = 0, lastTime = 0, lastIndex = -2;
            while (true)
            {
                byte[] frame;
                int index, time;
                lock (videoLock)
                {
                    if (gen != playGen || virFile == null)
                        return;
                    if (current >= virCount - 1)
                    {
                        if (RepeatPlay)
                        {
                            current = -1;
                            continue;
                        }
                        playing = false;
                        playGen++;
                        raise(() => IrVideoStopEnvnt?.Invoke(fileName));
                        return;
                    }
                    index = current + 1;
                    frame = readFrame(index, out time);
                }
                // The recorded gap to the frame before, or one 25th of a second after a jump.
                int gap = index == lastIndex + 1 ? Math.Max(0, Math.Min(1000, time - lastTime)) : 40;
                int wait = gap - (int)clock.ElapsedMilliseconds;
                if (wait > 0)
                    Thread.Sleep(wait);
                clock.Restart();
                lock (videoLock)
                {
                    if (gen != playGen || virFile == null)
                        return;
                    current = index;
                    showFrame(frame);
                }
                lastIndex = index;
                lastTime = time;
                played++;
                int count = played;
                raise(() => IrVideoProgressUpdata?.Invoke(fileName, time, count, index, virCount));
            }
        }

        /// <summary>
        /// Opens the .vir and sizes the picture to its frames.
        /// </summary>
        void openFile()
        {
            closeFile();
            lock (videoLock)
            {
                virFile = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                BinaryReader reader = new BinaryReader(virFile);
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "VIR1")
                    throw new InvalidDataException("not a .vir file");
                virWidth = reader.ReadUInt16();
                virHeight = reader.ReadUInt16();
                virCount = reader.ReadInt32();
                current = -1;
                IRMeterLibrary.IR160struct.File_Para_t tpara = irdata.FilePara;
                tpara.IR_Width = (ushort)virWidth;
                tpara.IR_Height = (ushort)virHeight;
                tpara.Flag = new byte[16];
                tpara.Serial_Num = "";
                irdata.FilePara = tpara;
                setIRImageSize(virWidth, virHeight);
            }
        }

        void closeFile()
        {
            lock (videoLock)
            {
                playGen++;
                if (virFile != null)
                    virFile.Close();
                virFile = null;
                virCount = 0;
                current = -1;
            }
        }

        void closeCamera()
        {
            UVCService.USBCamTools cam = uSBCamTools;
            if (cam == null)
                return;
            cam.IrRawEvent -= USBCamTools_IrRawEvent;
            cam.closeDevice();
            uSBCamTools = null;
            IsDeviceOpen = false;
        }

        /// <summary>
        /// Reads file frame <paramref name="index"/> as a raw frame, and its time in ms. Called
        /// under videoLock.
        /// </summary>
        byte[] readFrame(int index, out int time)
        {
            int size = virWidth * virHeight * 2;
            virFile.Position = VirHead + (long)index * (4 + size);
            BinaryReader reader = new BinaryReader(virFile);
            time = reader.ReadInt32();
            return reader.ReadBytes(size);
        }

        /// <summary>
        /// The time of the file's last frame, in ms.
        /// </summary>
        long VideoLength
        {
            get
            {
                lock (videoLock)
                {
                    int time = 0;
                    if (virFile != null && virCount > 0)
                        readFrame(virCount - 1, out time);
                    return time;
                }
            }
        }

        /// <summary>
        /// The file's frames a second, from its length; 25 when it cannot tell.
        /// </summary>
        int Fps
        {
            get
            {
                long len = VideoLength;
                return len > 0 && virCount > 1 ? (int)Math.Round((virCount - 1) * 1000.0 / len) : 25;
            }
        }

        /// <summary>
        /// Raises ThumbCount thumbnails spread over the file, rendered with the current palette.
        /// </summary>
        void raiseThumbnails()
        {
            IRMeterLibrary.IrImageLibrary render = new IRMeterLibrary.IrImageLibrary();
            Bitmap thumb = null;
            render.IrBimapUpdata += (handle, name, bmp) => thumb = bmp;
            render.FilePara = irdata.FilePara;
            render.ColorType = irdata.ColorType;
            long videoLen = VideoLength;
            int n = Math.Min(ThumbCount, virCount);
            for (int i = 0; i < n; i++)
            {
                int index = i * virCount / n, time;
                byte[] frame;
                lock (videoLock)
                {
                    frame = readFrame(index, out time);
                }
                thumb = null;
                render.AdToBmp(frame);
                if (thumb != null && IrVideoThumbnailEnvnt != null)
                    IrVideoThumbnailEnvnt(fileName, index, videoLen, thumb);
            }
        }

        void iniDev()
        {
           
            string[] devs = uSBCamTools.getDevices();

            if (devs != null)
            {
                for (int i = 0; i < devs.Length; i++)
                {
                    // Only the first matching name is opened. The break ends the scan even when
                    // that device reports zero width.
                    if (devs[i] == "CEM Camera" || devs[i] == "UVC Camera")
                    {
                        log("打开设备");
                        UVCService.UVC_VERSION_STRUCT deviceInfo = uSBCamTools.openDevice(i);

                        if (deviceInfo.ir_ad_width > 0)
                        {
                            // FilePara is copied out, changed and assigned back, so the new size
                            // reaches irdata through its setter.
                            IRMeterLibrary.IR160struct.File_Para_t tpara = irdata.FilePara;
                            tpara.IR_Width = deviceInfo.ir_ad_width;
                            tpara.IR_Height = deviceInfo.ir_ad_height;
                            // The page shows the device as the model; the SDK reports no serial.
                            tpara.Flag = Encoding.ASCII.GetBytes(devs[i].PadRight(16, '\0'));
                            tpara.Serial_Num = "";
                            irdata.FilePara = tpara;
                            setIRImageSize(tpara.IR_Width, tpara.IR_Height);
                            IsDeviceOpen = true;
                        }
                        break;
                    }
                }
            }
            else
            {
                // Logged only when getDevices returns null. An empty array, or a list with no
                // matching name, logs nothing.
                log("未找到设备");
            }
        }

        void log(string msg)
        {
            Console.WriteLine(msg);
        }
    }
}
