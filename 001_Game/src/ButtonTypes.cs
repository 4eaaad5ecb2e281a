/// <summary>
/// Button kinds; NotDefined is first and so the default value.
/// </summary>
public enum ButtonTypes
{
    NotDefined,
    Previous,
    Next
}
