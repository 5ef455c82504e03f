namespace TalriTia
{
	/// <summary>
	/// Describes a table or query: a derived class passes its name, entity type and columns
	/// from its parameterless constructor.
	/// </summary>
	public abstract class DbClass
	{
		protected string _Name;
		protected DbEntityType _EntityType;
		protected DbColumn[] _Columns;

		protected DbClass(string name, DbEntityType entityType, params DbColumn[] columns)
		{
			_Name = name;
			_EntityType = entityType;
			_Columns = columns;
		}
		public string Name { get { return _Name; } }
		public DbEntityType EntityType { get { return _EntityType; } }
		public DbColumn[] Columns { get { return _Columns; } }
	}
}
