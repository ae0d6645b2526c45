namespace Parser.Item
{
	internal class StringItem : MatheOperator
	{
		public StringItem(string text) {
			value = text;
		}

		/// <summary>
		/// Text that starts with one of delim's characters is quoted: the quotes go, and a doubled
		/// closing quote inside becomes one.
		/// </summary>
		public StringItem(string text, string delim) {
			if (text.Length > 1 && delim.IndexOf(text[0]) >= 0) {
				string close = text.Substring(text.Length - 1);
				text = text.Substring(1, text.Length - 2).Replace(close + close, close);
			}
			value = text;
		}

		public string stringValue() {
			return (string)value;
		}
	}
}
