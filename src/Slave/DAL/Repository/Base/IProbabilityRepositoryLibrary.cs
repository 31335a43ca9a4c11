/*
 * Hands out repositories by interface type, along with their shared context and quoted table
 * names.
 */
namespace Sellerix.Probability.DAL.Repository.Base
{
    public interface IProbabilityRepositoryLibrary
    {
        ProbabilityContext BaseContext { get; }

        T Get<T>();

        string GetTableName<T>();
    }
}
