/*
 * Void delegate shapes that take from zero to five generically typed arguments, with the count
 * shown as a suffix.
 */
namespace TalriTia.UI
{
	public delegate void DelayedCallDelegate();
	public delegate void DelayedCallDelegate1<T1>(T1 t1);
	public delegate void DelayedCallDelegate2<T1, T2>(T1 t1, T2 t2);
	public delegate void DelayedCallDelegate3<T1, T2, T3>(T1 t1, T2 t2, T3 t3);
	public delegate void DelayedCallDelegate4<T1, T2, T3, T4>(T1 t1, T2 t2, T3 t3, T4 t4);
	public delegate void DelayedCallDelegate5<T1, T2, T3, T4, T5>(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5);
}
