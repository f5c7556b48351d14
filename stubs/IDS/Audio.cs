// Stand-in for the maker's IDS library, written from this program's calls: the audio device is the
// host's, so its volume and mute are kept in memory, and each change is said on standard output.
using System;

namespace IDS.Audio
{
    public enum EDataFlow
    {
        eRender,
        eCapture
    }

    public enum ERole
    {
        eConsole,
        eMultimedia,
        eCommunications
    }

    public static class Sound
    {
        static UInt32 Volume = 0xFFFF;

        public static UInt32 GetVolumeXp() => Volume;

        public static void SetVolumeXp(UInt32 volume)
        {
            Console.WriteLine("[host] Sound.SetVolumeXp: " + volume);
            Volume = volume;
        }
    }

    public class MMDeviceEnumerator
    {
        static readonly MMDevice Default = new MMDevice();

        public MMDevice GetDefaultAudioEndpoint(EDataFlow flow, ERole role) => Default;
    }

    public class MMDevice
    {
        public AudioEndpointVolume AudioEndpointVolume { get; } = new AudioEndpointVolume();
    }

    public class AudioEndpointVolume
    {
        Boolean Muted;

        public Boolean Mute
        {
            get => Muted;
            set
            {
                Console.WriteLine("[host] AudioEndpointVolume.Mute: " + value);
                Muted = value;
            }
        }
    }
}
