/*
 * Holds actions and trees by name and keeps a list of runs on the owning sprite, one per running
 * tree name. Each run keeps only its currently active elements, and Update advances every run.
 * Stop empties the list and bumps stopCount, which every update loop checks so it can return as
 * soon as an action stops the controller.
 */
using System.Collections.Generic;
using UnityEngine;
using U2D.DesignPattern;
using U2D.Mgrs.Log;

//-------------------------------------------------
//! @brief 行为控制器：保存命名的行为和行为树，Run 按名字运行一棵树（或单个行为），
//! 每帧推进正在运行的树。树的根元素并行开始；一个元素结束后开始它的子元素。
//! 元素结束的条件：它的行为已结束，并且给了时长（>= 0）时已经过了该时长；
//! 没有同名行为的元素（如 "Wait"）只等待它的时长，时长为 -1 时永远不结束。
//-------------------------------------------------
public class U2DActionController : U2DController
{
    /// <summary>
    /// One instance per name, shared by every element with that name, so a second element starting
    /// it calls Initialize on the same object and resets its time.
    /// </summary>
    private Dictionary<string, U2DAction> actions = new Dictionary<string, U2DAction>();
    private Dictionary<string, U2DActionTree> trees = new Dictionary<string, U2DActionTree>();
    private List<RunningTree> running = new List<RunningTree>();
    /// <summary>
    /// 每次 Stop 加一，推进时据此发现行为中途停止了控制器
    /// </summary>
    private int stopCount = 0;

    /// <summary>
    /// These are virtual calls from the base constructor, so the overrides run before the
    /// subclass's constructor body and cannot rely on anything it sets.
    /// </summary>
    public U2DActionController()
    {
        Actions();
        ActionTrees();
    }

    /// <summary>
    /// 子类在此添加行为，先调用 base.Actions()
    /// </summary>
    protected virtual void Actions()
    {
        Add("Destroy", new U2DActionDestroy());
    }

    /// <summary>
    /// 子类在此添加行为树，先调用 base.ActionTrees()
    /// </summary>
    protected virtual void ActionTrees()
    {
    }

    // 同名的后加入者替换先加入者
    public void Add(string name, U2DAction action)
    {
        actions[name] = action;
    }

    public void Add(string name, U2DActionTree tree)
    {
        tree.SetName(name);
        trees[name] = tree;
    }

    // 传入树中任一元素，加入的是它所在的整棵树
    public void Add(string name, U2DActionTreeElement element)
    {
        Add(name, element.tree);
    }

    public void RemoveActionTree(string name)
    {
        trees.Remove(name);
    }

    /// <summary>
    /// 运行名为 name 的树；没有这棵树时运行名为 name 的单个行为。正在运行的同名树从头开始
    /// </summary>
    public void Run(string name)
    {
        U2DActionTree tree;
        if (!trees.TryGetValue(name, out tree))
        {
            if (!actions.ContainsKey(name))
            {
                Singleton<LogManager>.Instance.LogWarning(string.Format("U2DActionController: no action or action tree named {0}", name));
                return;
            }
            // When no tree has this name, a one-off tree named after the action is built and given
            // that action through Action(name).
            tree = new U2DActionTree(name);
            tree.Action(name);
        }

        // Removing any run of the same name first makes a repeated Run restart the tree rather
        // than run it twice.
        running.RemoveAll(r => r.name == name);
        running.Add(new RunningTree(name, tree));
    }

    public bool IsRunning(string name)
    {
        return running.Exists(r => r.name == name);
    }

    public void Stop()
    {
        running.Clear();
        stopCount++;
    }

    public override void Update(float deltaTime)
    {
        // If an action calls Stop, the loop returns before pruning, and runs added by Run after
        // that Stop survive. Because the loop walks a copy, runs added during it first advance
        // next frame.
        int stops = stopCount;
        foreach (RunningTree tree in running.ToArray())
        {
            tree.Update(this, deltaTime);
            if (stops != stopCount)
            {
                return;
            }
        }
        running.RemoveAll(r => r.active.Count == 0);
    }

    private class RunningElement
    {
        public U2DActionTreeElement element;
        public U2DAction action;
        public float elapsed;
        public bool started;
        public bool actionDone;
    }

    private class RunningTree
    {
        public string name;
        public List<RunningElement> active = new List<RunningElement>();

        public RunningTree(string name, U2DActionTree tree)
        {
            this.name = name;
            foreach (U2DActionTreeElement el in tree.rootElements)
            {
                active.Add(new RunningElement { element = el });
            }
        }

        public void Update(U2DActionController controller, float deltaTime)
        {
            int stops = controller.stopCount;
            // 本帧开始的元素以 0 时间执行第一次，结束的元素的子元素在同一帧开始
            List<RunningElement> pending = new List<RunningElement>(active);
            active.Clear();
            while (pending.Count > 0)
            {
                List<RunningElement> next = new List<RunningElement>();
                foreach (RunningElement r in pending)
                {
                    // A finished element is dropped and its children join the next pass, so a
                    // chain of instantly finishing elements all advance within this frame.
                    if (Advance(controller, r, deltaTime))
                    {
                        foreach (U2DActionTreeElement child in r.element.children)
                        {
                            next.Add(new RunningElement { element = child });
                        }
                    }
                    else
                    {
                        active.Add(r);
                    }
                    if (stops != controller.stopCount)
                    {
                        return;
                    }
                }
                pending = next;
            }
        }

        private static bool Advance(U2DActionController controller, RunningElement r, float deltaTime)
        {
            float duration = r.element.duration;
            if (!r.started)
            {
                r.started = true;
                // A name with no registered action leaves r.action null, which makes the element a
                // pure wait.
                controller.actions.TryGetValue(r.element.name, out r.action);
                r.actionDone = r.action == null || r.action.Start(controller.owner);
            }
            else
            {
                // The starting frame's deltaTime is not counted. With duration 0.5 and 0.2 s
                // frames, elapsed reads 0, 0.2, 0.4 and 0.6, so the element ends on its fourth
                // frame.
                r.elapsed += deltaTime;
                if (!r.actionDone)
                {
                    r.actionDone = r.action.Step(deltaTime);
                }
            }

            if (r.action == null)
            {
                return duration >= 0 && r.elapsed >= duration;
            }
            // E.g. an action that is done after 0.3 s, with duration 1.0, ends at elapsed 1.0;
            // with duration -1 it ends as soon as its action does.
            return r.actionDone && (duration < 0 || r.elapsed >= duration);
        }
    }
}
