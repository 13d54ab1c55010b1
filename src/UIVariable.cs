/// <summary>
/// Marks the inspector holders (*Variable) of lobby screens and popups.
/// </summary>
public interface UIVariable
{
}
