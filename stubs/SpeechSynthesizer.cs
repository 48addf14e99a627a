// Stand-in for Windows' System.Speech: it speaks through espeak-ng.
using System.Diagnostics;

namespace System.Speech.Synthesis
{
    public enum VoiceGender
    {
        Male,
        Female
    }

    public class SpeechSynthesizer
    {
        private string voice;

        /// <summary>
        /// Only the gender is used, and it picks a fixed English espeak-ng voice.
        /// </summary>
        public void SelectVoiceByHints(VoiceGender gender)
        {
            voice = gender == VoiceGender.Male ? "en+m3" : "en+f3";
        }

        // Blocks until espeak-ng has spoken the text.
        public void Speak(string textToSpeak)
        {
            var info = new ProcessStartInfo("espeak-ng");
            info.ArgumentList.Add("-v");
            info.ArgumentList.Add(voice);
            info.ArgumentList.Add(textToSpeak);
            using (Process p = Process.Start(info))
            {
                p.WaitForExit();
            }
        }
    }
}
