/*
 * Keys of the global parameter rows, stored as CustomParameter.Type bytes.
 */
namespace Sellerix.Probability.Common.Enums
{
    public enum CustomParameterType : byte
    {
        Version = 1,
        FileName = 2
    }
}
