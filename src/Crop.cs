/*
 * Cloned model object for a crop that adds a readable and writable integer Amount on top of the
 * base clone behaviour.
 */
using U2D.Mgrs;

public class Crop : U2D.Model.Clone.Basic
{
    int amount;

    public Crop(int classId) :
        base(classId)
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    public int Amount
    {
        get
        {
            return amount;
        }
        set
        {
            amount = value;
        }
    }
}
