// Stand-in for the EnyimMemcached client's StoreMode: only the mode this project uses.
namespace Enyim.Caching.Memcached
{
    public enum StoreMode
    {
        Set
    }
}
