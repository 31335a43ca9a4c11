/*
 * Round-trips drop tables and global parameters through the database. The tests check that a
 * second publish replaces the first, that deletes clear probabilities and slots in turn, and that
 * parameters take defaults when missing.
 */
using Sellerix.Probability.Common.Enums;
using Sellerix.Probability.Common.Types;
using Sellerix.Probability.GlobalServices.Logics;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Sellerix.Probability.GlobalServices.Tests
{
    public class StorageTests : DatabaseTest
    {
        /// <summary>
        /// The probability parameter makes two tables that differ. Item 10 has a limited slot and
        /// an unlimited one.
        /// </summary>
        private static Dictionary<int, List<SlotArea>> Table(double probability) => new Dictionary<int, List<SlotArea>>
        {
            [10] = new List<SlotArea> { new SlotArea(3, new[] { Item(1, "2", probability), Item(2, "1", 0.5) }, "1"), new SlotArea(1, new[] { Item(3, "1", 1) }, null) },
            [20] = new List<SlotArea> { new SlotArea(2, new[] { Item(4, "5", 0.25) }, null) }
        };

        [Fact]
        public void PublishStoresTheTableAndFileNameAndASecondPublishReplacesThem()
        {
            var repo = NewRepo();
            var first = Table(0.75);
            // Both publishes share repo, while each read uses a new repository that sees only
            // saved rows.
            Publish(first, "first.xml", repo: repo);
            // JSON is compared because SlotArea has no equality of its own, so every property,
            // including the limit's Source, Limit and HasLimit, has to match.
            Assert.Equal(JsonSerializer.Serialize(first), JsonSerializer.Serialize(BaseItemProbabilityService.Select(NewRepo())));
            Assert.Equal("first.xml", CustomParameterGlobalService.FirstOrCreate(NewRepo(), CustomParameterType.FileName).Value);

            var second = Table(0.1);
            // Dropping item 20 and changing a probability shows that the second publish replaces
            // the old rows rather than merging with them.
            second.Remove(20);
            Publish(second, "second.xml", repo: repo);
            Assert.Equal(JsonSerializer.Serialize(second), JsonSerializer.Serialize(BaseItemProbabilityService.Select(NewRepo())));
            // Two publishes starting from the default "0" give "2".
            Assert.Equal("2", CustomParameterGlobalService.FirstOrCreate(NewRepo(), CustomParameterType.Version).Value);
            Assert.Equal("second.xml", CustomParameterGlobalService.FirstOrCreate(NewRepo(), CustomParameterType.FileName).Value);
        }

        [Fact]
        public void DeleteEmptiesProbabilitiesAndSlots()
        {
            Publish(Table(0.75));
            BaseItemProbabilityService.Delete(NewRepo());
            // Deleting probabilities keeps the slot rows, so item 10 still has slots, now with no
            // items.
            Assert.All(BaseItemProbabilityService.Select(NewRepo())[10], x => Assert.Empty(x.ProbabilityItems));

            BaseItemSlotService.Delete(NewRepo());
            // With the slots gone, no dropped item is left.
            Assert.Empty(BaseItemProbabilityService.Select(NewRepo()));
        }

        [Fact]
        public void GlobalParametersStartAtDefaultsAndAVersionThatIsNoNumberCountsAsZero()
        {
            var repo = NewRepo();
            // Missing rows read as the defaults "0" and "".
            Assert.Equal("0", CustomParameterGlobalService.FirstOrCreate(repo, CustomParameterType.Version).Value);
            Assert.Equal("", CustomParameterGlobalService.FirstOrCreate(repo, CustomParameterType.FileName).Value);

            CustomParameterGlobalService.Update(repo, CustomParameterType.Version, "abc");
            // "abc" is not a number and counts as 0, so the increase gives 1.
            Assert.Equal(1, CustomParameterGlobalService.IncreaseVersion(repo, CustomParameterType.Version));
            // Saved here so that a new repository, which reads only the database, sees "1".
            repo.BaseContext.SaveChanges();
            Assert.Equal("1", CustomParameterGlobalService.FirstOrCreate(NewRepo(), CustomParameterType.Version).Value);
        }
    }
}
