/*
 * Global parameter access through the shared context.
 */
using Sellerix.Probability.DAL.Models;
using Sellerix.Probability.DAL.Repository.Base;

namespace Sellerix.Probability.DAL.Repository
{
    public class CustomParameterRepository : ICustomParameterRepository
    {
        private readonly ProbabilityContext context;

        public CustomParameterRepository(ProbabilityContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Find checks entities tracked by the context before querying, so a parameter added or
        /// changed but not yet saved is still found. StorageTests depends on this between Update
        /// and IncreaseVersion. A missing type gives null.
        /// </summary>
        public CustomParameter Find(byte type) => context.CustomParameters.Find(type);

        /// <summary>
        /// Only stages the row until SaveChanges.
        /// </summary>
        public void Add(CustomParameter customParameter) => context.CustomParameters.Add(customParameter);
    }
}
