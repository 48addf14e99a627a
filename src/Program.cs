/*
 * Monitors the machine's CPU load and available memory once per second, printing both to the
 * console and announcing them aloud through one shared speech synthesizer. Startup greets the user
 * and speaks the system uptime, then the loop runs forever. Above 80% CPU the load is read out,
 * and at exactly 100% a random line from the list is spoken and a browser is opened. Under 1024 MB
 * of free memory, the amount is spoken in gigabytes.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System.Speech.Synthesis;

namespace Torvotor
{
    class Program
    {
        /// <summary>
        /// Shared by every speech call, so the voice chosen by the last selection stays in effect
        /// until the next one.
        /// </summary>
        private static SpeechSynthesizer synth = new SpeechSynthesizer();
        static void Main(string[] args)
        {
            List<string> Overheating = new List<string>();
            //1
            Overheating.Add("HOLY SHIT!!! YOUR CPU IS WORKING 100 procent! IT MIGHT CATCH FIRE");
            //2
            Overheating.Add("OH MY GOD! I AM FUCKING HOT! PLEASE SPRAY SOME COOLING ON ME!");
            //3
            Overheating.Add("Oh! Please stop maxing me out, i can't handle it");
            //4
            Overheating.Add("HOLY SHIT!!! You should not run me this hard. oh oh oh oh ");
            //5
            Overheating.Add("I will make you pay for maxing me out like this");
            //6
            Overheating.Add("MAYDAY! MAYDAY! MAYDAY! MAYDAY! We are going down!");
            //7
            Overheating.Add("Huston we have a problem! Huston to Voyager one, What is your problem? Voyager one to Huston, Our processor is overheating!");

            Random rand = new Random();



            Speak("Welcome to Ivve, version one point oh.", VoiceGender.Female);

            Console.ForegroundColor = ConsoleColor.White;
            var cpuCounter = new PerformanceCounter("Processor Information", "% Processor Time", "_Total");
            // The first read of a rate counter returns 0, so this priming call makes later reads
            // meaningful.
            cpuCounter.NextValue();

            var ramCounter = new PerformanceCounter("Memory", "Available MBytes");
            ramCounter.NextValue();

            var uptimeCounter = new PerformanceCounter("System", "System Up Time");
            uptimeCounter.NextValue();

            // The counter gives seconds, e.g. 90061 seconds becomes 1 day 1 hour 1 minute 1
            // second.
            TimeSpan uptimeSpans = TimeSpan.FromSeconds(uptimeCounter.NextValue());
            string uptime = $"The current system up time is {(int)uptimeSpans.TotalDays} days {uptimeSpans.Hours} hours {uptimeSpans.Minutes} minutes {uptimeSpans.Seconds} seconds";
            Speak(uptime, VoiceGender.Female);

            while (true)
            {
                // The cast truncates, so 99.9 becomes 99 and only a reading of 100 or more reaches
                // the top branch.
                int cpu = (int)cpuCounter.NextValue();
                int ram = (int)ramCounter.NextValue();

                Console.WriteLine("CPU Load:               {0}%", cpu);
                Console.WriteLine("Available Memory load:  {0} MB", ram);

                if (cpu > 80)
                {
                    if (cpu == 100)
                    {
                        synth.SelectVoiceByHints(VoiceGender.Male);
                        // Next(Count) returns an index from 0 up to Count minus one, covering
                        // every entry.
                        string overheatingLine = Overheating[rand.Next(Overheating.Count)];
                        Speak(overheatingLine, VoiceGender.Male);
                        OpenWebsite("http://youtu.be/b9vM6sfIGG0");
                    }
                    else
                    {
                        synth.SelectVoiceByHints(VoiceGender.Female);
                        string cpuload = $"The current CPU load is {cpu} percent";
                        Speak(cpuload, VoiceGender.Female);
                    }
                }

                if (ram < 1024)
                {
                    // Divides by 1024.0 to get a fractional result, e.g. 512 MB is spoken as 0.5.
                    string mem = $"You currently have {ram / 1024.0:0.##} gigabytes of memory avilable";
                    Speak(mem, VoiceGender.Male);
                }
                // Speech blocks, so each cycle lasts one second plus the time spent speaking.
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Re-selects the voice on the shared synthesizer, then blocks until the message finishes.
        /// </summary>
        public static void Speak(string message, VoiceGender voiceGender)
        {
            synth.SelectVoiceByHints(voiceGender);
            synth.Speak(message);
        }
        public static void OpenWebsite(string URL)
        {
            using Process p = new Process();
            p.StartInfo.FileName = "chrome.exe";
            p.StartInfo.Arguments = URL;
            p.StartInfo.WindowStyle = ProcessWindowStyle.Maximized;
            p.Start();
        }
    }
}
