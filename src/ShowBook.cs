/// <summary>
/// Display model built from a SgmrzBook. At construction it copies the book's id, level, name,
/// icon, class id, description, value and experience. Quality is fixed at 1 and is not read from
/// the book.
/// </summary>
public class ShowBook : ShowGoods
{
    int _level;
    string _desc;
    int _exp;

    public ShowBook(SgmrzBook book)
    {
        _gameId = book.Id;
        _level = book.Level;
        _name = book.Name;
        _icon = book.Icon;
        _classId = book.ClassId;
        _desc = book.Desc;
        _transformCash = book.Value;
        _quality = 1;
        // Experience comes from GetExp on the book, not from a stored field.
        _exp = book.GetExp();
    }

    public void Dispose()
    {

    }



    public int Level
    {
        get { return _level; }
        set { _level = value; }
    }

    public string desc
    {
        get { return _desc; }
        set { _desc = value; }
    }

    public int Quality
    {
        get { return _quality; }
    }

    public int Exp
    {
        get { return _exp; }
    }
}
