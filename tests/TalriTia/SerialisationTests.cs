/*
 * Checks binary serialisation. Single values, arrays, types and dictionaries round-trip through
 * the serialisation helpers, and a two-level object tree is saved and loaded. Loaded objects get
 * their parent links and ids back, and updates, consistency checks and dumps run over the tree.
 * Consistency results combine their children's status and text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TalriTia;
using TalriTia.Collections;
using Xunit;

namespace Tests.TalriTia
{
	public class SerialisationTests
	{
		[Fact]
		public void SerHelpersRoundTripsValuesArraysTypesAndDictionaries()
		{
			var ms = new MemoryStream();
			var w = new BinaryWriter(ms);
			// A 300-element array with its last element set checks that longer arrays round-trip
			// in full.
			var big = new ushort[300];
			big[299] = 7;
			var d = new StringDictionary { { "k", "v" }, { "e", null } };
			foreach (object o in new object[] { 42, "héllo", null, new[] { "a", null, "" }, new int[0], big, new DateTime(2024, 5, 6), Guid.Empty, 1.5m })
				SerHelpers.Write(w, o);
			SerHelpers.Write(w, typeof(Guid));
			SerHelpers.Write(w, d);
			SerHelpers.Write(w, (StringDictionary)null);
			// 70000 does not fit in 16 bits, so the size must come back whole.
			SerHelpers.WriteSize(w, 70000);
			// A type with no serialiser, such as List<int>, is rejected with an exception.
			Assert.Throws<Exception>(() => SerHelpers.Write(w, new List<int>()));

			ms.Position = 0;
			var r = new BinaryReader(ms);
			Assert.Equal(42, SerHelpers.Read(r));
			Assert.Equal("héllo", SerHelpers.Read(r));
			Assert.Null(SerHelpers.Read(r));
			Assert.Equal(new[] { "a", null, "" }, SerHelpers.Read(r));
			Assert.Equal(new int[0], SerHelpers.Read(r));
			Assert.Equal(big, SerHelpers.Read(r));
			Assert.Equal(new DateTime(2024, 5, 6), SerHelpers.Read(r));
			Assert.Equal(Guid.Empty, SerHelpers.Read(r));
			Assert.Equal(1.5m, SerHelpers.Read(r));
			Type t; StringDictionary d2;
			SerHelpers.Read(r, out t);
			Assert.Equal(typeof(Guid), t);
			SerHelpers.Read(r, out d2);
			Assert.Equal(d, d2);
			SerHelpers.Read(r, out d2);
			Assert.Null(d2);
			Assert.Equal(70000u, SerHelpers.ReadSize(r));
		}

		/// <summary>
		/// The tree root, whose children are Node objects. Save and Load expose the protected
		/// serialise and deserialise calls to the test.
		/// </summary>
		public class Root : HObj<Root, Node, Node>
		{
			public string Name;
			protected override string GetConsistancyName() { return Name; }
			protected override ushort GetSerVersion() { return 1; }
			public override ushort GetSerType() { return 1; }
			protected override void SerializeObject(BinaryWriter s) { SerHelpers.Write(s, Name); }
			protected override void DeserializeObject(ushort version, BinaryReader s) { SerHelpers.Read(s, out Name); }
			protected override void DumpThis(System.CodeDom.Compiler.IndentedTextWriter itw) { itw.Write(Name); }
			public void Save(BinaryWriter s) { _Serialize(s); }
			public void Load(BinaryReader s) { _Deserialize(s); }
		}

		public class Node : HObjBase<Root>
		{
			public string Value;
			public Node(Root root) { }
			protected override string GetConsistancyName() { return "node " + Value; }
			/// <summary>
			/// Returning null means a Node can create no children of its own while loading.
			/// </summary>
			protected override HObjBase CreateObject(ushort type) { return null; }
			protected override ushort GetSerVersion() { return 3; }
			public override ushort GetSerType() { return 2; }
			protected override void SerializeObject(BinaryWriter s) { SerHelpers.Write(s, Value); }
			/// <summary>
			/// The version read back must be the 3 that GetSerVersion wrote.
			/// </summary>
			protected override void DeserializeObject(ushort version, BinaryReader s) { Assert.Equal(3, version); SerHelpers.Read(s, out Value); }
			protected override void DumpThis(System.CodeDom.Compiler.IndentedTextWriter itw) { itw.Write(Value); }
			/// <summary>
			/// Reporting true while Value is null lets the test see whether an update is still
			/// pending.
			/// </summary>
			protected override bool UpdateObject(ObjectByTypeCollection updateData) { return Value == null; }
			protected override void CheckConsistancy(ObjectByTypeCollection data, ConsistancyInfo ci)
			{
				if (Value == null) { ci.Status = ConsistancyStatus.Warning; ci.Text = "no value"; }
			}
		}

		[Fact]
		public void HObjTreeSavesLoadsUpdatesChecksAndDumps()
		{
			var root = new Root { Name = "root" };
			root.Add(new Node(root) { Value = "a" });
			root.Add(new Node(root));
			Assert.Same(root, root[1].Parent);
			// Only Node objects can be added as children, so adding a Root throws.
			Assert.Throws<Exception>(() => root.Add(new Root()));

			var ms = new MemoryStream();
			root.Save(new BinaryWriter(ms));
			ms.Position = 0;
			var copy = new Root();
			copy.Load(new BinaryReader(ms));
			Assert.Equal("root", copy.Name);
			// Loading restores the saved object id rather than making a new one.
			Assert.Equal(root.ObjectId, copy.ObjectId);
			Assert.Equal(2, copy.Count);
			Assert.Equal("a", copy[0].Value);
			Assert.Null(copy[1].Value);
			// Equal but loaded separately: this compares by equality, not by reference.
			Assert.Equal(root[1], copy[1]);
			Assert.Same(copy, copy[0].Parent);
			Root p;
			copy[0].GetParent(out p);
			Assert.Same(copy, p);
			var list = new ArrayList();
			copy.GetChildrenOfType(typeof(Node), list);
			Assert.Equal(2, list.Count);

			Guid id = copy[0].ObjectId;
			copy.UpdateIds();
			// UpdateIds gives the root and its children fresh ids.
			Assert.NotEqual(id, copy[0].ObjectId);
			Assert.NotEqual(root.ObjectId, copy.ObjectId);

			// copy[1] still has no value, so Update reports true. Once a value is set, no node
			// asks for an update.
			Assert.True(copy.Update());
			copy[1].Value = "b";
			Assert.False(copy.Update());

			root.CheckConsistancy();
			Assert.Equal(ConsistancyStatus.Warning, root.CI.Status);
			// The null Value makes the node's name "node " plus an empty value, hence "node : no
			// value" indented under the root.
			Assert.Equal("root:\r\n\tnode : no value", root.CI.Text);
			copy.CheckConsistancy();
			Assert.Equal(ConsistancyStatus.Ok, copy.CI.Status);
			Assert.Null(copy.CI.Text);

			var sb = new StringBuilder();
			copy.Dump(sb);
			string[] lines = sb.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			// One line for the root and one for each of the two nodes, with the nodes indented by
			// four spaces.
			Assert.Equal(3, lines.Length);
			Assert.Equal("Root, root, obj id: " + copy.ObjectId, lines[0]);
			Assert.StartsWith("    Node, a, obj id: ", lines[1]);
		}

		[Fact]
		public void ConsistancyInfoCombinesChildren()
		{
			var ci = new ConsistancyInfo("top");
			var c1 = new ConsistancyInfo("c1", ConsistancyStatus.Failure, "bad");
			c1 += new ConsistancyInfo("c2", ConsistancyStatus.Warning, null);
			ci += c1;
			ci += new ConsistancyInfo("c3");
			ci.Text = "one";
			ci.Text = "two";
			// Statuses combine as flags: c1's failure and c2's warning both reach the top.
			Assert.Equal(ConsistancyStatus.Failure | ConsistancyStatus.Warning, ci.Status);
			// Each Text assignment adds a line. A child whose text is null, such as c2 or c3, adds
			// its status but no line.
			Assert.Equal("top: one\r\ntwo\r\n\tc1: bad", ci.Text);
			ci.Clear();
			Assert.Equal(ConsistancyStatus.Ok, ci.Status);
			Assert.Null(ci.Text);
		}
	}
}
