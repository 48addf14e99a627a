// Stand-in for Windows' performance counters: it reads Linux's figures from /proc, or from
// the folder that the environment variable PROC_ROOT names.
using System.Globalization;
using System.IO;
using System.Linq;

namespace System.Diagnostics
{
    public class PerformanceCounter
    {
        private readonly string counterName;
        private long lastBusy;
        private long lastTotal = -1;

        /// <summary>
        /// Unlike Windows, where the category name helps find the counter, this stub ignores it, so
        /// only the counter name picks what NextValue reads.
        /// </summary>
        public PerformanceCounter(string categoryName, string counterName)
        {
            this.counterName = counterName;
        }

        /// <summary>
        /// The instance name is also ignored, so every instance gives system-wide figures.
        /// </summary>
        public PerformanceCounter(string categoryName, string counterName, string instanceName) : this(categoryName, counterName)
        {
        }

        public float NextValue()
        {
            switch (counterName)
            {
                case "% Processor Time":
                    // cpu  user nice system idle iowait irq softirq steal ...
                    long[] ticks = Fields(Read("stat").Split('\n')[0]).Skip(1).Take(8).Select(long.Parse).ToArray();
                    long total = ticks.Sum();
                    long busy = total - ticks[3] - ticks[4];
                    // The first call, and one after which no ticks passed, gives 0.
                    float load = lastTotal < 0 || total == lastTotal ? 0 : (float)(100.0 * (busy - lastBusy) / (total - lastTotal));
                    lastBusy = busy;
                    lastTotal = total;
                    return load;
                case "Available MBytes":
                    string line = Read("meminfo").Split('\n').First(l => l.StartsWith("MemAvailable:"));
                    return long.Parse(Fields(line)[1]) / 1024;
                case "System Up Time":
                    return float.Parse(Fields(Read("uptime"))[0], CultureInfo.InvariantCulture);
                default:
                    throw new InvalidOperationException($"The counter '{counterName}' does not exist.");
            }
        }

        private static string Read(string file)
        {
            return File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("PROC_ROOT") ?? "/proc", file));
        }

        private static string[] Fields(string line)
        {
            return line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
