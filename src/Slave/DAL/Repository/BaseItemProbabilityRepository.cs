/*
 * EF Core access to probability rows through the shared context.
 */
using Microsoft.EntityFrameworkCore;
using Sellerix.Probability.Common.Types;
using Sellerix.Probability.DAL.Models;
using Sellerix.Probability.DAL.Repository.Base;
using System.Collections.Generic;
using System.Linq;

namespace Sellerix.Probability.DAL.Repository
{
    public class BaseItemProbabilityRepository : IBaseItemProbabilityRepository
    {
        private readonly ProbabilityContext context;

        public BaseItemProbabilityRepository(ProbabilityContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// The query runs without tracking because rows are copied into new pairs. AsEnumerable
        /// moves the BaseItemIdLevel construction into memory instead of SQL. An unknown item or
        /// slot gives an empty array.
        /// </summary>
        public KeyValuePair<BaseItemIdLevel, double>[] GetBaseItemIdLevelAndProbabilityAsKeyValuePairsArray(int baseItemId, short slotId) => context.BaseItemProbabilities.AsNoTracking()
            .Where(x => x.DropedBaseItemId == baseItemId && x.Slot == slotId).OrderBy(x => x.Id).AsEnumerable()
            .Select(x => new KeyValuePair<BaseItemIdLevel, double>(new BaseItemIdLevel(x.BaseItemId, x.Value), x.Probability)).ToArray();

        /// <summary>
        /// Only stages the rows. They reach the database on the shared context's SaveChanges.
        /// </summary>
        public void AddRange(IEnumerable<BaseItemProbability> baseItemProbabilities) => context.BaseItemProbabilities.AddRange(baseItemProbabilities);
    }
}
