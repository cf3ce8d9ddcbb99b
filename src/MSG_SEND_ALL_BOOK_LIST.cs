/*
 * Round-trips an int and an optional array of book records in the shared count-plus-marker array
 * form. Each record is encoded by BookImpl, and both values are forwarded to
 * MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_SEND_ALL_BOOK_LIST : FunctionMessageSerialize
{
    public MSG_SEND_ALL_BOOK_LIST()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10314);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        packStream.WriteInt32(((Int32)(args[0])));
        // Books are written with BookImpl.FIELD_BOOK_ARR, but the reader calls
        // BookImpl.Deserialize without it. Whatever that selector makes Serialize emit must stay
        // readable by the plain Deserialize.
        BookInf[] books = (BookInf[])args[1]; if (books == null) { packStream.WriteUint8(0); packStream.WriteUint8(0); } else { packStream.WriteUint8((uint)(books).Length); if (books.Length == 0) packStream.WriteUint8(1); else for (int n = 0; n < books.Length; n++) BookImpl.Serialize(packStream, books[n], BookImpl.FIELD_BOOK_ARR); };
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        int allNum = packStream.ReadInt32();
        // Example: count 2 allocates a BookImpl[2] and reads two records, while count 0 followed
        // by marker 0 gives null.
        BookInf[] books; int __booksCount = (int)packStream.ReadUint8(); if (__booksCount == 0 && packStream.ReadUint8() == 0) books = null; else { books = new BookImpl
        [__booksCount]; for (int __i = 0; __i < books.Length; __i++ ) { books[__i] = new BookImpl();BookImpl.Deserialize(packStream, books[__i]); } }; 

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{allNum, books});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
