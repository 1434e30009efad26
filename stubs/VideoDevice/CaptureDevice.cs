// Stands in for the video capture device (a colposcope camera behind a capture card), which cannot be had here.
// Each frame is drawn at the moment it is asked for: a test picture with the device name and the time. A recording
// writes the device's frames, 10 a second, into a Motion-JPEG AVI file until StopRecording.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Threading;

namespace VideoCapture
{
    public class CaptureDevice
    {
        private const int Width = 640, Height = 480, Fps = 10;
        private readonly string name;
        private Timer recordTimer;
        private BinaryWriter avi;
        private List<int> frameSizes;

        public CaptureDevice(string deviceName)
        {
            name = deviceName;
        }

        public bool IsRecording { get { return avi != null; } }

        public Bitmap GetFrame()
        {
            Bitmap frame = new Bitmap(Width, Height);
            using (Graphics g = Graphics.FromImage(frame))
            using (Font font = new Font(FontFamily.GenericSansSerif, 24))
            {
                Color[] bars = { Color.White, Color.Yellow, Color.Cyan, Color.Lime, Color.Magenta, Color.Red, Color.Blue };
                for (int i = 0; i < bars.Length; i++)
                    using (Brush b = new SolidBrush(bars[i]))
                        g.FillRectangle(b, i * Width / bars.Length, 0, Width / bars.Length + 1, Height);
                g.FillRectangle(Brushes.Black, 0, Height - 90, Width, 90);
                g.DrawString(name + "\n" + DateTime.Now.ToString("HH:mm:ss.fff"), font, Brushes.White, 10, Height - 85);
            }
            return frame;
        }

        public void StartRecording(string fileName)
        {
            avi = new BinaryWriter(File.Create(fileName));
            frameSizes = new List<int>();
            WriteHeader();
            recordTimer = new Timer(s => { lock (this) if (avi != null) WriteFrame(); }, null, 0, 1000 / Fps);
        }

        public void StopRecording()
        {
            recordTimer.Dispose();
            lock (this)
            {
                avi.Write(Encoding.ASCII.GetBytes("idx1"));
                avi.Write(frameSizes.Count * 16);
                int offset = 4;
                foreach (int size in frameSizes)
                {
                    avi.Write(Encoding.ASCII.GetBytes("00dc"));
                    avi.Write(0x10);
                    avi.Write(offset);
                    avi.Write(size);
                    offset += 8 + size + size % 2;
                }
                int end = (int)avi.BaseStream.Position;
                Patch(4, end - 8);                 // RIFF size
                Patch(48, frameSizes.Count);       // avih total frames
                Patch(140, frameSizes.Count);      // strh length
                Patch(216, offset);                // movi list size
                avi.Close();
                avi = null;
            }
        }

        private void Patch(int position, int value)
        {
            avi.Seek(position, SeekOrigin.Begin);
            avi.Write(value);
            avi.Seek(0, SeekOrigin.End);
        }

        private void Chunk(string id, params int[] values)
        {
            avi.Write(Encoding.ASCII.GetBytes(id));
            avi.Write(values.Length * 4);
            foreach (int v in values) avi.Write(v);
        }

        private static int Fourcc(string s) { return BitConverter.ToInt32(Encoding.ASCII.GetBytes(s), 0); }

        // RIFF AVI with one video stream: hdrl (avih, strl with strh and strf), then the movi list.
        private void WriteHeader()
        {
            avi.Write(Encoding.ASCII.GetBytes("RIFF")); avi.Write(0); avi.Write(Encoding.ASCII.GetBytes("AVI "));
            avi.Write(Encoding.ASCII.GetBytes("LIST")); avi.Write(192); avi.Write(Encoding.ASCII.GetBytes("hdrl"));
            Chunk("avih", 1000000 / Fps, 0, 0, 0x10, 0, 0, 1, 0, Width, Height, 0, 0, 0, 0);
            avi.Write(Encoding.ASCII.GetBytes("LIST")); avi.Write(116); avi.Write(Encoding.ASCII.GetBytes("strl"));
            Chunk("strh", Fourcc("vids"), Fourcc("MJPG"), 0, 0, 0, 1, Fps, 0, 0, 0, -1, 0, 0, Height << 16 | Width);
            Chunk("strf", 40, Width, Height, 24 << 16 | 1, Fourcc("MJPG"), Width * Height * 3, 0, 0, 0, 0);
            avi.Write(Encoding.ASCII.GetBytes("LIST")); avi.Write(0); avi.Write(Encoding.ASCII.GetBytes("movi"));
        }

        private void WriteFrame()
        {
            MemoryStream jpeg = new MemoryStream();
            using (Bitmap frame = GetFrame())
                frame.Save(jpeg, ImageFormat.Jpeg);
            avi.Write(Encoding.ASCII.GetBytes("00dc"));
            avi.Write((int)jpeg.Length);
            avi.Write(jpeg.ToArray());
            if (jpeg.Length % 2 == 1) avi.Write((byte)0);
            frameSizes.Add((int)jpeg.Length);
        }
    }
}
