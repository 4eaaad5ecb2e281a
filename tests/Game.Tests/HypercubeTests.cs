/*
 * Checks the hypercube try counter. A new game has 7 tries, and three StartChallenge calls leave 4
 * and set IsLoading. After 1600 seconds the count is still 4, but by 1630 seconds one try has
 * returned, making 5, and IsLoading is cleared.
 */
using Game.Utils;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class HypercubeTests : GameTest
    {
        [Fact]
        public void TriesStartWithABonusAndComeBackOneByOneWithTheClockUpToTheMaximum()
        {
            StartGame();
            var hypercubes = GameInstances.hypercubeService;
            Assert.Equal(7, hypercubes.Get().Tries);
            for (int i = 0; i < 3; i++) hypercubes.StartChallenge();
            var status = hypercubes.Get();
            Assert.Equal(4, status.Tries);
            Assert.True(status.IsLoading);

            Engine.RunSeconds(1600);
            Assert.Equal(4, hypercubes.Get().Tries);
            Engine.RunSeconds(30);
            Assert.Equal(5, hypercubes.Get().Tries);
            Assert.False(hypercubes.Get().IsLoading);
        }
    }
}
