/*
 * Error raised while evaluating a query, carrying a numeric code that is 0 unless a constructor
 * sets it.
 */
using System;

namespace Parser.Relative
{
	public class SQLException : Exception
	{
		private int code;

		public SQLException() {}

		public SQLException(string message) : base(message) {}

		public SQLException(string message, int code) : base(message) {
			this.code = code;
		}

		public int getErrorCode() {
			return code;
		}
	}
}
