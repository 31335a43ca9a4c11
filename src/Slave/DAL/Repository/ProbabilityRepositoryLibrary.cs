/*
 * Builds one ProbabilityContext and gives all three repositories that same instance, so their
 * staged changes commit together. The tests make a new library for each read, so no tracked state
 * carries over.
 */
using Microsoft.EntityFrameworkCore;
using Sellerix.Probability.DAL.Repository.Base;
using System;
using System.Collections.Generic;

namespace Sellerix.Probability.DAL.Repository
{
    public class ProbabilityRepositoryLibrary : IProbabilityRepositoryLibrary
    {
        private readonly Dictionary<Type, object> repositories;

        public ProbabilityRepositoryLibrary(string connectionString)
        {
            BaseContext = new ProbabilityContext(connectionString);
            repositories = new Dictionary<Type, object>
            {
                { typeof(IBaseItemSlotRepository), new BaseItemSlotRepository(BaseContext) },
                { typeof(IBaseItemProbabilityRepository), new BaseItemProbabilityRepository(BaseContext) },
                { typeof(ICustomParameterRepository), new CustomParameterRepository(BaseContext) }
            };
        }

        public ProbabilityContext BaseContext { get; }

        /// <summary>
        /// Throws KeyNotFoundException for an interface that is not registered above.
        /// </summary>
        public T Get<T>() => (T)repositories[typeof(T)];

        /// <summary>
        /// Wraps the model's table name in double quotes so PostgreSQL keeps its case, for example
        /// "BaseItemSlots". A type outside the model has no entity type here, and the call fails.
        /// </summary>
        public string GetTableName<T>() => $"\"{BaseContext.Model.FindEntityType(typeof(T)).GetTableName()}\"";
    }
}
