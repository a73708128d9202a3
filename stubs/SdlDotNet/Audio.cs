// Stand-in for SdlDotNet.Audio (SdlDotNet 6.x is not served by any registry): sound chunks and
// mixer channels. Hands each call on to Tao.Sdl (SDL 1.2 and SDL_mixer); the audio device is
// opened the first time a Sound or Channel is made, since src/ never opens it itself.
using System;
using System.Collections.Generic;
using SdlDotNet.Core;
using Tao.Sdl;

namespace SdlDotNet.Audio
{
    public class SoundEventArgs : SdlEventArgs
    {
    }

    static class Mixer
    {
        // Enough for the fixed channels 0..7 used by src/SoundManager.cs plus free ones.
        public const int Channels = 16;
        static bool tried;
        static bool open;
        static string error;
        // The sound last started on each channel.
        public static readonly Sound[] Playing = new Sound[Channels];

        public static bool Open()
        {
            if (tried) return open;
            tried = true;
            if (Sdl.SDL_WasInit(Sdl.SDL_INIT_AUDIO) == 0 && Sdl.SDL_InitSubSystem(Sdl.SDL_INIT_AUDIO) != 0)
                error = "SDL audio init failed: " + Sdl.SDL_GetError();
            else if (SdlMixer.Mix_OpenAudio(44100, (short)Sdl.AUDIO_S16SYS, 2, 1024) != 0)
                error = "Mix_OpenAudio failed: " + SdlMixer.Mix_GetError();
            else
            {
                SdlMixer.Mix_AllocateChannels(Channels);
                open = true;
                // SDL's audio thread must stop before Mono unloads the SDL library at exit, or
                // it runs on in unmapped code and the process ends with a segfault.
                AppDomain.CurrentDomain.ProcessExit += (s, e) => SdlMixer.Mix_CloseAudio();
            }
            return open;
        }

        public static void Require()
        {
            if (!Open()) throw new InvalidOperationException(error);
        }
    }

    public class Sound
    {
        internal readonly IntPtr Chunk;

        // SDL_mixer decodes the whole file (WAV, Ogg Vorbis, ...).
        public Sound(byte[] data)
        {
            Mixer.Require();
            Chunk = MemoryLoader.Load(data, rw => SdlMixer.Mix_LoadWAV_RW(rw, 1));
            if (Chunk == IntPtr.Zero) throw new InvalidOperationException("Mix_LoadWAV_RW failed: " + SdlMixer.Mix_GetError());
        }

        // 0..128.
        public int Volume
        {
            get { return SdlMixer.Mix_VolumeChunk(Chunk, -1); }
            set { SdlMixer.Mix_VolumeChunk(Chunk, value); }
        }

        // Plays once on the first free channel; null when none is free.
        public Channel Play()
        {
            int index = SdlMixer.Mix_PlayChannel(-1, Chunk, 0);
            if (index < 0) return null;
            Mixer.Playing[index] = this;
            return new Channel(index);
        }
    }

    public class Channel
    {
        readonly int index;

        // Opens the audio device if needed; when it cannot be opened the channel does nothing.
        public Channel(int index)
        {
            if (index < 0 || index >= Mixer.Channels) throw new ArgumentOutOfRangeException("index");
            this.index = index;
            Mixer.Open();
        }

        public Sound Sound
        {
            get { return Mixer.Playing[index]; }
        }

        public void Play(Sound sound)
        {
            Play(sound, 0, -1);
        }

        // loops as in SDL_mixer: 0 plays once, n plays n+1 times, -1 repeats forever.
        // milliseconds > 0 stops playback after that long; 0 or less plays without a time limit.
        public void Play(Sound sound, int loops, int milliseconds)
        {
            if (sound == null) throw new ArgumentNullException("sound");
            if (SdlMixer.Mix_PlayChannelTimed(index, sound.Chunk, loops, milliseconds > 0 ? milliseconds : -1) < 0)
                throw new InvalidOperationException("Mix_PlayChannelTimed failed: " + SdlMixer.Mix_GetError());
            Mixer.Playing[index] = sound;
        }

        public void Pause()
        {
            if (Mixer.Open()) SdlMixer.Mix_Pause(index);
        }

        public void Resume()
        {
            if (Mixer.Open()) SdlMixer.Mix_Resume(index);
        }

        public void Stop()
        {
            if (Mixer.Open()) SdlMixer.Mix_HaltChannel(index);
        }

        public void Fadeout(int milliseconds)
        {
            if (Mixer.Open()) SdlMixer.Mix_FadeOutChannel(index, milliseconds);
        }

        public bool IsPlaying()
        {
            return Mixer.Open() && SdlMixer.Mix_Playing(index) != 0;
        }

        public bool IsPaused()
        {
            return Mixer.Open() && SdlMixer.Mix_Paused(index) != 0;
        }
    }

    public class SoundDictionary : Dictionary<string, Sound>
    {
        int volume = SdlMixer.MIX_MAX_VOLUME;

        // Applied to every sound in the dictionary and to each one added later.
        public int Volume
        {
            get { return volume; }
            set
            {
                volume = value;
                foreach (Sound s in Values) s.Volume = value;
            }
        }

        public new void Add(string key, Sound sound)
        {
            base.Add(key, sound);
            sound.Volume = volume;
        }
    }
}
