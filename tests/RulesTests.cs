/*
 * Checks that SortContainer sorts on its first value, so homing target distances come out nearest
 * first, each keeping its paired value.
 */
using System.Collections.Generic;
using sample;
using Xunit;

namespace tests
{
	public class RulesTests
	{
		[Fact]
		public void HomingTargetsSortNearestFirstCarryingTheirEnemy()
		{
			var list = new List<SortContainer<float, string>> {
				new SortContainer<float, string>(30f, "far"),
				new SortContainer<float, string>(5f, "near"),
				new SortContainer<float, string>(12f, "mid"),
			};
			list.Sort();
			Assert.Equal(new[] { "near", "mid", "far" }, list.ConvertAll(c => c.v2));
		}
	}
}
