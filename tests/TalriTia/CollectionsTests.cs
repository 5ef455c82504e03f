/*
 * Checks the small collection helpers: id allocation, a keyed queue that merges values, grouping
 * objects by exact runtime type, null-tolerant array joining, and list reordering, moving, finding
 * and removing.
 */
using System;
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
			// Get hands out the lowest free id starting at 1, so the released 1 is handed out
			// again before 3.
			Assert.Equal(1, m.Get()); Assert.Equal(2, m.Get()); m.Release(1); Assert.Equal(1, m.Get());
			m.Reserve(20);
			Assert.Throws<Exception>(() => m.Reserve(20));
			Assert.True(m.IsReserved(20)); Assert.False(m.IsReserved(19));
			// Count is 4 because the reserved 20 counts alongside the handed-out 1, 2 and 3.
			Assert.Equal(3, m.Get()); Assert.Equal(4, m.Count);
		}

		[Fact]
		public void DictionaryQueueKeepsFirstInsertionOrderAndMerges()
		{
			// The delegate merges a repeated key's value into the stored one. Here "a" ends up as
			// 1 + 10 = 11 and keeps its first queue position, ahead of "b".
			var q = new DictionaryQueue<string, int>((ref int o, int n) => o += n);
			q.Enqueue("a", 1); q.Enqueue("b", 2); q.Enqueue("a", 10);
			string key;
			Assert.Equal(11, q.Dequeue(out key)); Assert.Equal("a", key);
			Assert.Equal(2, q.Peek(out key)); Assert.Equal("b", key);
			q.Remove("b");
			Assert.Throws<InvalidOperationException>(() => q.Dequeue(out key));
		}

		// Mono gives Type.GUID as Guid.Empty for ordinary types: grouping must still be by type.
		[Fact]
		public void ObjectByTypeCollectionGroupsByExactType()
		{
			// The null argument is not counted under any type. GetCount(typeof(object)) is 0
			// because grouping uses the exact type, not base types.
			var c = new ObjectByTypeCollection("x", 5, "y", null);
			Assert.Equal(2, c.GetCount(typeof(string)));
			Assert.Equal(1, c.GetCount(typeof(int)));
			Assert.Equal(0, c.GetCount(typeof(object)));
			string s; int i;
			// Without an index the most recently added string comes back ("y"). After "y" is
			// removed, only "x" is left, so index 1 and the absent double both throw.
			c.GetObject(out s, true); Assert.Equal("y", s);
			c.GetObject(out i, 0, true); Assert.Equal(5, i);
			c.RemoveObject("y");
			c.GetObject(out s, true); Assert.Equal("x", s);
			Assert.Throws<Exception>(() => c.GetObject(out s, 1, true));
			double d;
			Assert.Throws<Exception>(() => c.GetObject(out d, true));
		}

		[Fact]
		public void ArrayHelpersConcat()
		{
			Assert.Equal(new[] { 1, 2, 3 }, ArrayHelpers.Concat(new[] { 1, 2 }, null, new[] { 3 }));
			Assert.Equal(new[] { "a", "b" }, ArrayHelpers.Concat(new[] { "a" }, new[] { "b" }));
			// Null arrays are skipped, and a result with no elements comes back as null rather
			// than an empty array.
			Assert.Null(ArrayHelpers.Concat(new int[0], null));
		}

		[Fact]
		public void CollHelpersReorderMoveFindRemove()
		{
			var l = new List<string> { "C", "A", "X", "B" };
			// The list takes the reference order. "Q", which the list lacks, is ignored, and "X",
			// which the reference lacks, goes to the end. The return is true because the order
			// changed.
			Assert.True(CollHelpers.CollMakeSameOrder((System.Collections.IList)l, new List<string> { "A", "Q", "B", "C" }));
			Assert.Equal(new[] { "A", "B", "C", "X" }, l);
			Assert.False(CollHelpers.CollMakeSameOrder<string>(l, new List<string> { "A", "B" }));

			// A shift of 5 is clamped to the room left: B and C at 1..2 can only move down by 1,
			// which is the value returned.
			Assert.Equal(1, CollHelpers.CollMoveItems(l, new[] { 1, 2 }, 5));
			Assert.Equal(new[] { "A", "X", "B", "C" }, l);
			// X at index 1 can only move up one place, so -1 comes back instead of -3.
			Assert.Equal(-1, CollHelpers.CollMoveItems(l, new[] { 1 }, -3));
			Assert.Equal(new[] { "X", "A", "B", "C" }, l);

			Assert.Equal(2, CollHelpers.CollFind(l, "b", StringComparer.OrdinalIgnoreCase));
			CollHelpers.CollRemoveItems(l, new List<string> { "a", "c" }, StringComparer.OrdinalIgnoreCase);
			Assert.Equal(new[] { "X", "B" }, l);
			Assert.True(CollHelpers.Equal<string>(l, new[] { "X", "B" }));
			Assert.False(CollHelpers.Equal<string>(l, new[] { "B", "X" }));
			Assert.True(CollHelpers.Equal<string>(null, null));
		}
	}
}
