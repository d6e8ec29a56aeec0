using System;
using System.Linq;
using Tutorial;
using Xunit;

namespace Game.Tests
{
    public class FoundationTests : GameTest
    {
        [Fact]
        public void RandomIndexesAreDistinctAndBelowTheCount()
        {
            for (int run = 0; run < 20; run++)
            {
                int[] indexes = Misc.GetRandomIndexesNoRepeat(5, 5);
                Assert.Equal(new[] { 0, 1, 2, 3, 4 }, indexes.OrderBy(i => i).ToArray());
            }
            Assert.ThrowsAny<ArgumentException>(() => Misc.GetRandomIndexesNoRepeat(2, 3));
        }

        [Fact]
        public void VariablesCompareAsTextAndOrderAndAddAsNumbers()
        {
            Variable yes = new Variable { name = "a", value = " Yes" };
            Assert.True(yes == new Variable { name = "b", value = "yes " });
            Assert.True(new Variable { value = "abc" } < new Variable { value = "1" });
            Assert.True(new Variable { value = "10" } > new Variable { value = "9" });
            Variable sum = new Variable { name = "count", value = "5" } + new Variable { value = "abc" };
            Assert.Equal("count", sum.name);
            Assert.Equal("5", sum.value);
        }
    }
}
