/// <summary>
/// Adds nothing to Dessert; every member comes from the base.
/// </summary>
public class MivilinPrincessCake : Dessert 
{
}
