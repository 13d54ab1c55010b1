/// <summary>
/// Difficulty. Starts at 1: the per-difficulty tables are read with (int)difficulty - 1.
/// </summary>
public enum LevelofDifficulty
{
	VeryEasy = 1,
	Easy,
	Normal,
	Hard,
	VeryHard = 5
}
