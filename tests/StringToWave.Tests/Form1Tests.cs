/*
 * Drives Form1 end to end through its named controls and checks its text box and the wave files it
 * writes. xUnit builds a new instance for each test, so the constructor and Dispose bracket every
 * test with a fresh form and a fresh working folder. SaveAnswering closes the modal save dialog
 * from a timer, and AssertSpeech checks a wave file's header and body.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace StringToWave.Tests
{
	// Runs the real Form1 in a temporary folder of its own, where the sound-card stand-in
	// (ALSA_CONFIG_PATH=stubs/alsa.conf) writes played.wav and the dialog saves.
	public class Form1Tests : IDisposable
	{
		private readonly string ms_folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		/// <summary>
		/// Read when the instance is built, before the constructor switches folders, so that
		/// Dispose can put it back.
		/// </summary>
		private readonly string ms_previous_folder = Environment.CurrentDirectory;

		private readonly Form1 m_form;

		public Form1Tests()
		{
			Directory.CreateDirectory(this.ms_folder);
			// Relative paths in the tests, such as played.wav and ".", resolve to this folder.
			Environment.CurrentDirectory = this.ms_folder;
			this.m_form = new Form1();
			this.m_form.Show();
		}

		public void Dispose()
		{
			this.m_form.Dispose();
			Environment.CurrentDirectory = this.ms_previous_folder;
			Directory.Delete(this.ms_folder, true);
		}

		private ComboBox Voices
		{
			get { return (ComboBox)this.m_form.Controls["comboBox_select_voice"]; }
		}

		private string SpokenText
		{
			get { return this.m_form.Controls["textBox_input_string"].Text; }
		}

		// Clicks Save To File and answers the modal dialog with the button that p_answer picks.
		private void SaveAnswering(Func<Form, IButtonControl> p_answer)
		{
			// A Windows Forms timer keeps ticking inside the modal dialog's message loop. It finds
			// the dialog as the open form that isn't m_form and clicks the chosen button, which
			// lets PerformClick below return.
			Timer timer = new Timer { Interval = 300 };
			timer.Tick += (p_sender, p_e) =>
			{
				foreach (Form form in Application.OpenForms)
				{
					if (form != this.m_form)
					{
						timer.Stop();
						p_answer(form).PerformClick();
						return;
					}
				}
			};
			timer.Start();
			((Button)this.m_form.Controls["button_save_to_file"]).PerformClick();
			timer.Dispose();
		}

		// A wave file's data, past its 44-byte header, holds more than a second of sound.
		private static byte[] AssertSpeech(string p_path)
		{
			byte[] bytes = File.ReadAllBytes(p_path);
			Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
			// 44100 bytes is one second of sound: 22050 samples a second, 2 bytes each, one
			// channel.
			Assert.True(44 + 44100 < bytes.Length);
			// A nonzero byte rules out a file that holds only silence.
			Assert.Contains(bytes.Skip(44), p_byte => p_byte != 0);
			return bytes;
		}

		[Fact]
		public void Start_lists_the_voices_and_names_the_first_in_the_text()
		{
			Assert.Contains("English (Great Britain)", this.Voices.Items.Cast<object>());
			Assert.Equal("Afrikaans", this.Voices.SelectedItem);
			Assert.Contains("My name is Afrikaans!", this.SpokenText);
			Assert.True(this.m_form.Controls["button_play_text"].Enabled);
			Assert.True(this.m_form.Controls["button_save_to_file"].Enabled);
		}

		[Fact]
		public void Choosing_a_voice_puts_its_name_in_place_of_the_one_before()
		{
			this.Voices.SelectedItem = "German";
			Assert.Contains("My name is German!", this.SpokenText);
			// Shows that the new name replaced the old one and wasn't appended to it.
			Assert.DoesNotContain("Afrikaans", this.SpokenText);
		}

		[Fact]
		public void Play_text_speaks_to_the_sound_card()
		{
			((Button)this.m_form.Controls["button_play_text"]).PerformClick();
			AssertSpeech("played.wav");
		}

		[Fact]
		public void Save_to_file_writes_the_speech_under_the_voice_name_without_spaces_cut_to_8_characters()
		{
			this.Voices.SelectedItem = "English (Great Britain)";
			this.SaveAnswering(p_dialog => p_dialog.AcceptButton);
			// Dropping the spaces gives "English(GreatBritain)", whose first 8 characters are
			// "English(".
			byte[] bytes = AssertSpeech("English(.wav");
			// Offsets 24, 34 and 22 hold the sample rate, the bits per sample and the channel
			// count in the standard wave header.
			Assert.Equal(22050, BitConverter.ToInt32(bytes, 24));
			Assert.Equal(16, BitConverter.ToInt16(bytes, 34));
			Assert.Equal(1, BitConverter.ToInt16(bytes, 22));
		}

		[Fact]
		public void Save_to_file_keeps_a_name_of_8_characters_or_fewer_whole()
		{
			this.Voices.SelectedItem = "Estonian";
			this.SaveAnswering(p_dialog => p_dialog.AcceptButton);
			Assert.True(File.Exists("Estonian.wav"));
		}

		[Fact]
		public void Save_to_file_offers_only_the_wave_type_and_all_files()
		{
			string[] types = null;
			this.SaveAnswering(p_dialog =>
			{
				// Reads the file type list from the dialog's combo box that shows *.wav, then
				// cancels the dialog.
				types = p_dialog.Controls.OfType<ComboBox>().First(p_box => p_box.Text.Contains("*.wav")).Items.Cast<string>().ToArray();
				return p_dialog.CancelButton;
			});
			Assert.All(types, p_type => Assert.Matches(@"\(\*\.(wav|\*)\)", p_type));
		}

		[Fact]
		public void Save_to_file_cancelled_writes_nothing()
		{
			this.SaveAnswering(p_dialog => p_dialog.CancelButton);
			// An empty folder means the cancelled dialog created no file or folder.
			Assert.Empty(Directory.GetFileSystemEntries("."));
		}
	}
}
