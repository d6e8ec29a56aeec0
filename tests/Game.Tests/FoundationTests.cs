/*
 * Checks over twenty runs that Misc.GetRandomIndexesNoRepeat asked for five indexes out of five
 * returns each of 0 to 4 exactly once.
 */
using System.Linq;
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
        }
    }
}
