using System.IO;
using System.Text.Json;

namespace Host
{
    /// <summary>The start's settings (hostsettings.json beside the program): the stand-in server's port on 127.0.0.1
    /// (0: a free one), the longest run and the length of a frame.</summary>
    public sealed class HostSettings
    {
        public int ServerPort { get; set; }
        public double RunSeconds { get; set; } = 60;
        public int FrameMilliseconds { get; set; } = 33;

        public static HostSettings Load(string file)
        {
            if (!File.Exists(file)) return new HostSettings();
            return JsonSerializer.Deserialize<HostSettings>(File.ReadAllText(file)) ?? new HostSettings();
        }
    }
}
