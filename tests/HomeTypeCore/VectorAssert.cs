using UnityEngine;
using Xunit;

namespace Tests.HomeTypeCoreTests
{
    static class VectorAssert
    {
        /// The points are within 1e-4 of each other.
        public static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected.ToString("f4") + " got " + actual.ToString("f4"));
        }
    }
}
