/*
 * Keeps named pools of inactive copies of template objects found among this dialog's children, and
 * serves them through five registered messages. A template is looked up by name once, cached and
 * deactivated, and the pools are filled with clones parented under the "Pool" target. GX_GET takes
 * the first idle copy, building a pool of 20 on first use or cloning when the pool is empty.
 * GX_SET returns a copy to its pool, or destroys it if that pool is absent or full. Create must
 * succeed before any handler runs, since it builds both dictionaries and resolves the pool parent.
 */
using System;
using System.Collections.Generic;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.Util;
using System.Collections;
using U2D.DesignPattern;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.ViewMgrs;
using U2D.ViewModel.Dlgs.UITween;
using UnityEngine;

public class GongXiangDlg : Dialog {

    public GongXiangDlg(string name, CmdTarget parent) : base(name, parent)
    {
        AddMsg(UICtlMsg.GX_GET_PREOB_GAMEOBJECT, null, GetObjectByType);
        AddMsg(UICtlMsg.GX_SET_PREOB_GAMEOBJECT, null, AddObjectByType);
        AddMsg(UICtlMsg.GX_CREATE_PREOBPOOL, null, CreatePrePool);
        AddMsg(UICtlMsg.GX_REMOVE_PREOBPOOL, null, RemovePrePool);
        AddMsg(UICtlMsg.GX_ISHAVE_PREOBPOOL, null, IsHavePreObject);
    }

    /// <summary>
    /// Return cap for most pools; AddObjectByType raises it to MAX_TUJIAN_NUM for the "TuJianInfo"
    /// pool only.
    /// </summary>
    private const int MAX_PREOBJECT_NUM = 100;
    /// <summary>
    /// Size a pool is filled to when Create, or a first GetObjectByType request, creates it.
    /// </summary>
    private const int INIT_PREOBJECT_NUM = 20;
    private const int MAX_TUJIAN_NUM = 150;
    //所有的对象池
    private Dictionary<string, List<GameObject>> objectPools;
    //预约对象列表，memory中的
    private Dictionary<string, GameObject> nameToPreObjectDict;

    /// <summary>
    /// Parent of every pooled clone; Create returns false when it cannot be found.
    /// </summary>
    private CmdTarget pool;

    public override bool Create()
    {
        if (!base.Create()) return false;
        objectPools = new Dictionary<string, List<GameObject>>();
        nameToPreObjectDict = new Dictionary<string, GameObject>();
        pool = GetCmdTarget("Pool");
        if(pool == null){
            return false;
        }
        // Pre-fills 20 idle copies; does nothing if no child of that name exists.
        CreatePrePool("GeneralSimpleInfo", INIT_PREOBJECT_NUM);
        return true;
    }

    public GameObject GetPreGameObject(string preName)
    {
        GameObject preOb = null;
        if (nameToPreObjectDict.ContainsKey(preName))
        {
            preOb = nameToPreObjectDict[preName];
        }
        else
        {
            // On a miss the template is searched among the children, cached and deactivated, so
            // clones made from it also start inactive; if it is not found nothing is cached and
            // the search repeats on the next call.
            Transform preTrans = FindChild(preName);
            if (preTrans != null)
            {
                preOb = preTrans.gameObject;
                nameToPreObjectDict.Add(preName, preOb);
                preOb.SetActive(false);
            }
            else
            {
                return null;
            }
        }
        return preOb;
    }
    
    //建预约对象池               
    public CtlMsgObject CreatePrePool(object param, object paramEx)
    {
        string preName = param.ToString();
        int poolNum = (int)paramEx;
        GameObject preOb = GetPreGameObject(preName);
        if (preOb == null)
        {
            return null;
        }

        List<GameObject> list = new List<GameObject>();
        if (objectPools.ContainsKey(preName))
        {
            list = objectPools[preName];
        }
        else
        {
            list = new List<GameObject>();
            objectPools.Add(preName, list);
        }
        // Only tops up: with 5 idle copies and poolNum 20, fifteen are created; with 25 nothing
        // changes and none are removed.
        if (list.Count >= poolNum) return null;
        for (int i = list.Count; i < poolNum; ++i)
        {
            this.CreatePreObject(preName, preOb, list);
        }
        return null;
    }

    private void CreatePreObject(string preName, GameObject preOb, List<GameObject> list)
    {
        GameObject go = UnityEngine.Object.Instantiate(preOb) as GameObject;
        go.transform.parent = pool.GetComponent<Transform>();
        // Overrides the name Instantiate gives the copy, so the copy carries the pool key.
        go.name = preName;
        go.SetActive(false);
        list.Add(go);
    }

    
    public CtlMsgObject IsHavePreObject(object param, object paramEx){
        string preName = param.ToString();
        if (objectPools.ContainsKey(preName))
        {
            return CtlMsgObject.True;
        }
        return CtlMsgObject.False;
    }
    //清除预约池
    public CtlMsgObject RemovePrePool(object param, object paramEx)
    {
        string preName = param.ToString();
        if (!objectPools.ContainsKey(preName))
        {
            return null;
        }
        List<GameObject> list = objectPools[preName];
        if (list != null)
        {
            foreach (GameObject item in list)
            {

                if (item != null)
                {
                    NGUITools.Destroy(item);
                }
            }
        }
        list.Clear();
        objectPools.Remove(preName);
        return null;
    }

    public override void Cleanup(CtlContext ctx)
    {
        if (objectPools != null)
        {
            IEnumerator enumerator = objectPools.Keys.GetEnumerator();

            while (enumerator.MoveNext())
            {
                string preName = enumerator.Current as string;
                List<GameObject> list = objectPools[preName];
                if (list != null)
                {
                    foreach (GameObject item in list)
                    {

                        // When Unity itself is tearing the objects down (CleanupByUnity), the
                        // items are left alone and only the dictionary is emptied.
                        if (item != null && !ctx.GetValue<CtlCleanupContext>().CleanupByUnity)
                        {
                            NGUITools.Destroy(item);
                        }
                    }
                }
            }

            objectPools.Clear();
        }
        base.Cleanup(ctx);
    }

    //根据类型返回，减少实例化次数
    public CtlMsgObject GetObjectByType(object param, object paramEx)
    {
        string preName = param.ToString();
        GameObject preOb = GetPreGameObject(preName);
        if (preOb == null)
        {
            return null;
        }

        // The first request for a name builds a pool of INIT_PREOBJECT_NUM before taking from it.
        if (!objectPools.ContainsKey(preName))
        {
            CreatePrePool(preName, INIT_PREOBJECT_NUM);
        }
        List<GameObject> list = objectPools[preName];
        GameObject go = null;
        if (list.Count > 0)
        {
            go = list[0];
            list.RemoveAt(0);
        }
        else
        {
            // An empty pool yields a fresh clone; unlike pooled copies it is neither renamed nor
            // parented under Pool, though it is inactive like the template.
            go = UnityEngine.Object.Instantiate(preOb) as GameObject;
        }
        return CtlMsgObject.Create(go);
    }

    public CtlMsgObject AddObjectByType(object param, object paramEx)
    {
        // param carries the object and paramEx the pool name; both are cast directly, so other
        // types throw.
        GameObject go = (GameObject)param;
        string prename = (string)paramEx;

        if (!objectPools.ContainsKey(prename))
        {
            NGUITools.Destroy(go);
            return null;
        }

        List<GameObject> list = objectPools[prename];
        int maxNum = MAX_PREOBJECT_NUM;
        if (prename.Equals("TuJianInfo"))
        {
            maxNum = MAX_TUJIAN_NUM;
        }
        // The test is strictly greater, so a list holding exactly 100 still accepts one more and
        // reaches 101.
        if (list.Count > maxNum)
        {
            NGUITools.Destroy(go);
            return null;
        }
        // Accepted objects are reparented under Pool and deactivated so they match freshly made
        // copies.
        list.Add(go);
        go.transform.parent = pool.GetComponent<Transform>();
        go.SetActive(false);
        return null;
    }
}
