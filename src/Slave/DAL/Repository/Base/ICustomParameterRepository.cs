/*
 * Finds a global parameter row by its type byte, or adds a new one.
 */
using Sellerix.Probability.DAL.Models;

namespace Sellerix.Probability.DAL.Repository.Base
{
    public interface ICustomParameterRepository
    {
        CustomParameter Find(byte type);

        void Add(CustomParameter customParameter);
    }
}
