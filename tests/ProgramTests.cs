/*
 * Runs the built Torvotor program as a child process against fake /proc files in a temporary
 * directory and checks what it prints and speaks. Run writes those files and an espeak-ng script
 * that logs its arguments, raises the CPU tick counts step by step until the test's condition
 * holds, then kills the program and deletes the directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace Torvotor.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Four directories above the test binary's folder; the stubs folder and src/Program.cs are
        /// found from here.
        /// </summary>
        private static readonly string Repo = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));

        // Runs the program on the test's own /proc files, adding busy and idle ticks to stat each
        // 100 ms, until done(output, spoken) holds or 60 s pass.
        private static (string Output, string[] Spoken) Run(int busy, int idle, int memKb, Func<string, string[], bool> done)
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string spoken = dir + "/spoken", stat = dir + "/stat";
            // Each call appends its arguments as one line, so the spoken file lists utterances in
            // order with their voice flags.
            File.WriteAllText(dir + "/espeak-ng", $"#!/bin/sh\necho \"$*\" >> {spoken}\n");
            File.SetUnixFileMode(dir + "/espeak-ng", UnixFileMode.UserRead | UnixFileMode.UserExecute);
            File.WriteAllText(dir + "/meminfo", $"MemAvailable: {memKb} kB\n");
            // 93784 s is 86400 + 7200 + 180 + 4, which the tests expect as 1 day, 2 hours, 3
            // minutes and 4 seconds.
            File.WriteAllText(dir + "/uptime", "93784.00 1000.00\n");
            File.WriteAllText(stat, "cpu  0 0 0 0 0 0 0 0\n");
            var info = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "Torvotor")) { RedirectStandardOutput = true };
            info.Environment["PROC_ROOT"] = dir;
            // The temp directory comes first so its espeak-ng is found before any other.
            info.Environment["PATH"] = $"{dir}:{Repo}/stubs:{info.Environment["PATH"]}";
            var output = new StringBuilder();
            using Process p = Process.Start(info);
            // Output arrives on another thread, hence the lock here and when reading.
            p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            p.BeginOutputReadLine();
            Func<string> printed = () => { lock (output) return output.ToString(); };
            string[] said = new string[0];
            DateTime deadline = DateTime.Now.AddSeconds(60);
            for (int n = 1; !done(printed(), said) && DateTime.Now < deadline; n++)
            {
                // Each step adds busy and idle ticks, so the busy share between steps is
                // busy/(busy+idle): 9 and 1 give 90 percent.
                File.WriteAllText(stat + ".new", $"cpu  {n * busy} 0 0 {n * idle} 0 0 0 0\n");
                // Replacing the file by a move means stat is never read half-written.
                File.Move(stat + ".new", stat, true);
                Thread.Sleep(100);
                said = File.Exists(spoken) ? File.ReadAllLines(spoken) : said;
            }
            // Killing the whole tree also stops any espeak-ng or stub still running.
            p.Kill(true);
            p.WaitForExit();
            Directory.Delete(dir, true);
            return (printed(), said);
        }

        [Fact]
        public void FullLoadAndLowMemoryAreSpokenAndOpenTheVideo()
        {
            var (output, said) = Run(10, 0, 524288, (o, s) => o.Contains("chrome.exe") && s.Any(l => l.Contains("gigabytes")));
            Assert.Equal("-v en+f3 Welcome to Ivve, version one point oh.", said[0]);
            Assert.Equal("-v en+f3 The current system up time is 1 days 2 hours 3 minutes 4 seconds", said[1]);
            Assert.Contains("CPU Load:               100%", output);
            Assert.Contains("Available Memory load:  512 MB", output);
            string program = File.ReadAllText(Path.Combine(Repo, "src/Program.cs"));
            // Substring(9) drops "-v en+m3 ", so the spoken text must match an Overheating entry
            // in the source.
            Assert.Contains(said, l => l.StartsWith("-v en+m3 ") && program.Contains($"Overheating.Add(\"{l.Substring(9)}\");"));
            Assert.Contains("-v en+m3 You currently have 0.5 gigabytes of memory avilable", said);
            Assert.Contains("chrome.exe: http://youtu.be/b9vM6sfIGG0", output);
        }

        [Fact]
        public void HighLoadIsSpokenAloneWhileMemorySuffices()
        {
            string high = "-v en+f3 The current CPU load is 90 percent";
            // Two spoken loads mean that a whole loop passed after the first.
            var (output, said) = Run(9, 1, 1048576, (o, s) => s.Count(l => l == high) > 1);
            Assert.Contains(high, said);
            // With 1048576 kB, that is 1 GB, no male-voice memory warning is spoken.
            Assert.DoesNotContain(said, l => l.Contains("en+m3"));
            Assert.DoesNotContain("chrome.exe", output);
        }
    }
}
