namespace Parser.Util
{
	/// <summary>
	/// Callers use it only through List, so the array-backed list serves it.
	/// </summary>
	internal class LinkedList : ArrayList {}
}
