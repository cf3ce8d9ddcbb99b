/// <summary>
/// Three container kinds, Inventory, Store and Shop, valued zero to two.
/// </summary>
public enum ContainerType
{
    Inventory,
    Store,
    Shop,
}
