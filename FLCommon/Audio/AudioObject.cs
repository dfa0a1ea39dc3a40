using System;
using System.Runtime.InteropServices;
using System.Windows.Media;

namespace Fragenlernsoftware.Common.Audio
{
    /// <summary>
    /// An MP3 file to play. One player serves the whole program, so a new file stops the last.
    /// </summary>
    public class AudioObject
    {
        private static readonly MediaPlayer Player = new MediaPlayer();
        private readonly string _datei;

        static AudioObject()
        {
            Player.MediaEnded += (sender, e) => StopPlaying();
            Player.MediaFailed += (sender, e) => StopPlaying();
        }

        public AudioObject(string datei)
        {
            _datei = datei;
        }

        public static bool IsPlayingPossible
        {
            get { return waveOutGetNumDevs() > 0; }
        }

        public static bool IsPlayerPlaying { get; private set; }

        public void Play()
        {
            Player.Open(new Uri(_datei));
            Player.Play();
            IsPlayerPlaying = true;
        }

        /// <summary>
        /// Stops and releases the file, so that it can be written again.
        /// </summary>
        public static void StopPlaying()
        {
            Player.Stop();
            Player.Close();
            IsPlayerPlaying = false;
        }

        [DllImport("winmm.dll")]
        private static extern uint waveOutGetNumDevs();
    }
}
