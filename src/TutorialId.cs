/// <summary>
/// Tutorial ids the code names (rows of the Tutorial data). UITutorial compares them as int.
/// </summary>
public enum TutorialId
{
	UI_MENU = 1	// the menu tutorial: shows the shortcut to the documents instead of the close button
}
