/// <summary>
/// What an Item node gives or takes.
/// </summary>
public enum EventItemType
{
	AddItem = 0,
	RemoveItem,
	AddMail,
	AddDocument
}
