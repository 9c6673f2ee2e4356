using System.IO;
using System.Text.Json;

namespace Host
{
    /// <summary>The start's settings (hostsettings.json beside the program): the stand-in server's address and port
    /// (0: a free one), the folder of the data it sends (none: the program's Data folder), the longest run and the length of a frame.</summary>
    public sealed class HostSettings
    {
        public string ServerAddress { get; set; }
        public int ServerPort { get; set; }
        public string DataFolder { get; set; }
        public double RunSeconds { get; set; } = 60;
        public int FrameMilliseconds { get; set; } = 33;

        /// <summary>The settings beside the program (hostsettings.json).</summary>
        public static HostSettings Load() => Load(Path.Combine(System.AppContext.BaseDirectory, "hostsettings.json"));

        public static HostSettings Load(string file)
        {
            if (!File.Exists(file)) return new HostSettings();
            return JsonSerializer.Deserialize<HostSettings>(File.ReadAllText(file)) ?? new HostSettings();
        }
    }
}
