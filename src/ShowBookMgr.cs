/*
 * Keeps ShowBook wrappers for SgmrzBook objects, both in a dictionary by book Id and in a list
 * sorted by descending Level. AddBook and RemoveBook change the dictionary and the list together,
 * so both always hold the same books.
 */
using System.Collections.Generic;
using U2D.Mgrs;

public class ShowBookMgr : BaseMgrSingleton<ShowBookMgr>
{
	private Dictionary<int, ShowBook> showBookDict;

	private List<ShowBook> allBookList;

	public override void Init()
	{
		base.Init();
		this.showBookDict = new Dictionary<int, ShowBook>();
		this.allBookList = new List<ShowBook>(100);
	}

	public override void Dispose()
	{
		this.ClearAllShowBook();
		base.Dispose();
	}

	public override bool CanReInitialized
	{
		get
		{
			return true;
		}
	}

	public void ClearAllShowBook()
	{
		if (this.showBookDict != null && this.showBookDict.Count != 0)
		{
			foreach (int current in this.showBookDict.Keys)
			{
				ShowBook showBook = this.showBookDict[current];
				if (showBook == null)
				{
				}
				else
				{
					showBook.Dispose();
				}
			}
			this.showBookDict.Clear();
		}
		if (this.allBookList != null)
		{
			this.allBookList.Clear();
		}
	}

	/// <summary>
	/// A known Id goes to UpdateBook and keeps its existing wrapper; a new Id creates one through
	/// AddBook.
	/// </summary>
	public void AddShowBook(SgmrzBook book)
	{
		int id = book.Id;
		if (!this.showBookDict.ContainsKey(id))
		{
			this.AddBook(book);
		}
		else
		{
			ShowBook book2 = this.showBookDict[id];
			this.UpdateBook(book2, book);
		}
	}

	public ShowBook AddBook(SgmrzBook book)
	{
		ShowBook showBook = new ShowBook(book);
		// Dictionary.Add throws on a duplicate Id, so callers go through AddShowBook or RemoveBook
		// first.
		this.showBookDict.Add(book.Id, showBook);
		this.AddToAllBookList(showBook);
		return showBook;
	}

	public void RemoveBook(int id)
	{
		if (this.showBookDict.ContainsKey(id))
		{
			ShowBook book = this.showBookDict[id];
			this.showBookDict.Remove(id);
			this.allBookList.Remove(book);
			book.Dispose();
		}
	}

	public void UpdateBook(ShowBook showBook, SgmrzBook book)
	{
	}

	/// <summary>
	/// Inserts before the first book with a lower Level, so with levels [5,3,1] a new level 3 lands
	/// at index 2, giving [5,3,3,1], placed after books of equal level.
	/// </summary>
	private void AddToAllBookList(ShowBook book)
	{
		if (this.allBookList.Count == 0)
		{
			this.allBookList.Add(book);
		}
		else
		{
			int num = 0;
			for (num = 0; num < this.allBookList.Count; num++)
			{
				ShowBook showBook = this.allBookList[num];
				if (showBook.Level < book.Level)
				{
					break;
				}
			}
			this.allBookList.Insert(num, book);
		}
	}

	/// <summary>
	/// Returns a copy, so callers can reorder it without affecting the sorted list.
	/// </summary>
	public List<ShowBook> getShowBookList()
	{
		return new List<ShowBook>(this.allBookList);
	}

	public ShowBook getShowBookById(int id)
	{
		if (this.showBookDict.ContainsKey(id))
		{
			return this.showBookDict[id];
		}
		return null;
	}
}
