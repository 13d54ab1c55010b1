using System;

/// <summary>
/// Describes how a popup is used; documentation only.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class PopupInformationAttribute : Attribute
{
    public string description;
}
