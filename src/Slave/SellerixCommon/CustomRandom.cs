/*
 * A uniform draw in [0, 1) from the shared, thread-safe Random.
 */
using System;

namespace Sellerix.Common
{
    public static class CustomRandom
    {
        public static double RandomRange() => Random.Shared.NextDouble();
    }
}
