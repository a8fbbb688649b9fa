/*
 * A Windows Forms dialog that speaks the text in its box with an installed voice picked from a
 * drop-down, either aloud or into a 22050 Hz, 16-bit mono wave file. The constructor fills the
 * voice list and enables the controls only when at least one voice exists. mbo_initialize then
 * allows the selection handler to swap the voice name inside the text. The one synthesizer m_ss
 * serves both outputs and is released in Dispose.
 */
using System;
using System.Windows.Forms;

namespace StringToWave
{
	public class Form1 : Form
	{
		private System.Speech.Synthesis.SpeechSynthesizer m_ss;

		/// <summary>
		/// Current voice name, passed to SelectVoice and also used as the substring that is swapped
		/// in the text when the selection changes.
		/// </summary>
		private string ms_selected_voice;

		private Label label_select_voice;

		private ComboBox comboBox_select_voice;

		private TextBox textBox_input_string;

		private Button button_play_text;

		private SaveFileDialog saveFileDialog1;

		private Button button_save_to_file;

		private Label label1;

		/// <summary>
		/// Becomes true only after the list is filled, so the SelectedIndexChanged raised by
		/// setting SelectedIndex to 0 in the constructor does nothing.
		/// </summary>
		private bool mbo_initialize;
		private System.ComponentModel.Container components;
		public Form1()
		{
         m_ss = new System.Speech.Synthesis.SpeechSynthesizer();
			mbo_initialize = false;
			try
			{
				this.InitializeComponent();
				System.Collections.ObjectModel.ReadOnlyCollection<System.Speech.Synthesis.InstalledVoice> installedVoices = this.m_ss.GetInstalledVoices();
				this.textBox_input_string.Text = "Hello! C Control Pro System! My name is Nobody! " + "I wish you  merry christmas and a happy new year. " + "And of course a lot of fun with the C Control Pro System.";
				if (0 < installedVoices.Count)
				{
					foreach (System.Speech.Synthesis.InstalledVoice voice in installedVoices)
					{
						this.comboBox_select_voice.Items.Add(voice.VoiceInfo.Name);
					}
					this.comboBox_select_voice.SelectedIndex = 0;
					this.ms_selected_voice = this.comboBox_select_voice.SelectedItem.ToString();
					// Puts the first voice's name in place of "Nobody". The test 0 < nameIndex
					// skips a match at index 0 as well as no match (-1).
					int nameIndex = this.textBox_input_string.Text.IndexOf("Nobody");
					if (0 < nameIndex)
					{
						this.textBox_input_string.Text = this.textBox_input_string.Text.Remove(nameIndex, 6);
						this.textBox_input_string.Text = this.textBox_input_string.Text.Insert(nameIndex, this.ms_selected_voice);
					}
					this.comboBox_select_voice.Enabled = true;
					this.textBox_input_string.Enabled = true;
					this.button_play_text.Enabled = true;
					this.button_save_to_file.Enabled = true;
					this.mbo_initialize = true;
				}
				else
				{
					this.comboBox_select_voice.Enabled = false;
					this.button_play_text.Enabled = false;
					this.button_save_to_file.Enabled = false;
					MessageBox.Show("The program could not find voices on the system.\n" + "Please install some voices first.\n" + "You will find many on the internet.", "Sorry! No voices installed!");
				}
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}
		#region Destructor
		private void DisposeComponents()
		{
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}
		#endregion
		private void InitializeComponent()
		{
			this.label_select_voice = new Label();
			this.comboBox_select_voice = new ComboBox();
			this.textBox_input_string = new TextBox();
			this.button_play_text = new Button();
			this.saveFileDialog1 = new SaveFileDialog();
			this.button_save_to_file = new Button();
			this.label1 = new Label();
			this.SuspendLayout();
			this.label_select_voice.AutoSize = true;
			this.label_select_voice.Location = new System.Drawing.Point(44, 32);
			this.label_select_voice.Name = "label_select_voice";
			this.label_select_voice.Size = new System.Drawing.Size(86, 17);
			this.label_select_voice.TabIndex = 0;
			this.label_select_voice.Text = "Select Voice";
			this.comboBox_select_voice.Enabled = false;
			this.comboBox_select_voice.FormattingEnabled = true;
			this.comboBox_select_voice.Location = new System.Drawing.Point(44, 78);
			this.comboBox_select_voice.Name = "comboBox_select_voice";
			this.comboBox_select_voice.Size = new System.Drawing.Size(188, 24);
			this.comboBox_select_voice.TabIndex = 1;
			this.comboBox_select_voice.DropDown += new System.EventHandler(this.comboBox_select_voice_DropDown);
			this.comboBox_select_voice.SelectedIndexChanged += new System.EventHandler(this.comboBox_select_voice_SelectedIndexChanged);
			this.textBox_input_string.Location = new System.Drawing.Point(271, 78);
			this.textBox_input_string.Multiline = true;
			this.textBox_input_string.Name = "textBox_input_string";
			this.textBox_input_string.Size = new System.Drawing.Size(326, 135);
			this.textBox_input_string.TabIndex = 2;
			this.button_play_text.Enabled = false;
			this.button_play_text.Location = new System.Drawing.Point(44, 131);
			this.button_play_text.Name = "button_play_text";
			this.button_play_text.Size = new System.Drawing.Size(188, 24);
			this.button_play_text.TabIndex = 3;
			this.button_play_text.Text = "Play Text";
			this.button_play_text.UseVisualStyleBackColor = true;
			this.button_play_text.Click += new System.EventHandler(this.button_play_text_Click);
			this.button_save_to_file.Enabled = false;
			this.button_save_to_file.Location = new System.Drawing.Point(44, 184);
			this.button_save_to_file.Name = "button_save_to_file";
			this.button_save_to_file.Size = new System.Drawing.Size(188, 24);
			this.button_save_to_file.TabIndex = 4;
			this.button_save_to_file.Text = "Save To File";
			this.button_save_to_file.UseVisualStyleBackColor = true;
			this.button_save_to_file.Click += new System.EventHandler(this.button_save_to_file_Click);
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(271, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(121, 17);
			this.label1.TabIndex = 5;
			this.label1.Text = "Text to be spoken";
			this.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(640, 240);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.button_save_to_file);
			this.Controls.Add(this.button_play_text);
			this.Controls.Add(this.textBox_input_string);
			this.Controls.Add(this.comboBox_select_voice);
			this.Controls.Add(this.label_select_voice);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Name = "Form1";
			this.Text = "String To Wave";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		private void comboBox_select_voice_SelectedIndexChanged(object p_sender, EventArgs p_e)
		{
			if (this.mbo_initialize)
			{
				// If the old name is missing (-1) or starts the text (0), only the stored name
				// changes. Otherwise, for example, "My name is Anna!" with the new voice "Bob"
				// becomes "My name is Bob!".
				int nameIndex = this.textBox_input_string.Text.IndexOf(this.ms_selected_voice);
				if (0 < nameIndex)
				{
					this.textBox_input_string.Text = this.textBox_input_string.Text.Remove(nameIndex, this.ms_selected_voice.Length);
				}
				this.ms_selected_voice = this.comboBox_select_voice.SelectedItem.ToString();
				if (0 < nameIndex)
				{
					this.textBox_input_string.Text = this.textBox_input_string.Text.Insert(nameIndex, this.ms_selected_voice);
				}
			}
		}
		private void comboBox_select_voice_DropDown(object p_sender, EventArgs p_e)
		{
		}
		private void button_play_text_Click(object p_sender, EventArgs p_e)
		{
			this.m_ss.SetOutputToDefaultAudioDevice();
			this.m_ss.SelectVoice(this.ms_selected_voice);
			// -2 is a little slower than the default rate of 0, on the synthesizer's -10 to 10
			// scale.
			this.m_ss.Rate = -2;
			this.m_ss.Speak(this.textBox_input_string.Text);
		}
		private void button_save_to_file_Click(object p_sender, EventArgs p_e)
		{
			// The suggested file name is the voice name without spaces, cut to 8 characters. For
			// example, "Microsoft David Desktop" becomes "MicrosoftDavidDesktop" and then
			// "Microsof".
			string fileName = this.ms_selected_voice.Replace(" ", "");
			this.saveFileDialog1.InitialDirectory = ".";
			this.saveFileDialog1.Filter = "PCM Wavedatei (*.wav) | *.wav | All files (*.*)|*.*";
			this.saveFileDialog1.FilterIndex = 1;
			if (8 < fileName.Length)
			{
				this.saveFileDialog1.FileName = fileName.Substring(0, 8);
			}
			else
			{
				this.saveFileDialog1.FileName = fileName;
			}
			if (DialogResult.OK == this.saveFileDialog1.ShowDialog())
			{
				System.Speech.AudioFormat.SpeechAudioFormatInfo formatInfo = new System.Speech.AudioFormat.SpeechAudioFormatInfo(22050, System.Speech.AudioFormat.AudioBitsPerSample.Sixteen, System.Speech.AudioFormat.AudioChannel.Mono);
				this.m_ss.SetOutputToWaveFile(this.saveFileDialog1.FileName, formatInfo);
				this.m_ss.SelectVoice(this.ms_selected_voice);
				this.m_ss.Rate = -2;
				this.m_ss.Speak(this.textBox_input_string.Text);
				// Detaches the wave file once speaking ends. The Play button sets the audio device
				// again before each use.
				this.m_ss.SetOutputToNull();
			}
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected override void Dispose(bool disposing)
		{
			// The finally block makes the base disposal run even if disposing the components or
			// the synthesizer throws.
			if (disposing)
			{
				try
				{
					this.DisposeComponents();
					this.m_ss.Dispose();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
