/// <summary>
/// Game text language. The value indexes every manager's data file array and the caption
/// columns, so the order is fixed.
/// </summary>
public enum Language
{
	Korean = 0,
	English,
	French,
	German,
	Japanese,
	Spanish,
	Italian,
	ChineseSimplified,
	ChineseTraditional,
	Russian = 9
}
