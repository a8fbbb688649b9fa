// Stands in for Windows' System.Speech, which Mono lacks: only the members that Form1 calls,
// speaking through espeak-ng (Debian package espeak-ng).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Media;

namespace System.Speech.AudioFormat
{
	public enum AudioBitsPerSample
	{
		Sixteen = 16
	}

	public enum AudioChannel
	{
		Mono = 1
	}

	// espeak-ng always writes 22050 Hz, 16-bit mono, the one format that Form1 asks for.
	public class SpeechAudioFormatInfo
	{
		public SpeechAudioFormatInfo(int p_samples_per_second, AudioBitsPerSample p_bits_per_sample, AudioChannel p_channel)
		{
		}
	}
}

namespace System.Speech.Synthesis
{
	public class VoiceInfo
	{
		public string Name { get; internal set; }
	}

	public class InstalledVoice
	{
		public VoiceInfo VoiceInfo { get; internal set; }
	}

	public class SpeechSynthesizer : IDisposable
	{
		private string ms_voice;

		// null: the default audio device; "": no output; else the wave file's path.
		private string ms_output;

		// -10 to 10, 0 normal; mapped onto espeak-ng's words a minute.
		public int Rate { get; set; }

		public ReadOnlyCollection<InstalledVoice> GetInstalledVoices()
		{
			List<InstalledVoice> voices = new List<InstalledVoice>();
			using (Process process = Run("--voices", null))
			{
				// Skips the header; the fourth column is VoiceName, with '_' for ' '.
				string[] lines = process.StandardOutput.ReadToEnd().Split('\n');
				for (int i = 1; i < lines.Length; i++)
				{
					string[] columns = lines[i].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (3 < columns.Length)
					{
						voices.Add(new InstalledVoice { VoiceInfo = new VoiceInfo { Name = columns[3].Replace('_', ' ') } });
					}
				}
			}
			return voices.AsReadOnly();
		}

		public void SelectVoice(string p_name)
		{
			this.ms_voice = p_name;
		}

		public void SetOutputToDefaultAudioDevice()
		{
			this.ms_output = null;
		}

		public void SetOutputToWaveFile(string p_path, AudioFormat.SpeechAudioFormatInfo p_format)
		{
			this.ms_output = p_path;
		}

		public void SetOutputToNull()
		{
			this.ms_output = "";
		}

		public void Speak(string p_text)
		{
			if (this.ms_output == "")
			{
				return;
			}
			// espeak-ng's own audio output writes nothing through ALSA's file device, so the
			// default device plays a temporary wave file.
			string path = this.ms_output ?? Path.GetTempFileName();
			int words_per_minute = (int)(175 * Math.Pow(3, this.Rate / 10.0));
			// The text goes in on standard input, so no quote in it can break the command line.
			using (Process process = Run("-v \"" + this.ms_voice + "\" -s " + words_per_minute + " -w \"" + path + "\"", p_text))
			{
				process.WaitForExit();
				if (process.ExitCode != 0)
				{
					throw new InvalidOperationException("espeak-ng could not speak with the voice " + this.ms_voice);
				}
			}
			if (this.ms_output == null)
			{
				try
				{
					using (SoundPlayer player = new SoundPlayer(path))
					{
						player.PlaySync();
					}
				}
				finally
				{
					File.Delete(path);
				}
			}
		}

		// Holds nothing to release: each espeak-ng run and temporary file ends within its call.
		public void Dispose()
		{
		}

		private static Process Run(string p_arguments, string p_input)
		{
			ProcessStartInfo info = new ProcessStartInfo("espeak-ng", p_arguments);
			info.UseShellExecute = false;
			info.RedirectStandardInput = true;
			info.RedirectStandardOutput = true;
			Process process = Process.Start(info);
			// espeak-ng reads UTF-8, whatever the locale.
			byte[] input = System.Text.Encoding.UTF8.GetBytes(p_input ?? "");
			process.StandardInput.BaseStream.Write(input, 0, input.Length);
			process.StandardInput.Close();
			return process;
		}
	}
}
