// Stands in for the foot switch device, which cannot be had here. The device name is the path of a file, a named
// pipe or a serial port; each byte read from it is one press. A try presses it with: printf x >> <device name>.
using System;
using System.IO;
using System.Threading;

namespace FootSwitch
{
    public class FootSwitchDevice
    {
        private readonly string name;
        private volatile bool running;

        public event EventHandler Pressed;

        public FootSwitchDevice(string deviceName)
        {
            name = deviceName;
        }

        // A name whose folder is missing throws here, to the caller. The device itself is opened on the thread, because
        // opening a named pipe for reading waits until something writes to it.
        public void Start()
        {
            if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(name))))
                throw new DirectoryNotFoundException("Could not find a part of the path \"" + name + "\".");
            running = true;
            new Thread(() =>
            {
                using (FileStream device = new FileStream(name, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite))
                {
                    if (device.CanSeek) device.Seek(0, SeekOrigin.End);
                    byte[] buffer = new byte[64];
                    while (running)
                    {
                        int n = device.Read(buffer, 0, buffer.Length);
                        if (n == 0) Thread.Sleep(100);
                        for (int i = 0; i < n && running; i++)
                            if (Pressed != null) Pressed(this, EventArgs.Empty);
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            running = false;
        }
    }
}
