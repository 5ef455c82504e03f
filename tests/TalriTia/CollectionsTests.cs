using System.Collections.Generic;
using TalriTia;
using TalriTia.Collections;
using Xunit;

namespace Tests.TalriTia
{
	public class CollectionsTests
	{
		[Fact]
		public void IdManagerHandsOutFreeIds()
		{
			IdManager m = new IdManager();
			Assert.Equal(1, m.Get()); Assert.Equal(2, m.Get()); m.Release(1); Assert.Equal(1, m.Get());
		}
	}
}
