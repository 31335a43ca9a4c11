/*
 * Runs the probability pipeline end to end against a local PostgreSQL database and a local
 * memcached server. It creates the schema if missing, publishes a small drop table for a chest and
 * a bag, prints the stored version and the number of cache entries written, then rolls the chest
 * three times.
 */
using Enyim.Caching;
using Sellerix.Probability.Common.Enums;
using Sellerix.Probability.Common.Types;
using Sellerix.Probability.DAL.Repository;
using Sellerix.Probability.GlobalServices.Logics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sellerix.Probability.Example
{
    public static class Program
    {
        /// <summary>
        /// Chest and Bag have tables of their own below, so a dropped Bag can be opened. Gold,
        /// Sword, Shield and Potion only appear as dropped items.
        /// </summary>
        private const int Chest = 100, Bag = 200, Gold = 1, Sword = 2, Shield = 3, Potion = 4;

        public static void Main()
        {
            var repo = new ProbabilityRepositoryLibrary("Host=localhost;Port=5432;Database=sellerix_probability;Username=postgres;Password=postgres");
            repo.BaseContext.Database.EnsureCreated();
            // Keys are dropped item ids. The chest's second slot carries limit "1", which
            // RollTests shows keeps all drops of a slot on one item.
            var table = new Dictionary<int, List<SlotArea>>
            {
                [Chest] = new List<SlotArea>
                {
                    new SlotArea(10, new[] { Item(Gold, "5", 3), Item(Bag, "1", 1) }, null),
                    new SlotArea(2, new[] { Item(Sword, "1", 1), Item(Shield, "1", 1) }, "1")
                },
                [Bag] = new List<SlotArea> { new SlotArea(2, new[] { Item(Potion, "1", 1) }, null) }
            };
            ProbabilityLogic.UpdateProbability(table, "example.xml", repo, new MemcachedClient("localhost", 11211), out var count);
            Console.WriteLine($"version {CustomParameterGlobalService.FirstOrCreate(repo, CustomParameterType.Version).Value}, cached {count}");
            for (var roll = 1; roll <= 3; roll++)
            {
                // Each call rolls anew, so the three lines can differ.
                Console.WriteLine($"roll {roll}: " + string.Join(", ", ProbabilityLogic.Get(Chest, repo).Select(x => $"item {x.BaseItemId} x{x.Value}")));
            }
        }

        private static KeyValuePair<BaseItemIdLevel, double> Item(int baseItemId, string value, double probability) => new KeyValuePair<BaseItemIdLevel, double>(new BaseItemIdLevel(baseItemId, value), probability);
    }
}
