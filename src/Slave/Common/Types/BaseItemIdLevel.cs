/*
 * Pairs a base item id with its Value string, which this type keeps unparsed and immutable.
 */
namespace Sellerix.Probability.Common.Types
{
    public class BaseItemIdLevel
    {
        public BaseItemIdLevel(int baseItemId, string value)
        {
            BaseItemId = baseItemId;
            Value = value;
        }

        public int BaseItemId { get; }

        public string Value { get; }
    }
}
