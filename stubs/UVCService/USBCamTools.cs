/*
 * STAND-IN for UVCService, the USB thermal camera's SDK: the camera is a device, so this assembly
 * only lets the program run without it. It presents one camera named "UVC Camera" (160x120).
 * Once opened, it raises one raw frame about every 40 ms (25 frames a second) from its own
 * thread: W*H little-endian UInt16 AD values in the protocol temperature AD = (T + 100) * 10, of
 * a scene computed from the time: a 20..30 °C gradient with a warm spot 40 °C above it moving over
 * it.
 * Palette and image mode are stored only: they belong to the camera's own picture stream, not to
 * the raw frames. Only the members that IRImageView and TelmeRa call are here.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace UVCService
{
    /// <summary>
    /// 视频模式
    /// </summary>
    public enum VideoMode
    {
        Camera
    }

    /// <summary>
    /// Camera-side palettes, in the order of the picture control's ColorType 0..7.
    /// </summary>
    public enum IRPalette
    {
        Iron, Rainbow, Grey, GreyRed, Sepia, BlueRed, HotCold, Feather
    }

    /// <summary>
    /// Camera-side image mode: infrared, visible, fusion, picture in picture.
    /// </summary>
    public enum ImageMode
    {
        IR, Normal, Fusion, PIP
    }

    /// <summary>
    /// What openDevice reports; a width of 0 means the device did not open.
    /// </summary>
    public struct UVC_VERSION_STRUCT
    {
        public ushort ir_ad_width;
        public ushort ir_ad_height;
    }

    /// <summary>
    /// The camera: lists and opens the device and raises its raw frames.
    /// </summary>
    public class USBCamTools
    {
        public delegate void IrRawCallbackEvent(object sendr, byte[] bytes);
        /// <summary>
        /// One raw AD frame, raised on the camera's own thread.
        /// </summary>
        public event IrRawCallbackEvent IrRawEvent;

        const string DeviceName = "UVC Camera";
        const int Width = 160, Height = 120;
        Thread frameThread;
        volatile bool running;
        VideoMode mode;
        IRPalette palette;
        ImageMode imageMode;

        public USBCamTools() : this(VideoMode.Camera) { }

        public USBCamTools(VideoMode mode)
        {
            this.mode = mode;
        }

        /// <summary>
        /// The names of the cameras present.
        /// </summary>
        public string[] getDevices()
        {
            return new string[] { DeviceName };
        }

        /// <summary>
        /// The index of the first thermal camera, or -1 when there is none.
        /// </summary>
        public int FindeDevice()
        {
            return Array.IndexOf(getDevices(), DeviceName);
        }

        /// <summary>
        /// Opens camera <paramref name="index"/> and starts its frames; an unknown index opens
        /// nothing and reports width 0.
        /// </summary>
        public UVC_VERSION_STRUCT openDevice(int index)
        {
            UVC_VERSION_STRUCT info = new UVC_VERSION_STRUCT();
            if (index != FindeDevice())
                return info;
            info.ir_ad_width = Width;
            info.ir_ad_height = Height;
            if (!running)
            {
                running = true;
                frameThread = new Thread(FrameLoop);
                frameThread.IsBackground = true;
                frameThread.Start();
            }
            return info;
        }

        /// <summary>
        /// Stops the frames; waits for the frame thread unless called from it.
        /// </summary>
        public void closeDevice()
        {
            running = false;
            Thread t = frameThread;
            if (t != null && t != Thread.CurrentThread)
                t.Join(1000);
            frameThread = null;
        }

        /// <summary>
        /// The palette of the camera's own picture stream.
        /// </summary>
        public void setPalette(IRPalette palette)
        {
            this.palette = palette;
        }

        /// <summary>
        /// The image mode of the camera's own picture stream.
        /// </summary>
        public void setImageMode(ImageMode imageMode)
        {
            this.imageMode = imageMode;
        }

        void FrameLoop()
        {
            Stopwatch clock = Stopwatch.StartNew();
            long next = 0;
            while (running)
            {
                byte[] frame = Scene(clock.ElapsedMilliseconds / 1000.0);
                IrRawCallbackEvent handler = IrRawEvent;
                if (handler != null)
                    handler(this, frame);
                next += 40;
                long wait = next - clock.ElapsedMilliseconds;
                if (wait > 0)
                    Thread.Sleep((int)wait);
            }
        }

        /// <summary>
        /// The scene at <paramref name="t"/> seconds: a left-to-right gradient from 20 to 30 °C and
        /// a spot 40 °C warmer circling the centre once every 8 s.
        /// </summary>
        static byte[] Scene(double t)
        {
            byte[] frame = new byte[Width * Height * 2];
            double a = t * Math.PI / 4;
            double sx = Width / 2 + Width / 4 * Math.Cos(a), sy = Height / 2 + Height / 4 * Math.Sin(a);
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    double d2 = (x - sx) * (x - sx) + (y - sy) * (y - sy);
                    double temp = 20 + 10.0 * x / (Width - 1) + 40 * Math.Exp(-d2 / 50);
                    ushort ad = (ushort)Math.Round((temp + 100) * 10);
                    int i = (y * Width + x) * 2;
                    frame[i] = (byte)ad;
                    frame[i + 1] = (byte)(ad >> 8);
                }
            }
            return frame;
        }
    }
}
