// Stand-in for the Plugin.SimpleAudioPlayer plug-in (the phone's speaker): players keep their
// state (loaded, playing, volume) and play nothing.
using System;
using System.IO;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer : IDisposable
    {
        bool Load(Stream audioStream);
        void Play();
        void Stop();
        bool IsPlaying { get; }
        double Volume { get; set; }
    }

    public static class CrossSimpleAudioPlayer
    {
        static readonly Lazy<ISimpleAudioPlayer> current = new Lazy<ISimpleAudioPlayer>(CreateSimpleAudioPlayer);

        public static ISimpleAudioPlayer Current => current.Value;

        public static ISimpleAudioPlayer CreateSimpleAudioPlayer() => new SilentAudioPlayer();
    }

    class SilentAudioPlayer : ISimpleAudioPlayer
    {
        bool loaded;

        public bool IsPlaying { get; private set; }

        public double Volume { get; set; } = 1;

        public bool Load(Stream audioStream)
        {
            loaded = audioStream != null;
            IsPlaying = false;
            return loaded;
        }

        /// <summary>
        /// No sound plays, and IsPlaying stays true until Stop, Load or Dispose, where the
        /// plug-in's turns false when the sound ends.
        /// </summary>
        public void Play() => IsPlaying = loaded;

        public void Stop() => IsPlaying = false;

        public void Dispose()
        {
            IsPlaying = false;
            loaded = false;
        }
    }
}
