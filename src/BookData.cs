/*
 * Book config record with name, icon, description and value, tagged DataType.BOOK.
 */
using UnityEngine;
using U2D.Model.DataObjects;


public class BookData : DataObject {
    public string Name;
    public string Icon;
    public string Desc;
    public int Value;
   
    public BookData(int _classId)
        : base(_classId, (int)DataType.BOOK)
    {
	}
}
