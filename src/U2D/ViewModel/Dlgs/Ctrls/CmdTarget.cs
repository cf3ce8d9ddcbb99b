/*
 * Mirrors a GameObject hierarchy with a tree of targets whose children are made lazily: a path
 * lookup finds the child Transform by name, picks a target type from the requested type, the node
 * name or the NGUI components present, and binds it. A plain, untyped target is swapped in its
 * parent for a typed one when a lookup, an input event or an unhandled message calls for it, and
 * the new target keeps its handlers and children. SendMsg runs a target's own handler or a
 * built-in message, while input events climb through the parents to the first handler registered
 * for that control's path. A static context and a static coroutine list are shared by every
 * target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using U2D.DesignPattern;
using U2D.Mgrs.Log;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.Ctrls.Intenal;
using U2D.ViewModel.ViewMgrs;

namespace U2D.ViewModel.Dlgs.Ctrls
{
	/// <summary>
	/// 命令目标：对话框和控件的基类，是 GameObject 树上的一棵树。
	/// 按路径查找子控件（GetCmdTarget），按消息号处理发给自己的消息（SendMsg），
	/// 并把控件事件（点击、按下、拖动……）作为通知逐级交给上层注册的处理函数（AddMsg）。
	/// </summary>
	public class CmdTarget
	{
		/// <summary>
		/// Read when a target is constructed and whenever a notification finds no handler, so
		/// Initialize must run before any target is built for its create strategy to apply.
		/// </summary>
		private static CmdTargetContext targetContext = new CmdTargetContext();
		/// <summary>
		/// Holds enumerators started through StartCoroutine; Run removes each one when it finishes,
		/// and StopCoroutine searches this list.
		/// </summary>
		private static readonly List<IEnumerator> routines = new List<IEnumerator>();
		/// <summary>
		/// One boxed zero, used for every parameter that a SendMsg overload leaves out.
		/// </summary>
		private static readonly object defaultParam = 0;

		/// <summary>子控件，按名称</summary>
		private readonly Dictionary<string, CmdTarget> children = new Dictionary<string, CmdTarget>();
		/// <summary>消息处理函数：控件路径（空串为自己）-> 消息号 -> 处理函数</summary>
		private readonly Dictionary<string, Dictionary<int, UIMsgTransDelegate.MsgFunc>> msgMap = new Dictionary<string, Dictionary<int, UIMsgTransDelegate.MsgFunc>>();
		private GameObject mGameObject;
		/// <summary>
		/// Set by NewChild right before Create, so BindGameObject binds this exact object instead
		/// of searching the parent by name; it is cleared on first use.
		/// </summary>
		private GameObject pendingGameObject;
		private CmdTargetEventReceiver receiver;
		/// <summary>CreateCmdTarget 复制出的 GameObject 归本控件所有，清理时一并销毁</summary>
		private bool ownsCopy;

		/// <summary>
		/// name is assigned while parent is still null, so the setter does not touch any children
		/// map; NewChild and AddCmdTarget register the target themselves.
		/// </summary>
		public CmdTarget(string name, CmdTarget parent)
		{
			this.name = name;
			this.cmdName = name;
			this.gameObjectName = name;
			this.parent = parent;
			this.Stratege = targetContext.InitCreateStrategy ?? Singleton<InternalDefaultCreateStrategy>.Instance;
		}

		/// <summary>设置全局配置，在创建任何对话框之前调用</summary>
		public static void Initialize(CmdTargetContext context)
		{
			targetContext = context;
		}

		#region 属性
		/// <summary>改名时 GameObject 随之改名，上层按新名称找到它</summary>
		public string name
		{
			get { return mName; }
			set
			{
				CmdTarget self;
				// Re-keys the parent's map only when the entry under the old name is this target.
				// Renaming "A" to "B" moves that entry and replaces any sibling already stored as
				// "B".
				if (null != parent && null != mName && parent.children.TryGetValue(mName, out self) && self == this)
				{
					parent.children.Remove(mName);
					parent.children[value] = this;
				}
				if (null != mGameObject)
				{
					mGameObject.name = value;
				}
				mName = value;
			}
		}
		private string mName;

		/// <summary>创建时的名称</summary>
		public string cmdName { get; protected set; }

		/// <summary>对话框使用的 GameObject（资源）名称</summary>
		public string gameObjectName { get; set; }

		public CmdTarget parent { get; private set; }

		/// <summary>已创建（绑定了 GameObject）</summary>
		public bool IsInit { get; private set; }

		/// <summary>对话框的创建策略</summary>
		public InternalDefaultCreateStrategy Stratege { get; set; }

		public GameObject gameObject
		{
			get { return mGameObject; }
		}

		public Transform transform
		{
			get { return null == mGameObject ? null : mGameObject.transform; }
		}

		public bool Visibled
		{
			get { return visibled; }
			set { visibled = value; }
		}

		protected virtual bool visibled
		{
			// An unbound target reports hidden and ignores writes.
			get { return IsInit && mGameObject.activeSelf; }
			set
			{
				if (IsInit)
				{
					mGameObject.SetActive(value);
				}
			}
		}

		/// <summary>本地坐标的 x、y</summary>
		public Vector2 Pos
		{
			get { return IsInit ? (Vector2)mGameObject.transform.localPosition : Vector2.zero; }
			set
			{
				if (IsInit)
				{
					// Only x and y change; z is kept.
					mGameObject.transform.localPosition = new Vector3(value.x, value.y, mGameObject.transform.localPosition.z);
				}
			}
		}

		/// <summary>尺寸即本地缩放的 x、y</summary>
		public virtual Vector2 Size
		{
			get { return IsInit ? (Vector2)mGameObject.transform.localScale : Vector2.zero; }
			set
			{
				if (IsInit)
				{
					// Size is the local scale, not a pixel size: setting (2, 3) makes localScale
					// (2, 3, z).
					mGameObject.transform.localScale = new Vector3(value.x, value.y, mGameObject.transform.localScale.z);
				}
			}
		}

		public virtual float Width
		{
			get { return Size.x; }
		}

		public virtual float Height
		{
			get { return Size.y; }
		}

		public virtual Rect Rect
		{
			get { return new Rect(Pos.x, Pos.y, Size.x, Size.y); }
			set
			{
				Pos = new Vector2(value.x, value.y);
				Size = new Vector2(value.width, value.height);
			}
		}

		public virtual Color Color
		{
			get
			{
				UIWidget w = FindComponent<UIWidget>();
				// A control without a UIWidget reports white and ignores color writes.
				return null == w ? Color.white : w.color;
			}
			set
			{
				UIWidget w = FindComponent<UIWidget>();
				if (null != w)
				{
					w.color = value;
				}
			}
		}

		/// <summary>输入框的文本，没有输入框时为 Label 的文本</summary>
		public virtual string Text
		{
			get
			{
				// An input field takes precedence over a label. With neither, the text is empty
				// and writes are dropped.
				UIInput input = FindComponent<UIInput>();
				if (null != input)
				{
					return input.text;
				}
				UILabel label = GetComponent<UILabel>();
				return null == label ? string.Empty : label.text;
			}
			set
			{
				UIInput input = FindComponent<UIInput>();
				if (null != input)
				{
					input.text = value;
					return;
				}
				UILabel label = GetComponent<UILabel>();
				if (null != label)
				{
					label.text = value;
				}
			}
		}

		/// <summary>按原样设置文本（可带颜色标记）</summary>
		public void OnRawSetText(string text)
		{
			Text = text;
		}

		public static explicit operator Transform(CmdTarget cmdTarget)
		{
			return cmdTarget.transform;
		}

		public static explicit operator GameObject(CmdTarget cmdTarget)
		{
			return cmdTarget.gameObject;
		}
		#endregion

		#region 创建与清理
		public virtual bool Create()
		{
			return Create(new CtlContext());
		}

		/// <summary>绑定 GameObject，并创建消息表中登记的控件，使其事件能送到处理函数</summary>
		public virtual bool Create(CtlContext ctx)
		{
			// Create does nothing more once bound. A failed bind leaves IsInit false and returns
			// false, so the call may be made again.
			if (IsInit)
			{
				return true;
			}
			GameObject go = BindGameObject();
			if (null == go)
			{
				return false;
			}
			mGameObject = go;
			IsInit = true;
			AttachReceiver();
			// Looks up every control path registered before binding, so those children are created
			// and bound now if new; the empty key stands for this target's own messages.
			foreach (string ctl in new List<string>(msgMap.Keys))
			{
				if (ctl.Length > 0)
				{
					GetCmdTarget(ctl);
				}
			}
			return true;
		}

		public void Cleanup()
		{
			Cleanup(new CtlContext(new CtlCleanupContext()));
		}

		/// <summary>清理子控件并解除与 GameObject 的绑定</summary>
		public virtual void Cleanup(CtlContext ctx)
		{
			if (!IsInit)
			{
				return;
			}
			// Children are cleaned with the same context before the map is cleared.
			foreach (CmdTarget child in new List<CmdTarget>(children.Values))
			{
				child.Cleanup(ctx);
			}
			children.Clear();
			if (null != receiver)
			{
				// The receiver component stays on the GameObject but no longer points at this
				// target.
				receiver.target = null;
				receiver = null;
			}
			// State is cleared before UnbindGameObject runs, so overrides see IsInit false and get
			// the object only through the argument.
			GameObject go = mGameObject;
			mGameObject = null;
			IsInit = false;
			UnbindGameObject(go, ctx);
			// Only copies made by CreateCmdTarget are destroyed; control nodes inside a dialog
			// stay.
			if (ownsCopy)
			{
				ownsCopy = false;
				UnityEngine.Object.Destroy(go);
			}
		}

		public virtual void Dispose()
		{
			if (IsInit)
			{
				Cleanup(new CtlContext(new CtlCleanupContext { CleanupImmediately = true }));
			}
			// 销毁的控件不再留在上层，再次查找时重新创建
			if (null != parent)
			{
				// Removed from the parent so a later lookup of the same path creates a fresh
				// target.
				parent.RemoveCmdTarget(this);
			}
		}

		/// <summary>取得要绑定的 GameObject：默认为上层 GameObject 下的同名子节点</summary>
		protected virtual GameObject BindGameObject()
		{
			if (null != pendingGameObject)
			{
				GameObject go = pendingGameObject;
				pendingGameObject = null;
				return go;
			}
			if (null == parent || null == parent.transform)
			{
				return null;
			}
			// Looks only under the parent's Transform, so a target whose parent is unbound stays
			// unbound.
			Transform t = parent.transform.Find(name);
			return null == t ? null : t.gameObject;
		}

		/// <summary>解除绑定；控件的 GameObject 属于对话框，这里不销毁</summary>
		protected virtual void UnbindGameObject(GameObject go, CtlContext ctx)
		{
		}

		private void AttachReceiver()
		{
			// An existing receiver is reused and retargeted, which is how a type swap redirects
			// events from the old target to the new one.
			receiver = mGameObject.GetComponent<CmdTargetEventReceiver>();
			if (null == receiver)
			{
				receiver = mGameObject.AddComponent<CmdTargetEventReceiver>();
			}
			receiver.target = this;
		}

		/// <summary>GameObject 被 Unity 销毁（如切换场景）时立即清理</summary>
		internal void OnGameObjectDestroyed()
		{
			if (IsInit)
			{
				// Unity has already destroyed the object, so cleanup is immediate and marked as
				// caused by Unity.
				Cleanup(new CtlContext(new CtlCleanupContext { CleanupImmediately = true, CleanupByUnity = true }));
			}
		}
		#endregion

		#region 子控件
		public void AddCmdTarget(CmdTarget cmdTarget)
		{
			cmdTarget.parent = this;
			// Keyed by the target's current name, replacing any child already stored under it.
			children[cmdTarget.name] = cmdTarget;
		}

		public void RemoveCmdTarget(CmdTarget cmdTarget)
		{
			foreach (KeyValuePair<string, CmdTarget> kv in children)
			{
				if (kv.Value == cmdTarget)
				{
					// Returns right after removing, so the loop never continues over a changed
					// dictionary.
					children.Remove(kv.Key);
					return;
				}
			}
		}

		/// <summary>按路径（用 / 分隔）查找子控件；第一次查找时为其 GameObject 创建控件</summary>
		public CmdTarget GetCmdTarget(string path)
		{
			return GetCmdTarget(path, null);
		}

		/// <summary>
		/// 按路径查找 T 类型的子控件。已有的控件是未定类型的 CmdTarget 时，换成 T。
		/// </summary>
		public T GetCmdTarget<T>(string path) where T : CmdTarget
		{
			return GetCmdTarget(path, typeof(T)) as T;
		}

		private CmdTarget GetCmdTarget(string path, Type type)
		{
			if (string.IsNullOrEmpty(path))
			{
				return this;
			}
			// Walks one segment at a time and stops at the first missing one. For
			// "3/ShowInfo/ItemBtn" it resolves "3", then "ShowInfo", then "ItemBtn", and only
			// "ItemBtn" is checked against type.
			string[] parts = path.Split('/');
			CmdTarget cur = this;
			for (int i = 0; i < parts.Length && null != cur; i++)
			{
				cur = cur.GetChild(parts[i], i == parts.Length - 1 ? type : null);
			}
			return cur;
		}

		private CmdTarget GetChild(string childName, Type type)
		{
			CmdTarget child;
			if (children.TryGetValue(childName, out child))
			{
				if (null == type || type.IsInstanceOfType(child))
				{
					return child;
				}
				// A plain target is upgraded to the requested type. A target of another concrete
				// type yields null, so GetCmdTarget<T> returns null rather than replacing it.
				return child.GetType() == typeof(CmdTarget) ? ChangeType(child, type) : null;
			}
			// An unbound target cannot discover new children.
			if (!IsInit)
			{
				return null;
			}
			Transform t = mGameObject.transform.Find(childName);
			if (null == t)
			{
				return null;
			}
			// Type precedence is the requested type, then the name suffix, then the widgets; null
			// makes NewChild build a plain CmdTarget.
			return NewChild(childName, type ?? TypeByName(childName) ?? TypeByWidgets(t.gameObject), t.gameObject);
		}

		/// <summary>美术资源里名称以 "( Sprite )" 结尾的节点是 Sprite 控件</summary>
		private static Type TypeByName(string childName)
		{
			return childName.EndsWith("( Sprite )") ? typeof(Sprite) : null;
		}

		/// <summary>GameObject 上已有的 NGUI 控件对应的控件类型</summary>
		private static Type TypeByWidgets(GameObject go)
		{
			// The first match wins, so a node with both UIInput and UIImageButton becomes a
			// TextBox.
			if (go.GetComponents<UIInput>().Length > 0) return typeof(TextBox);
			if (go.GetComponents<UICheckbox>().Length > 0) return typeof(CheckBox);
			if (go.GetComponents<UIPopupList>().Length > 0) return typeof(PopupList);
			if (go.GetComponents<UIListBox>().Length > 0) return typeof(ListBox);
			if (go.GetComponents<UISlider>().Length > 0) return typeof(Slider);
			if (go.GetComponents<UIScrollBar>().Length > 0) return typeof(ScrollBar);
			if (go.GetComponents<UIRadioInternal>().Length > 0) return typeof(Radio);
			// 有同级的 Radio 链接到它的控件是 GroupBox
			if (null != go.transform.parent && go.transform.parent.Cast<Transform>().Any(t => Array.Exists(t.gameObject.GetComponents<UIRadioInternal>(), r => r.link_group_name == go.name))) return typeof(GroupBox);
			if (go.GetComponents<UIImageButton>().Length > 0) return typeof(ImageButton);
			return null;
		}

		/// <summary>未定类型的控件收到输入时，按其 GameObject 上已有的 NGUI 控件换成对应类型</summary>
		private CmdTarget Settled()
		{
			// Only a bound, plain target with a parent is upgraded; the caller continues with the
			// returned replacement.
			if (GetType() == typeof(CmdTarget) && null != parent && IsInit)
			{
				Type type = TypeByWidgets(mGameObject);
				if (null != type)
				{
					return parent.ChangeType(this, type);
				}
			}
			return this;
		}

		private CmdTarget NewChild(string childName, Type type, GameObject go)
		{
			CmdTarget child = null;
			if (null != type && type != typeof(CmdTarget))
			{
				// The component registry is asked first, by full type name. Otherwise the type
				// needs a public constructor taking a name and a parent.
				child = DlgMgr.Components.CreateComponent(type.FullName, childName, this);
				if (null == child)
				{
					child = (CmdTarget)Activator.CreateInstance(type, childName, this);
				}
			}
			if (null == child)
			{
				child = new CmdTarget(childName, this);
			}
			// Stored before Create, so the child stays in the map even if binding fails.
			children[childName] = child;
			child.pendingGameObject = go;
			child.Create();
			return child;
		}

		/// <summary>把未定类型的控件换成 type 类型的控件，保留其消息表和子控件</summary>
		private CmdTarget ChangeType(CmdTarget child, Type type)
		{
			GameObject go = child.gameObject;
			// Grandchildren are moved out before Cleanup so they are not cleaned up; they are
			// attached, untouched, to the new target below.
			Dictionary<string, CmdTarget> grandChildren = new Dictionary<string, CmdTarget>(child.children);
			child.children.Clear();
			// Ownership is carried over and cleared on the old target so its Cleanup does not
			// destroy the shared GameObject.
			bool owns = child.ownsCopy;
			child.ownsCopy = false;
			child.Cleanup();
			children.Remove(child.name);
			// NewChild binds the same GameObject, and AttachReceiver points the existing receiver
			// at the new target.
			CmdTarget typed = NewChild(child.name, type, go);
			typed.ownsCopy = owns;
			// Handlers are copied after the new target's Create, so their control paths are not
			// resolved at this point.
			foreach (KeyValuePair<string, Dictionary<int, UIMsgTransDelegate.MsgFunc>> kv in child.msgMap)
			{
				foreach (KeyValuePair<int, UIMsgTransDelegate.MsgFunc> msg in kv.Value)
				{
					typed.SetHandler(msg.Key, kv.Key, msg.Value);
				}
			}
			foreach (CmdTarget grandChild in grandChildren.Values)
			{
				typed.AddCmdTarget(grandChild);
			}
			// 调用者可能还持有换类型前的控件：它的组件仍是同一 GameObject 的
			child.mGameObject = go;
			// The old target keeps its GameObject reference but stays unbound, with IsInit false.
			return typed;
		}

		/// <summary>以 templatePath 处的节点为模板复制一个名为 templatePath 末段名称的控件，放到 parent 下</summary>
		public CmdTarget CreateCmdTarget(string templatePath, CmdTarget parent)
		{
			// The copy is named after the last segment: "Bag/ItemTpl" gives "ItemTpl".
			string[] parts = templatePath.Split('/');
			return CreateCmdTarget(parts[parts.Length - 1], templatePath, parent);
		}

		/// <summary>
		/// 以 templatePath 处的节点为模板复制一个名为 newName 的控件，放到 parent 下。
		/// templatePath 以对话框名开头时在该对话框中查找模板，否则在本控件下查找。
		/// </summary>
		public CmdTarget CreateCmdTarget(string newName, string templatePath, CmdTarget parent)
		{
			if (null == parent || !parent.IsInit)
			{
				return null;
			}
			CmdTarget owner = this;
			string path = templatePath;
			// A leading segment is tried as a dialog name. For "ShopDlg/List/Item", a bound Dialog
			// named ShopDlg is searched for "List/Item"; otherwise the whole path is searched
			// under this target.
			int slash = templatePath.IndexOf('/');
			if (slash > 0)
			{
				CmdTarget dlg = DlgMgr.GetCmdTarget(templatePath.Substring(0, slash));
				if (dlg is Dialog && dlg.IsInit)
				{
					owner = dlg;
					path = templatePath.Substring(slash + 1);
				}
			}
			if (!owner.IsInit)
			{
				return null;
			}
			Transform template = owner.transform.Find(path);
			if (null == template)
			{
				return null;
			}
			// A template that already has a target gives the copy that same type; otherwise only
			// the name suffix decides.
			CmdTarget templateTarget = owner.FindCreated(path);
			GameObject copy = (GameObject)UnityEngine.Object.Instantiate(template.gameObject);
			copy.name = newName;
			// The copy is parented under the destination's Transform so NewChild can bind it
			// directly.
			copy.transform.parent = parent.transform;
			foreach (CmdTargetEventReceiver r in copy.GetComponentsInChildren<CmdTargetEventReceiver>(true))
			{
				// 复制来的接收器仍指向模板的控件：先断开，销毁时才不会清理模板
				r.target = null;
				// DestroyImmediate removes the components now, so AttachReceiver in NewChild adds
				// a fresh receiver instead of reusing a copied one.
				UnityEngine.Object.DestroyImmediate(r);
			}
			Type type = null != templateTarget ? templateTarget.GetType() : TypeByName(newName);
			// An existing child of that name is cleaned up and then overwritten in the map by
			// NewChild.
			if (parent.children.ContainsKey(newName))
			{
				parent.children[newName].Cleanup();
			}
			CmdTarget made = parent.NewChild(newName, type, copy);
			// Marks the copy as owned so Cleanup destroys it.
			made.ownsCopy = true;
			return made;
		}

		/// <summary>已创建的子控件，不创建新的</summary>
		private CmdTarget FindCreated(string path)
		{
			CmdTarget cur = this;
			foreach (string part in path.Split('/'))
			{
				// Follows existing targets only; nothing is created or searched in the Transform
				// tree.
				if (!cur.children.TryGetValue(part, out cur))
				{
					return null;
				}
			}
			return cur;
		}
		#endregion

		#region 组件
		public T GetComponent<T>() where T : Component
		{
			return null == mGameObject ? null : mGameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return null == mGameObject ? null : mGameObject.GetComponent(type);
		}

		public T AddComponent<T>() where T : Component
		{
			return null == mGameObject ? null : mGameObject.AddComponent<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			// An unbound target yields an empty array rather than null.
			return null == mGameObject ? new T[0] : mGameObject.GetComponentsInChildren<T>(includeInactive);
		}

		/// <summary>GameObject 上已有的组件（占位资源也不新建）</summary>
		private T FindComponent<T>() where T : Component
		{
			if (null == mGameObject)
			{
				return null;
			}
			T[] found = mGameObject.GetComponents<T>();
			// The first component of type T, or null when there is none.
			return found.Length > 0 ? found[0] : null;
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			if (null != mGameObject)
			{
				mGameObject.SendMessage(methodName, options);
			}
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (null != mGameObject)
			{
				mGameObject.SendMessage(methodName, value, options);
			}
		}
		#endregion

		#region 消息
		/// <summary>登记消息处理函数：ctlName 为空时处理发给自己的消息，否则处理该路径控件的通知</summary>
		public void AddMsg(int id, string ctlName, UIMsgTransDelegate.MsgFunc func)
		{
			// A null control name is stored as the empty key, meaning this target's own messages.
			// For a bound target the control is resolved now; otherwise Create resolves it later.
			SetHandler(id, ctlName ?? string.Empty, func);
			if (IsInit && !string.IsNullOrEmpty(ctlName))
			{
				GetCmdTarget(ctlName);
			}
		}

		public void AddMsg(int id, UIMsgTransDelegate.MsgFunc func)
		{
			AddMsg(id, null, func);
		}

		/// <summary>处理函数是协程，收到消息时启动</summary>
		public void AddCoroutineMsg(int id, string ctlName, UIMsgTransDelegate.CoroutineMsgFunc func)
		{
			AddMsg(id, ctlName, delegate(object param, object paramEx)
			{
				// The wrapper returns null, so SendMsg reports CtlMsgObject.Null rather than the
				// coroutine.
				StartCoroutine(func(param, paramEx));
				return null;
			});
		}

		public void AddVoidMsg(int id, string ctlName, UIMsgTransDelegate.VoidMsgFunc func)
		{
			AddMsg(id, ctlName, delegate(object param, object paramEx)
			{
				func(param, paramEx);
				return null;
			});
		}

		private void SetHandler(int id, string ctlName, UIMsgTransDelegate.MsgFunc func)
		{
			Dictionary<int, UIMsgTransDelegate.MsgFunc> handlers;
			if (!msgMap.TryGetValue(ctlName, out handlers))
			{
				handlers = new Dictionary<int, UIMsgTransDelegate.MsgFunc>();
				msgMap[ctlName] = handlers;
			}
			// Registering the same id for the same path replaces the earlier handler.
			handlers[id] = func;
		}

		private UIMsgTransDelegate.MsgFunc FindHandler(int id, string ctlName)
		{
			Dictionary<int, UIMsgTransDelegate.MsgFunc> handlers;
			UIMsgTransDelegate.MsgFunc func;
			if (msgMap.TryGetValue(ctlName, out handlers) && handlers.TryGetValue(id, out func))
			{
				return func;
			}
			return null;
		}

		/// <summary>本控件是否有消息 id 的处理函数（不含 CmdTarget 的通用消息）</summary>
		internal bool HandlesMsg(int id)
		{
			return null != FindHandler(id, string.Empty);
		}

		public CtlMsgObject SendMsg(string ctlPath, int id)
		{
			return SendMsg(ctlPath, id, defaultParam, defaultParam);
		}

		public CtlMsgObject SendMsg(string ctlPath, int id, object param)
		{
			return SendMsg(ctlPath, id, param, defaultParam);
		}

		/// <summary>给 ctlPath 处的控件（为空时给自己）发消息，返回处理结果，没有结果时为 CtlMsgObject.Null</summary>
		public CtlMsgObject SendMsg(string ctlPath, int id, object param, object paramEx)
		{
			// An empty path targets this object; a path that does not resolve is logged and
			// returns CtlMsgObject.Null.
			CmdTarget target = GetCmdTarget(ctlPath);
			if (null == target)
			{
				Singleton<LogManager>.Instance.LogWarning(string.Format("找不到控件 {0}/{1}，消息 {2} 未处理", name, ctlPath, id));
				return CtlMsgObject.Null;
			}
			return target.ProcessMsg(id, param, paramEx) ?? CtlMsgObject.Null;
		}

		private CtlMsgObject ProcessMsg(int id, object param, object paramEx)
		{
			// A handler registered for this target's own messages overrides the built-in handling
			// of the same id.
			UIMsgTransDelegate.MsgFunc func = FindHandler(id, string.Empty);
			if (null != func)
			{
				return func(param, paramEx);
			}
			switch (id)
			{
				case InternalCtlMsg.CM_CLOSE:
					Cleanup();
					return null;
				case InternalCtlMsg.CM_SET_VISIBLED:
					// param must be a boxed bool here, and also for CM_SET_FOCUS, CM_DO_MODAL and
					// CM_SET_COLLIDER_ENABLED.
					Visibled = (bool)param;
					return null;
				case InternalCtlMsg.CM_GET_VISIBLED:
					return CtlMsgObject.Create(Visibled);
				case InternalCtlMsg.CM_SET_POS:
					// Convert.ToSingle accepts numeric values and numeric strings; the default
					// boxed zero gives 0.
					Pos = new Vector2(Convert.ToSingle(param), Convert.ToSingle(paramEx));
					return null;
				case InternalCtlMsg.CM_GET_POS:
					return CtlMsgObject.Create(Pos);
				case InternalCtlMsg.CM_SET_TEXT:
					Text = Convert.ToString(param);
					return null;
				case InternalCtlMsg.CM_GET_TEXT:
					return CtlMsgObject.Create(Text);
				case InternalCtlMsg.CM_SET_SIZE:
					Size = new Vector2(Convert.ToSingle(param), Convert.ToSingle(paramEx));
					return null;
				case InternalCtlMsg.CM_SET_FOCUS:
					SendMessage("OnSelect", (bool)param, SendMessageOptions.DontRequireReceiver);
					return null;
				case InternalCtlMsg.CM_CALL_METHOD:
					return CallMethod((string)param, paramEx);
				case InternalCtlMsg.CM_DO_MODAL:
					if (this is Dialog)
					{
						((Dialog)this).DoModal((bool)param);
					}
					return null;
				case InternalCtlMsg.CM_SET_COLLIDER_ENABLED:
					if (IsInit)
					{
						// An existing collider is reused; a BoxCollider is added only when none is
						// present.
						Collider collider = FindComponent<Collider>() ?? AddComponent<BoxCollider>();
						collider.enabled = (bool)param;
					}
					return null;
			}
			// Last resort for a plain target: the registry names a type that handles this id, the
			// parent swaps it in, and the message is replayed on it. A typed target, or a missing
			// type, ends in the warning.
			if (GetType() == typeof(CmdTarget) && null != parent)
			{
				// 占位资源上的控件没有类型标记：换成处理该消息的控件类型
				Type type = DlgMgr.Components.FindComponentForMsg(id);
				if (null != type)
				{
					return parent.ChangeType(this, type).ProcessMsg(id, param, paramEx);
				}
			}
			Singleton<LogManager>.Instance.LogWarning(string.Format("{0} 没有消息 {1} 的处理函数", name, id));
			return null;
		}

		/// <summary>调用本对象名为 methodName 的方法：有一个参数的方法传入 param（同名的几个取参数类型合 param 的），否则不传参数</summary>
		private CtlMsgObject CallMethod(string methodName, object param)
		{
			MethodInfo oneArg = null;
			MethodInfo noArg = null;
			// Searches the runtime type and then each base type, declared members only at each
			// level. It stops after the first level that yields a one-parameter method, and that
			// method then wins over any parameterless one.
			for (Type t = GetType(); null != t && null == oneArg; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName)
					{
						continue;
					}
					int count = m.GetParameters().Length;
					// Among one-parameter overloads, a later one replaces the choice only when
					// param fits its parameter type but not the current one's. With Foo(int) met
					// before Foo(string) and param "a", Foo(string) is chosen.
					if (count == 1 && (null == oneArg || (null != param && !oneArg.GetParameters()[0].ParameterType.IsInstanceOfType(param) && m.GetParameters()[0].ParameterType.IsInstanceOfType(param))))
					{
						oneArg = m;
					}
					else if (count == 0 && null == noArg)
					{
						noArg = m;
					}
				}
			}
			MethodInfo method = oneArg ?? noArg;
			if (null == method)
			{
				Singleton<LogManager>.Instance.LogWarning(string.Format("{0} 没有方法 {1}", name, methodName));
				return null;
			}
			object result;
			try
			{
				result = method.Invoke(this, method == oneArg ? new object[] { param } : new object[0]);
			}
			catch (TargetInvocationException e)
			{
				// Rethrows the invoked method's own exception, with its stack trace, instead of
				// the reflection wrapper.
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			if (result is CtlMsgObject)
			{
				return (CtlMsgObject)result;
			}
			// A CtlMsgObject result is passed through. void gives null, and any other result, null
			// included, is wrapped.
			return method.ReturnType == typeof(void) ? null : CtlMsgObject.Create(result);
		}

		/// <summary>
		/// 把本控件的通知交给上层：从父控件开始逐级查找登记了该控件路径和消息号的处理函数，
		/// 处理函数的 param 为登记时的控件路径（如 "3/ShowInfo/ItemBtn"）；该级没有时，由该级不限控件
		/// （ctlName 为空）登记的处理函数处理，param 为控件相对该级的路径。
		/// </summary>
		protected CtlMsgObject NotifyParent(int id, string ctlName, object paramEx = null)
		{
			string path = ctlName;
			for (CmdTarget p = parent; null != p; p = p.parent)
			{
				// 登记时控件为 null 的处理函数收下层所有控件的这个通知
				UIMsgTransDelegate.MsgFunc func = p.FindHandler(id, path) ?? p.FindHandler(id, string.Empty);
				if (null != func)
				{
					// The walk stops at the first level with a handler; a null result becomes
					// CtlMsgObject.Null.
					return func(path, paramEx) ?? CtlMsgObject.Null;
				}
				// The path grows by one parent per level. For ItemBtn under ShowInfo under 3, the
				// levels are asked for "ItemBtn", "ShowInfo/ItemBtn" and "3/ShowInfo/ItemBtn".
				path = p.name + "/" + path;
			}
			// Reaching here means no level handled it; the log is skipped when DisableCtrlEvent is
			// set.
			if (!targetContext.DisableCtrlEvent)
			{
				Singleton<LogManager>.Instance.Log(string.Format("控件 {0} 的通知 {1} 没有处理函数", ctlName, id));
			}
			return CtlMsgObject.Null;
		}
		#endregion

		#region 控件事件
		/// <summary>
		/// Each event first settles the target, so a plain target may be swapped and the
		/// replacement handles the event.
		/// </summary>
		internal void RaiseClick() { Settled().OnClick(); }
		internal void RaiseDoubleClick() { Settled().OnDoubleClick(); }
		internal void RaiseHover(bool isOver) { Settled().OnHover(isOver); }
		internal void RaisePress(bool isPressed) { Settled().OnPress(isPressed); }
		internal void RaiseSelect(bool isSelected) { Settled().OnSelect(isSelected); }
		internal void RaiseSubmit() { Settled().OnSubmit(); }
		internal void RaiseDrag(Vector2 delta) { CmdTarget t = Settled(); t.Dragging(t.name, delta); }
		internal void RaiseDrop(GameObject go) { CmdTarget t = Settled(); t.DropTo(t.name, go); }

		/// <summary>点击：通知上层 BN_CLICKED；上层没有其处理函数时（列表格子等）通知 DLGS_ONCLICK (3202)</summary>
		protected virtual void OnClick()
		{
			NotifyParent(HandledAbove(InternalCtlMsg.BN_CLICKED) ? InternalCtlMsg.BN_CLICKED : 3202, name);
		}

		/// <summary>上层是否有本控件通知 id 的处理函数</summary>
		private bool HandledAbove(int id)
		{
			// Walks the same levels and paths as NotifyParent without calling any handler.
			string path = name;
			for (CmdTarget p = parent; null != p; p = p.parent)
			{
				if (null != p.FindHandler(id, path) || null != p.FindHandler(id, string.Empty))
				{
					return true;
				}
				path = p.name + "/" + path;
			}
			return false;
		}

		protected virtual void OnDoubleClick()
		{
		}

		protected virtual void OnHover(bool isOver)
		{
		}

		/// <summary>按下、抬起：上层登记了 STN_PRESS 时通知（图鉴格子等）</summary>
		protected virtual void OnPress(bool isPressed)
		{
			// Notifying only when a handler exists avoids NotifyParent's no-handler log.
			if (HandledAbove(UICtlMsg.STN_PRESS))
			{
				NotifyParent(UICtlMsg.STN_PRESS, name, isPressed);
			}
		}

		protected virtual void OnSelect(bool isSelected)
		{
		}

		protected virtual void OnSubmit()
		{
		}

		/// <summary>拖动中：param 为控件名，paramEx 为这次移动的距离；上层登记了 DLGS_ONDRAG (3200) 时通知</summary>
		public virtual void Dragging(object param, object paramEx)
		{
			// Same check as OnPress; paramEx carries the drag delta.
			if (HandledAbove(3200))
			{
				NotifyParent(3200, name, paramEx);
			}
		}

		/// <summary>拖放到此：param 为控件名，paramEx 为拖来的 GameObject</summary>
		public virtual void DropTo(object param, object paramEx)
		{
		}
		#endregion

		#region 协程
		/// <summary>启动协程；StopCoroutine 可按方法名停止</summary>
		public static Coroutine StartCoroutine(IEnumerator routine)
		{
			// Recorded before starting. The helper runs the Run wrapper, which runs this routine
			// to the end and then drops it from the list.
			routines.Add(routine);
			return U2DHelper.Instance.StartCoroutine(Run(routine));
		}

		private static IEnumerator Run(IEnumerator routine)
		{
			yield return routine;
			routines.Remove(routine);
		}

		/// <summary>停止由 StartCoroutine 启动、来自名为 methodName 的方法的协程</summary>
		public static void StopCoroutine(string methodName)
		{
			// Matches by the enumerator's runtime type name: methodName "Fade" gives the prefix
			// "<Fade>". A copy of the list is iterated because matches are removed from it.
			string prefix = "<" + methodName + ">";
			foreach (IEnumerator routine in routines.ToArray())
			{
				if (routine.GetType().Name.StartsWith(prefix))
				{
					routines.Remove(routine);
					U2DHelper.Instance.StopCoroutine(routine);
				}
			}
		}
		#endregion
	}
}
