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

        // The device is opened here, so a name that cannot be opened throws to the caller.
        public void Start()
        {
            FileStream device = new FileStream(name, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite);
            running = true;
            new Thread(() =>
            {
                using (device)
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
