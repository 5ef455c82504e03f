namespace TalriTia
{
	/// <summary>
	/// A where condition: column, operator, value. The value goes in as a command parameter.
	/// </summary>
	public class DbCondBase
	{
		protected string _Column;
		protected DbOperator _Operator;
		protected object _Value;

		public DbCondBase(string column, DbOperator op, object value)
		{
			_Column = column;
			_Operator = op;
			_Value = value;
		}
		public string Column { get { return _Column; } }
		public DbOperator Operator { get { return _Operator; } }
		public object Value { get { return _Value; } }
	}
}
