/*
 * The example's video host: `IRViewDemo --camera` shows IRVideoPictureBox live from the camera
 * (the UVCService stand-in here), with Snapshot (a .Hir) and Record/Stop (a .vir) written to the
 * current folder; `IRViewDemo file.vir` plays the recording, with Pause/Play, Previous, Next and
 * Repeat.
 */
using System;
using System.IO;
using System.Windows.Forms;
using IRImageView;
using IRMeterLibrary;

namespace IRViewDemo
{
    static class VideoHost
    {
        /// <summary>
        /// Runs the window for "--camera" or a .vir path; returns the exit code.
        /// </summary>
        public static int Run(string arg)
        {
            bool camera = arg == "--camera";
            IRVideoPictureBox pic = camera
                ? new IRVideoPictureBox(IRVideoPictureBox.VideoTypeEnum.Camera, null)
                : new IRVideoPictureBox(IRVideoPictureBox.VideoTypeEnum.FilePack, arg);
            Form form = new Form();
            form.Text = "IRViewDemo - " + (camera ? "UVC Camera" : Path.GetFileName(arg));
            form.Width = 800;
            form.Height = 680;
            pic.Dock = DockStyle.Fill;
            FlowLayoutPanel bar = new FlowLayoutPanel();
            bar.Dock = DockStyle.Top;
            bar.Height = 32;
            form.Controls.Add(pic);
            form.Controls.Add(bar);
            string stamp = "";
            Func<string> now = () => DateTime.Now.ToString("yyyyMMddHHmmssfff");
            if (camera)
            {
                AddButton(bar, "Snapshot", b =>
                {
                    string path = Path.GetFullPath("Picture_" + now() + ".hir");
                    Console.WriteLine((pic.SaveVideoBmp(path, IRCustomerType.IRNul) ? "Saved " : "Cannot save ") + path);
                });
                AddButton(bar, "Record", b =>
                {
                    if (b.Text == "Record")
                    {
                        stamp = Path.GetFullPath("Video_" + now() + ".vir");
                        pic.StartRecording(stamp);
                        b.Text = "Stop";
                    }
                    else
                    {
                        pic.StopRecording();
                        Console.WriteLine("Recorded " + stamp);
                        b.Text = "Record";
                    }
                });
            }
            else
            {
                Button play = AddButton(bar, "Pause", b =>
                {
                    if (b.Text == "Pause")
                        pic.Pause();
                    else
                        pic.Play();
                    b.Text = b.Text == "Pause" ? "Play" : "Pause";
                });
                AddButton(bar, "Previous", b => { pic.PreviousFrame(); play.Text = "Play"; });
                AddButton(bar, "Next", b => { pic.NextFrame(); play.Text = "Play"; });
                AddButton(bar, "Repeat: off", b =>
                {
                    pic.RepeatPlay = !pic.RepeatPlay;
                    b.Text = pic.RepeatPlay ? "Repeat: on" : "Repeat: off";
                });
                pic.IrVideoStopEnvnt += f => { Console.WriteLine("End of " + f); play.Text = "Play"; };
            }
            // Opened before the window, as the program's video page does (the control would
            // otherwise open its source a second time once it is created); it raises its events
            // on this thread.
            if (!pic.InitVideoControl(camera ? IRVideoPictureBox.VideoTypeEnum.Camera : IRVideoPictureBox.VideoTypeEnum.FilePack))
            {
                Console.WriteLine("Cannot open " + (camera ? "the camera" : arg));
                return 1;
            }
            form.FormClosing += delegate { pic.CloseVideo(); };
            Application.Run(form);
            return 0;
        }

        static Button AddButton(FlowLayoutPanel bar, string text, Action<Button> click)
        {
            Button b = new Button();
            b.Text = text;
            b.AutoSize = true;
            b.Click += delegate { click(b); };
            bar.Controls.Add(b);
            return b;
        }
    }
}
