using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using System;

internal class TransactionHelper : IDisposable
{
    #region Fields

    private Boolean existingTr = false;

    private static Transaction tr = null;

    #endregion

    #region Ctor

    public TransactionHelper()
    {
        if (tr == null) // no ongoing transaction from any other instance of TransactionHelper
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            TransactionManager thisTM = doc.Database.TransactionManager;
            tr = thisTM.StartTransaction();
        }
        else
        {
            // ongoing transaction from some other instance of TransactionHelper
            existingTr = true;
        }
    }

    #endregion

    #region Properties

    public Transaction CurTransaction
    {
        get { return tr; }
    }

    #endregion

    #region IDisposable Members

    public void Commit()
    {
        if (!existingTr)
            tr.Commit(); // the outermost helper commits; an inner one leaves it to the outermost
    }

    public void Dispose()
    {
        if (existingTr)
        {
            return; // cannot dispose of "somebody else's" transaction
        }
        tr.Dispose(); // aborts the changes unless Commit was called
        tr = null;
    }

    #endregion
}
