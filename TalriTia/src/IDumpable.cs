/*
 * Two dump contracts: one writes to an IndentedTextWriter, the other appends to a StringBuilder at
 * an indent.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Text;

namespace TalriTia
{
	public interface IHObjDumpable
	{
		void Dump(IndentedTextWriter itw);
	}

	public interface IDumpableObject
	{
		void Dump(int indent, StringBuilder sb);
	}
}
