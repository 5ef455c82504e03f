namespace TalriTia
{
	/// <summary>
	/// A column of a DbClass. Func wraps it in a function, written as the function's name
	/// (SUM(Amount)); the aggregates Count to Sum make the other columns grouped by. SortOrder
	/// other than None puts it in the order by clause.
	/// </summary>
	public class DbColumn
	{
		protected string _Name;
		protected DbFunc _Func;
		protected DbSortOrder _SortOrder;

		public DbColumn(string name)
			: this(name, DbFunc.None, DbSortOrder.None)
		{
		}
		public DbColumn(string name, DbFunc func, DbSortOrder sortOrder)
		{
			_Name = name;
			_Func = func;
			_SortOrder = sortOrder;
		}
		public string Name { get { return _Name; } }
		public DbFunc Func { get { return _Func; } }
		public DbSortOrder SortOrder { get { return _SortOrder; } }
		public bool IsAggregate { get { return _Func >= DbFunc.Count && _Func <= DbFunc.Sum; } }
		/// <summary>
		/// The column as used in group by and order by: its name, or the function of it.
		/// </summary>
		public string Expression
		{
			get
			{
				if (_Func == DbFunc.None)
					return _Name;
				return _Func.ToString().ToUpper() + "(" + _Name + ")";
			}
		}
	}
}
