/*
 * Runs the table and query wrappers against a fresh in-memory SQLite database of four people, so
 * each test starts from the same rows. It checks condition filtering, bulk delete and update,
 * saving an edited DataTable inside a transaction, and a grouped, summed query.
 */
using System;
using System.Data;
using System.Linq;
using Stubs;
using TalriTia;
using Xunit;

namespace Tests.TalriTia
{
	public class DbTests
	{
		class Person : DbClass
		{
			public Person() : base("People", DbEntityType.Table, new DbColumn("Id"), new DbColumn("Name"), new DbColumn("City"), new DbColumn("Age")) { }
		}
		class People : DbTable<Person>
		{
			public People(DbConnections connections) : base(connections) { }
		}
		class CityAge : DbClass
		{
			/// <summary>
			/// Declaring Age with Sum and a descending sort makes the query total Age per City,
			/// with the largest total first.
			/// </summary>
			public CityAge() : base("People", DbEntityType.Query, new DbColumn("City"), new DbColumn("Age", DbFunc.Sum, DbSortOrder.Descending)) { }
		}
		class CityAges : DbQuery<CityAge>
		{
			public CityAges(DbConnections connections) : base(connections) { }
		}

		static DbConnections Open()
		{
			// The database lives only as long as this connection, so every call to Open yields
			// independent data.
			DbConn conn = new DbConn(new SqliteDbProvider(), "Data Source=:memory:");
			conn.GetCommand("create table People (Id integer primary key, Name text not null, City text, Age integer);"
				+ "insert into People values (1, 'Ann', 'Rome', 30), (2, 'Bob', 'Milan', 40), (3, 'Cid', 'Rome', 50), (4, 'Dan', 'Turin', 20)").ExecuteNonQuery();
			return new DbConnections(conn);
		}

		static string Rows(DataTable table, params string[] columns)
		{
			return String.Join(",", table.Rows.Cast<DataRow>().Select(r => String.Join(" ", columns.Select(c => r[c]))));
		}

		static DbCondBase Cond(string column, DbOperator op, object value)
		{
			return new DbCondBase(column, op, value);
		}

		[Fact]
		public void LoadSelectsRowsMatchingAllConditions()
		{
			People people = new People(Open());
			// The conditions are ANDed: Bob fails City, Dan fails Age >= 30 and Cid fails Age <
			// 50, leaving only Ann.
			DataTable table = people.Load(Cond("City", DbOperator.NotEqual, "Milan"), Cond("Age", DbOperator.GreaterEqual, 30), Cond("Age", DbOperator.Lesser, 50));
			Assert.Equal("Ann Rome 30", Rows(table, "Name", "City", "Age"));
		}

		[Fact]
		public void DeleteRowsDeletesMatchingRows()
		{
			People people = new People(Open());
			Assert.Equal(2, people.DeleteRows(Cond("City", DbOperator.Equal, "Rome")));
			Assert.Equal("Bob,Dan", Rows(people.Load(), "Name"));
		}

		[Fact]
		public void UpdateRowsNumbersConditionsAfterAssignments()
		{
			People people = new People(Open());
			DbValue[] values = { new DbValue("City", "Pisa"), new DbValue("Age", 41) };
			// Only Bob (40) lies in 30 < Age <= 40. The new values take their parameters before
			// the conditions do, so a mix-up in numbering would write or match the wrong values.
			Assert.Equal(1, people.UpdateRows(values, Cond("Age", DbOperator.Greater, 30), Cond("Age", DbOperator.LesserEqual, 40)));
			Assert.Equal("Ann Rome 30,Bob Pisa 41,Cid Rome 50,Dan Turin 20", Rows(people.Load(), "Name", "City", "Age"));
		}

		[Fact]
		public void UpdateSavesChangedRows()
		{
			People people = new People(Open());
			DataTable table = people.Load();
			table.Rows[0]["Age"] = 31;
			table.Rows[1].Delete();
			table.Rows.Add(5, "Eve", "Bari", 25);
			// Update takes no table: it saves the inserted, changed and deleted rows of the
			// DataTable returned by the last Load.
			people.Update();
			Assert.Equal("Ann 31,Cid 50,Dan 20,Eve 25", Rows(people.Load(), "Name", "Age"));
		}

		[Fact]
		public void UpdateRollsBackFailedSaveAndRethrows()
		{
			People people = new People(Open());
			DataTable table = people.Load();
			table.Rows[0]["Age"] = 99;
			// Name is declared not null, so inserting this row fails and the save throws.
			table.Rows.Add(5, null, "Bari", 25);
			Assert.ThrowsAny<System.Data.Common.DbException>(() => people.Update());
			// The Age change to Ann, saved in the same call before the failure, is gone as well:
			// the whole save was rolled back.
			Assert.Equal("Ann 30,Bob 40,Cid 50,Dan 20", Rows(people.Load(), "Name", "Age"));
			// The freshly loaded table has no pending changes, so this save must go through
			// without throwing.
			people.Update();
		}

		[Fact]
		public void QueryGroupsAndOrders()
		{
			CityAges query = new CityAges(Open());
			// Rome sums 30 + 50 = 80, then Milan 40 and Turin 20.
			Assert.Equal("Rome 80,Milan 40,Turin 20", Rows(query.Load(), "City", "Age"));
		}
	}
}
