/// <summary>
/// A bowl told when an object has been dipped in it.
/// </summary>
public interface IDippingContainer
{
	void OnObjectDipped();
}
