/*
 * Shares one AutoCAD transaction on the active document's database among nested helpers: the
 * outermost helper starts it, commits it and disposes it, while inner helpers only reuse it.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;

class TransactionHelper : IDisposable
{
    bool existingTr = false;
    /// <summary>
    /// Static, so every instance sees the same transaction while the outermost helper is alive.
    /// </summary>
    static Transaction tr = null;

    public TransactionHelper()
    {
        if (tr == null)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.TransactionManager tm = doc.Database.TransactionManager;
            tr = tm.StartTransaction();

        }
        else
        {
            // Inner helpers borrow the transaction, so their Commit and Dispose do nothing.
            existingTr = true;
        }
    }

    public Transaction CurTransaction
    {
        get {
            return tr;
        }
    }

    public void Commit()
    {
        if (!existingTr)
            tr.Commit();
    }

    public void Dispose()
    {
        if (existingTr)
        {
            return;
        }
        tr.Dispose();
        // Clearing it lets the next helper start a fresh transaction.
        tr = null;
    }
}
