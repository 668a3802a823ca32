using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CyneNo;
using Xunit;
using JSONNode = CyneNo.JSONParser.JSONData.JSONNode;

namespace ActiveDesktop.Tests
{
    public class JSONTests
    {
        private const string StoreReply =
            "{\"wallpapers\": [ {\"title\": \"Rain \\\"drops\\\"\", \"desc\": \"a\\\\b\\nc\\u00e9\", \"prev\": \"http:\\/\\/x\"},"
            + " {\"title\": \"Aurora\", \"details\": [], \"version\": 2, \"paid\": false, \"extra\": null} ], \"count\": {}}";

        [Fact]
        public void ParsesNestedObjectsArraysAndEscapes()
        {
            var root = (Dictionary<string, JSONNode>)JSONParser.parseJSON(StoreReply).root.data;

            Assert.Equal(new[] { "wallpapers", "count" }, root.Keys);
            var list = (List<object>)root["wallpapers"].data;
            var first = (Dictionary<string, JSONNode>)((JSONNode)list[0]).data;
            Assert.Equal(new[] { "title", "desc", "prev" }, first.Keys);
            Assert.Equal("Rain \"drops\"", first["title"].data);
            Assert.Equal("a\\b\nc\u00e9", first["desc"].data);
            Assert.Equal("http://x", first["prev"].data);
            var second = (Dictionary<string, JSONNode>)((JSONNode)list[1]).data;
            Assert.Empty((List<object>)second["details"].data);
            Assert.Equal("2", second["version"].data);
            Assert.Equal("false", second["paid"].data);
            Assert.Null(second["extra"].data);
            Assert.Empty((Dictionary<string, JSONNode>)root["count"].data);
        }

        [Theory]
        [InlineData("")]
        [InlineData("N/A")]
        [InlineData("{\"a\": \"b\"")]
        [InlineData("{\"a\" \"b\"}")]
        [InlineData("[\"a\",]")]
        [InlineData("{\"a\": \"b\"} x")]
        [InlineData("\"bad \\q escape\"")]
        public void MalformedTextThrows(string text)
        {
            Assert.Throws<FormatException>(() => JSONParser.parseJSON(text));
        }

        [Fact]
        public async Task GetReturnsTheBodyOfAnHttpGet()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://localhost:" + port + "/");
                listener.Start();
                Task<string> served = Task.Run(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes("{\"wallpapers\": [\"\u00e9t\u00e9\"]}");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                    return context.Request.Url.AbsolutePath;
                });

                Assert.Equal("{\"wallpapers\": [\"\u00e9t\u00e9\"]}", JSONRequest.get("http://localhost:" + port + "/wallpapers"));
                Assert.Equal("/wallpapers", await served);
            }
        }
    }
}
