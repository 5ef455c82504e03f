/*
 * Collects the children that match a given Type into a list the caller supplies.
 */
using System.Collections;
using System.Collections.Generic;
using System;

namespace TalriTia
{
	public interface IHObjGetChildren
	{
		void GetChildrenOfType(Type type, IList list);
	}
}
