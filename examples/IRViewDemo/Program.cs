/*
 * Example host of IRPictureBoxLibrary: opens the .Hir named on the command line (sample.Hir
 * beside the program when none is named) in a window, lets the user pick the drawing tool and
 * saves the file when the window closes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using IRImageView;
using IRImageView.DrawIRObj;

namespace IRViewDemo
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length > 0 && (args[0] == "--camera" || Path.GetExtension(args[0]).ToLower() == ".vir"))
                return VideoHost.Run(args[0]);
            string path = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.Hir");
            Form form = new Form();
            form.Text = "IRViewDemo - " + Path.GetFileName(path);
            form.Width = 800;
            form.Height = 680;
            IRPictureBoxLibrary pic = new IRPictureBoxLibrary();
            pic.Dock = DockStyle.Fill;
            // The drawing tool: None selects, moves and resizes shapes.
            ComboBox tool = new ComboBox();
            tool.Dock = DockStyle.Top;
            tool.DropDownStyle = ComboBoxStyle.DropDownList;
            tool.DataSource = Enum.GetValues(typeof(IRObjType));
            tool.SelectedIndexChanged += delegate { pic.DrawMode = (IRObjType)tool.SelectedItem; };
            form.Controls.Add(pic);
            form.Controls.Add(tool);
            if (!pic.OpenImage(path))
            {
                Console.WriteLine("Cannot open " + path);
                return 1;
            }
            form.FormClosing += delegate { pic.SaveImage(); };
            Application.Run(form);
            return 0;
        }
    }
}
