/// <summary>
/// An empty class with only a parameterless constructor. It holds no data and does nothing.
/// </summary>
public class CitiesClass
{
	public CitiesClass ()
	{
	}
}
