// Stand-in for the background process that renders the animated wallpapers (core\Active_Desktop.exe).
// The renderer is not rebuilt: this draws nothing. It serves the program's named pipe, one
// "name" : "value" message per connection, prints each message and keeps what the program asks back.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;

namespace Active_Desktop
{
    public static class Program
    {
        // Must match Constants.Strings.pipeName in the program.
        private const string PipeName = "ActiveDesktopPipe";

        public static void Main()
        {
            string current = "";
            // The folder of the last _opensettings: the program sends each change after it.
            string open = "";
            Dictionary<string, Dictionary<string, string>> values = new Dictionary<string, Dictionary<string, string>>();

            NamedPipeServerStream next = newServer();
            while (true)
            {
                using (NamedPipeServerStream server = next)
                {
                    server.WaitForConnection();
                    // The next instance listens before this one closes, so a client that connects
                    // meanwhile is not lost.
                    next = newServer();

                    // The client keeps the pipe open while it waits for a reply, so a message ends at
                    // its fourth quote rather than at the end of the stream.
                    StreamReader reader = new StreamReader(server);
                    List<string> parts = new List<string> { "" };
                    int c;
                    while (parts.Count < 5 && (c = reader.Read()) >= 0)
                    {
                        if (c == '"') parts.Add("");
                        else parts[parts.Count - 1] += (char)c;
                    }
                    if (parts.Count < 5)
                        continue;
                    string name = parts[1], value = parts[3];
                    Console.WriteLine("\"" + name + "\" : \"" + value + "\"");

                    string reply = null;
                    switch (name)
                    {
                        case "_shutdown":
                            // Killed rather than exited: under Mono, Exit can wait on a blocked
                            // finalizer thread for some 40 s while the process still holds its name.
                            System.Diagnostics.Process.GetCurrentProcess().Kill();
                            return;
                        case "_wallpaper":
                            current = value;
                            break;
                        case "_currentwallpaper":
                            reply = current;
                            break;
                        case "_opensettings":
                            open = value;
                            Dictionary<string, string> kept;
                            values.TryGetValue(value, out kept);
                            reply = "{" + string.Join(", ", (kept ?? new Dictionary<string, string>())
                                .Select(kv => quote(kv.Key) + ": " + quote(kv.Value))) + "}";
                            break;
                        case "_livegate":
                        case "_resume":
                        case "_closesettings":
                            break;
                        default:
                            if (!values.ContainsKey(open))
                                values[open] = new Dictionary<string, string>();
                            values[open][name] = value;
                            break;
                    }

                    if (reply != null)
                    {
                        StreamWriter writer = new StreamWriter(server);
                        writer.Write(reply);
                        writer.Flush();
                        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                            server.WaitForPipeDrain();
                    }
                }
            }
        }

        private static NamedPipeServerStream newServer()
        {
            return new NamedPipeServerStream(PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
        }

        private static string quote(string s)
        {
            return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
