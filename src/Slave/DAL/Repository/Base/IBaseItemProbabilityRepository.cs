/*
 * The contract for reading one slot's weighted items as SlotArea-ready pairs and for adding new
 * probability rows.
 */
using Sellerix.Probability.Common.Types;
using Sellerix.Probability.DAL.Models;
using System.Collections.Generic;

namespace Sellerix.Probability.DAL.Repository.Base
{
    public interface IBaseItemProbabilityRepository
    {
        KeyValuePair<BaseItemIdLevel, double>[] GetBaseItemIdLevelAndProbabilityAsKeyValuePairsArray(int baseItemId, short slotId);

        void AddRange(IEnumerable<BaseItemProbability> baseItemProbabilities);
    }
}
