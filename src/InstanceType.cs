/// <summary>
/// Declares one instance type, None, and no other values.
/// </summary>
public enum InstanceType
{
	None
}
