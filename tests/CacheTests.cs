/*
 * Checks that publishing writes one cache entry per dropped item under the new version's key, and
 * that UpdateCache rewrites entries from the database. Memcached is flushed before each test, and
 * the tables come empty from DatabaseTest. The tests need memcached on localhost:11211.
 */
using Enyim.Caching;
using Sellerix.Probability.Common.Types;
using Sellerix.Probability.GlobalServices.Logics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Xunit;

namespace Sellerix.Probability.GlobalServices.Tests
{
    public class CacheTests : DatabaseTest
    {
        /// <summary>
        /// Two dropped items, so a full publish stores 2 entries.
        /// </summary>
        private static readonly Dictionary<int, List<SlotArea>> Table = new Dictionary<int, List<SlotArea>>
        {
            [10] = new List<SlotArea> { new SlotArea(2, new[] { Item(1, "1", 0.5), Item(2, "1", 0.5) }, "1") },
            [20] = new List<SlotArea> { new SlotArea(1, new[] { Item(3, "3", 1) }, null) }
        };

        public CacheTests()
        {
            // Flushing keeps keys from earlier tests from being read back here.
            Ask("flush_all");
        }

        // Sends one command to the memcached server and returns the lines it answers.
        private static string[] Ask(string command)
        {
            using (var client = new TcpClient("localhost", 11211))
            using (var stream = client.GetStream())
            {
                // The trailing quit makes the server close the connection after answering, which
                // lets ReadToEnd return.
                stream.Write(Encoding.ASCII.GetBytes(command + "\r\nquit\r\n"));
                // For get, the lines are the VALUE header, the data and END, so index 1 is the
                // stored JSON.
                return new StreamReader(stream).ReadToEnd().Split("\r\n");
            }
        }

        [Fact]
        public void PublishStoresEachDroppedItemUnderTheNewVersionAndUpdateCacheSendsItAgain()
        {
            // Two publishes raise the version from 0 to 2, so the keys below carry version 2.
            Publish(Table);
            Assert.Equal(2, Publish(Table));
            foreach (var item in Table)
            {
                Assert.Equal(JsonSerializer.Serialize(item.Value), Ask($"get probability_2_{item.Key}")[1]);
            }

            // Removing one entry leaves UpdateCache something to restore.
            Ask("delete probability_2_20");

            // The test expects UpdateCache to rebuild the entries from the database under the
            // current version and store both.
            Assert.True(ProbabilityLogic.UpdateCache(NewRepo(), new MemcachedClient("localhost", 11211), out var count));
            Assert.Equal(2, count);
            Assert.Equal(JsonSerializer.Serialize(Table[20]), Ask("get probability_2_20")[1]);
        }

        [Fact]
        public void PublishThrowsWhenTheCacheStoresNothing()
        {
            // Nothing listens on port 1, so every Store returns false, count stays 0 and the
            // publish throws.
            var error = Assert.Throws<Exception>(() => Publish(Table, port: 1));
            Assert.Equal("UpdateProbability can not update probability cache", error.Message);
        }
    }
}
