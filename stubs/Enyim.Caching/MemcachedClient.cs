// Stand-in for the EnyimMemcached client's MemcachedClient: stores a value as JSON on a real memcached
// server through its text protocol, one connection a call; false when the server did not store it.
using Enyim.Caching.Memcached;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace Enyim.Caching
{
    public class MemcachedClient : IMemcachedClient
    {
        private readonly string host;
        private readonly int port;

        public MemcachedClient(string host, int port)
        {
            this.host = host;
            this.port = port;
        }

        public bool Store(StoreMode mode, string key, object value)
        {
            var data = JsonSerializer.SerializeToUtf8Bytes(value);
            try
            {
                using (var client = new TcpClient(host, port))
                using (var stream = client.GetStream())
                {
                    stream.Write(Encoding.ASCII.GetBytes($"{mode.ToString().ToLowerInvariant()} {key} 0 0 {data.Length}\r\n"));
                    stream.Write(data);
                    stream.Write(Encoding.ASCII.GetBytes("\r\n"));
                    return new StreamReader(stream, Encoding.ASCII).ReadLine() == "STORED";
                }
            }
            catch (IOException)
            {
                return false;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
