/*
 * The base for all test classes. It holds the test database connection and helpers to publish a
 * table and build items. The assembly attribute below turns off parallel tests, because every
 * class shares one database and one memcached server.
 */
using Enyim.Caching;
using Sellerix.Probability.Common.Types;
using Sellerix.Probability.DAL;
using Sellerix.Probability.DAL.Repository;
using Sellerix.Probability.GlobalServices.Logics;
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sellerix.Probability.GlobalServices.Tests
{
    // Each test starts on empty tables of a database made anew from the DAL's model once a run.
    public abstract class DatabaseTest
    {
        private const string ConnectionString = "Host=localhost;Port=5432;Database=sellerix_probability_tests;Username=postgres;Password=postgres";

        /// <summary>
        /// Deleting before creating rebuilds the schema from the current model on each run.
        /// EnsureCreated alone would keep an old schema.
        /// </summary>
        static DatabaseTest()
        {
            var context = new ProbabilityContext(ConnectionString);
            context.Database.EnsureDeleted();
            context.Database.EnsureCreated();
        }

        protected DatabaseTest()
        {
            // One TRUNCATE names both linked tables together, which PostgreSQL requires when one
            // references the other without CASCADE.
            NewRepo().BaseContext.ExecuteSql("TRUNCATE \"BaseItemSlots\", \"BaseItemProbabilities\", \"CustomParameters\"");
        }

        /// <summary>
        /// Each call gives a new context with nothing tracked, so reads see only saved rows.
        /// </summary>
        protected static ProbabilityRepositoryLibrary NewRepo() => new ProbabilityRepositoryLibrary(ConnectionString);

        /// <summary>
        /// Returns the number of cache entries stored. A repo passed in lets one context span
        /// several publishes, and port can point at a closed server.
        /// </summary>
        protected static int Publish(IDictionary<int, List<SlotArea>> table, string fileName = "table.xml", int port = 11211, ProbabilityRepositoryLibrary repo = null)
        {
            ProbabilityLogic.UpdateProbability(table, fileName, repo ?? NewRepo(), new MemcachedClient("localhost", port), out var count);
            return count;
        }

        protected static KeyValuePair<BaseItemIdLevel, double> Item(int baseItemId, string value, double probability) => new KeyValuePair<BaseItemIdLevel, double>(new BaseItemIdLevel(baseItemId, value), probability);
    }
}
