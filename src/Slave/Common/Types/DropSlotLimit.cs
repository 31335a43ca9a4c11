/*
 * Keeps the raw limit text and its integer form: "1" gives Limit 1, while text that is not an
 * integer gives null.
 */
namespace Sellerix.Probability.Common.Types
{
    public class DropSlotLimit
    {
        public DropSlotLimit(string source)
        {
            Source = source;
            Limit = int.TryParse(source, out var limit) ? limit : null;
        }

        public string Source { get; }

        public int? Limit { get; }
    }
}
