/*
 * MultiInsDlg lets one dialog prototype produce several named instances, each called "Proto#Sub".
 * Instances that are cleaned up go back to a static pool, and they are reused from there.
 * FindDialog first looks for a live instance under the composite name. If none is found,
 * TakeDialog renames a pooled instance or has DlgMgr build a new one of the same runtime type.
 * Create takes the instance out of the pool and adds it to its parent. Cleanup reverses both
 * steps. MultiInsDlgTool.OpenDlg is a coroutine that resolves the instance, prepares its
 * resources, and then creates it; CloseDlg can cancel that open while it is still loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using U2D.DesignPattern;
using U2D.ViewModel.ViewMgrs;

namespace U2D.ViewModel.Dlgs.Ctrls
{
    public class MultiInsDlg : Dialog
    {
        private string subName;
        private string protoName;
        public MultiInsDlg(string name, CmdTarget parent)
            : base(name, parent)
        {
        }

        /// <summary>
        /// Pools are shared by every MultiInsDlg and keyed by runtime class name, so all prototypes
        /// of one class draw from the same set.
        /// </summary>
        static protected Dictionary<string, HashSet<MultiInsDlg>> allDlgPool = new Dictionary<string, HashSet<MultiInsDlg>>();

        public string SubName
        {
            get { return subName; }
            // Renames the dialog only when the value changes, e.g. ProtoName "Bag" with value "2"
            // gives name "Bag#2".
            set
            {
                if (subName != value)
                {
                    subName = value;
                    this.name = string.Format("{0}#{1}",this.ProtoName, subName);
                }
            }
        }

        public string ProtoName
        {
            get { 
                // The first read falls back to cmdName and stores it, so later reads keep that
                // value even if cmdName changes.
                protoName = protoName != null ? protoName : cmdName;
                return protoName;
            }
            set
            {
                protoName = value;
            }
        }

        public MultiInsDlg CreateInstance(string name)
        {
            // Builds the same "Proto#Sub" name the SubName setter would produce, because
            // NewDlgInstance needs the final name up front.
            string dlgName = string.Format("{0}#{1}",this.ProtoName, name);
            MultiInsDlg dlg = DlgMgr.Instance.NewDlgInstance(dlgName, this.GetType()) as MultiInsDlg;
            dlg.ProtoName = this.ProtoName;
            // Sets the field directly instead of through SubName, because the instance already
            // carries the composite name.
            dlg.subName = name;
            dlg.gameObjectName = gameObjectName;
            return dlg;
        }

        /// <summary>
        /// Reuses a live instance with the matching name if there is one; otherwise it falls
        /// through to the pool or to a new instance.
        /// </summary>
        public Dialog FindDialog(string name)
        {
            string dlgName = string.Format("{0}#{1}", this.ProtoName, name);
            Dialog dlg = DlgMgr.GetCmdTarget<Dialog>(dlgName);
            if (null == dlg)
            {
                dlg = TakeDialog(name);
            }
            return dlg;
        }

        public Dialog TakeDialog(string name)
        {
            MultiInsDlg dlg;
            if (DlgPool.Count > 0)
            {
                // A fresh enumerator's Current is still null before MoveNext, so this branch takes
                // the first element of the pool.
                var it = DlgPool.GetEnumerator();
                if (it.Current == null && it.MoveNext())
                {
                    dlg = it.Current;
                }
                else
                {
                    dlg = null;
                }
                DlgPool.Remove(dlg);
                // Goes through the SubName setter so the pooled instance is renamed for its new
                // role.
                dlg.SubName = name;
            }
            else
            {
                dlg = CreateInstance(name);
            }
            return dlg;
        }

        /// <summary>
        /// Creates an empty pool on first access for a type, so callers never see null.
        /// </summary>
        protected HashSet<MultiInsDlg> DlgPool
        {
            get
            {
                string protoType = this.GetType().Name;
                HashSet<MultiInsDlg> pool;
                if (!allDlgPool.TryGetValue(protoType, out pool))
                {
                    HashSet<MultiInsDlg> newPool = new HashSet<MultiInsDlg>();
                    allDlgPool[protoType] = newPool;
                    pool = newPool;
                }
                return pool;
            }
        }

        public override bool Create(Context.CtlContext ctx)
        {
            if (!base.Create(ctx))
                return false;

            // Removing here handles an instance that is created again after it was pooled; a
            // HashSet removal is a no-op if the instance is absent.
            DlgPool.Remove(this);
            parent.AddCmdTarget(this);
            return true;
        }

        public override void Cleanup(Context.CtlContext ctx)
        {
            // IsInit is read before base.Cleanup, so only an instance that was initialised when
            // cleanup began is returned to the pool.
            bool isInit = IsInit;
            base.Cleanup(ctx);
            if (isInit)
            {
                parent.RemoveCmdTarget(this);
                DlgPool.Add(this);
            }
        }
    }

    public class MultiInsDlgTool
    {
        /// <summary>
        /// Holds the composite names of dialogs whose resources are still being prepared; CloseDlg
        /// removes entries to cancel a pending open.
        /// </summary>
        static private HashSet<string> loadingDlg = new HashSet<string>();

        //open dlg
        static public IEnumerator OpenDlg(string name, string subName, string url)
        {
            string dlgName = name + "#" + subName;

            // A second open for a name that is already loading returns at once instead of
            // preparing it twice.
            if (loadingDlg.Contains(dlgName))
            {
                yield break;
            }

            // The level index is recorded so the coroutine can tell whether a scene load happened
            // while it was waiting.
            int startLevel = Application.loadedLevel;

            MultiInsDlg dlgProto = DlgMgr.GetCmdTarget<MultiInsDlg>(name);

            Dialog dlg = dlgProto.FindDialog(subName);

            loadingDlg.Add(dlg.name);

            yield return U2DHelper.Instance.StartCoroutine(dlg.Stratege.PrepareDlg(dlg.gameObjectName, url));

            // If CloseDlg ran during preparation, the name is gone, and the dialog is not created.
            if(!loadingDlg.Contains(dlg.name))
            {
                yield break;
            }

            if (startLevel != Application.loadedLevel)
            {
                // After a level change, the prepared game object is released instead of building
                // the dialog into the new scene.
                DlgMgr.ReleaseGameObject(dlg.gameObjectName);
            }
            else
            { 
                dlg.Create();
            }

            loadingDlg.Remove(dlg.name);
        }

        static public void CloseDlg(string name, string subName)
        {
            string dlgName = name + "#" + subName;

            if (loadingDlg.Contains(dlgName))
            {
                loadingDlg.Remove(dlgName);
            }

            // The close message is sent even when the open was only cancelled, so an instance that
            // already exists is also closed.
            DlgMgr.SendMsg(dlgName, null, UICtlMsg.CM_CLOSE, 0, 0);
        }
    }
}
