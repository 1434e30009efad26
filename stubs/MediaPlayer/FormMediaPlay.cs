// Stand-in for the MediaPlayer video player window, which hosts a video renderer control that is not
// rebuilt here. It shows which clip file is "playing" and holds the file open as a player would,
// until another clip is played or PlayerCleanUp releases it so the clip can be deleted.
using System;
using System.IO;
using System.Windows.Forms;

namespace MediaPlayer
{
    public class FormMediaPlay : Form
    {
        private Label lPlaying;
        private FileStream clip;

        public FormMediaPlay()
        {
            lPlaying = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
            Controls.Add(lPlaying);
            ClientSize = new System.Drawing.Size(480, 120);
            Text = "Video Clip Player";
            PlayFileName = string.Empty;
        }

        public string PlayFileName { get; private set; }

        public void PlayClip(string fileName)
        {
            PlayerCleanUp();
            if (File.Exists(fileName))
                clip = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            PlayFileName = fileName;
            lPlaying.Text = "Playing: " + fileName;
            Show();
        }

        public void PlayerCleanUp()
        {
            if (clip != null) clip.Dispose();
            clip = null;
            PlayFileName = string.Empty;
            lPlaying.Text = "";
        }
    }
}
