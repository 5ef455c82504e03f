using System;
using System.Collections.Generic;

namespace TalriTia.Collections
{
	/// <summary>
	/// The library's string to string dictionary, as SerHelpers stores it.
	/// </summary>
	public class StringDictionary : Dictionary<string, string>
	{
	}
}
