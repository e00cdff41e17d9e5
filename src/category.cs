/// <summary>
/// Three categories with explicit integer values zero, one and two.
/// </summary>
public enum category
{
    environment = 0,
    train = 1,
    addlTrain = 2,
}
