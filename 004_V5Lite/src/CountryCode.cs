/*
 * Holds one country's display label and dialling code, both set only by the constructor.
 */
namespace V5Lite
{
	/// <summary>
	/// 国コードクラス
	/// </summary>
	public class CountryCode
	{
		public string Label { get; private set;}

		public string Number { get; private set; }

		public CountryCode(string label, string number)
		{
			Label = label;
			Number = number;
		}
	}
}
