// SKELETON stand-in for the video player window: to be written
using System;

namespace MediaPlayer
{
    public class FormMediaPlay : System.Windows.Forms.Form
    {
        public string PlayFileName { get; set; }
        public void PlayClip(string fileName) { throw new NotImplementedException(); }
        public void PlayerCleanUp() { throw new NotImplementedException(); }
    }
}
