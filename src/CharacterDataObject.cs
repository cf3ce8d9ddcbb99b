/*
 * Abstract base for character records, adding level, icon, name and portrait, with each subclass
 * passing its own DataType.
 */
using U2D.Model.DataObjects;

public abstract class CharacterDataObject:DataObject
{
    public int Level;
    public string Icon;
    public string Name;
	public string Portrait;//用于形象展示的图片

    public CharacterDataObject(int _classId, int _type) : base(_classId, _type)
    {}
}
