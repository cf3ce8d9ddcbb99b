/*
 * Mirrors the server's set of books as SgmrzBook objects keyed by id, cloned from each class id,
 * and keeps ShowBookMgr in step. Message 10314 replaces all books, 10316 adds or replaces one, and
 * 10318 removes the listed ids. Each book removed from the dictionary is disposed. Dispose
 * unregisters the callbacks and clears everything.
 */
using System.Collections.Generic;
using U2D.Communication;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Model;
using U2D.Model.Feature.Common;
using U2D.Util;
using UnityEngine;

public class BookMgr : BaseMgrSingleton<BookMgr>
{		
	private Dictionary<int,SgmrzBook> bookDict;
	
	public BookMgr()
	{
	}
	
	public override void Init()
	{
		base.Init();
		bookDict = new Dictionary<int, SgmrzBook>();
		MessageDispatcher.RegisterCallback(10314, OnMsgBookList);
		MessageDispatcher.RegisterCallback(10316, OnMsgAddBook);
		MessageDispatcher.RegisterCallback(10318, OnMsgRemoveBookList);
	}
	 
	public override void Dispose()
	{
		MessageDispatcher.UnregisterCallback(10314, OnMsgBookList);
		MessageDispatcher.UnregisterCallback(10316, OnMsgAddBook);
		MessageDispatcher.UnregisterCallback(10318, OnMsgRemoveBookList);
		// Unregistering first means no message can add books after they have been cleared.
		ClearAllBook();
		base.Dispose();
	}	
	
	public override bool CanReInitialized
	{
		get { return true; }
	}
	
	public void ClearAllBook()
	{
		if (bookDict != null  && bookDict.Count > 0)
		{
			foreach(int key in bookDict.Keys)
			{
				SgmrzBook b = bookDict[key];
				b.Dispose();
			}
			bookDict.Clear();
		}
		
		// ShowBookMgr is cleared even when the dictionary is already empty.
		Singleton<ShowBookMgr>.Instance.ClearAllShowBook();		
	}
	
	public void OnMsgBookList(Channel channel, int msgNo, params object[] args)
	{
		ClearAllBook();
		
		// The book array comes in args[1]. A null or empty array leaves both stores empty.
		BookImpl[] impls = (BookImpl[])args[1];
		
		if (impls == null || impls.Length == 0)
			return;
			
		for (int i = 0; i < impls.Length; ++i)
		{
			BookImpl impl = impls[i];
			SgmrzBook sgmrzBook = Singleton<LoadObjectMgr>.Instance.CloneObject<SgmrzBook>(impl.classId);
			sgmrzBook.InitFromServer(impl);
			// If an id appears twice in one list, the later book replaces the earlier one in
			// bookDict.
			if (bookDict.ContainsKey(impl.id))
			{
				bookDict[impl.id] = sgmrzBook;
			}
			else
			{
				bookDict.Add(impl.id, sgmrzBook);
			}
			Singleton<ShowBookMgr>.Instance.AddShowBook(sgmrzBook);
		}
	}
	
	public SgmrzBook GetBookById(int id)
	{
		SgmrzBook book;
		if (bookDict.TryGetValue(id, out book))
		{
			return book;
		}
		return null;
	}
	
	public List<SgmrzBook> GetBookList()
	{		
		List<SgmrzBook> lst = new List<SgmrzBook>();		
		if (bookDict.Count == 0)
		{
			return lst;
		}
				
		foreach(int key in bookDict.Keys)
		{
			SgmrzBook b = bookDict[key];
			// Null entries are skipped, so the returned list can be shorter than GetBookNum.
			if (b == null)
			{
				continue;
			}
			
			lst.Add(b);
		}
		return lst;
	}	
	
	public void OnMsgAddBook(Channel channel, int msgNo, params object[] args)
	{
		BookImpl impl = (BookImpl)args[0];
		if (impl == null)
		{
			return;
		}
		int id = impl.id;
		SgmrzBook b = GetBookById(id);
		if (b == null)
		{
			SgmrzBook book = Singleton<LoadObjectMgr>.Instance.CloneObject<SgmrzBook>(impl.classId);
			book.InitFromServer(impl);
			bookDict.Add(impl.id, book);
			Singleton<ShowBookMgr>.Instance.AddShowBook(book);
		}
		else
		{
			// The old book is disposed and taken off display before its replacement is cloned, so
			// Add cannot hit a duplicate key.
			RemoveBookById(id);
			Singleton<ShowBookMgr>.Instance.RemoveBook(id);
			
			SgmrzBook book = Singleton<LoadObjectMgr>.Instance.CloneObject<SgmrzBook>(impl.classId);
			book.InitFromServer(impl);
			bookDict.Add(impl.id, book);
			Singleton<ShowBookMgr>.Instance.AddShowBook(book);
		}
	}
	
	public void OnMsgRemoveBookList(Channel channel, int msgNo, params object[] args)
	{
		int[] idLst = (int[])args[0];
		if (idLst == null || idLst.Length == 0)
			return;
		
		for (int i = 0; i < idLst.Length; ++i)
		{
			int id = idLst[i];
			RemoveBookById(id);
			Singleton<ShowBookMgr>.Instance.RemoveBook(id);
		}
	}
	
	/// <summary>
	/// This only touches bookDict; the callers also call ShowBookMgr.RemoveBook.
	/// </summary>
	public void RemoveBookById(int id)
	{
		if (bookDict.ContainsKey(id))
		{
			SgmrzBook b = bookDict[id];
			bookDict.Remove(id);
			b.Dispose();
		}
	}
	
	/// <summary>
	/// Ids that do not resolve to an object with an SgmrzBook parent are skipped, but the array
	/// keeps its full length. For example, three ids with one invalid send [a, b, 0].
	/// </summary>
	public void SellBooks(List<int> bookList)
	{
		int[] arr = new int[bookList.Count];
		int pos = 0;
		foreach(int id in bookList)
		{
			PId p = (PId)Singleton<IdMgr>.Instance.GetObjectById(id);
			if (p == null)
				continue;
			
			SgmrzBook b = p.GetParents<SgmrzBook>();
			if (b == null)
				continue;
				
			arr[pos] = id;
			pos++;
		}
		Singleton<CommunicateMgr>.Instance.SendMessage(10253, new object[] { arr });		
	}
	
	public int GetBookNum()
	{
		return bookDict.Count;
	}
}
