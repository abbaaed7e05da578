// Stand-in for XNA's sound on the phone: TitleContainer opens content files under the
// application's folder, SoundEffect reads RIFF/WAVE PCM and plays it through the phone (which
// shows its name and length), and needs FrameworkDispatcher.Update to have been called.
using System;
using System.IO;
using System.Text;
using WindowsPhone;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Only the bookkeeping of XNA audio is imitated. FrameworkDispatcher.Update just sets a flag
    /// and pumps no framework events. SoundEffect keeps a name and a length but never reads the
    /// samples. MediaPlayer.State is fixed at Stopped, whereas XNA reports the player's actual
    /// state.
    /// </summary>
    public static class TitleContainer
    {
        public static Stream OpenStream(string name)
        {
            return File.OpenRead(Path.Combine(AppContext.BaseDirectory, name));
        }
    }

    public static class FrameworkDispatcher
    {
        internal static bool Updated;

        public static void Update()
        {
            Updated = true;
        }
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    public class SoundEffect
    {
        readonly string name;
        readonly TimeSpan duration;

        SoundEffect(string name, TimeSpan duration)
        {
            this.name = name;
            this.duration = duration;
        }

        /// <summary>Reads a RIFF/WAVE file of PCM samples; anything else is refused.</summary>
        public static SoundEffect FromStream(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF") throw new ArgumentException("Not a RIFF file.");
            reader.ReadInt32();
            if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "WAVE") throw new ArgumentException("Not a WAVE file.");
            int bytesPerSecond = 0;
            while (stream.Position + 8 <= stream.Length)
            {
                string chunk = Encoding.ASCII.GetString(reader.ReadBytes(4));
                int size = reader.ReadInt32();
                if (chunk == "fmt ")
                {
                    if (reader.ReadInt16() != 1) throw new ArgumentException("Only PCM is supported.");
                    reader.ReadInt16();
                    reader.ReadInt32();
                    bytesPerSecond = reader.ReadInt32();
                    stream.Seek(size - 12, SeekOrigin.Current);
                }
                else if (chunk == "data" && bytesPerSecond > 0)
                {
                    FileStream file = stream as FileStream;
                    return new SoundEffect(file == null ? "sound" : Path.GetFileName(file.Name), TimeSpan.FromSeconds((double)size / bytesPerSecond));
                }
                else
                {
                    stream.Seek(size + (size & 1), SeekOrigin.Current);
                }
            }
            throw new ArgumentException("No PCM data.");
        }

        public bool Play()
        {
            if (!FrameworkDispatcher.Updated)
                throw new InvalidOperationException("FrameworkDispatcher.Update has not been called. Regular FrameworkDispatcher.Update calls are necessary for fire and forget sound effects and framework events to function correctly.");
            Device.Show("Sound " + name + " (" + duration.TotalMilliseconds + " ms)");
            return true;
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState { Stopped, Playing, Paused }

    public static class MediaPlayer
    {
        public static MediaState State
        {
            get { return MediaState.Stopped; }
        }
    }
}
