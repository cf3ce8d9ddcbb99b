/*
 * Node that opens the GeneralActionDlg dialog and sends it this node, then a table of playerId,
 * classId and star. The node is only marked ended when SetEnd is called.
 */
using System.Collections;
using U2D;
using U2D.ViewModel.ViewMgrs;

public class GeneralMoveAction : ExecuteNode
{
    private int playerId;
    private int classId;
    private int star;

    public GeneralMoveAction( int playerId, int classId, int star )
    {
        this.playerId = playerId;
        this.classId = classId;
        this.star = star;
    }

    public override void Running()
    {
        _start = true;
        U2DHelper.Instance.StartCoroutine( CoroutineRunning() );
    }

    private IEnumerator CoroutineRunning()
    {
        // The messages are sent only after the dialog has finished opening, because the coroutine
        // waits on it first.
        yield return U2DHelper.Instance.StartCoroutine( LoadUtil.CoroutineTryOpenDlg( "GeneralActionDlg", string.Empty ) );
        DlgMgr.SendMsg( "GeneralActionDlg", null, 3300, this, 0 );
        Hashtable table = new Hashtable();
        table["playerId"] = playerId;
        table["classId"] = classId;
        table["star"] = star;
        DlgMgr.SendMsg( "GeneralActionDlg", null, 3301, table, null );
    }

    public void SetEnd()
    {
        _isEnd = true;
    }
}
