/*
 * Static sound layer over SdlDotNet.Audio that loads effects and music from files into two
 * SoundDictionary instances keyed by name and plays them on fixed mixer channels. Init must run
 * before any other member, since it creates the dictionaries and lookup tables and resolves the
 * "sound" and "music" folders beside the entry assembly. LoadSE and LoadBGM fill the dictionaries,
 * and PlaySE and PlayBGM read from them through the SEType name table or the BGM name. Update
 * clears per-type played flags, so a non-multi-playable effect starts at most once between Update
 * calls. BGM volume is scaled by a per-track ReplayGain factor read from Ogg comments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using SdlDotNet.Audio;

namespace sample
{
	static class SoundManager
	{
		public enum SEType
		{
			Small01 = 1,
			Middle01,
			Middle02,
			Large01,

			MyShot1,
			MyLaser1,
			ShotHit1,
			Thunder1,
			PowItem1,
			MedalItem1,
			Charge,
			Cannon,
			/// <summary>
			/// None has no name or channel, so PlaySE returns before any lookup for it.
			/// </summary>
			None,
		}

		public const int MAX_VOLUME = 128;
		public const int MIN_VOLUME = 0;

		private static SoundDictionary seDictionary;
		private static SoundDictionary bgmDictionary;

		private static int seVolume;
		private static int bgmVolume;
		/// <summary>
		/// Linear factor for the current track that the BGMVolume setter multiplies in: volume 100
		/// with gain 0.5 gives a dictionary volume of 50, truncated by the int cast.
		/// </summary>
		private static double bgmReplayGain;
		private static bool isMute = false;
		private static Dictionary<string, double> bgmReplayGains;

		private static string sePath = "sound";
		private static string musicPath = "music";

		private static Dictionary<SEType, string> seNames;
		private static Dictionary<SEType, bool> sePlayed;
		private static Dictionary<SEType, bool> seMultiPlayable;

		private static Dictionary<SEType, Channel> seChannels;
		private static Channel bgmChannel;

		private static string fullpath;

		public static int SEVolume
		{
			get { return seVolume; }
			set
			{
				seVolume = Math.Max(MIN_VOLUME, Math.Min(MAX_VOLUME, value)); // 0以下は0, 128以上は128に補正
				seDictionary.Volume = seVolume;
			}
		}

		public static int BGMVolume
		{
			get { return bgmVolume; }
			set
			{
				bgmVolume = Math.Max(MIN_VOLUME, Math.Min(MAX_VOLUME, value)); // 0以下は0, 128以上は128に補正
				bgmDictionary.Volume = (int)(bgmVolume * bgmReplayGain);
			}
		}

		public static bool IsMute
		{
			get { return isMute; }
			set
			{
				// Only checked when PlaySE or PlayBGM starts a sound, so sounds already playing
				// keep playing after muting.
				isMute = value;
			}
		}

		public static void Init()
		{
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();
			fullpath = Path.GetDirectoryName(assembly.Location);
			sePath = Path.Combine(fullpath, sePath);
			musicPath = Path.Combine(fullpath, musicPath);
			seDictionary = new SoundDictionary();
			bgmDictionary = new SoundDictionary();
			bgmReplayGains = new Dictionary<string, double>();
			seVolume = MAX_VOLUME;
			bgmVolume = MAX_VOLUME;
			bgmReplayGain = 1.0;

			seNames = new Dictionary<SEType, string>();
			seNames.Add(SEType.Small01, "miniExplo1");
			seNames.Add(SEType.Middle01, "midExplo1");
			seNames.Add(SEType.Middle02, "midExplo2");
			seNames.Add(SEType.Large01, "largeExplo1");
			seNames.Add(SEType.MyShot1, "SEshot");
			seNames.Add(SEType.MyLaser1, "SElaser");
			seNames.Add(SEType.ShotHit1, "SEhit");
			seNames.Add(SEType.Thunder1, "SEThunder");
			seNames.Add(SEType.PowItem1, "SEPowItem");
			seNames.Add(SEType.MedalItem1, "SEMedalItem");
			seNames.Add(SEType.Charge, "SECharge");
			seNames.Add(SEType.Cannon, "SESuperCannon");

			// Covers every enum value, None included, so the indexer in PlaySE and the reset in
			// Update never miss a key.
			sePlayed = new Dictionary<SEType, bool>();
			foreach (SEType type in Enum.GetValues(typeof(SEType)))
			{
				sePlayed[type] = false;
			}

			// Every type except None is single-instance, so PlaySE takes the restart-on-channel
			// path for all of them.
			seMultiPlayable = new Dictionary<SEType, bool>();
			seMultiPlayable[SEType.Small01] = false;
			seMultiPlayable[SEType.Middle01] = false;
			seMultiPlayable[SEType.Middle02] = false;
			seMultiPlayable[SEType.Large01] = false;
			seMultiPlayable[SEType.MyShot1] = false;
			seMultiPlayable[SEType.MyLaser1] = false;
			seMultiPlayable[SEType.ShotHit1] = false;
			seMultiPlayable[SEType.Thunder1] = false;
			seMultiPlayable[SEType.PowItem1] = false;
			seMultiPlayable[SEType.MedalItem1] = false;
			seMultiPlayable[SEType.Charge] = false;
			seMultiPlayable[SEType.Cannon] = false;

			seChannels = new Dictionary<SEType, Channel>();
			// Channel 0 is kept for music and effects use 1 to 7, and several types share a
			// Channel object: Middle01, Large01, Charge and Cannon share channel 2, MedalItem1
			// shares PowItem1's channel 7, and Middle02 shares MyShot1's channel 3, so playing one
			// cuts off any other on the same channel.
			bgmChannel = new Channel(0);
			seChannels[SEType.Small01] = new Channel(1);
			seChannels[SEType.Middle01] = new Channel(2);
			seChannels[SEType.Large01] = seChannels[SEType.Middle01];
			seChannels[SEType.Charge] = seChannels[SEType.Middle01];
			seChannels[SEType.Cannon] = seChannels[SEType.Middle01];
			seChannels[SEType.MyShot1] = new Channel(3);
			seChannels[SEType.MyLaser1] = new Channel(4);
			seChannels[SEType.ShotHit1] = new Channel(5);
			seChannels[SEType.Thunder1] = new Channel(6);
			seChannels[SEType.PowItem1] = new Channel(7);
			seChannels[SEType.MedalItem1] = seChannels[SEType.PowItem1];
			seChannels[SEType.Middle02] = seChannels[SEType.MyShot1];
		}

		public static void Update()
		{
			foreach (SEType type in Enum.GetValues(typeof(SEType)))
			{
				sePlayed[type] = false;
			}
		}

		/// <summary>
		/// An unknown name leaves se null, so Path.Combine throws and the catch below drops it,
		/// like any missing or unreadable file, and nothing is added.
		/// </summary>
		public static void LoadSE(string soundname)
		{
			string se = null;

			switch (soundname)
			{
				case "miniExplo1": se = "tm2_bom001.wav"; break;
				case "midExplo1": se = "tm2_bom003.wav"; break;
				case "midExplo2": se = "tm2_bom002m.wav"; break;
				case "largeExplo1": se = "tm2_bom002.wav"; break;
				case "SECharge": se = "charge.wav"; break;
				case "SESuperCannon": se = "cannon.wav"; break;
				case "SEshot": se = "SEshot.wav"; break;
				case "SElaser": se = "SElaser.wav"; break;
				case "SEhit": se = "SEhit.wav"; break;
				case "SEThunder": se = "thunder.wav"; break;
				case "SEPowItem": se = "powitem.wav"; break;
				case "SEMedalItem": se = "medal.wav"; break;
			}

			try
			{
				string path = Path.Combine(sePath, se);
				byte[] data;
				using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					data = new byte[fs.Length];
					fs.Read(data, 0, data.Length);
				}
				seDictionary.Add(soundname, new Sound(data));
				// Set again after Add so the new entry is covered by the stored SE volume.
				if (seDictionary.Volume != seVolume)
					seDictionary.Volume = seVolume;
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Unlike LoadSE, this has no catch, so file and parse errors reach the caller, while an
		/// unknown name yields paths ending in just ".wav" or ".ogg" and normally loads nothing.
		/// </summary>
		public static void LoadBGM(string bgmname)
		{
			string bgm = null;

			switch (bgmname)
			{
				case "bgm01"		: bgm = "bgm01"; break;
				case "bgm02"		: bgm = "bgm02"; break;
				case "bgm03"		: bgm = "bgm03"; break;
				case "bgm04"		: bgm = "bgm04"; break;
				case "bgm05"		: bgm = "bgm05"; break;
				case "boss01"		: bgm = "boss01"; break;
				case "boss02"		: bgm = "boss02"; break;
				case "boss03"		: bgm = "boss03"; break;
				case "boss04"		: bgm = "boss04"; break;
				case "boss05"		: bgm = "boss05"; break;
				case "bossE"		: bgm = "bossE"; break;
			}

			// .wav is tried first, and the break below stops at the first file that exists.
			string[] exts = { ".wav",".ogg" };
			foreach (string ext in exts)
			{
				string path = Path.Combine(musicPath, bgm + ext);
				if (File.Exists(path))
				{
					byte[] data;
					using (FileStream fs = new FileStream(path,
						FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						data = new byte[fs.Length];
						fs.Read(data, 0, data.Length);
					}
					bgmDictionary.Add(bgmname, new Sound(data));
					// The dictionary is set to the raw volume here, and ReplayGain is only applied
					// when PlayBGM runs.
					if (bgmDictionary.Volume != BGMVolume)
					{
						bgmDictionary.Volume = bgmVolume;
					}
					// The default of 1.0 ensures PlayBGM finds a gain entry even for .wav files or
					// Oggs without the tag.
					bgmReplayGains[bgmname] = 1.0;
					if (ext == ".ogg")
					{
						using (Stream stream = new FileStream(path,
							FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
						{
							VorbisCommentReader.VorbisCommentReader reader = new VorbisCommentReader.VorbisCommentReader();
							// If parsing fails, whatever comments were read before the error are
							// still checked below.
							try { reader.Read(stream); }
							catch { } /* ignore read error */

							if (reader.UserComments.ContainsKey("REPLAYGAIN_TRACK_GAIN"))
							{
								string volstr = reader.UserComments["REPLAYGAIN_TRACK_GAIN"];
								// Drops the last three characters, so "-6.02 dB" becomes "-6.02",
								// and the next line gives 10^(-6.02/20) ≈ 0.5.
								double db = double.Parse(volstr.Substring(0, volstr.Length - 3), CultureInfo.InvariantCulture);
								double gain = Math.Pow(10, db / 20);
								bgmReplayGains[bgmname] = gain;
							}
						}
					}
					break;
				}
			}
		}

		public static string[] GetLoadedSEs()
		{
			// Returns a copied array, so later loads or removals do not change it.
			string[] keys = new string[seDictionary.Keys.Count];
			seDictionary.Keys.CopyTo(keys, 0);
			return keys;
		}

		public static string[] GetLoadedBGMs()
		{
			string[] keys = new string[bgmDictionary.Keys.Count];
			bgmDictionary.Keys.CopyTo(keys, 0);
			return keys;
		}

		public static void RemoveSE(string soundname)
		{
			// Stops every effect channel, not only the one playing this sound, before the entry is
			// removed.
			foreach (Channel channel in seChannels.Values)
			{
				if(channel!=null) channel.Stop();
			}
			seDictionary.Remove(soundname);
		}

		public static void RemoveBGM(string bgmname)
		{
			try
			{
				bgmDictionary.Remove(bgmname);
			}
			catch (KeyNotFoundException)
			{
			}
		}

		public static Channel PlaySE(SEType type)
		{
			if (isMute || type == SEType.None) return null;

			// Multi-playable types get a fresh channel from Play on each call and skip the
			// per-update limit.
			if (seMultiPlayable[type])
			{
				sePlayed[type] = true;
				return seDictionary[seNames[type]].Play();
			}

			// A second request for the same type before the next Update is ignored and returns
			// null.
			if (sePlayed[type]) return null;

			if (seChannels[type] == null)
			{
				seChannels[type] = seDictionary[seNames[type]].Play();
			}
			else
			{
				// Stopping first restarts the sound from the beginning on its assigned channel.
				seChannels[type].Stop();
				seChannels[type].Play(seDictionary[seNames[type]]);
			}
			sePlayed[type] = true;
			return seChannels[type];
		}

		public static Channel PlayBGM(string bgmname, int loops, int milliseconds)
		{
			if (isMute) return null;

			try
			{
				// Reassigning BGMVolume makes its setter recompute the dictionary volume with this
				// track's gain, and an unknown name throws KeyNotFoundException, which is caught,
				// leaving the channel untouched.
				bgmReplayGain = bgmReplayGains[bgmname];
				BGMVolume = bgmVolume;
				bgmChannel.Play(bgmDictionary[bgmname], loops, milliseconds);
			}
			catch (KeyNotFoundException)
			{
			}

			return bgmChannel;
		}
		public static Channel PlayBGM(string bgmname, bool isLoop)
		{
			// In SDL_mixer, -1 loops repeats forever and 0 plays once.
			return PlayBGM(bgmname, isLoop ? -1 : 0, 0);
		}
		public static Channel PlayBGM(string bgmname)
		{
			return PlayBGM(bgmname, false);
		}

		public static void PauseBGM()
		{
			// Checks the channel, its Sound and its playing state first, so calling this with no
			// music started does nothing.
			if (bgmChannel != null &&
				bgmChannel.Sound != null &&
				bgmChannel.IsPlaying())
			{
				bgmChannel.Pause();
			}
		}

		public static void ResumeBGM()
		{
			if (bgmChannel != null &&
				bgmChannel.Sound != null &&
				bgmChannel.IsPaused())
			{
				bgmChannel.Resume();
			}
		}

		public static void StopBGM()
		{
			bgmChannel.Stop();
		}

		public static void FadeOutBGM(int ms)
		{
			bgmChannel.Fadeout(ms);
		}

	}
}
