using System;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using CyneNo;
using Xunit;

namespace ActiveDesktop.Tests
{
    public class SettingsManagerClientTests
    {
        private readonly string pipeName = "ActiveDesktopTest" + Guid.NewGuid().ToString("N");

        [Fact]
        public async Task SendDeliversOneNameValueMessage()
        {
            using (NamedPipeServerStream server = new NamedPipeServerStream(pipeName, PipeDirection.InOut))
            {
                Task<string> received = Task.Run(() =>
                {
                    server.WaitForConnection();
                    return new StreamReader(server).ReadToEnd();
                });

                Assert.True(new SettingsManagerClient(pipeName).Send("speed", "3"));
                Assert.Equal("\"speed\" : \"3\"", await received);
            }
        }

        [Fact]
        public async Task MakeRequestReturnsTheReply()
        {
            using (NamedPipeServerStream server = new NamedPipeServerStream(pipeName, PipeDirection.InOut))
            {
                Task<string> served = Task.Run(() =>
                {
                    server.WaitForConnection();
                    // The request stays open for the reply, so it ends at its fourth quote.
                    StreamReader reader = new StreamReader(server);
                    string request = "";
                    while (request.Split('"').Length < 5)
                        request += (char)reader.Read();
                    StreamWriter writer = new StreamWriter(server);
                    writer.Write("C:\\wallpapers\\rain");
                    writer.Flush();
                    server.Dispose();
                    return request;
                });

                Assert.Equal("C:\\wallpapers\\rain", new SettingsManagerClient(pipeName).MakeRequest("_currentwallpaper", ""));
                Assert.Equal("\"_currentwallpaper\" : \"\"", await served);
            }
        }

        [Fact]
        public void WithoutAServerSendFailsAndMakeRequestAnswersNA()
        {
            SettingsManagerClient client = new SettingsManagerClient(pipeName);

            Assert.False(client.Send("speed", "3"));
            Assert.Equal("N/A", client.MakeRequest("_currentwallpaper", ""));
        }
    }
}
