namespace TalriTia
{
	/// <summary>
	/// A column and its new value, for DbTable.UpdateRows.
	/// </summary>
	public class DbValue
	{
		protected string _Column;
		protected object _Value;

		public DbValue(string column, object value)
		{
			_Column = column;
			_Value = value;
		}
		public string Column { get { return _Column; } }
		public object Value { get { return _Value; } }
	}
}
