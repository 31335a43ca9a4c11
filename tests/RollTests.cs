/*
 * Publishes four small tables and checks how ProbabilityLogic.Get rolls them: an unknown item,
 * slot amounts, a one-item limit, opening an item that has its own table, and a slot with no
 * items.
 */
using Sellerix.Probability.Common.Types;
using Sellerix.Probability.GlobalServices.Logics;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Sellerix.Probability.GlobalServices.Tests
{
    public class RollTests : DatabaseTest
    {
        [Fact]
        public void GetFillsEachSlotByAmountsKeepsToTheLimitOpensContainersAndThrowsOnAnEmptySlot()
        {
            Publish(new Dictionary<int, List<SlotArea>>
            {
                [10] = new List<SlotArea> { new SlotArea(5, new[] { Item(1, "2", 1) }, null) },
                [20] = new List<SlotArea> { new SlotArea(10, new[] { Item(2, "1", 1), Item(3, "1", 1) }, "1") },
                [30] = new List<SlotArea> { new SlotArea(1, new[] { Item(10, "1", 1) }, null) },
                [40] = new List<SlotArea> { new SlotArea(1, new KeyValuePair<BaseItemIdLevel, double>[0], null) }
            });
            var repo = NewRepo();

            // Item 99 has no table, so nothing drops.
            Assert.Empty(ProbabilityLogic.Get(99, repo));
            // A slot with Count 5 and one item of Value "2" is expected to give three drops of
            // item 1.
            Assert.Equal(new[] { 1, 1, 1 }, ProbabilityLogic.Get(10, repo).Select(x => x.BaseItemId));
            // Rolls are random, so the limit is checked 20 times. Items 2 and 3 have equal weight,
            // yet with limit "1" all 10 drops of a roll share one id.
            for (var roll = 0; roll < 20; roll++)
            {
                var drops = ProbabilityLogic.Get(20, repo).Select(x => x.BaseItemId).ToList();
                Assert.Equal(10, drops.Count);
                Assert.Single(drops.Distinct());
            }
            // Item 10 has a table of its own, so dropping it from table 30 yields table 10's three
            // drops instead.
            Assert.Equal(new[] { 1, 1, 1 }, ProbabilityLogic.Get(30, repo).Select(x => x.BaseItemId));
            // ToList makes sure the whole sequence is enumerated inside the lambda, where the
            // exception is expected.
            Assert.Equal("List is empty", Assert.Throws<Exception>(() => ProbabilityLogic.Get(40, repo).ToList()).Message);
        }
    }
}
