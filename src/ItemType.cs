/// <summary>
/// Only one item type, ItemTypeCard, numbered 1; zero has no name.
/// </summary>
public enum ItemType
{
    ItemTypeCard = 1,
}
